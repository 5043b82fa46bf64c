/*
 * Drives the engine loop by hand to check event dispatch, the order of lifecycle calls across a
 * scene switch, and the stamina countdown. NewSaveFolder resets the engine, gives each test its
 * own save folder and clears the shared Trace, which the traced states append to on every
 * lifecycle call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the start rests on: the state driver, event dispatch and the stamina timer.
/// </summary>
public class GameTests
{
	private class Ping : GameEvent
	{
		public int mCode;
		public string mName;
		public Ping(int code, string name) { mCode = code; mName = name; }
		public override int GetEventType() { return mCode; }
	}

	private class Listener
	{
		public List<string> mGot = new List<string>();
		public void OnPing(GameEvent e) { mGot.Add(((Ping)e).mName); }
	}

	public static List<string> Trace = new List<string>();

	private abstract class TracedState : GameState
	{
		public int mFrames = int.MaxValue;
		public override void Initialize() { Trace.Add(name + ".Initialize"); }
		public override void PostInitialize() { Trace.Add(name + ".PostInitialize"); }
		/// <summary>
		/// With mFrames = 2, the first update returns true and the second returns false, so the
		/// state ends after exactly two updates.
		/// </summary>
		public override bool DoGameUpdate() { Trace.Add(name + ".Update"); return --mFrames > 0; }
		public override void PostUninitialize() { Trace.Add(name + ".PostUninitialize"); }
	}

	private class StateA : TracedState
	{
		public override States GetStateEnum() { return States.Login; }
		public override void Uninitialize()
		{
			Trace.Add(name + ".Uninitialize");
			// Switching scenes from inside Uninitialize is how A hands over to B, and
			// EngineLoop.SceneBuilder creates B's state.
			Game.Singleton.SwitchScene("B");
		}
	}

	private class StateB : TracedState
	{
		public override States GetStateEnum() { return States.Lobby; }
	}

	private static string NewSaveFolder()
	{
		string dir = Path.Combine(Path.GetTempPath(), "game_" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		EngineLoop.Reset();
		Application.persistentDataPath = dir;
		Trace.Clear();
		return dir;
	}

	[Fact]
	public void EventsGoOutWhenDueOldestFirstToTheHandlersOfTheirCodeUntilUnregistered()
	{
		GameEventProcessor proc = new GameEventProcessor();
		Listener a = new Listener();
		Listener b = new Listener();
		proc.RegisterEventHandler(9, a.OnPing);
		// Registering the same handler twice still delivers each event only once, as the single
		// "first" below shows.
		proc.RegisterEventHandler(9, a.OnPing);
		proc.RegisterEventHandler(15, b.OnPing);

		// This event is sent first but falls due only after 0.5 s, so it arrives after "first".
		// The event with code 7 has no handler and is dropped.
		proc.SendEvent(new Ping(9, "late"), null, 0.5f);
		proc.SendEvent(new Ping(9, "first"), null, 0);
		proc.SendEvent(new Ping(15, "other"), null, 0);
		proc.SendEvent(new Ping(7, "nobody"), null, 0);
		proc.Update(0.1f);
		Assert.Equal(new[] { "first" }, a.mGot);
		Assert.Equal(new[] { "other" }, b.mGot);

		// The clock now reaches 0.1 + 0.4 = 0.5 s, so the delayed event falls due.
		proc.Update(0.4f);
		Assert.Equal(new[] { "first", "late" }, a.mGot);

		// A fresh delegate of the same method removes the handler.
		proc.UnregisterEventHandler(9, a.OnPing);
		proc.SendEvent(new Ping(9, "gone"), null, 0);
		proc.Update(0.1f);
		Assert.Equal(new[] { "first", "late" }, a.mGot);
	}

	[Fact]
	public void TheDriverRunsEachStatesLifecycleOnceAndHandlersDieWithTheirScene()
	{
		NewSaveFolder();
		EngineLoop.SceneBuilder = name => new GameObject("B").AddComponent<StateB>();
		new GameObject("Game").AddComponent<Game>();
		new GameObject("A").AddComponent<StateA>().mFrames = 2;
		Listener l = new Listener();

		// The first step starts A, and the handler is registered while A is the running state.
		EngineLoop.Step(0.03f);
		Game.Singleton.RegisterEventHandler(9, l.OnPing);
		for (int i = 0; i < 4; i++)
		{
			EngineLoop.Step(0.03f);
		}

		Assert.Equal(new[] { "A.Initialize", "A.PostInitialize", "A.Update", "A.Update", "A.Uninitialize",
			"A.PostUninitialize", "B.Initialize", "B.PostInitialize", "B.Update" }, Trace.GetRange(0, 9));
		Assert.True(Game.Singleton.IsInCurrentState(GameState.States.Lobby));
		Game.Singleton.SendEvent(new Ping(9, "after"), null, 0);
		EngineLoop.Step(0.03f);
		// The handler registered during A receives nothing once B is the current state.
		Assert.Empty(l.mGot);
	}

	[Fact]
	public void AnAsyncSwitchPostInitializesOnlyAfterTheSignalCheckPasses()
	{
		NewSaveFolder();
		EngineLoop.SceneBuilder = name => new GameObject(name).AddComponent<StateB>();
		new GameObject("Game").AddComponent<Game>();
		new GameObject("Lobby").AddComponent<StateB>();
		EngineLoop.Step(0.03f);
		Trace.Clear();

		int checks = 0;
		// The signal check passes on its third call, and the reset callback receives the scene
		// name before the new state initializes.
		Game.Singleton.SwitchSceneAsyncWaitSignal("Battle", s => Trace.Add("reset " + s), s => ++checks == 3);
		for (int i = 0; i < 30 && !Trace.Contains("Battle.Update"); i++)
		{
			EngineLoop.Step(0.03f);
		}

		// Lobby updates may interleave with the switch, so they are removed and only the new
		// state's order is compared.
		Trace.RemoveAll(t => t == "Lobby.Update");
		Assert.Equal(new[] { "reset Battle", "Battle.Initialize", "Battle.PostInitialize", "Battle.Update" }, Trace.GetRange(0, 4));
		Assert.Equal(3, checks);
	}

	[Fact]
	public void StaminaComesBackOnePointPerResumeIntervalUntilFull()
	{
		DataLoading.EnsureGameData();
		NewSaveFolder();
		Game game = new GameObject("Game").AddComponent<Game>();
		List<string> countdown = new List<string>();
		game.StaminaTimeCallback = t => countdown.Add(t);
		// A zero-length step lets Game start before stamina is set.
		EngineLoop.Step(0);
		PlayerInfo.Singleton.CurStamina = PlayerInfo.DefaultStamina - 2;

		// 100 seconds of the next point were already earned.
		game.StartCountDownStamina(2 * PlayerInfo.StaminaResumeSeconds - 100);
		// With a resume interval of R, the first point is due after (2R − 100) − R = R − 100
		// seconds. It arrives on the 200th step, so R is 300 s, which matches the "05:00" shown
		// next.
		for (int i = 0; i < 199; i++) EngineLoop.Step(1);
		Assert.Equal(PlayerInfo.DefaultStamina - 2, PlayerInfo.Singleton.CurStamina);
		Assert.Equal("00:01", countdown[countdown.Count - 1]);
		EngineLoop.Step(1);
		Assert.Equal(PlayerInfo.DefaultStamina - 1, PlayerInfo.Singleton.CurStamina);
		Assert.Equal("05:00", countdown[countdown.Count - 1]);
		for (int i = 0; i < 300; i++) EngineLoop.Step(1);
		Assert.Equal(PlayerInfo.DefaultStamina, PlayerInfo.Singleton.CurStamina);
		// At full stamina the countdown text is empty.
		Assert.Equal("", countdown[countdown.Count - 1]);

		// Spending restarts the countdown; regain stops at full.
		game.ConsumeStamina(1);
		for (int i = 0; i < 2 * PlayerInfo.StaminaResumeSeconds; i++) EngineLoop.Step(1);
		// Two resume intervals win back the one point spent and no more.
		Assert.Equal(PlayerInfo.DefaultStamina, PlayerInfo.Singleton.CurStamina);
	}
}
