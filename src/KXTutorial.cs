/*
 * 新手引导管理: holds the tutorial events (read once from Resources/Tutorial/TutorialEvents.json),
 * the chain (series) and event now running, the input block and the screen area where a press
 * counts, which the bubbles set each frame. A finished chain is kept in PlayerPrefs, one key
 * "Tutorial_<id>" for each of its events, so it stays finished across runs.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using LitJson;
using UnityEngine;

public class KXTutorial
{
	public enum PredRet
	{
		Pass,
		Fail,
		Ignore,
	}

	public const string TUTORIAL_EVENTS = "Tutorial/TutorialEvents";

	public const string TUTORIAL_FINISHED = "Tutorial_";

	public const string BUBBLE_PATH = "Prefabs/Tutorial/";

	private static readonly KXTutorial msSingleton = new KXTutorial();

	public static KXTutorial Singleton
	{
		get { return msSingleton; }
	}

	private List<TutorialEvent> mEvents = null;

	private TutorialEvent mCurEvent = null;

	private int mSeriesId = 0;

	private bool mInputBlocked = false;

	private TutorialEventSelector mSelector = new HardcodeTutorialEventSelector();

	/// <summary>
	/// The valid area: the whole screen, or the rectangle (screen pixels) the bubble's mask leaves
	/// open.
	/// </summary>
	private bool mValidWholeScreen = true;
	private float mValidX, mValidY, mValidW, mValidH;

	public bool HasEvent
	{
		get { return mCurEvent != null; }
	}

	public TutorialEvent CurEvent
	{
		get { return mCurEvent; }
	}

	public bool IsInputBlocked
	{
		get { return mInputBlocked; }
	}

	public TutorialEventSelector Selector
	{
		get { return mSelector; }
	}

	public int SeriesId
	{
		get { return mSeriesId; }
	}

	public void SetBlockInput(bool b)
	{
		mInputBlocked = b;
	}

	public void SetSeriesId(int id)
	{
		mSeriesId = id;
	}

	/// <summary>
	/// A new event starts without a mask until its bubble sets one.
	/// </summary>
	public void SetCurEvent(TutorialEvent e)
	{
		mCurEvent = e;
		mValidWholeScreen = true;
	}

	/// <summary>
	/// The running chain is done: its first event and every event reached by mNextEventID are
	/// recorded as finished.
	/// </summary>
	public void EndSeries()
	{
		for (TutorialEvent e = GetEvent(mSeriesId); e != null; e = GetEvent(e.mNextEventID))
		{
			PlayerPrefs.SetInt(TUTORIAL_FINISHED + e.mID, 1);
		}
		mSeriesId = 0;
	}

	/// <summary>
	/// Callers pass b as true or false; none shows a difference, so both read the same record.
	/// </summary>
	public bool IsEventFinished(int id, bool b = false)
	{
		return PlayerPrefs.GetInt(TUTORIAL_FINISHED + id, 0) == 1;
	}

	/// <summary>
	/// Goes through the events in data order until f returns true.
	/// </summary>
	public void AccessEventReadOnly(Func<TutorialEvent, bool> f)
	{
		List<TutorialEvent> events = Events;
		for (int i = 0; i < events.Count; i++)
		{
			if (f(events[i]))
			{
				return;
			}
		}
	}

	public TutorialEvent GetEvent(int id)
	{
		List<TutorialEvent> events = Events;
		for (int i = 0; i < events.Count; i++)
		{
			if (events[i].mID == id)
			{
				return events[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Instantiates the bubble prefab of the style, e.g. Prefabs/Tutorial/DialogueBubble.
	/// </summary>
	public TutorialBubble LoadBubble(TutorialEvent.BubbleStyle style)
	{
		GameObject prefab = Resources.Load(BUBBLE_PATH + style + "Bubble") as GameObject;
		if (prefab == null)
		{
			KXDebug.LogError("找不到引导气泡 " + BUBBLE_PATH + style + "Bubble");
			return null;
		}
		GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
		return go.GetComponent<TutorialBubble>();
	}

	public bool MouseInputInValidArea(Vector2 pos)
	{
		if (mValidWholeScreen)
		{
			return true;
		}
		return pos.x >= mValidX && pos.x < mValidX + mValidW && pos.y >= mValidY && pos.y < mValidY + mValidH;
	}

	/// <summary>
	/// Set by the bubble every frame: wholeScreen, or the open rectangle x, y, w, h of its mask
	/// (an empty one leaves no valid area).
	/// </summary>
	public void UpdateValidRc4Shader(bool wholeScreen, float x, float y, float w, float h)
	{
		mValidWholeScreen = wholeScreen;
		mValidX = x;
		mValidY = y;
		mValidW = w;
		mValidH = h;
	}

	private List<TutorialEvent> Events
	{
		get
		{
			if (mEvents == null)
			{
				mEvents = LoadEvents();
			}
			return mEvents;
		}
	}

	private static List<TutorialEvent> LoadEvents()
	{
		List<TutorialEvent> events = new List<TutorialEvent>();
		TextAsset text = Resources.Load(TUTORIAL_EVENTS) as TextAsset;
		if (text == null)
		{
			KXDebug.LogError("找不到引导数据 " + TUTORIAL_EVENTS);
			return events;
		}
		JsonData list = JsonMapper.ToObject(text.text);
		for (int i = 0; i < list.Count; i++)
		{
			TutorialEvent e = new TutorialEvent();
			foreach (string key in list[i].Keys)
			{
				FieldInfo field = typeof(TutorialEvent).GetField(key);
				field.SetValue(e, FieldValue(field.FieldType, list[i][key]));
			}
			events.Add(e);
		}
		return events;
	}

	/// <summary>
	/// Enums are written by name and a Vector2 as [x, y].
	/// </summary>
	private static object FieldValue(Type type, JsonData v)
	{
		if (type.IsEnum)
		{
			return Enum.Parse(type, (string)v);
		}
		if (type == typeof(Vector2))
		{
			return new Vector2(FloatValue(v[0]), FloatValue(v[1]));
		}
		if (type == typeof(float))
		{
			return FloatValue(v);
		}
		if (type == typeof(int))
		{
			return (int)v;
		}
		if (type == typeof(bool))
		{
			return (bool)v;
		}
		return (string)v;
	}

	private static float FloatValue(JsonData v)
	{
		return v.IsDouble ? (float)(double)v : (int)v;
	}
}
