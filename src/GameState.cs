/*
 * Base of the scene states. Each scene holds one GameState component; Game finds it after the
 * scene loads and drives it: Initialize once, PostInitialize (after the wait signal on an async
 * switch), DoGameUpdate every frame while it returns true, then Uninitialize and PostUninitialize
 * once on the first false. A state that finishes naturally picks the next scene in Uninitialize.
 */
using UnityEngine;

public abstract class GameState : MonoBehaviour
{
	public enum States
	{
		Initializing,
		Login,
		Lobby,
		Battle,
	}

	private GameEventProcessor mEventProc = new GameEventProcessor();

	public GameState()
	{
	}

	public GameEventProcessor EventProc
	{
		get { return mEventProc; }
	}

	public abstract States GetStateEnum();

	public virtual void Initialize()
	{
	}

	public virtual void PostInitialize()
	{
	}

	/// <summary>
	/// true = keep running, false = finished.
	/// </summary>
	public virtual bool DoGameUpdate()
	{
		return true;
	}

	public virtual void Uninitialize()
	{
	}

	public virtual void PostUninitialize()
	{
	}
}
