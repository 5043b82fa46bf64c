/*
 * Exercises the tutorial in-process: KXTutorial chains of events shown as dialogue bubbles, the
 * lobby gates that read finished chains from PlayerPrefs, HardcodeTutorialEventSelector,
 * TutorialActions and TutorialConditions. NewSave gives a test an empty temporary save folder and
 * resets the engine loop. It clears the current tutorial event and input block, and creates a
 * state object reporting the chosen GameState, a Game and the registered bubbles. Lobby tests use
 * LobbyScene.Open instead. Step advances the loop in 0.1 s frames, and Tap presses then releases a
 * touch over two frames, which is how a bubble is dismissed.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The tutorial: a chain runs from a new save to its recorded end, the gates read the record, the
/// selector picks chains, and TutorialConditions parses its rules.
/// </summary>
public class TutorialTests
{
	/// <summary>
	/// Minimal GameState whose reported state the test sets, so the tutorial sees Battle or Lobby
	/// without a real scene.
	/// </summary>
	private class TutorialState : GameState
	{
		public States mState;
		public override States GetStateEnum() { return mState; }
	}

	private static string NewSave(GameState.States state)
	{
		string dir = Path.Combine(Path.GetTempPath(), "tutorial_" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		EngineLoop.Reset();
		Application.persistentDataPath = dir;
		// KXTutorial is a singleton that outlives a test, so the event and input block an earlier
		// test left behind are cleared first.
		KXTutorial.Singleton.SetCurEvent(null);
		KXTutorial.Singleton.SetBlockInput(false);
		new GameObject("State").AddComponent<TutorialState>().mState = state;
		new GameObject("Game").AddComponent<Game>();
		Program.RegisterTutorialBubbles();
		return dir;
	}

	private static void Step(int frames)
	{
		for (int i = 0; i < frames; i++)
		{
			EngineLoop.Step(0.1f);
		}
	}

	private static void Tap()
	{
		// One frame with a touch down at (100, 100), then one with no touches, makes a full tap.
		Input.SetTouches(new Vector2(100, 100));
		Step(1);
		Input.SetTouches();
		Step(1);
	}

	[Fact]
	public void StoryIntroRunsFromNewSaveToItsRecordedEnd()
	{
		string save = NewSave(GameState.States.Battle);
		Battle.SetLevelName("Ep000");
		GameScene.Singleton.IsTutorialUpdate = true;
		new GameObject("BattleTutorial").AddComponent<BattleTutorial>();
		// With level Ep000 and tutorial updates on, chain 180 starts within 15 frames. Its bubble
		// shows event 180's text, input is blocked and game time is paused at scale 0.
		Step(15);

		KXTutorial kxt = KXTutorial.Singleton;
		Assert.Equal(180, kxt.SeriesId);
		DialogueBubble bubble = UnityEngine.Object.FindObjectOfType<DialogueBubble>();
		Assert.Equal(kxt.GetEvent(180).mBubbleText, bubble.transform.Find("Label").GetComponent<UILabel>().text);
		Assert.True(kxt.IsInputBlocked);
		Assert.Equal(0f, GameScene.Singleton.GameTimeScale);

		// Tapping advances to 181 and hides the bubble. 181 then waits: a wave spawn keeps input
		// blocked, and an actor death ends the chain.
		Tap();
		Assert.Equal(181, kxt.CurEvent.mID);
		Assert.Null(UnityEngine.Object.FindObjectOfType<DialogueBubble>());
		Game.Singleton.SendEvent(new WaveSpawnEvent(), null, 0);
		Step(2);
		Assert.True(kxt.IsInputBlocked);
		Game.Singleton.SendEvent(new ActorDieEvent(), null, 0);
		Step(2);

		Assert.False(kxt.HasEvent);
		// Resetting and pointing back at the same save folder means the finished marks are checked
		// as read from that folder: 180 and 181 are set, lobby chain 201 is not.
		EngineLoop.Reset();
		Application.persistentDataPath = save;
		Assert.True(kxt.IsEventFinished(180) && kxt.IsEventFinished(181));
		Assert.False(kxt.IsEventFinished(201));
	}

	[Fact]
	public void CardFlipChainShows201OnTheFlipAnd430OnMainWhoseTapOpensBossMode()
	{
		LobbyScene s = LobbyScene.Open();
		Program.RegisterTutorialBubbles();
		new GameObject("LobbyTutorial").AddComponent<LobbyTutorial>();
		int exceptions = 0;
		// Counts logged exceptions so the chain must also run without any; the callback is removed
		// in finally so later tests are not counted.
		Application.RegisterLogCallback((text, stack, type) => exceptions += type == LogType.Exception ? 1 : 0);
		KXTutorial kxt = KXTutorial.Singleton;
		try
		{
			// Opening the round reward panel starts event 201. Tapping it advances to 430, whose
			// bubble appears only once the main panel is open.
			s.Open<KXPanel>(Lobby.ROUND_REWARD);
			Step(5);
			Assert.Equal(kxt.GetEvent(201).mBubbleText, UnityEngine.Object.FindObjectOfType<DialogueBubble>().transform.Find("Label").GetComponent<UILabel>().text);

			Tap();
			Assert.Equal(430, kxt.CurEvent.mID);
			Step(5);
			Assert.Null(UnityEngine.Object.FindObjectOfType<DialogueBubble>());

			KXMainPanel main = s.Open<KXMainPanel>(Lobby.MAIN);
			Step(5);
			Assert.Equal(kxt.GetEvent(430).mBubbleText, UnityEngine.Object.FindObjectOfType<DialogueBubble>().transform.Find("Label").GetComponent<UILabel>().text);
			Tap();
			Assert.True(kxt.IsEventFinished(430));
			// With 430 finished, the boss mode gate opens and the lobby location becomes
			// BOSS_MODE.
			main.Go2BossMode();
			s.Frames(2);
			Assert.Equal(Lobby.BOSS_MODE.ToString(), Lobby.LocationName);
			Assert.Equal(0, exceptions);
		}
		finally
		{
			Application.RegisterLogCallback(null);
		}
	}

	[Fact]
	public void AFailedStartHookLeavesItsEventWithInputTimeAndBubbleRestored()
	{
		LobbyScene s = LobbyScene.Open();
		Program.RegisterTutorialBubbles();
		new GameObject("LobbyTutorial").AddComponent<LobbyTutorial>();
		KXTutorial kxt = KXTutorial.Singleton;
		// A start hook returning false makes event 201 fail to start: input must stay unblocked,
		// time scale back at 1 and no bubble shown. The hook is reset in finally because the event
		// object is shared with later tests.
		kxt.GetEvent(201).mStart = e => false;
		try
		{
			s.Open<KXPanel>(Lobby.ROUND_REWARD);
			Step(5);
			Assert.False(kxt.IsInputBlocked);
			Assert.Equal(1f, GameScene.Singleton.GameTimeScale);
			Assert.Null(UnityEngine.Object.FindObjectOfType<DialogueBubble>());
		}
		finally
		{
			kxt.GetEvent(201).mStart = null;
		}
	}

	[Theory]
	[InlineData("0")]
	[InlineData("-1")]
	public void MoveToWithoutAPositiveDurationLeavesTheHeroWhereItStands(string duration)
	{
		NewSave(GameState.States.Battle);
		Step(1);
		SuperMan hero = new GameObject("Hero").AddComponent<SuperMan>();
		GameScene.Singleton.mSuperMan = hero;
		hero.transform.position = new Vector3(1f, 2f, 3f);
		TutorialEvent e = new TutorialEvent();
		// The third field after the action name is the duration, here 0 or negative; after both
		// the start and the update call the hero must still stand at (1, 2, 3).
		e.mCustomAction = "SuperMan_MoveTo|100|200|" + duration + "|0|0|0";
		TutorialActions action = new TutorialActions();

		action.Action_S(e);
		action.Action_U(e);
		Assert.Equal(new Vector3(1f, 2f, 3f), hero.transform.position);
	}

	[Fact]
	public void FloatingBubbleWithoutAGuiCameraShowsItsEvent()
	{
		NewSave(GameState.States.Battle);
		// A prefab built by hand with the child paths the floating bubble reads, registered under
		// BUBBLE_PATH so LoadBubble finds it.
		GameObject prefab = new GameObject("FloatingBubble");
		prefab.SetActive(false);
		FloatingBubble fb = prefab.AddComponent<FloatingBubble>();
		fb.mBubbleObject = Program.Child(prefab, "Bubble");
		Program.Child(prefab, "Bubble/Label").AddComponent<UILabel>();
		Program.Child(prefab, "Bubble/SamplePic").AddComponent<UISprite>();
		Program.Child(prefab, "Bubble/Portrait/Sprite").AddComponent<UISprite>();
		Program.Child(prefab, "Bubble/Name").AddComponent<UILabel>();
		fb.mClickSpr = Program.Child(prefab, "Click").AddComponent<SkeletonAnimation>();
		Resources.Register(KXTutorial.BUBBLE_PATH + "FloatingBubble", prefab);
		prefab.SetActive(true);
		TutorialBubble bubble = KXTutorial.Singleton.LoadBubble(TutorialEvent.BubbleStyle.Floating);
		// The bubble is deactivated first; SetParam must activate it and put the event's text on
		// Bubble/Label.
		bubble.gameObject.SetActive(false);
		TutorialEvent e = new TutorialEvent();
		e.mBubbleText = "Tap";

		bubble.SetParam(e);
		Assert.True(bubble.gameObject.activeSelf);
		Assert.Equal("Tap", bubble.transform.Find("Bubble/Label").GetComponent<UILabel>().text);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void FinishedChainsOpenTheGatesThatReadThem(bool finished)
	{
		LobbyScene s = LobbyScene.Open();
		foreach (int id in new[] { 180, 201, 430 })
		{
			// Marks all three chains finished or not. The gates then differ: the lottery's low
			// reward is 2000 only while unfinished, boss mode opens only when finished, and story
			// mode loads Battle only when unfinished.
			PlayerPrefs.SetInt(KXTutorial.TUTORIAL_FINISHED + id, finished ? 1 : 0);
		}
		KXMainPanel main = s.Panel<KXMainPanel>();
		string loaded = null;
		// Recording the requested scene name instead of building it shows whether story mode tried
		// to load Battle.
		EngineLoop.SceneBuilder = name => loaded = name;

		GameData.Singleton.Lottery();
		Assert.Equal(!finished, GameData.Singleton.LotteryCard.LowReward.Qty == 2000);
		main.Go2BossMode();
		s.Frames(2);
		Assert.Equal(finished, Lobby.LocationName == Lobby.BOSS_MODE.ToString());
		main.Go2StoryMode();
		s.Frames(5);
		Assert.Equal(finished ? null : "Battle", loaded);
	}

	[Fact]
	public void SelectorStartsTheFirstUnfinishedChainAtTheLocationAndWalksIt()
	{
		NewSave(GameState.States.Lobby);
		LobbyTutorial proc = new GameObject("LobbyTutorial").AddComponent<LobbyTutorial>();
		HardcodeTutorialEventSelector selector = new HardcodeTutorialEventSelector();
		// Location 1 has no chain. Location 29 starts 201, which is followed by 430 and then
		// nothing. Once 201 is marked finished, the selector returns null at 29 as well.
		Lobby.LocationName = "1";
		Assert.Null(selector.SelectSeries(proc));

		Lobby.LocationName = "29";
		TutorialEvent first = selector.SelectSeries(proc);
		Assert.Equal(201, first.mID);
		Assert.Equal(430, selector.Next(first).mID);
		Assert.Null(selector.Next(selector.Next(first)));

		PlayerPrefs.SetInt(KXTutorial.TUTORIAL_FINISHED + 201, 1);
		Assert.Null(selector.SelectSeries(proc));
	}

	[Theory]
	[InlineData("RountHitCount>3", 4, 100, true)]
	[InlineData("RountHitCount>=3", 3, 100, true)]
	[InlineData("RountHitCount>3|SuperManHPRatio<30", 0, 29.9f, true)]
	[InlineData("SuperManHPRatio[float]<29.5", 0, 29.9f, false)]
	[InlineData("RountHitCount3", 9, 100, false)]
	[InlineData("EnemyCount>3", 9, 100, false)]
	public void ConditionsHoldWhenAnyParsedRuleHolds(string rules, int hits, float hp, bool holds)
	{
		NewSave(GameState.States.Battle);
		// Rules joined by | hold when any one holds: with hits at 0, >3 fails but HP 29.9 < 30
		// passes. The [float] form compares 29.9 < 29.5 and fails, a rule with no operator fails,
		// and EnemyCount>3 fails even with hits at 9.
		GameScene.Singleton.mBattleResultModel = new BattleResultModel();
		GameScene.Singleton.mBattleResultModel.RoundHitCount = hits;
		GameScene.Singleton.mSuperMan = new GameObject("Hero").AddComponent<SuperMan>();
		GameScene.Singleton.mSuperMan.SetMaxHP(100);
		GameScene.Singleton.mSuperMan.SetHP(hp);

		Assert.Equal(holds, new TutorialConditions(rules).Satisfy());
	}
}
