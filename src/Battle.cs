/*
 * Runs the battle state of scene Battle. On entry it initializes GameScene for the mode the lobby
 * chose (story stage LevelName, boss mode or the tutorial stage Ep000); Game then polls
 * GameScene.SignalCheck until the preload is done and calls PostInitialize, which starts the
 * battle. Every frame GameScene updates. A win waits for the outro, a loss offers the revive
 * dialog; at the end Lobby.UIID picks the panel the lobby opens (the card flip after a story win,
 * the result panel otherwise) and Uninitialize switches to the Lobby scene. It also holds the
 * in-battle UI the combat code reaches: shade, gift panel, diamond shop and toasts.
 */
using UnityEngine;

public class Battle : GameState
{
	public GameObject Shade;
	public GameObject mTest;
	public KXGiftPackagePanel KXGiftPackagePanel;
	public BattlePurchase BattlePurchase;
	public Revive Revive;

	/// <summary>
	/// Bombs and shields used this round, read by GameScene.MissionSuc for the result.
	/// </summary>
	public int RoundBombConsumed;
	public int RoundShieldConsumed;

	private static string msLevelName;
	private bool mInitialized;

	/// <summary>
	/// Name of the level file of the stage to play, e.g. "Ep001"; null outside story mode.
	/// </summary>
	public static string LevelName {
		get { return msLevelName; }
	}

	public static void SetLevelName(string name) {
		msLevelName = name;
	}

	public static string MakeFileName(string name, string ext) {
		return name + "." + ext;
	}

	public override States GetStateEnum() {
		return States.Battle;
	}

	public override void Initialize() {
		GameScene.Singleton.OnGameInitialize();
		GameScene.Singleton.BattleFinishCallback = OnBattleFinish;
		Game.Singleton.RegisterEventHandler((int)FrameworkGameEvent.DOUBLE_CLICK, OnDoubleClick);
		Game.Singleton.RegisterEventHandler((int)FrameworkGameEvent.RESTART_GAME, OnRestart);
	}

	/// <summary>
	/// Runs once the preload signal is done: the hero comes in and the battle starts.
	/// </summary>
	public override void PostInitialize() {
		GameScene.Singleton.OnGameStart();
	}

	public override bool DoGameUpdate() {
		AssetsManager.Singleton.UpdateTasks();
		GameScene.Singleton.OnGameUpdate();
		return !mInitialized;
	}

	public override void Uninitialize() {
		GameScene.Singleton.OnGameUninitialize();
		Game.Singleton.SwitchScene("Lobby");
	}

	public override void PostUninitialize() {
	}

	void Initialized() {
		mInitialized = true;
	}

	/// <summary>
	/// A win opens the card flip after a story stage and the result panel after a boss fight; it
	/// ends once the hero has flown out. A loss offers the revive dialog first.
	/// </summary>
	private void OnBattleFinish(BattleResultModel.Status status) {
		if (status == BattleResultModel.Status.Success) {
			Lobby.UIID = Game._GameMode == Game.GameMode.Story ? Lobby.ROUND_REWARD : Lobby.BATTLE_RESULT;
			Invoke("Initialized", GameScene.OutroDuration);
		} else if (Revive != null) {
			Revive.Show(true);
		} else {
			GiveUp();
		}
	}

	/// <summary>
	/// Leaves the battle as lost; the result panel opens the fail flow.
	/// </summary>
	public void GiveUp() {
		if (Revive != null) {
			Revive.Show(false);
		}
		Lobby.UIID = Lobby.BATTLE_RESULT;
		Initialized();
	}

	// The revive countdown ran out.
	private void OnRestart(GameEvent e) {
		if (((RestartEvent)e).actionType == 1) {
			GiveUp();
		}
	}

	public void FirstRevive() {
		Game.Singleton.RMBPay(BigGiftBag.FIRST_RESURRECT, delegate(int payResult, BigGiftBag bag) {
			if (payResult == 0) {
				PlayerPrefs.SetString(PlayerPrefsKeyUtil.IS_FIRST_REVIVE, "False");
				ReviveSuperMan();
			}
		});
	}

	public void SuperRevive() {
		Game.Singleton.RMBPay(BigGiftBag.GODLIKE_RESURRECT, delegate(int payResult, BigGiftBag bag) {
			if (payResult == 0) {
				ReviveSuperMan();
				GameScene.Singleton.mSuperMan.BombNum++;
			}
		});
	}

	/// <summary>
	/// Revives for diamonds; without enough of them the diamond shop opens.
	/// </summary>
	public void NormalRevive() {
		if (PlayerInfo.Singleton.TotalDiamond >= Revive.ExpendDiamondCount) {
			PlayerInfo.Singleton.TotalDiamond -= Revive.ExpendDiamondCount;
			ReviveSuperMan();
		} else {
			BattlePurchase.Show();
		}
	}

	private void ReviveSuperMan() {
		Revive.Show(false);
		GameScene scene = GameScene.Singleton;
		scene.mSuperMan.gameObject.SetActive(true);
		scene.OnPlayerActorSpawn(scene.mSuperMan);
		scene.SuperManStayStart();
		scene.mBattleResultModel.RoundResurrect++;
	}

	// A double tap away from the skill buttons casts the bomb.
	private void OnDoubleClick(GameEvent e) {
		SuperMan sm = GameScene.Singleton.mSuperMan;
		if (sm != null && sm.isDoubleClick) {
			UseBomb();
		}
	}

	public void UseBomb() {
		SuperMan sm = GameScene.Singleton.mSuperMan;
		if (sm != null && sm.IsAlive && sm.BombNum > 0 && !sm.SuperUlt.IsCD()) {
			sm.SuperUlt.SpellCast();
			sm.BombNum--;
			RoundBombConsumed++;
		}
	}

	public void UseShield() {
		SuperMan sm = GameScene.Singleton.mSuperMan;
		if (sm != null && sm.IsAlive && sm.ShieldNum > 0 && !sm.Safeguard.IsCD()) {
			sm.Safeguard.SpellCast();
			sm.ShieldNum--;
			RoundShieldConsumed++;
		}
	}

	/// <summary>
	/// Shows the free gift of popup config pid and pauses the battle; GiftClose resumes it.
	/// </summary>
	public void PopFreeGift(int pid) {
		PopupConfig p = GameData.Singleton.PopContainer.GetPCById(pid);
		if (p != null) {
			p.Filter();
			if (p.Enabled) {
				GameScene.Singleton.SetGameTimeScale(0);
				KXGiftPackagePanel.SetParams(p);
				KXGiftPackagePanel.GiftShow();
			}
		}
	}

	public void ClearEnemyAllBullet() {
		GameScene.Singleton.RemoveEnemyAllProjectiles(true);
	}

	/// <summary>
	/// Settles an endless round. Endless mode is not reachable (the lobby button only toasts), so
	/// nothing is settled.
	/// </summary>
	public void GameSettlement() {
	}

	public void ShowToast(string text) {
		GameObject toast = AssetsManager.Singleton.LoadGameObjectByResType("Toast", AssetsManager.RestType2PathName(AssetsManager.ResType.UIObject), AssetsManager.ResType.UIObject, true, false);
		if (toast != null) {
			toast.transform.parent = Game.NGUICamera.transform.parent;
			toast.transform.localScale = Vector3.one;
			Toast t = toast.GetComponent<Toast>();
			if (t != null) {
				t.ShowText(text);
			}
			toast.SetActive(true);
		}
	}
}
