/*
 * Drives the game's battle flow frame by frame through EngineLoop in fixed 0.02 s steps and checks
 * what lands in GameData, PlayerInfo, the scene and the saved tables. The constructor loads the
 * game data, snapshots the current gang's armor level, leftover exp and the current stage, clears
 * the shared singletons, points persistentDataPath at a fresh temp folder, registers the combat
 * prefabs and installs BuildScene before creating the Game object. Dispose puts the snapshot back
 * and clears the shared state again, because the loaded data outlives each test. Tests enter a
 * battle through StartStory or a scene load, then advance with Run until a condition holds; Run
 * never fails by itself, so each test asserts afterwards.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;
using static CombatPrefabs;

/// <summary>
/// A battle from its start in the lobby's way (SwitchSceneAsyncWaitSignal to the Player's Battle
/// scene) to its end in the Lobby, with the battle's prefabs built by CombatPrefabs: story win on
/// a shipped stage with the card flip and the saved result, loss with revive and the fail flow,
/// boss-mode win, free gift and battle shop, the tutorial stage; and the rules: exp to level,
/// stage unlock, wave spawn conditions; pilots, homing missiles, effects, lasers and the hero's
/// skills in a running battle. The lobby that follows is LobbyScene's with the result
/// panel and the card panel added.
/// </summary>
public class BattleTests : IDisposable
{
	/// <summary>
	/// The same scene object is used across every scene switch; its state is cleared through
	/// OnGameUninitialize rather than by taking a new reference.
	/// </summary>
	GameScene mScene = GameScene.Singleton;
	/// <summary>
	/// Set only by BuildScene when the Lobby scene is built, so it is null until a test reaches the
	/// lobby.
	/// </summary>
	LobbyScene mLobby;
	Gang mGang;
	/// <summary>
	/// Level, leftover exp and stage are read before ResetShared runs and are written back in
	/// Dispose, since the exp test changes the armor level.
	/// </summary>
	int mLevel;
	float mExp;
	StageInfo mStage;

	public BattleTests()
	{
		DataLoading.EnsureGameData();
		mGang = GameData.Singleton.CurrentGang;
		mLevel = mGang.ArmorM.Level;
		mExp = mGang.ExpLeft;
		mStage = GameData.Singleton.CurrentStage;
		ResetShared();
		EngineLoop.Reset();
		// A new Guid per test gives an empty save folder, so files written by one test are never
		// read by the next.
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "battle_" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Application.persistentDataPath);
		CombatPrefabs.RegisterAll("Enemy_Prefab_80010", "Enemy_Prefab_81020");
		CombatPrefabs.Bullet("Boss", "Bullet_Boss");
		CombatPrefabs.Boss(90010);
		GameObject warning = CombatPrefabs.Prefab("Warning_Prefab_86010");
		warning.AddComponent<Aircraft>().DieEffect = string.Empty;
		CombatPrefabs.Register("Prefabs/Boss/Warning_Prefab_86010", warning);
		// Installed before the Game object exists, so every scene loaded from here on, the Lobby
		// included, is built by BuildScene.
		EngineLoop.SceneBuilder = BuildScene;
		new GameObject("Game").AddComponent<Game>();
		// One step lets the new Game component run its first frame before any test acts.
		EngineLoop.Step(0.02f);
	}

	// The game's data stays loaded for the other tests: they find it as before.
	public void Dispose()
	{
		// Level is set before the leftover exp, the same order the exp test uses when it sets up
		// its start values.
		mGang.SetArmorLevel(mLevel);
		mGang.UpdateExpLeft(mExp);
		GameData.Singleton.CurrentStage = mStage;
		ResetShared();
		EngineLoop.Reset();
	}

	/// <summary>
	/// Resets every shared value the tests change: the gift test leaves the time scale at 0 if it
	/// fails midway, and the lobby tests rely on UIID and the tutorial state starting cleared.
	/// </summary>
	void ResetShared()
	{
		GameData.Singleton.BattleResultModel.BattleStatus = BattleResultModel.Status.Normal;
		GameData.Singleton.LotteryCard.LotteryList.Clear();
		PlayerInfo.Singleton.VipDueDate = 0;
		Game._GameMode = Game.GameMode.Story;
		Lobby.UIID = Lobby.BACK_LOCKED;
		KXTutorial.Singleton.SetCurEvent(null);
		KXTutorial.Singleton.SetSeriesId(0);
		KXTutorial.Singleton.SetBlockInput(false);
		mScene.OnGameUninitialize();
		mScene.SetGameTimeScale(1);
	}

	/// <summary>
	/// Scenes other than the Lobby are built by Program.BuildScene; the Lobby also gets the
	/// round-reward card panel and the battle result panel, wired into the lobby's fields, which
	/// the result tests below open.
	/// </summary>
	void BuildScene(string name)
	{
		if (name != "Lobby")
		{
			Program.BuildScene(name);
			return;
		}
		LobbyScene.RegisterPrefabs();
		LobbyScene.Prefab(KXItemUIStruct.PREFAB_UI_ITEM_LOTTERY_CARD, typeof(KXLotteryCardItem));
		mLobby = new LobbyScene();
		mLobby.Build();
		KXLotteryCardPanel cards = Program.Child(mLobby.UIRoot, "RoundRewardPanel").AddComponent<KXLotteryCardPanel>();
		// Filled with 0 items here; the card items the story test clicks on are added by the panel
		// itself once the lobby runs a few frames.
		LobbyScene.Fill(cards, 0);
		mLobby.Lobby.RoundRewardPanel = cards;
		KXBattleResultPanel result = Program.Child(mLobby.UIRoot, "BattleResultPanel").AddComponent<KXBattleResultPanel>();
		mLobby.Lobby.BattleResultPanel = result;
		result.mStoryWinCount = Program.Child(result.gameObject, "Story");
		result.mBossWinCount = Program.Child(result.gameObject, "Boss");
		result.mFail = Program.Child(result.gameObject, "Fail");
		// Each path gets a UILabel so the result panel has a label to write into for every time,
		// kill, score and coin line it shows.
		foreach (string path in new[] { "Story/Result/CompleteTime/TimeText", "Story/Result/KillEnemy/KillText", "Story/Result/ScoreAddition/Num",
			"Story/Result/CoinIcon/CoinText", "Story/Result/CoinAddition/Num", "Story/Score/Group/ScoreText", "Story/Coin/Group/Text",
			"Boss/Result/CompleteTime/TimeText", "Boss/Result/BaseScore/Text", "Boss/Result/ScoreAddition/Num", "Boss/Score/Group/ScoreText",
			"Boss/Buttons/RewardIcon/RewardName", "Boss/Buttons/RewardIcon/RewardQty" })
			Program.Child(result.gameObject, path).AddComponent<UILabel>();
		Program.Child(result.gameObject, "Boss/Buttons/RewardIcon").AddComponent<UISprite>();
		// Only the objects are needed at these paths; they carry no component.
		foreach (string path in new[] { "Story/Star/1/star", "Story/Star/2/star", "Story/Star/3/star", "Story/Buttons", "Boss/ChallengeSuccess/Vip", "Boss/Double" })
			Program.Child(result.gameObject, path);
	}

	/// <summary>
	/// Maps a goods id to the player's count of it: 10003 gives TotalCoin, 10004 TotalShield, 10006
	/// TotalBomb, 10007 TotalDiamond, and any other id the material package quantity; a card won in
	/// the lottery is checked with it before and after.
	/// </summary>
	static int Owned(int goods)
	{
		PlayerInfo p = PlayerInfo.Singleton;
		return goods == 10003 ? p.TotalCoin : goods == 10004 ? p.TotalShield : goods == 10006 ? p.TotalBomb
			: goods == 10007 ? p.TotalDiamond : GameData.Singleton.MaterialPackage.GetQtyById(goods);
	}

	/// <summary>
	/// With no container given, the easy stages are used, and the first stage in the list becomes
	/// current; the scene is uninitialized before the switch so the battle starts from cleared
	/// state and waits on the scene's reset signal.
	/// </summary>
	void StartStory(string level, StageContainer stages = null)
	{
		Game._GameMode = Game.GameMode.Story;
		GameData.Singleton.CurrentStage = (stages ?? GameData.Singleton.EasyStageContainer).StageList[0] as StageInfo;
		Battle.SetLevelName(level);
		mScene.OnGameUninitialize();
		Game.Singleton.SwitchSceneAsyncWaitSignal("Battle", mScene.ResetSignal, mScene.SignalCheck, true);
	}

	/// <summary>
	/// A null current state, as before the first switch completes, counts as not in any state.
	/// </summary>
	static bool InState(GameState.States s)
	{
		return Game.Singleton.CurrentState != null && Game.Singleton.CurrentState.GetStateEnum() == s;
	}

	/// <summary>
	/// The condition is checked before each step, so a true condition steps nothing; the default
	/// cap of 3000 steps is 60 simulated seconds.
	/// </summary>
	static void Run(Func<bool> until, int frames = 3000)
	{
		for (int i = 0; i < frames && !until(); i++)
			EngineLoop.Step(0.02f);
	}

	/// <summary>
	/// Counts each actor the callback is called for; the callback returns false every time.
	/// </summary>
	int Aircrafts()
	{
		int n = 0;
		mScene.IterateActors(a => { n++; return false; });
		return n;
	}

	void KillAll()
	{
		// Only actors still alive get HP 0, so actors already dying are left alone.
		mScene.IterateActors(a => { if (a.IsAlive) a.SetHP(0); return false; });
	}

	// Runs until the hero fights (after his fly-in and the Ready-Go).
	void RunToPlay()
	{
		// Both conditions are needed: the state turns to Battle while the hero is still flying in,
		// and he only fights once his behavior reaches ALIVE.
		Run(() => InState(GameState.States.Battle) && mScene.mSuperMan != null
			&& mScene.mSuperMan.BehaviorFSM.CurrentBehavior == (int)SuperMan.AIState.ALIVE);
		Assert.Equal((int)SuperMan.AIState.ALIVE, mScene.mSuperMan.BehaviorFSM.CurrentBehavior);
	}

	[Fact]
	public void StoryStageWonByKillingAllWavesEndsInTheLobbyCardFlipWithTheResult()
	{
		StartStory("Ep001");
		RunToPlay();
		SuperMan sm = mScene.mSuperMan;
		int frames = 0;
		// The hero's HP is reset to 60% of max every frame while all actors are killed; the loop's
		// own count stops it after 2000 frames even if the lobby is never reached.
		Run(() =>
		{
			sm.SetHP(sm.MaxHP * 0.6f);
			KillAll();
			return ++frames > 2000 || InState(GameState.States.Lobby);
		});

		Assert.True(InState(GameState.States.Lobby));
		Assert.Equal(Lobby.ROUND_REWARD, Lobby.UIID);
		BattleResultModel r = GameData.Singleton.BattleResultModel;
		Assert.Equal(BattleResultModel.Status.Success, r.BattleStatus);
		Assert.Equal(4, r.RoundKill);
		Assert.Equal(2, r.RoundStars);
		Assert.True(r.RoundCoin > 0);

		// A card flipped in the card panel is granted with the round when leaving the result panel.
		mLobby.Frames(3);
		GameObject card = mLobby.Panel<KXLotteryCardPanel>().GoItems.GetComponentInChildren<KXLotteryCardItem>().gameObject;
		// The click handler is called directly, standing in for a tap on the card.
		UIEventListener.Get(card).onClick(card);
		Assert.Single(GameData.Singleton.LotteryCard.LotteryList);
		RewardModel won = (RewardModel)GameData.Singleton.LotteryCard.LotteryList[0];
		int owned = Owned(won.ItemId);

		// Leaving the result panel saves the round.
		StageInfo stage = GameData.Singleton.CurrentStage;
		Gang g = GameData.Singleton.CurrentGang;
		int coin = PlayerInfo.Singleton.TotalCoin, kills = PlayerInfo.Singleton.TotalKill;
		int replayed = stage.Result == null ? 0 : stage.Result.StageReplayed;
		// Level and leftover exp are folded into one number, level times 10000 plus the rest, so a
		// change in either shows up in the inequality below.
		float exp = g.ArmorM.Level * 10000 + g.ExpLeft;
		mLobby.Open<KXBattleResultPanel>(Lobby.BATTLE_RESULT).BackHome();
		mLobby.Frames(30);
		Assert.Empty(GameData.Singleton.LotteryCard.LotteryList);
		// When the card won is coins (10003), its quantity and the round's coins both land in
		// TotalCoin: owning 1000, winning 50 and a RoundCoin of 30 gives 1080.
		coin += won.ItemId == 10003 ? won.Qty : 0;
		Assert.Equal(owned + won.Qty + (won.ItemId == 10003 ? r.RoundCoin : 0), Owned(won.ItemId));
		Assert.Equal(coin + r.RoundCoin, PlayerInfo.Singleton.TotalCoin);
		Assert.Equal((coin + r.RoundCoin).ToString(), LobbyScene.Saved("TotalCoin"));
		Assert.Equal(kills + 4, PlayerInfo.Singleton.TotalKill);
		// The saved replay count for stage row 1 of the easy result table must be one more than
		// the stage's count before, or 1 on a first clear.
		Assert.Equal((replayed + 1).ToString(), LobbyScene.Saved(DbUtil.TABLE_BATTLE_RESULT_EASY, "1", 12));
		Assert.True(GameData.Singleton.EasyStageContainer.MaxStage >= 1);
		Assert.NotEqual(exp, g.ArmorM.Level * 10000 + g.ExpLeft);
		// Each total-kill achievement is either complete or tracks the player's total kill count
		// exactly.
		foreach (MissionModel m in GameData.Singleton.MissionContainer.getMissionList(MissionContainer.ACHIEVE_MISSION))
			if (m.ActionID == MissionContainer.ACHIEVE_TOTAL_KILL_ENEMY)
				Assert.True(m.IsComplete || m.CompleteProgress == PlayerInfo.Singleton.TotalKill);
	}

	[Fact]
	public void HeroKilledOffersReviveForDiamondsAndGivingUpOpensTheFailResult()
	{
		StartStory("Ep001");
		RunToPlay();
		Battle battle = UnityEngine.Object.FindObjectOfType<Battle>();
		SuperMan sm = mScene.mSuperMan;
		sm.SetHP(0);
		// At most 50 steps, one simulated second, for the revive panel to appear after the hero's
		// HP reaches 0.
		Run(() => battle.Revive.gameObject.activeSelf, 50);
		Assert.Equal(BattleResultModel.Status.Fail, GameData.Singleton.BattleResultModel.BattleStatus);

		// Exactly the revive price is given, so a paid revive leaves 0 diamonds, checked below.
		PlayerInfo.Singleton.TotalDiamond = battle.Revive.ExpendDiamondCount;
		battle.FirstRevive();
		// FirstRevive keeps the revive panel open; NormalRevive is the call that pays, revives and
		// closes it.
		Assert.True(battle.Revive.gameObject.activeSelf);
		battle.NormalRevive();
		Assert.False(battle.Revive.gameObject.activeSelf);
		Assert.True(sm.IsAlive);
		Assert.Equal(0, PlayerInfo.Singleton.TotalDiamond);
		Assert.Equal(1, mScene.mBattleResultModel.RoundResurrect);

		// A second death goes to the revive panel again; giving up this time takes the game to the
		// lobby with the fail result shown.
		sm.SetHP(0);
		Run(() => battle.Revive.gameObject.activeSelf, 50);
		battle.GiveUp();
		Run(() => InState(GameState.States.Lobby), 50);
		Assert.True(InState(GameState.States.Lobby));
		Assert.Equal(Lobby.BATTLE_RESULT, Lobby.UIID);
		mLobby.Frames(3);
		Assert.NotNull(mLobby.DialogItem<KXDialogItemFast>());
		Assert.True(UnityEngine.Object.FindObjectOfType<KXBattleResultPanel>().mFail.activeSelf);
	}

	[Fact]
	public void ABattleAfterAnotherTakesTheEnemyTableOfItsOwnDifficulty()
	{
		StartStory("Ep001");
		RunToPlay();
		// The easy table scores enemy 80010 at 10 and the normal table at 20, so the second assert
		// shows the second battle reloaded its own table.
		Assert.Equal(10, mScene.AllAircraftInfo[80010].mScore);	// EnemySettingEasy.csv
		StartStory("Ep001", GameData.Singleton.NormalStageContainer);
		RunToPlay();
		Assert.Equal(StageDifficulty.NORMAL, mScene.SDifficulty);
		Assert.Equal(20, mScene.AllAircraftInfo[80010].mScore);	// EnemySettingNormal.csv
	}

	[Fact]
	public void BossModeWonAfterTheWarningEndsInTheLobbyResult()
	{
		Game._GameMode = Game.GameMode.BossMode;
		GameData.Singleton.CurrentBC = GameData.Singleton.BcContainer.ConfigList[0].DiffList[0];
		Battle.SetLevelName(null);
		mScene.OnGameUninitialize();
		Game.Singleton.SwitchSceneAsyncWaitSignal("Battle", mScene.ResetSignal, mScene.SignalCheck, true);
		// The count is set after the switch is requested but before any frame runs; winning uses
		// one challenge, leaving 2.
		GameData.Singleton.BossChallengeCount = 3;
		BossConfig b = GameData.Singleton.CurrentBC;
		// The reward item count is read before the fight, so the assert below checks that exactly
		// RewardQty was added.
		int reward = GameData.Singleton.MaterialPackage.GetQtyById(b.RewardItem);
		RunToPlay();
		Run(() => { KillAll(); return InState(GameState.States.Lobby); });

		Assert.Equal(Lobby.BATTLE_RESULT, Lobby.UIID);
		Assert.Equal(BattleResultModel.Status.Success, GameData.Singleton.BattleResultModel.BattleStatus);
		Assert.Equal(1, GameData.Singleton.BattleResultModel.RoundBossDeath);
		mLobby.Frames(3);
		Assert.Equal(2, GameData.Singleton.BossChallengeCount);
		Assert.Equal(reward + b.RewardQty, GameData.Singleton.MaterialPackage.GetQtyById(b.RewardItem));
	}

	[Fact]
	public void PickedUpGiftPausesForTheGiftPanelGrantsItsCoinsAndResumesAndABattleGiftWithoutDiamondsOpensTheShop()
	{
		PlayerPrefs.SetInt(KXTutorial.TUTORIAL_FINISHED + 430, 1);
		StartStory("Ep001");
		RunToPlay();
		Battle battle = UnityEngine.Object.FindObjectOfType<Battle>();
		FreeGift gift = new GameObject("Item_Prefab_FreeGift").AddComponent<FreeGift>();
		gift.Pid = 100;
		// Sending the collision event stands in for the hero flying into the gift; one step later
		// the game is paused for the gift panel.
		Game.Singleton.SendEvent(new SuperManCollideWithItem { mSuperMan = mScene.mSuperMan, mItem = gift }, null, 0);
		EngineLoop.Step(0.02f);
		Assert.Equal(0, mScene.GameTimeScale);
		Assert.Equal(100, battle.KXGiftPackagePanel.gItem.GiftData.ProductId);

		int coin = PlayerInfo.Singleton.TotalCoin;
		battle.KXGiftPackagePanel.Purchase();
		Assert.Equal(coin + 100, PlayerInfo.Singleton.TotalCoin);
		Assert.Equal(1, mScene.GameTimeScale);

		// The battle pack takes 10 diamonds for a bomb and a shield, the hero's in this battle and saved.
		PlayerInfo.Singleton.TotalDiamond = 25;
		int bombs = PlayerInfo.Singleton.TotalBomb, shields = PlayerInfo.Singleton.TotalShield;
		// Pack 102 costs 10 diamonds: 25 becomes 15, and the hero's bomb and shield counts rise by
		// one each.
		battle.PopFreeGift(102);
		battle.KXGiftPackagePanel.Purchase();
		Assert.Equal(15, PlayerInfo.Singleton.TotalDiamond);
		Assert.Equal(new[] { bombs + 1, shields + 1 }, new[] { mScene.mSuperMan.BombNum, mScene.mSuperMan.ShieldNum });
		// One step is needed before the shield count appears in the saved values.
		EngineLoop.Step(0.02f);
		Assert.Equal((shields + 1).ToString(), LobbyScene.Saved("TotalShield"));

		// Short of diamonds, it opens the shop, whose cards pay real money: unpaid grants nothing.
		PlayerInfo.Singleton.TotalDiamond = 0;
		battle.PopFreeGift(102);
		battle.KXGiftPackagePanel.Purchase();
		Assert.True(battle.BattlePurchase.gameObject.activeSelf);
		EngineLoop.Step(0.02f);
		KXPurchaseCardItem card = battle.BattlePurchase.KXPurchase.CardItems[0];
		GameObject button = card.kxButton.gameObject;
		// With PaymentStub.Result at 1, the value it is put back to right after, the click grants
		// no diamonds; with Result 0 the same click grants the card's AddQty.
		UIEventListener.Get(button).onClick(button);
		Assert.Equal(0, PlayerInfo.Singleton.TotalDiamond);
		Billing.PaymentStub.Result = 0;
		UIEventListener.Get(button).onClick(button);
		Billing.PaymentStub.Result = 1;
		Assert.Equal(((Diamond)card.o).AddQty, PlayerInfo.Singleton.TotalDiamond);
		// Closing the shop resumes the game, the time scale going back from 0 to 1.
		battle.BattlePurchase.Close();
		Assert.Equal(1, mScene.GameTimeScale);
	}

	[Fact]
	public void FirstStoryStartFliesTheTutorialStageEp000WithoutPauseSkillOrShield()
	{
		// The lobby opens on its main panel, and starting story mode from there leads to Ep000
		// rather than the level set by StartStory.
		Lobby.UIID = Lobby.MAIN;
		Application.LoadLevel("Lobby");
		Run(() => InState(GameState.States.Lobby), 5);
		mLobby.Frames(3);
		mLobby.Panel<KXMainPanel>().Go2StoryMode();
		RunToPlay();

		Assert.Equal("Ep000", Battle.LevelName);
		foreach (string hidden in new[] { "Pasue", "skill_bg", "shield_bg" })
			Assert.False(Game.NGUIRoot.transform.Find(hidden).gameObject.activeSelf);
		Run(() => Aircrafts() > 0, 100);
		// The tutorial stage's first spawn is a single aircraft, checked once at least one has
		// appeared within 100 steps.
		Assert.Equal(1, Aircrafts());
	}

	[Fact]
	public void StageExpRaisesTheArmorLevelByTheTableKeepingTheRestAndAPassedStageOpensTheNext()
	{
		Gang g = GameData.Singleton.CurrentGang;
		// Level 1 with 10 exp left, plus the stage's 540, is the 550 the exp rule below is traced
		// from.
		g.SetArmorLevel(1);
		g.UpdateExpLeft(10);
		Game._GameMode = Game.GameMode.Story;
		// StageID 3 marked as a success is why the easy clear count must reach at least 3.
		GameData.Singleton.CurrentStage = new StageInfo { StageID = 3, ChapterID = 1, SDifficulty = StageDifficulty.EASY, ExpAccquired = 540 };
		GameData.Singleton.BattleResultModel.BattleStatus = BattleResultModel.Status.Success;
		Lobby.UIID = Lobby.BATTLE_RESULT;
		Application.LoadLevel("Lobby");
		Run(() => InState(GameState.States.Lobby), 5);
		mLobby.Frames(3);
		mLobby.Panel<KXBattleResultPanel>().BackHome();
		mLobby.Frames(30);

		// Level 1 needs 200 and level 2 needs 300 (ArmorUpgRequirement.csv): 550 gives level 3 and 50.
		Assert.Equal(3, g.ArmorM.Level);
		Assert.Equal(50, g.ExpLeft);
		Assert.True(PlayerInfo.Singleton.StageClearedEasy >= 3);
		Assert.Equal(PlayerInfo.Singleton.StageClearedEasy.ToString(), LobbyScene.Saved("StageClearedEasy"));
	}

	[Fact]
	public void WavesComeOnTimeThenWhenTheWaveBeforeIsGoneThenOnTheirTimerAfterTheirWave()
	{
		StartStory("Ep001");
		RunToPlay();
		// The hero holds fire, so only the test kills.
		mScene.mSuperMan.BehaviorFSM.Switch2((int)SuperMan.AIState.EXIT, false);
		// Timeline in 0.02 s steps: nothing in the first 25 steps (0.5 s), two enemies by the next
		// 100, still two after 100 more, since the next wave does not come on time alone.
		Run(() => Aircrafts() > 0, 25);
		Assert.Equal(0, Aircrafts());
		Run(() => Aircrafts() == 2, 100);
		Assert.Equal(2, Aircrafts());
		Run(() => false, 100);
		Assert.Equal(2, Aircrafts());

		// Killing the wave brings the next one within 10 steps; its follower stays away for the
		// next 90 steps and comes within 20 after, 1.8 to 2.4 s after the kill.
		KillAll();
		Run(() => Aircrafts() == 1, 10);
		Assert.Equal(1, Aircrafts());
		Run(() => Aircrafts() == 2, 90);
		Assert.Equal(1, Aircrafts());
		Run(() => Aircrafts() == 2, 20);
		Assert.Equal(2, Aircrafts());
	}

	// A battle where the hero holds fire and takes no harm, for the pickups, pets and skills below.
	SuperMan QuietHero()
	{
		StartStory("Ep001");
		RunToPlay();
		SuperMan sm = mScene.mSuperMan;
		sm.BehaviorFSM.Switch2((int)SuperMan.AIState.EXIT, false);
		sm.Invincible = true;
		return sm;
	}

	Aircraft Spawn(string name, Vector3 pos)
	{
		// The prefab is loaded as an aircraft, put in faction 1 with an empty aircraft and drop
		// info, initialized and then handed to the scene so the scene's iteration and collisions
		// see it.
		Aircraft a = AssetsManager.Singleton.LoadGameObjectByResType(name, "Prefabs/Aircraft", AssetsManager.ResType.Aircraft).GetComponent<Aircraft>();
		a.transform.position = pos;
		a.SetFaction(1);
		a.SetAircraftInfo(new AircraftInfo());
		a.SetDropInfo(new ItemDropInfo());
		a.OnGameInitialize();
		mScene.OnAircraftSpawn(a);
		return a;
	}

	[Fact]
	public void ASecondPilotIsRescuedOnlyAfterItsOwnTimeNearTheHero()
	{
		// The rescue bar prefab starts empty, with fillAmount 0.
		GameObject bar = Prefab("Rescue_Bar");
		bar.AddComponent<UISprite>().fillAmount = 0;
		Register("Prefabs/Effect/Rescue_Bar", bar);
		GameObject pilot = Prefab("Pilot_Test");
		pilot.AddComponent<Pilot>().DieEffect = string.Empty;
		Register("Prefabs/Aircraft/Pilot_Test", pilot);
		SuperMan sm = QuietHero();

		// The first pilot, two units to the hero's right, is rescued within 200 steps (4 s); the
		// second, spawned at the same place, is still there after 50 steps and rescued within 100
		// more, so it waits out its own time.
		Aircraft first = Spawn("Pilot_Test", sm.transform.position + Vector3.right * 2);
		Run(() => first.IsDead, 200);
		Assert.True(first.IsDead);
		Aircraft second = Spawn("Pilot_Test", sm.transform.position + Vector3.right * 2);
		Run(() => second.IsDead, 50);
		Assert.False(second.IsDead);
		Run(() => second.IsDead, 100);
		Assert.True(second.IsDead);
	}

	[Fact]
	public void AHomingMissileLocksOnATargetAcrossTheBackwardHeadingAndFliesItsHeadingToIt()
	{
		QuietHero();
		Aircraft target = Spawn("Enemy_Prefab_80010", new Vector3(0.5f, 0, 1));
		target.Invincible = true;
		GameObject go = new GameObject("Missile_Test");
		go.AddComponent<BoxCollider>().isTrigger = true;
		Missile m = go.AddComponent<Missile>();
		m.Speed = 5;
		// Euler(0, 180, 0) turns forward (0, 0, 1) into (0, 0, -1), so the missile at z 5 starts
		// heading towards the target at (0.5, 0, 1).
		go.transform.position = new Vector3(0, 0, 5);
		go.transform.rotation = Quaternion.Euler(0, 180, 0);
		m.SetLocomotion(0, 0, 1);
		mScene.OnSpawnProjectile(m);
		float before = Vector3.Distance(go.transform.position, target.transform.position);
		// Ten steps at speed 5 cover at most 1 unit; the asserts need at least 0.5 of it along z
		// and at least 0.5 closer to the target.
		Run(() => false, 10);
		Assert.True(go.transform.position.z < 4.5f);
		Assert.True(Vector3.Distance(go.transform.position, target.transform.position) < before - 0.5f);
	}

	[Fact]
	public void ASpineEffectWithALoopingAnimationPlaysOnAndALaserWithoutSpeedSpansTheScene()
	{
		SuperMan sm = QuietHero();
		GameObject fx = new GameObject("Spine_Test");
		SpineEffect spine = fx.AddComponent<SpineEffect>();
		foreach (bool loop in new[] { true, false })
		{
			// One child loops an idle animation and the other plays once; the effect must still be
			// playing after five steps.
			SkeletonAnimation anim = Program.Child(fx, loop ? "loop" : "once").AddComponent<SkeletonAnimation>();
			anim.loop = loop;
			anim.AnimationName = loop ? "idle" : "boom";
		}
		spine.Initialize();

		GameObject beam = Prefab("Laser_Test");
		beam.AddComponent<LineRenderer>();
		Laser laser = beam.AddComponent<Laser>();
		Register("Prefabs/Projectiles/Armor/Laser_Test", beam);
		GameObject gun = Program.Child(sm.gameObject, "laser");
		LaserEmitter emitter = gun.AddComponent<LaserEmitter>();
		emitter.BulletPrefab = laser;
		emitter.HitEffect = emitter.ShotEffect = string.Empty;
		emitter.SetOwner(sm);
		emitter.Initialize(true);
		for (int i = 0; i < 5; i++)
		{
			emitter.OnGameUpdate(0.02f);
			EngineLoop.Step(0.02f);
		}
		Assert.True(spine.isPlaying);
		// A laser with no speed reaches at least from the gun's z to the scene's height after five
		// updates.
		Assert.True(emitter.Laser.EndPosition.z >= Game.SceneHeight - gun.transform.position.z);
	}

	[Fact]
	public void TheBlackHoleOpensMidSceneAndASwitchedOutHeroFliesUpAndHidesWithinASecond()
	{
		GameObject cutin = Prefab("Skill_Cutin_Effect");
		cutin.AddComponent<SkeletonAnimation>();
		Register("Prefabs/Effect/Skill_Cutin_Effect", cutin);
		GameObject audio = Prefab("Effect_Audio");
		audio.AddComponent<AudioSource>();
		Register("Prefabs/Effect/Effect_Audio", audio);
		GameObject hole = Prefab("Bomb_HXSM");
		hole.AddComponent<BlackHole>();
		Register("Prefabs/Projectiles/Armor/Bomb_HXSM", hole);
		SuperMan sm = QuietHero();

		new HXSM_Boom_BlackHole(sm, "Bomb_HXSM").SpellCast();
		// The black hole's z must equal the midpoint of SceneZero.y and SceneHeight to 3 decimal
		// places.
		Assert.Equal((Game.SceneZero.y + Game.SceneHeight) / 2, UnityEngine.Object.FindObjectOfType<BlackHole>().transform.position.z, 3);
		Run(() => !mScene.Bombing, 10);
		Assert.False(mScene.Bombing);

		SwitchArmor sa = new SwitchArmor(sm, null);
		// Both ids are the current gang's, so the switch leaves and re-enters with the same armor.
		sa.AfterSwitchGangID = sa.beforeSwitchGangID = mGang.Id;
		sa.Leave();
		float z = sm.transform.position.z;
		// 60 steps of 0.02 s in which the switch is updated by hand as well as by the engine loop.
		for (int i = 0; i < 60; i++)
		{
			sa.OnGameUpdate(0.02f);
			EngineLoop.Step(0.02f);
		}
		// After the switch the scene holds a new hero object; the old one has moved up in z and
		// been deactivated.
		Assert.NotSame(sm, mScene.mSuperMan);
		Assert.True(sm.transform.position.z > z);
		Assert.False(sm.gameObject.activeSelf);
	}
}
