/*
 * Per-state event registry and delayed queue. Each GameState owns one, so handlers registered in a
 * scene go away with it and do not pile up across battles. SendEvent may be called from any
 * thread; Update runs on the main thread once a frame and hands every due event, oldest first, to
 * the handlers of its code.
 */
using System.Collections.Generic;

public class GameEventProcessor
{
	private class PendingEvent
	{
		public GameEvent mEvent;
		public object mSender;
		public float mDueTime;
	}

	private Dictionary<int, List<Game.GameEventHandler>> mHandlers = new Dictionary<int, List<Game.GameEventHandler>>();
	private List<PendingEvent> mQueue = new List<PendingEvent>();
	private readonly object mLock = new object();
	private float mTime;

	public void RegisterEventHandler(int code, Game.GameEventHandler handler)
	{
		List<Game.GameEventHandler> list;
		if (!mHandlers.TryGetValue(code, out list))
		{
			list = new List<Game.GameEventHandler>();
			mHandlers.Add(code, list);
		}
		if (!list.Contains(handler))
		{
			list.Add(handler);
		}
	}

	public void UnregisterEventHandler(int code, Game.GameEventHandler handler)
	{
		List<Game.GameEventHandler> list;
		if (mHandlers.TryGetValue(code, out list))
		{
			list.Remove(handler);
		}
	}

	/// <summary>
	/// Queues the event; it is handed out by the first Update at least delaySeconds later.
	/// </summary>
	public void SendEvent(GameEvent e, object sender, float delaySeconds)
	{
		lock (mLock)
		{
			PendingEvent p = new PendingEvent();
			p.mEvent = e;
			p.mSender = sender;
			p.mDueTime = mTime + delaySeconds;
			mQueue.Add(p);
		}
	}

	/// <summary>
	/// Advances this processor's clock (unscaled frame time) and dispatches the events now due.
	/// Events sent by a handler wait for the next Update.
	/// </summary>
	public void Update(float deltaTime)
	{
		List<PendingEvent> due = null;
		lock (mLock)
		{
			mTime += deltaTime;
			for (int i = 0; i < mQueue.Count; i++)
			{
				if (mQueue[i].mDueTime <= mTime)
				{
					if (due == null)
					{
						due = new List<PendingEvent>();
					}
					due.Add(mQueue[i]);
					mQueue.RemoveAt(i--);
				}
			}
		}
		if (due == null)
		{
			return;
		}
		foreach (PendingEvent p in due)
		{
			List<Game.GameEventHandler> list;
			if (mHandlers.TryGetValue(p.mEvent.GetEventType(), out list))
			{
				// A copy, so handlers may register or unregister while the event is handed out.
				foreach (Game.GameEventHandler h in list.ToArray())
				{
					h(p.mEvent);
				}
			}
		}
	}
}
