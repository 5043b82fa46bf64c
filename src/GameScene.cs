/*
 * Runs one battle as a single shared scene object. OnGameInitialize reads enemy stats for the
 * difficulty and builds crew spawn schedules for story, endless or boss mode, SignalCheck finishes
 * asset preloading in steps, and OnGameStart creates the SuperMan and its pets, registers event
 * handlers and installs the first per-frame procedure. OnGameUpdate calls whichever procedure
 * mGameUpdateProc holds: intro, revive, in-game, outro, endless, tutorial or none. Those
 * procedures count down spawn timers, push waves and update every registered actor, projectile,
 * item and effect. Collision and death events feed scoring and wave progress, and the result is
 * handed to the battle finish callback.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameScene
{
	/// <summary>
	/// Decides which list a crew schedule goes into and what starts it. Time crews sit in the timer
	/// list and spawn when mTimeTrigger runs out. Every other value goes into the wave list, which
	/// is sorted by wave index. SpawnWave spawns Wave and TimeOrWave crews at once when their wave
	/// is reached. TimeAndWave crews are only flagged there, and then need their timer to run out
	/// in InGameUpdate.
	/// </summary>
	public enum SpawnCond : int
	{
		Time = 0,
		Wave,
		TimeOrWave,
		TimeAndWave
	}

	/// <summary>
	/// The order must match the switch in CalcSpawnPoint and the arrays mSpawnPts and mSpawnerRots,
	/// which are indexed by these values. NumSpawnPoints is the count (9) used to size those
	/// arrays, not a real spawn point.
	/// </summary>
	public enum SpawnPoint : int
	{
		TopLeft = 0,
		TopCenter,
		TopRight,
		LeftHigh,
		LeftMid,
		LeftLow,
		RightHigh,
		RightMid,
		RightLow,
		NumSpawnPoints
	}

    public Battle mBattle;
	public Gang mGang;
    /// <summary>
    /// Drop rows of the current story stage, filled by LoadStoryMode and consumed by
    /// SetAircraftsItemDrops.
    /// </summary>
    private List<WaveItemInfo> mCurStageItems = new List<WaveItemInfo>();
	private BGScroller mBGScroller;
	public SuperMan mSuperMan;
	/// <summary>
	/// Per-battle tallies, recreated in OnGameInitialize. MissionSuc copies them into GameData's
	/// result model.
	/// </summary>
	public BattleResultModel mBattleResultModel;
    private Vector3 mSuperStayPoint;
    private EnemyModel mEnemyModel;
    private SuperMan _mSuperMan;
    private int mSuperManId;
    /// <summary>
    /// Set to the number of non-empty lines in the story level file, one per aircraft.
    /// </summary>
    private int mRoundAircraftSum;
    private UILabel mScore;
    /// <summary>
    /// Every aircraft schedule built for the stage across all crews, so drops can be assigned per
    /// wave whichever crew holds the aircraft.
    /// </summary>
    private List<AircraftSpawnSchedule> mAllAircraftSpawnSchedules = new List<AircraftSpawnSchedule>();
	private float mRecommendCombatPower;
	private StageDifficulty mSDifficulty;
	/// <summary>
	/// Wave whose clearing should push the next wave once mDelay2Push has run out. -1 means nothing
	/// is pending, and only positive values are acted on.
	/// </summary>
	private int mWave_Delay2Push = -1;
	/// <summary>
	/// Number of waves ReconstructEndlessStage builds per endless round. In PumpCrew, waves 20 and
	/// 21 are the warning and boss crews.
	/// </summary>
	private int mMaxWaveCount = 21;
	private Action<BattleResultModel.Status> mBattleFinishCallback;
	/// <summary>
	/// Per-frame procedure that OnGameUpdate calls with the scaled delta. When it is null all scene
	/// updates halt, though Elapsed keeps growing.
	/// </summary>
	private Action<float> mGameUpdateProc;
	/// <summary>
	/// Procedure saved by Switch2TutorialProc or Switch2BombProc so it can be restored. Only one
	/// level is kept.
	/// </summary>
	private Action<float> mPrevUpdateProc;
	/// <summary>
	/// Enemy stats keyed by numeric resource id, rebuilt on each non-offline OnGameInitialize for
	/// the battle's difficulty. SpawnGroup and ReconstructCrews look up ids taken from the digits
	/// after the last underscore of prefab names.
	/// </summary>
	private Dictionary<int, AircraftInfo> mAllAircraftInfo;
    /// <summary>
    /// Live enemy aircraft and pilots that receive OnGameUpdate. Membership here also guards
    /// against handling one death twice.
    /// </summary>
    private List<Actor> mAircrafts = new List<Actor>();
    private List<Actor> mPlayerActors = new List<Actor>();
	private List<Actor> mItem = new List<Actor>();
	private List<SpecialEffect> mEffect = new List<SpecialEffect>();
	private List<Projectile> mProjectiles = new List<Projectile>();
    /// <summary>
    /// Crews triggered only by time. Each entry is removed as it spawns.
    /// </summary>
    private List<AircraftGroupSpawnSchedule> mAircraftGroup2Spawns =
        new List<AircraftGroupSpawnSchedule>();
    /// <summary>
    /// Crews triggered by waves, re-sorted ascending by mWaveIndex after each insert. PushWave,
    /// SpawnNextWave and the boss-is-last check depend on that order.
    /// </summary>
    private List<AircraftGroupSpawnSchedule> mAircraftWave2Spawns =
        new List<AircraftGroupSpawnSchedule>();
	/// <summary>
	/// Aircraft already created and hidden, each waiting for its stagger delay to run out before
	/// joining mAircrafts.
	/// </summary>
	private List<AircraftDelaySpawn> mAircraftDelaySpawns = new List<AircraftDelaySpawn>();
	private GamePreload mPreloadStuff = new GamePreload();
    /// <summary>
    /// Seconds left before a spawned crew's wave may push the next wave. It equals the time the
    /// crew's last staggered member needs to appear.
    /// </summary>
    private float mDelay2Push = 0.0f;
	private float mGameTimeScale = 1.0f;
	private UILabel mLevelInfo;
	private UILabel mPlayerInfo;
	private string mSuperManData;
	/// <summary>
	/// Endless difficulty level, raised by 5 per round. It serves both as a 1-based index into
	/// CurrentEC and as the level passed when fetching endless enemy stats.
	/// </summary>
	private int mEndlessStageDiffLv;
	/// <summary>
	/// mRoundIndex counts endless rounds. mWaveIndex and mCrewId are stamped on new endless and
	/// boss crews, and mCrewIndex counts crews within the current wave while building.
	/// </summary>
	private int mRoundIndex;
	private int mWaveIndex;
	private int mCrewId;
	private int mCrewIndex;
	/// <summary>
	/// Speed multiplier given to endless crews. It starts at 1.2 and gains 0.05 per round, so round
	/// one uses 1.25 and round two 1.30.
	/// </summary>
	private float mSpeedMultiplier;
	private BonusGemManager mBonusGemManager;
	/// <summary>
	/// Last item picked up, used so repeated pickups of one type do not stack their sound and
	/// effect.
	/// </summary>
	private Item mPreviousItem;
	private EndlessBonusAllocation mEndlessAwardAllocation;

    public const string ActorTag_Projectile = "Projectile";
	public const string ActorTag_Aircraft = "Aircraft";
	public const string ActorTag_Prop = "Props";
	public const string ActorTag_Effect = "Effect";
	public const string ActorTag_Item = "Item";
	public const float SpawnPointOffsetR = 3f;
	public const float MaxProjectileLife = 30f;
	public const float OutroDuration = 2f;


    public GameScene() {}

    /// <summary>
    /// The instance every caller reaches through Singleton. It is static readonly, so it is created
    /// once when the class is first used.
    /// </summary>
    static readonly GameScene msSingleton = new GameScene();

    public static GameScene Singleton {
    	get { return msSingleton; }
    }

    public float GameTimeScale {
    	get { return mGameTimeScale; }
    }

    /// <summary>
    /// Scaled frame delta. With a scale of 0, every update procedure receives 0 and all timers
    /// stop.
    /// </summary>
    public float TimeDelta {
    	get { return Time.deltaTime * mGameTimeScale; }
    }

	private float mElapsed;
	public float Elapsed {
		get { return mElapsed; }
	}

	public Dictionary<int, AircraftInfo> AllAircraftInfo {
		get { return mAllAircraftInfo; }
	}

	private float mMinClipX;
	private float mMinClipZ;
	private float mMaxClipX;
	private float mMaxClipZ;

	/// <summary>
	/// View bounds on the ground plane, set by CalcViewExtPoints from the screen corners' ground
	/// hits widened by 5 units per side. They clip projectiles and items and end the outro.
	/// </summary>
	private float mMinViewX;
	private float mMaxViewX;
	private float mMinViewZ;
	private float mMaxViewZ;
	private int mCurrentWaveIndex;

	public float MinViewX {
		get { return mMinViewX; }
	}

	public float MaxViewX {
		get { return mMaxViewX; }
	}

	public float MinViewZ {
		get { return mMinViewZ; }
	}

	public float MaxViewZ {
		get { return mMaxViewZ; }
	}

	public float MinClipx {
		get { return mMinClipX; }
	}

	public float MaxClipx {
		get { return mMaxClipX; }
	}

	public float MinClipZ {
		get { return mMinClipZ; }
	}

	public float MaxClipZ {
		get { return mMaxClipZ; }
	}

	public GamePreload PreloadStuff {
		get { return mPreloadStuff; }
	}

	public Vector3 SuperStayPoint {
		get { return mSuperStayPoint; }
	}

	/// <summary>
	/// Decides whether a projectile is out of play. RemoveInvisibleProjectiles destroys each one
	/// for which it returns true.
	/// </summary>
	private Predicate<Projectile> mProjClipFunc;

	public float RecommendCombatPower {
		get { return mRecommendCombatPower; }
	}

	public StageDifficulty SDifficulty {
		get { return mSDifficulty; }
	}

	public Action<BattleResultModel.Status> BattleFinishCallback {
		set { mBattleFinishCallback = value; }
	}

	/// <summary>
	/// Changes the factor applied by TimeDelta. A value of 0 freezes scene timers and actor
	/// movement, but OnGameUpdate still calls the procedure with a zero delta.
	/// </summary>
	public void SetGameTimeScale(float s) {
		mGameTimeScale = s;
	}

	/// <summary>
	/// Installs a custom clip test. Passing null restores the default view-bounds test.
	/// </summary>
	public void SetProjectileCliper(Predicate<Projectile> func) {
		if (func != null) {
			mProjClipFunc = func;
		} else {
			mProjClipFunc = ClipProjectile;
		}
	}

	/// <summary>
	/// Clears the flag that SignalCheck sets once preloading and boss setup are done.
	/// </summary>
	public void ResetSignal(string s) {
		mGameInitialized = false;
	}

	/// <summary>
	/// Prepares only spawn geometry and update state. No enemy data, stage or preload is read, and
	/// the in-game procedure is installed here directly rather than by OnGameStart.
	/// </summary>
	public void OnGameInitializeFake() {
		// CalcViewExtPoints must run before CalcSpawnPoint, because it sets the view bounds and
		// its result lifts each spawn point.
		Vector3 viewExtPoints = CalcViewExtPoints();
		Vector3 centerPos = CalcCenterPos();

		mSpawnPts = new Vector3[(int)SpawnPoint.NumSpawnPoints];
		for (var i = 0; i < (int)SpawnPoint.NumSpawnPoints; i++) {
			mSpawnPts[i] = CalcSpawnPoint((SpawnPoint)i, centerPos, viewExtPoints);
		}

		mSpawnerRots = new Quaternion[(int)SpawnPoint.NumSpawnPoints];
		for (var i = 0; i < (int)SpawnPoint.NumSpawnPoints; i++) {
			// Each spawner faces the ground point under the screen centre, so a crew's base
			// rotation points into the view.
			var dir = (centerPos - mSpawnPts[i]).normalized;
			mSpawnerRots[i] = Quaternion.LookRotation(dir, Vector3.up);
		}

		mCurrentWaveIndex = -1;
		mProjClipFunc = ClipProjectile;
		mGameUpdateProc = InGameUpdate;
        mDelay2Push = 0.0f;
		mWave_Delay2Push = -1;
	}

	/// <summary>
	/// Resets the preload and results, loads enemy stats for this battle's difficulty,
	/// and loads the mode's stage. It then computes the view bounds and spawn points, which
	/// SpawnGroup needs before any crew spawns.
	/// </summary>
	public void OnGameInitialize() {

		// Drops preload tasks and schedules from a previous battle before new ones are queued.
		mPreloadStuff.Reset();
        mAllAircraftSpawnSchedules.Clear();

		mBattleResultModel = new BattleResultModel();
        mCurStageItems.Clear();
		// No procedure runs until OnGameStart installs one.
		mGameUpdateProc = null;
		IsTutorialUpdate = false;

		// In offline test runs no enemy data or stage is loaded; only the spawn geometry below is
		// computed.
		if (Game._RunMode != Game.RunMode.OfflineTest) {

				mAllAircraftInfo = new Dictionary<int, AircraftInfo>();
				// Easy settings are the fallback when the difficulty matches none of the three
				// cases below.
				ArrayList enemySettingListTemp = GameData.Singleton.EnemySettingContainer.GetEasySetting();
				if(Game._GameMode == Game.GameMode.BossMode)
				{
					mSDifficulty = (StageDifficulty)GameData.Singleton.CurrentBC.Diff;
				}else
				{
					mSDifficulty = GameData.Singleton.CurrentStage.SDifficulty;
				}
				switch(mSDifficulty)
				{
					case StageDifficulty.EASY:
						enemySettingListTemp =  GameData.Singleton.EnemySettingContainer.GetEasySetting();
						break;
					case StageDifficulty.NORMAL:
						enemySettingListTemp =  GameData.Singleton.EnemySettingContainer.GetNormalSetting();
						break;
					case StageDifficulty.HARD:
						enemySettingListTemp =  GameData.Singleton.EnemySettingContainer.GetHardSetting();
						break;
				}
				foreach(EnemySetting enemySetting in enemySettingListTemp)
				{
					AircraftInfo ai = new AircraftInfo();
					ai.id = enemySetting.enemyID;
					ai.mEmitterPrefab = enemySetting.emitterPrefab;
					ai.mScore = enemySetting.score;
					ai.blue_stoneNum = enemySetting.blue_stoneID;
					ai.green_stoneNum = enemySetting.green_stoneID;
					ai.purple_stoneNum = enemySetting.purple_stoneID;
					ai.red_stoneNum = enemySetting.red_stoneID;
					ai.yellow_stoneNum = enemySetting.yellow_stoneID;
					// For a duplicate enemy id the first entry is kept and the later one is only
					// logged.
					if (!mAllAircraftInfo.ContainsKey(ai.id)) {
						mAllAircraftInfo.Add(ai.id, ai);
					} else {
						KXDebug.LogError(ai.id + "已经存在");
					}
				}

			// The scroller starts at speed 20; ShowReadyGo later slows it and each spawned crew
			// sets its own speed.
			mBGScroller = BGScroller.Singleton;
			mBGScroller.Initialize(new RushLine());
			mBGScroller.SetScrollSpeed(20f);

			switch(Game._GameMode)
			{
				case Game.GameMode.Story:
					LoadStoryMode();
					break;
				case Game.GameMode.Endless:
					LoadEndlessMode();
					break;
				case Game.GameMode.BossMode:
					LoadBossMode();
					break;
			}

		}


		Vector3 viewExtPoints = CalcViewExtPoints();
		Vector3 centerPos = CalcCenterPos();

		mSpawnPts = new Vector3[(int)SpawnPoint.NumSpawnPoints];
		for (var i = 0; i < (int)SpawnPoint.NumSpawnPoints; i++) {
			mSpawnPts[i] = CalcSpawnPoint((SpawnPoint)i, centerPos, viewExtPoints);
		}

		mSpawnerRots = new Quaternion[(int)SpawnPoint.NumSpawnPoints];
		for (var i = 0; i < (int)SpawnPoint.NumSpawnPoints; i++) {
			var dir = (centerPos - mSpawnPts[i]).normalized;
			mSpawnerRots[i] = Quaternion.LookRotation(dir, Vector3.up);
		}

        // On entry the SuperMan stops at the depth (z) of the LeftLow spawn point.
        mSuperStayPoint = new Vector3(0, 0, mSpawnPts[(int)SpawnPoint.LeftLow].z);
		// -1 means SpawnNextWave has not spawned any wave yet.
		mCurrentWaveIndex = -1;
		mProjClipFunc = ClipProjectile;
        mDelay2Push = 0.0f;
		mWave_Delay2Push = -1;
	}

	/// <summary>
	/// Reads the stage's suggested combat power and background, starts its preload list, and keeps
	/// the stage's drop rows. It then rebuilds the crews from the level file and spreads drops over
	/// them. Drops must come after ReconstructCrews, because they are written into the schedules it
	/// builds.
	/// </summary>
	private void LoadStoryMode() {
		int stageID = GameData.Singleton.CurrentStage.StageID;
		mRecommendCombatPower = GameData.Singleton.CurrentStage.SuggestCf;

		mBGScroller.SetBackground(GameData.Singleton.CurrentStage.StageBg);

		// Queues and starts the stage's preload list. SignalCheck later finishes the remaining
		// tasks in batches.
		mPreloadStuff.ReadPreloadListNPush();
		mPreloadStuff.ExecuteTasks();

        foreach(WaveItemInfo w in GameData.Singleton.WaveItems)
        {
            if(w.stageID == stageID)
            {
                mCurStageItems.Add(w);
            }
        }

		// With no level name, or a file read that returns null, no crews are built.
		if (!string.IsNullOrEmpty(Battle.LevelName))
		{
			string levelFileName = Battle.MakeFileName(Battle.LevelName, "a");
			levelFileName = "Scenes/" + levelFileName;
			string context = BinaryReadNWrite.ReadAsString(levelFileName);
			if (context != null) {
				ReconstructCrews(context);
			}
		}
        
        SetAircraftsItemDrops();
	} // End of function LoadStoryMode().

	/// <summary>
	/// Starts the endless run at round 0 and difficulty 0 with a base speed multiplier of 1.2.
	/// ReconstructEndlessStage raises all three before it builds the first round.
	/// </summary>
	private void LoadEndlessMode(){
        int bossId = UnityEngine.Random.Range(90020, 90030);
                
		mRoundIndex = 0;
        mEndlessStageDiffLv = 0;
		
        mSpeedMultiplier = 1.2f;
        mBGScroller.SetBackground(GameData.Singleton.CurrentStage.StageBg);        
        ReconstructEndlessStage();
	} // End of function LoadEndlessMode().

	/// <summary>
	/// Builds exactly two crews. Crew 1 in wave 1 holds the warning prefab and spawns by time with
	/// a zero timer. Crew 2 in wave 2 holds the boss prefab, offset 2 units along z. Being
	/// TimeAndWave, it waits until wave 1 is cleared.
	/// </summary>
	private void LoadBossMode(){
		BossConfig b = GameData.Singleton.CurrentBC;
		// Both lists are cleared here because ReconstructBossCrews finds crews by id and would
		// otherwise add to a stale crew.
		mAircraftGroup2Spawns.Clear();
		mAircraftDelaySpawns.Clear();
		mAircraftWave2Spawns.Clear();
		
		mRecommendCombatPower = GameData.Singleton.CurrentBC.SuggestCF;
		mBGScroller.SetBackground(GameData.Singleton.CurrentBC.Background);
		
		mWaveIndex = 1;
		mCrewId = 1;
		mCrewIndex = 1;
		ReconstructBossCrews("Warning_Prefab_86010" ,"Enemy_Waypoint_95101", Vector3.zero);
		
		mWaveIndex = 2;
		mCrewId = 2;
		mCrewIndex = 2;
		ReconstructBossCrews("Boss_Prefab_" + b.BossId ,"Enemy_Waypoint_95101",new Vector3(0, 0, 2));
	} // End of function LoadBossMode().

	private bool mGameInitialized = false;
	/// <summary>
	/// Meant to be called repeatedly until it returns true. Each call does one step and returns
	/// false: it either runs one batch of preload tasks or configures the first preloaded boss from
	/// its skill JSON. Only when both kinds of work are done does it set mGameInitialized and
	/// return true.
	/// </summary>
	public bool SignalCheck(string s) {
		if (!mPreloadStuff.AllTaskFinished) {
			mPreloadStuff.ExecuteTasksBatch();
			return false;
		}

		if (mPreloadStuff.Bosss.Count > 0) {
			var b = mPreloadStuff.Bosss[0] as Boss;
			
			if (null != b) {
				// Takes the five characters after the last underscore as the resource id, e.g.
				// "Boss_Prefab_90011" gives "90011". That id names the skill file under
				// EnemySkillSet/.
				int underscoreIndex = b.name.LastIndexOf("_");
				string resourceId = b.name.Substring(underscoreIndex + 1, 5);
				string emitterFileName = Battle.MakeFileName(resourceId, "json");
				string context = BinaryReadNWrite.ReadAsString("EnemySkillSet/" + emitterFileName);
				b.OnLoadedJSON(int.Parse(resourceId), context);
			}

			mPreloadStuff.Bosss.Remove(b);
			return false;
		}

		mGameInitialized = true;
		KXDebug.Log("预加载结束!!");
		return mGameInitialized;
	}

	/// <summary>
	/// Debug overlay only. When DebugStringOnScreen is on and mBattle.mTest exists, it fills the
	/// LevelInfo and PlayerInfo labels, caching them on first use. It also rewrites mSDifficulty
	/// from the current stage or boss config.
	/// </summary>
	private void ShowLevelInfo()
	{
		if (Game.Singleton.DebugStringOnScreen) {
			if (mBattle.mTest != null) {
				Transform uiTest = mBattle.mTest.transform;
				if (mLevelInfo == null) {
					mLevelInfo = uiTest.FindChild("LevelInfo").GetComponent<UILabel>();
				}
				if (mPlayerInfo == null) {
					mPlayerInfo = uiTest.FindChild("PlayerInfo").GetComponent<UILabel>();
				}

				switch(Game._GameMode)
				{
					case Game.GameMode.Story:
						int lv = GameData.Singleton.CurrentStage.StageDiffLv;
						mSDifficulty = GameData.Singleton.CurrentStage.SDifficulty;
						mLevelInfo.text = "\n关卡数值 : NO." + lv + "\n需要战力 : " + mRecommendCombatPower + "\n关卡难度 : " + mSDifficulty;
						break;
					case Game.GameMode.Endless:
						lv = mEndlessStageDiffLv;
						mLevelInfo.text = "\n关卡数值 : NO." + lv + "\n需要战力 : " + mRecommendCombatPower + "\nRound: " + mRoundIndex + "\nWave: " + mWaveIndex;
						break;
					case Game.GameMode.BossMode:
						lv = GameData.Singleton.CurrentBC.StageDiffLv;
						mSDifficulty = (StageDifficulty)GameData.Singleton.CurrentBC.Diff;
						mLevelInfo.text = "\n关卡数值 : NO." + lv + "\n需要战力 : " + mRecommendCombatPower + "\n关卡难度 : " + mSDifficulty;
						break;
				}
					
				mPlayerInfo.text = mGang.GetValue() + mSuperManData;
			}
				
		}
	}

	/// <summary>
	/// Builds the player's SuperMan for an armor id. It loads the prefab, then picks the head icon,
	/// ultimate and four emitter names by id (50001 to 50005). It sets stats from mGang, wires the
	/// skill and shield UI slots, and attaches one emitter per attack state; outside boss mode it
	/// adds two pets. OnGameInitialize runs before stats and cooldowns are set, and OnGameStart
	/// only after the attack schedule exists.
	/// </summary>
	public void CreateSuperMan(int id) {
		string[] emittersName = null;
		SuperMan sm = null;
		string resourceName = ResourceNameUtil.BuildResourceName(id, ResourceCatelog.ARMOR, ResourceDetail.PREFAB);
		
		var go = AssetsManager.Singleton.LoadGameObjectByResType(resourceName,
                AssetsManager.RestType2PathName(AssetsManager.ResType.Armor),
				AssetsManager.ResType.Armor);
        if (go != null) {
        	sm = go.GetComponent<SuperMan>();
        } else {
            KXDebug.LogError("创建超人: " + resourceName + "失败！");
        }

		// Initialize attack emitters.
		switch (id) {
		case 50001:
			emittersName = new string[] {"Emitter_KXSM_L01", "Emitter_KXSM_L02", "Emitter_KXSM_L03", "Emitter_KXSM_L04"};
			Game.Singleton.SetSpriteName(sm.HeadPortrait, "charicon_KX");
			sm.SuperUlt = new SuperTekken(sm, "Bomb_KXSM");
			sm.SuperUlt.SetForce(mGang.BombDamage);
			break;
		case 50002:
			emittersName = new string[] {"Emitter_TXSM_L01", "Emitter_TXSM_L02", "Emitter_TXSM_L03", "Emitter_TXSM_L04"};
			Game.Singleton.SetSpriteName(sm.HeadPortrait, "charicon_TX");
			sm.SuperUlt = new TXSM_Boom_Pop(sm, "Bomb_TXSM");
			sm.SuperUlt.SetForce(mGang.BombDamage);
			break;
		case 50003:
			emittersName = new string[] {"Emitter_CXSM_L01", "Emitter_CXSM_L02", "Emitter_CXSM_L03", "Emitter_CXSM_L04"};
			Game.Singleton.SetSpriteName(sm.HeadPortrait, "charicon_CX");
			sm.SuperUlt = new Stampede(sm, "Bomb_CXSM");
			sm.SuperUlt.SetForce(mGang.BombDamage);
			break;
		case 50004:
			emittersName = new string[] {"Emitter_HXSM_L01", "Emitter_HXSM_L02", "Emitter_HXSM_L03", "Emitter_HXSM_L04"};
			Game.Singleton.SetSpriteName(sm.HeadPortrait, "charicon_HX");
			sm.SuperUlt = new HXSM_Boom_BlackHole(sm, "Bomb_HXSM");
			// This ultimate's force is the bomb damage divided by 6.5, e.g. 1300 bomb damage gives
			// 200.
			sm.SuperUlt.SetForce(mGang.BombDamage/6.5f);
			break;
		case 50005:
			emittersName = new string[] {"Emitter_XXSM_L01", "Emitter_XXSM_L02", "Emitter_XXSM_L03", "Emitter_XXSM_L04"};
			Game.Singleton.SetSpriteName(sm.HeadPortrait, "charicon_XX");
			sm.SuperUlt = new XXSM_Clone(sm, "Armor_Prefab_50005_Clone");
			sm.SuperUlt.SetForce(mGang.BombDamage);
			break;
		}
		
		sm.Id = id;

		// Initialize safeguard.
		sm.Safeguard = new SM_Safeguard(sm, string.Empty);
		
		// Pets follow the SuperMan's attack state through AttackStateArgs.
		sm.mAttackStateArgs += AttackStateArgs;

		sm.OnGameInitialize();
		sm.SetFaction((int)Game.Faction.Hero);
		sm.SetInvulnerableDurationTime(5);
		sm.SetRageDurationTime(5);
		sm.SetMaxHP(mGang.FinalHp);
		sm.Def = mGang.FinalDef;
		sm.SuperUlt.SetCD(10);
		sm.Safeguard.SetCD(5);

		UISprite abilitySlotUI = Game.NGUIRoot.transform.Find("skill_bg").GetComponent<UISprite>();
		UISprite safeguardAbilitySlotUI = Game.NGUIRoot.transform.Find("shield_bg").GetComponent<UISprite>();
		if (abilitySlotUI != null) {
			sm.SuperUlt.SetAbilitySlot(new AbilitySlot(abilitySlotUI));
		}
		if (safeguardAbilitySlotUI != null) {
			sm.Safeguard.SetAbilitySlot(new AbilitySlot(safeguardAbilitySlotUI));
		}

		// One schedule per emitter name, with index i as the attack level. Each emitter is
		// parented to the SuperMan at its origin, registered, then left inactive. Its force comes
		// from mGang.AtkBuff(i).
		List<AttackStateSchedule> a_ss = new List<AttackStateSchedule>();
		for (var i = 0; i < emittersName.Length; i++) {
            var ass = new AttackStateSchedule();

            if (emittersName != null) {
                var emitterObj = AssetsManager.Singleton.LoadGameObjectByResType("Armor/" + emittersName[i],
                    AssetsManager.RestType2PathName(AssetsManager.ResType.Projectile),
					AssetsManager.ResType.Projectile);
                if (emitterObj != null) {
					emitterObj.transform.parent = sm.transform;
					emitterObj.transform.localPosition = Vector3.zero;
					Emitter emitter = emitterObj.GetComponent<Emitter>();
					if (emitter != null) {
						emitter.SetOwner(sm);
						emitter.Initialize(true);
						sm.InitialAddEmiter(emitter);
						ass.Emitter = emitter;
					}
                    emitterObj.SetActive(false);
                }
            }

			ass.Force = mGang.AtkBuff(i);
			a_ss.Add(ass);
		}
		sm.SetAttackStateSchedule(a_ss);
		
		sm.OnGameStart();

        mSuperMan = sm;

		// No pets in boss mode.
		if (Game._GameMode == Game.GameMode.BossMode) {
			return;
		}
        // Each pet gets half of the current pet model's final attack. The second pet is a mirrored
        // copy placed at PetPoint2.
        PetModel currPetModel = GameData.Singleton.CurrentPetModel;
		if (currPetModel != null) {
			Pet pet1 = CreatePet(currPetModel.Id, currPetModel.FinalAtk / 2f);
            sm.AddPet(pet1, SuperMan.PetPoint1);
			pet1.attackState = Pet.AttackState.attack1;
            
			if (currPetModel.Attribute.Skill != 0) {
				// The skill class is found by reflection from "PetSkill_" plus the pet id and
				// built with (pet1, empty string). Any exception here is caught and logged, so the
				// battle still starts without the skill.
				try {
					var skill1 = (Ability)Activator.CreateInstance(
							Type.GetType("PetSkill_" + currPetModel.Id),
							new object[] {pet1, string.Empty});
					skill1.SetMaxLevel(30);
					skill1.SetLevel(currPetModel.Level);
					skill1.SpellCast();
				} catch {
					KXDebug.LogError("加载技能：" + currPetModel.Attribute.Skill + "失败！");
				}
			}

			Pet pet2 = CreatePet(currPetModel.Id, currPetModel.FinalAtk / 2f);
			PetAttackStateArgs(pet2);
			sm.AddPet(pet2, SuperMan.PetPoint2);
			pet2.attackState = Pet.AttackState.attack1;
		}
	}

	/// <summary>
	/// Loads the pet prefab and gives it four attack states. The first three share the pet's base
	/// emitter and the fourth uses its _PUP variant. Forces are 1x, 1.5x, 2x and 3x the given
	/// attack, e.g. 100 gives 100, 150, 200 and 300. The pet is returned already started.
	/// </summary>
	private Pet CreatePet(int id, float intAtt) {
        var resourceName = ResourceNameUtil.BuildResourceName(id, ResourceCatelog.PET, ResourceDetail.PREFAB);
        var go = AssetsManager.Singleton.LoadGameObjectByResType(resourceName,
                AssetsManager.RestType2PathName(AssetsManager.ResType.Pet),
				AssetsManager.ResType.Pet);

		Pet p = go.GetComponent<Pet>();
		var emittersName = new string[] {"Emitter_Pet_" + id, 
			"Emitter_Pet_" + id, "Emitter_Pet_" + id, "Emitter_Pet_" + id + "_PUP"};
		var forces = new float[] {intAtt, intAtt * 1.5f, intAtt * 2, intAtt * 3};

        List<AttackStateSchedule> a_ss = new List<AttackStateSchedule>();
        for (var i = 0; i < emittersName.Length; i++) {
            AttackStateSchedule ass = new AttackStateSchedule();
            if (emittersName != null) {
                var emitterObj = AssetsManager.Singleton.LoadGameObjectByResType("Pet/" + emittersName[i],
                        AssetsManager.RestType2PathName(AssetsManager.ResType.Projectile),
						AssetsManager.ResType.Projectile);
                if (emitterObj != null) {
					emitterObj.transform.parent = p.transform;
					emitterObj.transform.localPosition = Vector3.zero;
					Emitter emitter = emitterObj.GetComponent<Emitter>();
					if (emitter != null) {
						emitter.SetOwner(p);
						emitter.Initialize(true);
						p.InitialAddEmiter(emitter);
						ass.Emitter = emitter;
					}
                    emitterObj.SetActive(false);
                }
            }

			ass.Force = forces[i];
			a_ss.Add(ass);
		}
		p.SetAttackStateSchedule(a_ss);

		p.OnGameStart();

        return p;

	}

	/// <summary>
	/// Places the SuperMan horizontally centred, one unit behind the bottom edge's world z. It
	/// restores full HP at attack level 1, switches to REVIVE, and installs SuperManReviveUpdate to
	/// fly it up to the stay point.
	/// </summary>
	public void SuperManStayStart() {

		Vector3 viewportRightTop = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0 ,0));

		Vector3 viewportLeftBottom = Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 0));

		// Example: bottom corners at x -6 and 6 give a width of 12, so x = -6 + 6 = 0.
		float visibleWidth = Mathf.Abs(viewportLeftBottom.x) + Mathf.Abs(viewportRightTop.x);

        mSuperMan.transform.position = new Vector3(viewportLeftBottom.x+(visibleWidth/2), 0, viewportLeftBottom.z-1);

		mSuperMan.BehaviorFSM.Switch2((int)SuperMan.AIState.REVIVE, false);
		mSuperMan.attackState = SuperMan.AttackState.attack1;
		mGameUpdateProc = SuperManReviveUpdate;
        mSuperMan.SetHP(mSuperMan.MaxHP);
	}

	/// <summary>
	/// Makes the given gang current and creates its armor's SuperMan at the entry position. The new
	/// SuperMan starts in FADE at attack level 4, with the shield cast and full HP.
	/// </summary>
	public void SwitchSuperMan(int id) {
		GameData.Singleton.GangContainer.SelectGang(id);
		mGang = GameData.Singleton.CurrentGang;
		CreateSuperMan(mGang.ArmorM.Id);
		
		Vector3 viewportRightTop = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0 ,0));
		Vector3 viewportLeftBottom = Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 0));
		float visibleWidth = Mathf.Abs(viewportLeftBottom.x) + Mathf.Abs(viewportRightTop.x);
		
        mSuperMan.transform.position = new Vector3(viewportLeftBottom.x+(visibleWidth/2), 0, viewportLeftBottom.z-1);
		
		mSuperMan.BehaviorFSM.Start((int)SuperMan.AIState.FADE);
		mSuperMan.attackState = SuperMan.AttackState.attack4;
		mSuperMan.Safeguard.SpellCast();
		mSuperMan.SetHP(mSuperMan.MaxHP);
	}

	/// <summary>
	/// Handler for the SuperMan's attack state changes. It gives every pet the same state index and
	/// calls its OnGameStart so the matching emitter schedule applies.
	/// </summary>
	private void AttackStateArgs(SuperMan sm, int index) {
		for (int i = 0; i < sm.Pet.Count; i++) {
			Pet pet = sm.Pet[i];
			pet.attackState = (Pet.AttackState)index;
			pet.OnGameStart();
		}
	}

	/// <summary>
	/// Mirrors a pet's fire pattern left to right. Each top-level bullet emitter, then each of
	/// their sub-emitters, has its local yaw, DistributionAngle and RotatingSpeed negated; e.g. a
	/// yaw of 30 degrees becomes -30. The pet is restarted afterwards.
	/// </summary>
	private void PetAttackStateArgs(Pet pet2) {
		int numBulletEmitters = pet2.NumBulletEmitters;
		for (int i = 0; i < numBulletEmitters; i++) {
			// First level, sub-emitters are not included.
			BulletEmitter emitter = (BulletEmitter)pet2.GetBulletEmitterByIndex(i);
			var r2 = emitter.transform.localRotation;
			emitter.transform.localRotation = Quaternion.Euler(new Vector3(r2.eulerAngles.x, -r2.eulerAngles.y, r2.eulerAngles.z));
			emitter.DistributionAngle = -emitter.DistributionAngle;
			emitter.RotatingSpeed = -emitter.RotatingSpeed;
		}

		for (int i = 0; i < pet2.NumBulletEmitters; i++) {
			var seList = pet2.GetBulletEmitterByIndex(i).SubEmiters;
			for (var j = 0; j < seList.Count; j++) {
				BulletEmitter br = (BulletEmitter)seList[j];
				var r2 = br.transform.localRotation;
				br.transform.localRotation = Quaternion.Euler(new Vector3(r2.eulerAngles.x, -r2.eulerAngles.y, r2.eulerAngles.z));
				br.DistributionAngle = -br.DistributionAngle;
				br.RotatingSpeed = -br.RotatingSpeed;
			}
		}
		pet2.OnGameStart();
	}

	/// <summary>
	/// Parses a story level file in which each non-empty line is a JSON object for one aircraft,
	/// and groups the aircraft into crews by CrewId. The first line seen for a crew also supplies
	/// its wave, timer, spawn point, condition, multipliers, flags and rotation; later lines only
	/// add aircraft. Every aircraft queues a preload task for its prefab.
	/// </summary>
	private void ReconstructCrews(string context) {
		mAircraftGroup2Spawns.Clear();
		mAircraftDelaySpawns.Clear();
		mAircraftWave2Spawns.Clear();

		var lines = context.Split(new string[] { Environment.NewLine },
				StringSplitOptions.RemoveEmptyEntries);
        mRoundAircraftSum = lines.Length;
		for (var i = 0; i < lines.Length; i++) {
			var line = lines[i];
			JsonData J = JsonMapper.ToObject(line);
			
			var sc =  new AircraftSpawnSchedule();
			var waveIdx = (int)J["WaveIndex"];
			var crewId = (int)J["CrewId"];
			
			sc.mPrefabName = (string)J["Name"];
			
			var agsc = FindAircraftCrew(crewId);
			if (null == agsc) {
				agsc = new AircraftGroupSpawnSchedule();
			
				agsc.mWaveIndex 	= waveIdx;
				agsc.mCrewId 		= crewId;
				agsc.mTimeTrigger 	= (float)((double)J["TimeTrigger"]);
				agsc.mSpawnPoint	= (SpawnPoint)((int)J["SpawnPoint"]);
				agsc.mSpawnCondition= (SpawnCond)((int)J["SpawnCond"]);
				agsc.mSpawnDelay 	= (float)((double)J["DelaySpawn"]);
				agsc.mSpeedMultiplier = (float)((double)J["SpeedMtp"]);
				agsc.mScrollMultiplier = (float)((double)J["ScrollMtp"]);
				
				// BooleanFlags is a bit set: 1 ignores member offsets, 2 turns aircraft towards
				// the target, and 4 marks a boss crew. For example, 5 sets the first and third.
				var flags = (int)J["BooleanFlags"];
				agsc.mIgnoreOffset 	= Misc.FlagAnd(flags, 1);
				agsc.mTowards2Target = Misc.FlagAnd(flags, 2);
				agsc.mIsBoss		= Misc.FlagAnd(flags, 4);
				
				var rot = (float)((double)J["GRot"]);
				agsc.mGroupRot = Quaternion.Euler(0, rot, 0);

				// Time crews go to the timer list. Every other condition goes to the wave list,
				// which is re-sorted on each insert so it stays ordered by wave. List.Sort is not
				// stable, so crews sharing a wave may change relative order.
				if (agsc.mSpawnCondition == SpawnCond.Time) {
					mAircraftGroup2Spawns.Add(agsc);
				} else {
					mAircraftWave2Spawns.Add(agsc);
					mAircraftWave2Spawns.Sort(delegate(AircraftGroupSpawnSchedule lhs, AircraftGroupSpawnSchedule rhs)
					{
						return lhs.mWaveIndex - rhs.mWaveIndex;
					});
				}
			}
			
            mPreloadStuff.AddLoadTask(sc.mPrefabName, agsc.mIsBoss ? AssetsManager.ResType.Boss : AssetsManager.ResType.Aircraft);
			// Bosses other than resource id 86010 get their skill schedule JSON stored on their
			// AircraftInfo before spawning, so that id must already be in mAllAircraftInfo.
			if (agsc.mIsBoss) {
				int underscoreIndex = sc.mPrefabName.LastIndexOf("_");
				string resourceId = sc.mPrefabName.Substring(underscoreIndex + 1);
				if (resourceId != "86010")
				{
					string emitterFileName = Battle.MakeFileName(resourceId, "json");
					string emitterContext = BinaryReadNWrite.ReadAsString("EnemySkillSet/" + emitterFileName);
					mAllAircraftInfo[int.Parse(resourceId)].EmitterSchedules = emitterContext;
				}
			}
			
			sc.mPathName = (string)J["PathName"];
			sc.mParameterId = (int)J["ParameterId"];
			sc.mWaveIndex = agsc.mWaveIndex;

			// X and Z give the aircraft's offset inside the crew; SpawnGroup rotates it by the
			// crew's GRot. Rot is the aircraft's own yaw.
			float x = (float)((double)J["X"]);
			float z = (float)((double)J["Z"]);
			Vector3 pos = Vector3.zero;
			pos.Set(x, 0, z);
			sc.mRelPos = pos;
			float rot_ = (float)((double)J["Rot"]);
			sc.mRot = Quaternion.Euler(0, rot_, 0);
			agsc.mAircrafts.Add(sc);

			mAllAircraftSpawnSchedules.Add(sc);
		}

	} // End of function ReconstructCrews().
	
	/// <summary>
	/// Builds one endless round. It raises the difficulty level by 5, takes the suggested combat
	/// power from CurrentEC, and bumps the round and speed multiplier. It then fills waves 1 to
	/// mMaxWaveCount with crews from PumpCrew and loads the bonus gem layout. Both spawn lists are
	/// cleared first, so unspawned crews of the previous round are dropped.
	/// </summary>
	private void ReconstructEndlessStage(){
		mAircraftGroup2Spawns.Clear();
		mAircraftDelaySpawns.Clear();
		mAircraftWave2Spawns.Clear();

		mEndlessStageDiffLv += 5;
		// Levels index CurrentEC from 1: round one uses level 5 (index 4), round two level 10
		// (index 9).
		EndlessCFModel e = GameData.Singleton.CurrentEC[mEndlessStageDiffLv - 1] as
				EndlessCFModel;
		mRecommendCombatPower = e.suggestCF;
		
		mRoundIndex++;
		mWaveIndex = 1;
		mCrewId = 1;
		mCrewIndex = 1;
		
		mSpeedMultiplier += 0.05f;
			
		// Each pass builds one crew: PumpCrew picks its content and AircraftQty schedules are
		// added under mCrewId. Once mCrewIndex reaches the crew count, the wave advances. With
		// CrewQty 1: wave 1 gets crew 1, mCrewIndex 1 >= 1 resets to 0 and the wave becomes 2,
		// then both counters step, so wave 2 starts with crew 2 at index 1.
		while(mWaveIndex <= mMaxWaveCount)
		{
			EndlessSpawnSchedule es = PumpCrew(mWaveIndex);
			for(int i = 0;i < es.AircraftQty; i++)
			{
				ReconstructEndlessCrews(es);
			}
			if(mCrewIndex >= es.CrewQty)
			{
				mCrewIndex = 0;
				mWaveIndex++;
			}
			mCrewIndex++;
			mCrewId++;
		}
		
		// The gem manager is loaded once and reused for later rounds; only its bonus file is
		// reloaded each round.
		if (mBonusGemManager == null) {
			var go = AssetsManager.Singleton.LoadObjectFromPath("BonusGemManager",
                    AssetsManager.RestType2PathName(AssetsManager.ResType.Item));
			mBonusGemManager = go.GetComponent<BonusGemManager>();
		}
		mBonusGemManager.Load("Bonus.bm");
		

	} // End of function ReconstructEndlessStage().
	
	/// <summary>
	/// Picks a random variant for each enemy family by appending random digits to a prefix, then
	/// describes the crew for the given wave.
	/// </summary>
	private EndlessSpawnSchedule PumpCrew(int waveIndex) {
        // Integer Random.Range excludes its maximum, so each name is "_800" plus a digit from 1 to
        // 3 and one from 0 to 3, e.g. "_80023".
        string Enemy_Prefab_800X =  "_" + 800 + UnityEngine.Random.Range(1 , 4)  + UnityEngine.Random.Range(0 , 4);
        string Enemy_Prefab_810X =  "_" + 810 + UnityEngine.Random.Range(2 , 4)  + UnityEngine.Random.Range(0 , 4);
        string Enemy_Prefab_820X =  "_" + 820 + UnityEngine.Random.Range(1 , 3)  + 0;
        string Enemy_Prefab_830X =  "_" + 830 + UnityEngine.Random.Range(1 , 5)  + UnityEngine.Random.Range(0 , 4); 
        string Enemy_Prefab_840X =  "_" + 840 + UnityEngine.Random.Range(1 , 5)  + UnityEngine.Random.Range(0 , 4); 
        string Boss_Prefab_90011 =  "_" + 90011;
        PathLibraryContainer plc = GameData.Singleton.PathLibraryContainer;

		EndlessSpawnSchedule es = new EndlessSpawnSchedule();
		es.SpawnPoint = plc.getRandomSpawnPoint(Aircraft.Tiers.D);
		switch(waveIndex)
		{
			case 1:
				es.PrefabName = "Enemy_Prefab" + Enemy_Prefab_800X;
				es.AircraftQty = 5;
				es.CrewQty = 2;
				es.ParameterId = 2;
				break;
			case 2:
				es.PrefabName = "Enemy_Prefab" + Enemy_Prefab_810X;
				es.AircraftQty = 5;
				es.CrewQty = 2;
				es.ParameterId = 3;
				break;
			case 3:
				es.PrefabName = "Enemy_Prefab" + Enemy_Prefab_820X;
				es.CrewQty = 2;
				es.ParameterId = 4;
				break;
			case 4:
				es.PrefabName = "Enemy_Prefab" + Enemy_Prefab_830X;
				es.ParameterId = 5;
				break;
			case 5:
				es.PrefabName = "Enemy_Prefab" + Enemy_Prefab_810X;
				es.AircraftQty = 5;
				es.ParameterId = 3;
				break;
			case 6:
				es.PrefabName = "Enemy_Prefab" + Enemy_Prefab_820X;
				es.CrewQty = 2;
				es.ParameterId = 4;
				break;
			case 7:
				es.PrefabName = "Enemy_Prefab" + Enemy_Prefab_830X;
				es.ParameterId = 5;
				break;
			case 8:
				es.PrefabName = "Enemy_Prefab" + Enemy_Prefab_820X;
				es.CrewQty = 2;
				es.ParameterId = 4;
				break;
			case 9:
				es.PrefabName = "Enemy_Prefab" + Enemy_Prefab_840X;
				es.ParameterId = 6;
				break;
			case 20:
				es.PrefabName = "Warning_Prefab_86010";
				es.IsBoss = true;
				es.SpawnPoint = GameScene.SpawnPoint.TopCenter;//BOOS路径文件里面的设计是需要在上位出现的
				es.PathName = "Enemy_Waypoint_95101";
				es.ParameterId = 8;
				break;
			case 21:
				es.PrefabName = "Boss_Prefab" + Boss_Prefab_90011;
				es.IsBoss = true;
				es.SpawnPoint = GameScene.SpawnPoint.TopCenter;//BOOS路径文件里面的设计是需要在上位出现的
				es.PathName = "Enemy_Waypoint_95101";
				es.ParameterId = 8;
				break;
		}

		// Every wave below 20 ends up as one tier D crew of 5 aircraft. It uses the 800 family
		// prefab, a random spawn point and path from QuickRandom, and parameter id 2. Waves 20 and
		// 21 keep the warning or boss values from the switch.
		if(waveIndex < 20)
		{
            es.PrefabName = "Enemy_Prefab" + Enemy_Prefab_800X;
            QuickSchedule qs= plc.QuickRandom(Aircraft.Tiers.D);
            es.SpawnPoint = qs.SpawnPoint;
            es.PathName = qs.Path;
            Debug.Log("-->Tier: D , SpawnPoint: " + es.SpawnPoint + ", ess.PathName : " + es.PathName);
            es.AircraftQty = 5;
            es.CrewQty = 1;
            es.ParameterId = 2;
		}
		
		
		return es;
	}
	
	/// <summary>
	/// Adds one aircraft schedule to endless crew mCrewId, creating the crew on first use. Wave 1
	/// crews spawn by time and later waves by TimeAndWave. Crews get a 0.5 second stagger, the
	/// round's speed multiplier, no flags and no rotation, and a timer of 0 for bosses or 2
	/// otherwise. Each aircraft sits at the spawn point itself with no offset.
	/// </summary>
	private void ReconstructEndlessCrews(EndlessSpawnSchedule ess) {
		var sc =  new AircraftSpawnSchedule();
		
		sc.mPrefabName = ess.PrefabName;
		
		var agsc = FindAircraftCrew(mCrewId);
		if (null == agsc) {
			agsc = new AircraftGroupSpawnSchedule();

			agsc.mWaveIndex 	= mWaveIndex;
			agsc.mCrewId 		= mCrewId;
			if(mWaveIndex == 1)
			{
				agsc.mSpawnCondition = SpawnCond.Time;
			}else
			{
				agsc.mSpawnCondition = SpawnCond.TimeAndWave;
			}
			agsc.mSpawnDelay	= 0.5f;
			agsc.mSpeedMultiplier = mSpeedMultiplier;
			agsc.mScrollMultiplier = 1;
			
		    // Flags of 0 leave both flag fields false.
		    int flags = 0;
			agsc.mIgnoreOffset 	= Misc.FlagAnd(flags, 1);
			agsc.mTowards2Target = Misc.FlagAnd(flags, 2);
		
		    agsc.mSpawnPoint    = ess.SpawnPoint;
			agsc.mIsBoss		= ess.IsBoss;
			agsc.mTimeTrigger 	= agsc.mIsBoss?0:2;
		    
		    float rot = 0;
			agsc.mGroupRot = Quaternion.Euler(0, rot, 0);
			
			if (agsc.mSpawnCondition == SpawnCond.Time) {
				mAircraftGroup2Spawns.Add(agsc);
			} else {
				mAircraftWave2Spawns.Add(agsc);
				mAircraftWave2Spawns.Sort(delegate(AircraftGroupSpawnSchedule lhs, AircraftGroupSpawnSchedule rhs)
				{
					return lhs.mWaveIndex - rhs.mWaveIndex;
				});
			}
		}
		
        mPreloadStuff.AddLoadTask(sc.mPrefabName, agsc.mIsBoss ? AssetsManager.ResType.Boss : AssetsManager.ResType.Aircraft);
		
		sc.mPathName = ess.PathName;
		sc.mParameterId = ess.ParameterId;
		sc.mWaveIndex = agsc.mWaveIndex;
		float x = 0;
		float z = 0;
		Vector3 pos = Vector3.zero;
		pos.Set(x, 0, z);
		sc.mRelPos = pos;
		float rot_ = 0;
		sc.mRot = Quaternion.Euler(0, rot_, 0);
		agsc.mAircrafts.Add(sc);

		mAllAircraftSpawnSchedules.Add(sc);
	}

	/// <summary>
	/// Adds one boss schedule to crew mCrewId, creating the crew on first use. Like the endless
	/// builder, except the crew always spawns at TopCenter, is marked boss, and has timer 0 and
	/// speed 1. The aircraft preloads as a boss resource with parameter id 11 and uses the given
	/// path and offset.
	/// </summary>
	private void ReconstructBossCrews(string PrefabName, string PathName,Vector3 RelPos) {
		var sc =  new AircraftSpawnSchedule();
		
		sc.mPrefabName = PrefabName;
		
		var agsc = FindAircraftCrew(mCrewId);
		if (null == agsc) {
			agsc = new AircraftGroupSpawnSchedule();
			
			agsc.mWaveIndex 	= mWaveIndex;
			agsc.mCrewId 		= mCrewId;
			if(mWaveIndex == 1)
			{
				agsc.mSpawnCondition = SpawnCond.Time;
			}else
			{
				agsc.mSpawnCondition = SpawnCond.TimeAndWave;
			}
			agsc.mSpawnDelay	= 0.5f;
			agsc.mSpeedMultiplier = 1.0f;
			agsc.mScrollMultiplier = 1;
			
			int flags = 0;
			agsc.mIgnoreOffset 	= Misc.FlagAnd(flags, 1);
			agsc.mTowards2Target = Misc.FlagAnd(flags, 2);
			
			agsc.mSpawnPoint 	= SpawnPoint.TopCenter;//BOOS路径文件里面的设计是需要在上位出现的
			agsc.mIsBoss		= true;//是boss
			agsc.mTimeTrigger   = 0;
			
			float rot = 0;
			agsc.mGroupRot = Quaternion.Euler(0, rot, 0);
			
			if (agsc.mSpawnCondition == SpawnCond.Time) {
				mAircraftGroup2Spawns.Add(agsc);
			} else {
				mAircraftWave2Spawns.Add(agsc);
				mAircraftWave2Spawns.Sort(delegate(AircraftGroupSpawnSchedule lhs, AircraftGroupSpawnSchedule rhs)
				{
					return lhs.mWaveIndex - rhs.mWaveIndex;
				});
			}
		}

		mPreloadStuff.AddLoadTask(sc.mPrefabName, AssetsManager.ResType.Boss);
		
		sc.mPathName = PathName;
		sc.mParameterId = 11;
		sc.mWaveIndex = agsc.mWaveIndex;
		sc.mRelPos = RelPos;
		float rot_ = 0;
		sc.mRot = Quaternion.Euler(0, rot_, 0);

		agsc.mAircrafts.Add(sc);

		mAllAircraftSpawnSchedules.Add(sc);
	}
    
    /// <summary>
    /// Spreads the stage's drop rows over the aircraft of each wave. Each row becomes one entry per
    /// item, e.g. quantity 2 gives two entries, and the entries go to randomly chosen aircraft of
    /// that wave. An item goes to the first slot if it is empty or holds the same id, else likewise
    /// to the second, else into the third slot, whose id is replaced and count increased.
    /// </summary>
    private void SetAircraftsItemDrops()
    {
        int waveID = 0;
        List<AircraftSpawnSchedule> aircraftList = new List<AircraftSpawnSchedule>();
        List<int> bonusItemList = new List<int>();
        // Scans waves upward from 0. Each pass takes the first row, in list order, whose wave is
        // at least the current one, processes that wave, and continues at the next wave number.
        // The loop ends when no row remains at or above the current wave.
        while(true)
        {
            bool finded = false;
            for(int i=0;i<mCurStageItems.Count;i++)
            {
                if(mCurStageItems[i].waveID >= waveID)
                {
                    waveID = mCurStageItems[i].waveID;
                    finded = true;
                    break;
                }
            }
            if(!finded)
            {
                break;
            }
            
            bonusItemList.Clear();
            for(int i=0;i<mCurStageItems.Count;i++){
                
                if(mCurStageItems[i].waveID == waveID)
                {
                    WaveItemInfo item = mCurStageItems[i];
                    if(item.bonusItem01>0)
                    {
                        for(int j = 0;j<item.itemQty01;j++)
                        {
                            bonusItemList.Add(item.bonusItem01);
                        }
                    }
                    if(item.bonusItem02>0)
                    {
                        for(int j = 0;j<item.itemQty02;j++)
                        {
                            bonusItemList.Add(item.bonusItem02);
                        }
                    }
                    if(item.bonusItem03>0)
                    {
                        for(int j = 0;j<item.itemQty03;j++)
                        {
                            bonusItemList.Add(item.bonusItem03);
                        }
                    }
                }
            }
            if(bonusItemList.Count > 0)
            {
                aircraftList.Clear();
                for(int i=0;i<mAllAircraftSpawnSchedules.Count;i++)
                {
                    if(mAllAircraftSpawnSchedules[i].mWaveIndex == waveID)
                    {
                        aircraftList.Add(mAllAircraftSpawnSchedules[i]);
                    }
                }
                if(aircraftList.Count > 0)
                {
                    // Cap example: 7 items over 3 aircraft gives n = 2, so each aircraft takes at
                    // most 3. A full aircraft is swapped with the last candidate and q shrinks, so
                    // Random.Range(0, q) only picks aircraft still under the cap.
                    int n = bonusItemList.Count / aircraftList.Count;
                    int nn = n + 1;
                    int q = aircraftList.Count;
                    for(int i=bonusItemList.Count-1;i>=0;i--)
                    {
                        int item = bonusItemList[i];
                        int index = UnityEngine.Random.Range(0,q);
                        AircraftSpawnSchedule selectedAS = aircraftList[index];
                        if(selectedAS.mDropInfo.mBonusItem01==0||selectedAS.mDropInfo.mBonusItem01==item)
                        {
                            selectedAS.mDropInfo.mBonusItem01 = item;
                            selectedAS.mDropInfo.mItemQty01 = selectedAS.mDropInfo.mItemQty01 + 1 ;
                        }else if(selectedAS.mDropInfo.mBonusItem02==0||selectedAS.mDropInfo.mBonusItem02==item)
                        {
                            selectedAS.mDropInfo.mBonusItem02 = item;
                            selectedAS.mDropInfo.mItemQty02 = selectedAS.mDropInfo.mItemQty02 + 1 ;
                        }else
                        {
                            selectedAS.mDropInfo.mBonusItem03 = item;
                            selectedAS.mDropInfo.mItemQty03 = selectedAS.mDropInfo.mItemQty03 + 1 ;
                        }
                        if(selectedAS.mDropInfo.mItemQty01 + selectedAS.mDropInfo.mItemQty02 + selectedAS.mDropInfo.mItemQty03 >= nn)
                        {
                            aircraftList[index] = aircraftList[q - 1];
                            q--;
                        }
                        if(q<=0)
                        {
                            break;
                        }
                    }
                }
            }
            waveID++;
        }
    }

	/// <summary>
	/// Looks a crew up by id, first among time crews and then among wave crews. It returns null
	/// when neither list holds it, and the builders then create the crew. Crews already spawned
	/// have been removed from both lists.
	/// </summary>
	public AircraftGroupSpawnSchedule FindAircraftCrew(int crewId) {
		for (var i = 0; i < mAircraftGroup2Spawns.Count; i++) {
			if (mAircraftGroup2Spawns[i].mCrewId == crewId) {
				return mAircraftGroup2Spawns[i];
			}
		}
		for (var i = 0; i < mAircraftWave2Spawns.Count; i++) {
			if (mAircraftWave2Spawns[i].mCrewId == crewId) {
				return mAircraftWave2Spawns[i];
			}
		}
		return null;
	}
	
	/// <summary>
	/// Runs once per battle after preload. It binds the Battle and gang and the score and level
	/// labels, creates and places the SuperMan, and registers the collision, spawn, death and
	/// all-waves handlers. It then replaces the revive procedure set by SuperManStayStart with
	/// IntroUpdate, so only player actors move until ShowReadyGo leads to GameStart. Offline tests
	/// go straight to InGameUpdate.
	/// </summary>
	public void OnGameStart() {
		if (Game.Singleton != null && Game.Singleton.CurrentState != null) {
			mBattle = UnityEngine.GameObject.FindObjectOfType<Battle>();
			mGang = GameData.Singleton.CurrentGang;
			
			// mScore is written on every gem pickup and every scored kill.
			Transform score = Game.NGUIRoot.transform.Find("player/score_desc/score");
			if (score != null) {
				mScore = score.GetComponent<UILabel>();
			} else {
				KXDebug.LogError("找不到得分组件");
			}
			
			Transform levelText = Game.NGUIRoot.transform.Find("player/level/value");
			if (levelText != null) {
				UILabel value = levelText.GetComponent<UILabel>();
                value.text = string.Empty + mGang.ArmorM.Level;
			} else {
				KXDebug.LogError("找不到level组件");
			}

			mElapsed = 0;

			mSuperManId = mGang.ArmorM.Id;
			CreateSuperMan(mSuperManId);
            //设置进场点
            SuperManStayStart();
            // On the story level Ep000 the pause button and the skill and shield slots are hidden.
            if (Battle.LevelName == "Ep000" && Game._GameMode == Game.GameMode.Story) {
            	var p = Game.NGUIRoot.transform.Find("Pasue").gameObject;
            	if (p != null)
            		p.gameObject.SetActive(false);
            	
            	var skill = GameObject.Find("skill_bg");
            	var shield = GameObject.Find("shield_bg");
            	if (skill != null)
            		skill.SetActive(false);
            	if (shield != null)
            		shield.SetActive(false);
            }
	         mSuperManData = "\n攻击 : " + (int)mGang.FinalAtk + "->" + (int)mSuperMan.Force
					+ "\n防御 : " + (int)mGang.FinalDef + "->" + (int)mSuperMan.Def
	                + "\n生命 : " + (int)mGang.FinalHp
					+ "\n生命回复 : " + mSuperMan.RegenHP * 100 + "%,每秒回复： " 
					+ mSuperMan.MaxHP * mSuperMan.RegenHP
					+ "\n技能 : "	+ (int)mGang.BombDamage;
	         if (Game._RunMode == Game.RunMode.OfflineTest) {
	         	mGameUpdateProc = InGameUpdate;
	         } else {
	         	mGameUpdateProc = IntroUpdate;
	         }
	         
			Game.Singleton.RegisterEventHandler((int)GameEvent.GameEventCode.ACTOR_COLLIDE_ACTOR,
					OnActorCollideWithActor);
			Game.Singleton.RegisterEventHandler((int)GameEvent.GameEventCode.ACTOR_COLLIDE_PROJECTILE,
					OnActorCollideWithProj);
			Game.Singleton.RegisterEventHandler((int)GameEvent.GameEventCode.SM_COLLIDE_ITEM,
					OnSuperManCollideWithItem);
			Game.Singleton.RegisterEventHandler((int)GameEvent.GameEventCode.ACTOR_SPAWN,
					OnActorSpawnEvent);
			Game.Singleton.RegisterEventHandler((int)GameEvent.GameEventCode.ACTOR_DIE,
					OnActorDieEvent);
			Game.Singleton.RegisterEventHandler((int)GameEvent.GameEventCode.ALL_WAVES_DIE,
					OnAllWavesClearEvent);

			mGameTimeScale = 1;
			mCurrentWaveIndex = -1;
		} else if (Game._RunMode == Game.RunMode.OfflineTest) {
			mGameUpdateProc = InGameUpdate;
		}
	}
	
	/// <summary>
	/// Dims the screen, slows the scroller to 3 and shows the ReadyGo animation. GameStart runs
	/// when the animation's End event fires, or at once if the ReadyGo object is not found. Without
	/// a Battle from OnGameStart it does nothing.
	/// </summary>
	public void ShowReadyGo()
	{
		if(mBattle == null)
		{
			return;
		}
		
		mBattle.Shade.SetActive(true);
		
		mBGScroller.ToScrollSpeed(3f);
		Transform readyGo = Game.NGUIRoot.transform.Find("ReadyGo");
		if(readyGo != null)
		{
			GameObject readyGoObj = readyGo.gameObject;
			readyGoObj.SetActive(true);
			SkeletonAnimation sa = readyGoObj.GetComponent<SkeletonAnimation>();
			if(sa!=null)
			{
				sa.state.End += delegate(Spine.AnimationState state, int trackIndex) {
					GameStart();
				};
			}
		}else
		{
			KXDebug.Log("找不到ReadyGo对象，直接开始游戏！");
			GameStart();
		}
	}
	
	/// <summary>
	/// Sets the SuperMan ALIVE, hides the shade, installs InGameUpdate and marks tutorial updates
	/// as active. Two seconds later a timer clears the SuperMan's invincibility.
	/// </summary>
	private void GameStart() {
		mSuperMan.BehaviorFSM.Switch2((int)SuperMan.AIState.ALIVE, false);
		mBattle.Shade.SetActive(false);
		mGameUpdateProc = InGameUpdate;
		
		IsTutorialUpdate = true;
		
		Timer.Singleton.SetSchedule(2f,
			delegate(Schedule a)
			{
				if (mSuperMan != null) {
					mSuperMan.Invincible = false;
				}
			}
		);
	}

    /// <summary>
    /// When two aircraft touch, each is hit by the other's Force. If either is invincible nothing
    /// happens, and a zero force deals no hit.
    /// </summary>
    private void OnActorCollideWithActor(GameEvent ge) {
        ActorCollideWithActor e = ge as ActorCollideWithActor;
        if (e.mActor == null || e.mActor.IsDead) {
            return;
        } // End of if (e.mActor == null || e.mActor.dead).

        if (e.mActor.GetActorType() == Actor.ActorType.Aircraft) {
			Aircraft ac = e.mActor as Aircraft;
			Aircraft other = e.mOther as Aircraft;

			if (ac.Invincible || other.Invincible) {
				return;
			}

			float acForce = ac.Force;
			float otherForce = other.Force;
			if (acForce != 0) {
				other.OnHit(acForce);
			}
			if (otherForce != 0) {
				ac.OnHit(otherForce);
			}
			
		} // End of if (e.mActor.type == Battle.ACTOR_TYPE_AIRCRAFT).
    }
    
    /// <summary>
    /// Each hit creates the projectile's death effect on the target. A non-penetrating projectile
    /// dies on its first hit, while a penetrating one carries on. Aircraft take mGang.Damage from
    /// the projectile force, their defence, parameter id and recommended combat power; a zero
    /// result is skipped. The SuperMan takes mGang.ArmorDamaged from force and recommended power,
    /// and each such hit adds to RoundHitCount.
    /// </summary>
    private void OnActorCollideWithProj(GameEvent ge) {
        ActorCollideWithProj e = ge as ActorCollideWithProj;
        if (e.mActor == null || e.mActor.IsDead || e.mProj.IsDead) {
            return;
        }
        
        if (e.mActor.GetActorType() == Actor.ActorType.Aircraft) {
			Aircraft ac = e.mActor as Aircraft;

			e.mProj.CreateDieEffect(ac);
            if (!e.mProj.Penetrate) {
            	e.mProj.Die();
            }

			double damage = mGang.Damage(e.mProj.Force, ac.Def, ac.ParameterId,
					mRecommendCombatPower);
			if (damage != 0) {
				ac.OnHit(damage);
			}

		} else if (e.mActor.GetActorType() == Actor.ActorType.SuperMan) {
			SuperMan sm = e.mActor as SuperMan;

			e.mProj.CreateDieEffect(sm);
            if (!e.mProj.Penetrate) {
    			e.mProj.Die();
            }

			double damage = mGang.ArmorDamaged(e.mProj.Force, RecommendCombatPower);
			mBattleResultModel.RoundHitCount++;
			sm.OnHit(damage);
		} // End of if (e.mActor.type == Battle.ACTOR_TYPE_SUPERMAN).
    }

    /// <summary>
    /// Applies an item's effect to the SuperMan and the round results, plays its pickup audio and
    /// effect, then kills the item by setting its HP to 0.
    /// </summary>
    private void OnSuperManCollideWithItem(GameEvent ge) {
    	SuperManCollideWithItem e = ge as SuperManCollideWithItem;
    	if (e.mItem == null || e.mItem.IsDead) {
    		return;
    	}

		SuperMan sm = e.mSuperMan; 
		switch (e.mItem.GetItemType()) {
		case Item.ItemType.Gold:
			Gold gold = e.mItem as Gold;
			mBattleResultModel.RoundCoin += gold.goldValue;
			break;
		case Item.ItemType.Gem:
			Gem gem = e.mItem as Gem;
			if (gem.gemValue != 0) {
				// Floating text size grows with gem value: below 15 uses 16, 15 to 19 uses 24, and
				// 20 or more uses 32.
				int fontsize = 16;
				if (gem.gemValue >= 15 && gem.gemValue < 20) {
					fontsize = 24;
				} else if (gem.gemValue >= 20) {
					fontsize = 32;
				}
				var go = AssetsManager.Singleton.LoadGameObjectByResType("FloatingGemScore",
						AssetsManager.RestType2PathName(AssetsManager.ResType.UIObject),
						AssetsManager.ResType.UIObject);
				var value = go.GetComponent<FloatingDamageValue>();
				value.SetSize(fontsize);
				Vector3 posi = e.mItem.transform.position + Vector3.right * UnityEngine.Random.Range(-1f, 1f);
				if(value!=null)
				{
					value.DisplayDamageValueTagWorldPoint(posi, gem.gemValue, Vector3.up, 0.3f, 0.8f);
				}
			}
			// Gem score is scaled by the SuperMan's multiplier and, separately, by the first
			// pet's. The shown total is their sum, e.g. 10 points with multipliers 1.5 and 0.5 add
			// 15 and 5.
			mBattleResultModel.RoundScore += (int)(gem.gemValue * mSuperMan.MultipleScore);
			if(mSuperMan.Pet.Count > 0 && mSuperMan.Pet[0] != null)
			{
				mBattleResultModel.RoundPetScore += (int)(gem.gemValue * mSuperMan.Pet[0].MultipleScore);
			}
			mBattleResultModel.RoundTotalScore = mBattleResultModel.RoundScore + mBattleResultModel.RoundPetScore;
			mScore.text = string.Empty + mBattleResultModel.RoundTotalScore;
			break;
		case Item.ItemType.Gift:
			FreeGift fg = e.mItem as FreeGift;
			if(KXTutorial.Singleton.IsEventFinished((int)EventID.SHOW_VIP_POPUP))
			{
				mBattle.PopFreeGift(fg.Pid);
				mBattle.KXGiftPackagePanel.GiftCloseEvent += delegate() {
					Singleton.mSuperMan.BombNum    = PlayerInfo.Singleton.TotalBomb;
					Singleton.mSuperMan.ShieldNum  = PlayerInfo.Singleton.TotalShield;
				};
			
			}
			break;
		case Item.ItemType.Power:
			Power power = e.mItem as Power;
			
			// A max power item jumps straight to attack4 and counts a berserk. Otherwise the level
			// steps up by one, and a pickup already at attack4 counts as another berserk.
			if(power.Max)
			{
				mBattleResultModel.RoundBerserkCount++;
				sm.attackState = SuperMan.AttackState.attack4;
			}
			else
			{
				if(sm.attackState != SuperMan.AttackState.attack4)
				{
					sm.attackState++;
				}else
				{
					mBattleResultModel.RoundBerserkCount++;
					sm.attackState = SuperMan.AttackState.attack4;
				}
			}
			break;
		case Item.ItemType.Safeguard:
            sm.ShieldNum++;
			break;
		case Item.ItemType.Bomb:
            sm.BombNum++;
			break;
		case Item.ItemType.HPRecover:
			HPRecover hpRecover = e.mItem as HPRecover;
			// Heals a percentage of max HP, e.g. percent 20 with MaxHP 1000 adds 200.
			sm.SetHP(sm.HP + sm.MaxHP * hpRecover.percent * 0.01f);
			break;
		default:
			break;
		}
		
		// Consecutive pickups of the same type replay audio or the effect only once the previous
		// one has stopped playing. A pickup of another type plays its audio but no death effect.
		if(mPreviousItem == null || mPreviousItem.Item_Audio == null)
		{
			e.mItem.CreateAudio(sm);
			e.mItem.CreateDieEffect(sm);
			mPreviousItem = e.mItem;
		}else {
			if(mPreviousItem.GetItemType() == e.mItem.GetItemType())
			{
				if( mPreviousItem.Item_Audio != null && !mPreviousItem.Item_Audio.isPlaying){
					e.mItem.CreateAudio(sm);
				}
				if( mPreviousItem.SpecialEffect != null && !mPreviousItem.SpecialEffect.isPlaying){
					e.mItem.CreateDieEffect(sm);
				}
				mPreviousItem = e.mItem;
			}else if(mPreviousItem.GetItemType() != e.mItem.GetItemType())
			{
				mPreviousItem = e.mItem;
				e.mItem.CreateAudio(sm);
			}
		}
		e.mItem.SetHP(0);
	}

	private void OnActorSpawnEvent(GameEvent ge) {
	}

	/// <summary>
	/// Clears enemy bullets. In story and boss modes it sends the SuperMan to EXIT and starts the
	/// outro from time 0. In endless mode it starts or resets the bonus allocation and hands the
	/// frame to EndlessUpdate.
	/// </summary>
	private void OnAllWavesClearEvent(GameEvent ge) {
		mBattle.ClearEnemyAllBullet();
		if(Game._GameMode == Game.GameMode.Story || Game._GameMode == Game.GameMode.BossMode)
        {
        	mSuperMan.BehaviorFSM.Switch2((int)SuperMan.AIState.EXIT, false);
        	OutroTimeDt = 0;
        	mGameUpdateProc = OutroUpdate;
        }

        if (Game._GameMode == Game.GameMode.Endless) {
        	if (mEndlessAwardAllocation == null) {
        		mEndlessAwardAllocation = new EndlessBonusAllocation(mBonusGemManager);
        	} else {
        		mEndlessAwardAllocation.Reset();
        	}
        	mGameUpdateProc = EndlessUpdate;
        }
	}

	/// <summary>
	/// Copies the round's results into GameData's result model and adds bonus coins and stars. It
	/// saves the remaining bombs and shields to PlayerInfo and reports success.
	/// </summary>
	private void MissionSuc() {
		int currStageTimes = 0;
		float rate = 0f;

		if (Game._GameMode == Game.GameMode.Story) {
			if (GameData.Singleton.CurrentStage.Result != null) {
				currStageTimes = GameData.Singleton.CurrentStage.Result.StageReplayed;
			}
			// The story bonus rate drops with replays: first clear 10%, second 8%, later 5%. Other
			// modes always use 10%. For example, a total score of 5000 on a first clear adds 500
			// coins.
			if (currStageTimes == 0) {
				rate = 0.1f;
			} else if (currStageTimes == 1) {
				rate = 0.08f;
			} else {
				rate = 0.05f;
			}
		} else {
			rate = 0.1f;
		}

	    BattleResultModel currRun = GameData.Singleton.BattleResultModel;
		currRun.RoundScore = mBattleResultModel.RoundScore;
		currRun.RoundPetScore = mBattleResultModel.RoundPetScore;
		currRun.RoundTotalScore = mBattleResultModel.RoundTotalScore;
		currRun.RoundCoin = mBattleResultModel.RoundCoin + (int)(currRun.RoundTotalScore * rate);
		if (mSuperMan.Pet.Count > 0 && mSuperMan.Pet[0] != null) {
			// Pet coins are the round coins, bonus included, times the first pet's coin
			// multiplier.
			currRun.RoundPetCoin = (int)(currRun.RoundCoin * mSuperMan.Pet[0].MultipleCoin);
		}
		currRun.RoundTotalCoin = currRun.RoundCoin + currRun.RoundPetCoin;
        currRun.RoundDistance = mBGScroller.Distance;
        currRun.RoundTime = Elapsed;
        currRun.RoundKill = mBattleResultModel.RoundKill;
        currRun.RoundDeath = mBattleResultModel.RoundDeath;
        currRun.RoundBossDeath = mBattleResultModel.RoundBossDeath;
        currRun.RoundResurrect = mBattleResultModel.RoundResurrect;
        currRun.RoundRescue = mBattleResultModel.RoundRescue;
        currRun.RoundBombConsumed = mBattle.RoundBombConsumed;
        currRun.RoundShieldConsumed = mBattle.RoundShieldConsumed;
        currRun.RoundMaxCombo = 13;
        currRun.RoundBerserkCount = mBattleResultModel.RoundBerserkCount;
        currRun.RoundHitCount = mBattleResultModel.RoundHitCount;
		
		// Stars are 1 base, plus 1 at 70% HP or more, plus 1 at 50% or more. That gives 3 stars at
		// 70% and above, 2 from 50% up to 70%, and 1 otherwise.
		currRun.RoundStars = 1;
		if (mSuperMan.HP >= mSuperMan.MaxHP * 0.7f) {
			currRun.RoundStars += 1;
		}
		if (mSuperMan.HP >= mSuperMan.MaxHP * 0.5f) {
			currRun.RoundStars += 1;
		}

        PlayerInfo.Singleton.TotalBomb = mSuperMan.BombNum;
        PlayerInfo.Singleton.TotalShield = mSuperMan.ShieldNum;
		currRun.BattleStatus = BattleResultModel.Status.Success;

		if (mBattleFinishCallback != null) {
			mBattleFinishCallback(BattleResultModel.Status.Success);
		}
	}

	/// <summary>
	/// Marks the stored result as failed and reports it.
	/// </summary>
	private void MissionFail() {
		GameData.Singleton.BattleResultModel.BattleStatus = BattleResultModel.Status.Fail;
		if (mBattleFinishCallback != null) {
			mBattleFinishCallback(BattleResultModel.Status.Fail);
		}
	}
    
    /// <summary>
    /// Handles the death of every actor type. The SuperMan's death fades it out, shakes the camera
    /// and fails the mission. Aircraft and pilots are scored unless the event only destroys them,
    /// then removed and returned to AssetsManager. After an aircraft, a dead boss with no later
    /// wave ends the battle. An emptied wave otherwise spawns the next one, or raises the all-waves
    /// event when none is left and no aircraft remain.
    /// </summary>
    private void OnActorDieEvent(GameEvent ge) {
        ActorDieEvent e = ge as ActorDieEvent;

#region Super Man.
        if (e.mActor.GetActorType() == Actor.ActorType.SuperMan) {
			SuperMan sm = e.mActor as SuperMan;
			sm.BehaviorFSM.Switch2((int)SuperMan.AIState.FADE, false);
			sm.CreateDieEffect();
			sm.ItemsDropped();
			iTween.ShakePosition(Camera.main.gameObject, new Vector3(0.3f, 0f, 0.3f), 1.4f);
			sm.gameObject.SetActive(false);
			
			mPlayerActors.Remove(sm);
			mBattleResultModel.RoundDeath++;
			MissionFail();

#endregion
#region Aircraft

		} else if (e.mActor.GetActorType() == Actor.ActorType.Aircraft) {

			// Presence in mAircrafts shows the aircraft has not been handled yet; a second death
			// event for it is logged and ignored.
			if (!mAircrafts.Contains(e.mActor)) {
            	KXDebug.LogError("重复的死亡事件，发送者： " + e.mActor.name + ", 当前波：\u3000"
						+ (e.mActor as Aircraft).WaveIndex
						+ ", 当前关卡：\u3000" + Battle.LevelName);
            	return;
            }
            Aircraft ac = e.mActor as Aircraft;
            int waveIdx = ac.WaveIndex;
            // When e.Destroy is set, the aircraft is removed without score, kill count, death
            // effect or drops.
            if (!e.Destroy) {
				
				mBattleResultModel.RoundScore += (int)(ac.AircraftInfo_.mScore * mSuperMan.MultipleScore);
				if(mSuperMan.Pet.Count > 0 && mSuperMan.Pet[0] != null)
				{
					mBattleResultModel.RoundPetScore += (int)(ac.AircraftInfo_.mScore * mSuperMan.Pet[0].MultipleScore);
				}
				mBattleResultModel.RoundTotalScore = mBattleResultModel.RoundScore + mBattleResultModel.RoundPetScore;
				mScore.text = string.Empty + mBattleResultModel.RoundTotalScore;
				mBattleResultModel.RoundKill++;
				ac.CreateDieEffect();
            	ac.ItemsDropped();
            }

            ac.value.Clear();
            ac.DestroyLifebar();
            mAircrafts.Remove(ac);
            AssetsManager.Singleton.DestroyGameObject(ac.gameObject, AssetsManager.ResType.Aircraft,
					ac.name, 0);

			Boss b = e.mActor as Boss;
			if(b != null)
			{
				// The kill was scored and counted above, like any aircraft's.
				mBattleResultModel.RoundBossDeath++;
				// The boss counts as last when every remaining wave crew is at or below its wave;
				// because the list is sorted, the first later crew settles it. With an empty list
				// the flag stays false and the residue check below decides.
				bool bossIsLast = false;
				for (var i = 0; i < mAircraftWave2Spawns.Count; i++) {
					AircraftGroupSpawnSchedule agss = mAircraftWave2Spawns[i];
					if (agss.mWaveIndex > waveIdx) {
						bossIsLast= false;
						break;
					}
					bossIsLast = true;
				}
				
				if (bossIsLast) {
					KXDebug.Log("最后一波的boss挂掉了!-_-.");
					AllWavesDieEvent evt = new AllWavesDieEvent();
					Game.Singleton.SendEvent(evt, null, 0.01f);
					return;
				}
			}
			// Only when nothing of this wave remains, alive, delayed or unspawned, does play
			// advance.
			int residue = GetWaveResidue(waveIdx);
			if (residue == 0) {
				if (mAircraftWave2Spawns.Count > 0) {
					KXDebug.Log("Wave " + waveIdx + " 全体死亡, 触发Spawn next wave.");
					SpawnNextWave();
				} else if (mAircrafts.Count == 0) {
					KXDebug.Log("最后一波也挂了!-_-.");
					AllWavesDieEvent evt = new AllWavesDieEvent();
					Game.Singleton.SendEvent(evt, null, 0.01f);
				}
			}
			
#endregion
#region Item
		} else if (e.mActor.GetActorType() == Actor.ActorType.Item) {
			Item item = e.mActor as Item;
			mItem.Remove(item);
            AssetsManager.Singleton.DestroyGameObject(item.gameObject, AssetsManager.ResType.Item,
					item.name, 0, MaxProjectileLife);
#endregion
#region Pilot
		} else if (e.mActor.GetActorType() == Actor.ActorType.Pilot) {
			// Pilots share mAircrafts and its duplicate guard. They are scored like aircraft and
			// always count as a rescue, but they do not advance waves.
			if (!mAircrafts.Contains(e.mActor)) {
            	KXDebug.LogError("重复的死亡事件，发送者： " + e.mActor.name);
            	return;
            }
            Aircraft ac = e.mActor as Aircraft;
            int waveIdx = ac.WaveIndex;
            if (!e.Destroy) {
				
				mBattleResultModel.RoundScore += (int)(ac.AircraftInfo_.mScore * mSuperMan.MultipleScore);
				if(mSuperMan.Pet.Count > 0 && mSuperMan.Pet[0] != null)
				{
					mBattleResultModel.RoundPetScore += (int)(ac.AircraftInfo_.mScore * mSuperMan.Pet[0].MultipleScore);
				}
				mBattleResultModel.RoundTotalScore = mBattleResultModel.RoundScore + mBattleResultModel.RoundPetScore;
				mScore.text = string.Empty + mBattleResultModel.RoundTotalScore;
				mBattleResultModel.RoundKill++;
				ac.CreateDieEffect();
            	ac.ItemsDropped();
            }
            mAircrafts.Remove(ac);
            AssetsManager.Singleton.DestroyGameObject(ac.gameObject, AssetsManager.ResType.Aircraft,
					ac.name, 0);

			mBattleResultModel.RoundRescue++;
#endregion
		}
    }

	
	
	/// <summary>
	/// Counts what is left of a wave: living aircraft in it, hidden ones in the delay list, and
	/// members of its crews not yet spawned. For example, 2 alive, 1 delayed and an unspawned crew
	/// of 5 give 8.
	/// </summary>
	private int GetWaveResidue(int waveIndex) {
		int s = 0;
		for (var i = 0; i < mAircrafts.Count; i++) {
			Aircraft ac = mAircrafts[i] as Aircraft;
			if (ac.WaveIndex == waveIndex) {
				s++;
			}
		}
		for (var i = 0; i < mAircraftDelaySpawns.Count; i++) {
			AircraftDelaySpawn ds = mAircraftDelaySpawns[i];
			if (ds.mAC.WaveIndex == waveIndex) {
				s++;
			}
		}
		for (var i = 0; i < mAircraftWave2Spawns.Count; i++) {
			AircraftGroupSpawnSchedule agss = mAircraftWave2Spawns[i];
			if (agss.mWaveIndex == waveIndex) {
				s += agss.mAircrafts.Count;
			}
		}
		return s;
	}
	
	/// <summary>
	/// Starts wave index. Its Wave and TimeOrWave crews spawn now and leave the list. Its
	/// TimeAndWave crews are only flagged and spawn later from InGameUpdate when their timers run
	/// out. A WaveSpawnEvent is sent if the wave had crews of any of these kinds.
	/// </summary>
	private void SpawnWave(int index) {
		bool spawned = false;
		for (var i = 0; i < mAircraftWave2Spawns.Count; i++) {
			AircraftGroupSpawnSchedule agss = mAircraftWave2Spawns[i];
			if (agss.mWaveIndex != index) {
				continue;
			}
			if (
				agss.mSpawnCondition == SpawnCond.Wave ||
				agss.mSpawnCondition == SpawnCond.TimeOrWave) {
				SpawnGroup(agss);
				mAircraftWave2Spawns.RemoveAt(i);
				// Steps back after RemoveAt so the next crew, now at index i, is not skipped.
				i--;
				spawned = true;
			} else if (agss.mSpawnCondition == SpawnCond.TimeAndWave) {
				agss.mWavePushed = true;
				spawned = true;
			}
		}
		
		if(spawned)
		{
			WaveSpawnEvent wse = new WaveSpawnEvent();
			wse.mWaveIndex = index;
			Game.Singleton.SendEvent(wse, null, 0.001f);
		}
	}
	
	// 激活下一波
	private void PushWave(int curWave) {
		// The negative start value marks "not found"; any wave index of 0 or more that is found
		// replaces it.
		int nxtWave = -999999;
		for (var i = 0; i < mAircraftWave2Spawns.Count; i++) {
			AircraftGroupSpawnSchedule agss = mAircraftWave2Spawns[i];
			if (agss.mWaveIndex <= curWave) {
				continue;
			}
			nxtWave = agss.mWaveIndex;
			break;
		}
		if(nxtWave < 0)
		{
			return;
		}
        for (int i = 0; i < mAircraftWave2Spawns.Count; i++) {
            AircraftGroupSpawnSchedule agss = mAircraftWave2Spawns[i];
            if (agss.mWaveIndex <= curWave) {
            	continue;
            }
            if (agss.mWaveIndex == nxtWave) {
		        if (
			        agss.mSpawnCondition == SpawnCond.TimeOrWave ||
			        agss.mSpawnCondition == SpawnCond.TimeAndWave) {
			        agss.mWavePushed = true;
		        }
            }
		}
	}

	/// <summary>
	/// Spawns the lowest remaining wave. The list is sorted, so the first crew's wave is that wave,
	/// and the loop exits after one pass. Does nothing when the list is empty.
	/// </summary>
	private void SpawnNextWave() {
		for(int i = 0; i < mAircraftWave2Spawns.Count;i++)
		{
			AircraftGroupSpawnSchedule agss = mAircraftWave2Spawns[i];
			mCurrentWaveIndex = agss.mWaveIndex;
			SpawnWave(mCurrentWaveIndex);
			break;
		}
	}

	/// <summary>
	/// Intro phase: only player actors update, so no spawns, timers, enemies or projectiles move.
	/// </summary>
	private void IntroUpdate(float dt) {
		for (var i = 0; i < mPlayerActors.Count; i++) {
			mPlayerActors[i].OnGameUpdate(dt);
		}
	}

	/// <summary>
	/// Moves the SuperMan forward at 8 units per second until it passes the stay point's z. It then
	/// sets it ALIVE and hands over to InGameUpdate. The in-game update also runs on every frame of
	/// this phase.
	/// </summary>
	private void SuperManReviveUpdate(float dt) {
		if (mSuperMan != null) {
			if (mSuperMan.transform.position.z <= mSuperStayPoint.z) {
				mSuperMan.transform.position += Vector3.forward * 8 * dt;
			}else {
				mSuperMan.BehaviorFSM.Switch2((int)SuperMan.AIState.ALIVE, false);
				mGameUpdateProc = InGameUpdate;
			}
		}
		InGameUpdate(dt);
	}
	
	
	/// <summary>
	/// One battle frame. While the SuperMan lives, spawning advances: time crews count down and
	/// spawn, and a pending wave push fires once its delay has passed and that wave is empty.
	/// Pushed wave crews also count down, and delayed aircraft are revealed. Then all player
	/// actors, aircraft, projectiles, items and effects update, and out-of-view projectiles and
	/// items are removed. With the SuperMan dead or missing, spawning pauses but everything else
	/// still updates.
	/// </summary>
	private void InGameUpdate(float dt) {

		if (mSuperMan != null && mSuperMan.IsAlive) {

			// The index advances only when nothing is removed, so RemoveAt does not skip the next
			// crew.
			for (var i = 0; i < mAircraftGroup2Spawns.Count;) {
				AircraftGroupSpawnSchedule agss = mAircraftGroup2Spawns[i];
				agss.mTimeTrigger -= dt;
				if (agss.mTimeTrigger <= 0) {
					SpawnGroup(agss);
					mAircraftGroup2Spawns.RemoveAt(i);
				} else {
					i++;
				}
			}
			
			if (mDelay2Push > 0) {
				mDelay2Push -= dt;
			}
			// Example: a 5-aircraft crew with a 0.5 s stagger sets 2 s. After 2 s, and once its
			// wave's residue is 0, the next wave's timed crews are flagged.
			if (mDelay2Push <= 0 && mWave_Delay2Push > 0) {
				int residue = GetWaveResidue(mWave_Delay2Push);
				if (residue <= 0) {
					PushWave(mWave_Delay2Push);
					mWave_Delay2Push = -1;
				}
			}

			for (var i = 0; i < mAircraftWave2Spawns.Count;) {
				AircraftGroupSpawnSchedule agss = mAircraftWave2Spawns[i];
				if (!agss.mWavePushed) {
					i++;
					continue;
				}

				agss.mTimeTrigger -= dt;
				// Only flagged TimeAndWave crews spawn here. Flagged TimeOrWave crews only run
				// their timer down and wait for SpawnWave to take their wave.
				if (agss.mSpawnCondition == SpawnCond.TimeAndWave &&
						agss.mTimeTrigger <= 0) {
					SpawnGroup(agss);
					mAircraftWave2Spawns.RemoveAt(i);
				} else {
					i++;
				}
			}

			// A revealed aircraft joins mAircrafts only now, so until its delay runs out it is not
			// updated. Meanwhile it still counts in GetWaveResidue through this list.
			for (var i = 0; i < mAircraftDelaySpawns.Count; i ++) {
				AircraftDelaySpawn ds = mAircraftDelaySpawns[i];
				ds.mDelay -= dt;
				if (ds.mDelay <= 0) {
					ds.mAC.gameObject.SetActive(true);
					mAircraftDelaySpawns.RemoveAt(i);
					mAircrafts.Add(ds.mAC);
					i--;
				}
			}
			
		}
		
		for (var i = 0; i < mPlayerActors.Count; i++) {
			mPlayerActors[i].OnGameUpdate(dt);
		}
		for (var i = 0; i < mAircrafts.Count; i++) {
			mAircrafts[i].OnGameUpdate(dt);
		}
		for (var i = 0; i < mProjectiles.Count; i++) {
			mProjectiles[i].OnGameUpdate(dt);
		}
		for (var i = 0; i < mItem.Count; i++) {
			mItem[i].OnGameUpdate(dt);
		}
		for (var i = 0; i < mEffect.Count; i++) {
			mEffect[i].OnGameUpdate(dt);
		}

		RemoveInvisibleProjectiles();	
		RemoveInvisibleItems();
	}

	private float OutroTimeDt;
	/// <summary>
	/// Outro after all waves clear. For 3 seconds the scene just keeps updating. Then the SuperMan
	/// switches to FADE, MissionSuc runs, and it flies forward at 11 units per second. After 5
	/// seconds, once it is past mMaxViewZ, the procedure removes itself. Nothing updates while the
	/// SuperMan is missing or inactive.
	/// </summary>
	private void OutroUpdate(float dt) {
		if (mSuperMan == null || !mSuperMan.gameObject.activeSelf) {
			return;
		}
		OutroTimeDt += dt;
		if (OutroTimeDt > 5 && mSuperMan.transform.position.z > mMaxViewZ) {
			mGameUpdateProc = null;
		} else if (OutroTimeDt > 3) {
			// The state check makes MissionSuc run only on the first frame past 3 seconds.
			if (mSuperMan.BehaviorFSM.CurrentBehavior != (int)SuperMan.AIState.FADE) {
				mSuperMan.BehaviorFSM.Switch2((int)SuperMan.AIState.FADE, false);
				MissionSuc();
			}
			mSuperMan.transform.position += Vector3.forward * dt * 11;
		}

		for (var i = 0; i < mPlayerActors.Count; i++) {
			mPlayerActors[i].OnGameUpdate(dt);
		}
		for (var i = 0; i < mAircrafts.Count; i++) {
			mAircrafts[i].OnGameUpdate(dt);
		}
		for (var i = 0; i < mProjectiles.Count; i++) {
			mProjectiles[i].OnGameUpdate(dt);
		}
		for (var i = 0; i < mItem.Count; i++) {
			mItem[i].OnGameUpdate(dt);
		}
		for (var i = 0; i < mEffect.Count; i++) {
			mEffect[i].OnGameUpdate(dt);
		}
		RemoveInvisibleProjectiles();
		RemoveInvisibleItems();
	}

	private float mEndlessTimedt;
	/// <summary>
	/// The battle keeps updating during the bonus allocation. Once the allocation is finished, a 10
	/// second pause passes before the next round is settled and rebuilt; once its preload is done
	/// the battle plays on.
	/// </summary>
	private void EndlessUpdate(float dt) {
		InGameUpdate(dt);
		if (!mEndlessAwardAllocation.Finish) {
			mEndlessAwardAllocation.Update(dt);
			return;
		}
		
		// -1 marks a rebuilt round that waits for its preload, so the pause is not counted then.
		if (mEndlessTimedt != -1)
			mEndlessTimedt += dt;
		if (mEndlessTimedt > 10) {
			UnityEngine.Debug.Log("-->刷怪");
			mBattle.GameSettlement();
			ReconstructEndlessStage();
			mEndlessTimedt = -1;
		} else if (mEndlessTimedt == -1) {
			if (SignalCheck(string.Empty)) {
				UnityEngine.Debug.Log("-->SignalCheck");
				mEndlessTimedt = 0;
				mGameUpdateProc = InGameUpdate;
			}
		}
	}

	/// <summary>
	/// Tutorial pause: enemies, effects, player actors and spawning freeze, while projectiles and
	/// items keep moving and clipping. The SuperMan alone also updates when the current tutorial
	/// event blocks input for everything except it.
	/// </summary>
	private void InGameTutorialUpdate(float dt) {
		if (KXTutorial.Singleton.CurEvent != null && KXTutorial.Singleton.CurEvent.mInputBlockFlag == TutorialEvent.InputBlock.ExceptSuperMan)
			mSuperMan.OnGameUpdate(dt);

		for (var i = 0; i < mProjectiles.Count; i++) {
			mProjectiles[i].OnGameUpdate(dt);
		}
		for (var i = 0; i < mItem.Count; i++) {
			mItem[i].OnGameUpdate(dt);
		}
		RemoveInvisibleProjectiles();	
		RemoveInvisibleItems();
	}

	public bool IsTutorialUpdate;
	/// <summary>
	/// Enters or leaves the tutorial procedure, saving the current one on entry. On exit the saved
	/// procedure returns, or InGameUpdate if none was saved. Only one procedure is saved, so
	/// entering twice saves the tutorial procedure itself.
	/// </summary>
	public void Switch2TutorialProc(bool b)
	{
		if (b){
			mPrevUpdateProc = mGameUpdateProc;
			mGameUpdateProc = InGameTutorialUpdate;
		}else{
			mGameUpdateProc = mPrevUpdateProc != null ? mPrevUpdateProc : InGameUpdate;
		}
	}

	public bool Bombing;
	/// <summary>
	/// While Bombing is true no scene procedure runs at all. Turning it off restores the procedure
	/// saved on entry, or InGameUpdate. It shares mPrevUpdateProc with the tutorial switch.
	/// </summary>
	public void Switch2BombProc(bool b)
	{
		Bombing = b;
		if (Bombing){
			mPrevUpdateProc = mGameUpdateProc;
			mGameUpdateProc = null;
		}else{
			mGameUpdateProc = mPrevUpdateProc != null ? mPrevUpdateProc : InGameUpdate;
		}
	}

	/// <summary>
	/// Called each frame. Elapsed grows by the scaled delta even while no procedure is installed,
	/// and MissionSuc reports it as RoundTime.
	/// </summary>
	public void OnGameUpdate() {
		float deltaTime = TimeDelta;
		mElapsed += deltaTime;
		if (mGameUpdateProc != null) {
		    mGameUpdateProc(deltaTime);
		}
	}

	public string testLog;
	/// <summary>
	/// Destroys every projectile the clip test flags and removes it from the list, advancing the
	/// index only when nothing was removed.
	/// </summary>
	private void RemoveInvisibleProjectiles() {
		if (mProjClipFunc != null) {
			for (var i = 0; i < mProjectiles.Count;) {
				if (mProjClipFunc(mProjectiles[i])) {
					AssetsManager.Singleton.DestroyGameObject(mProjectiles[i].gameObject,
							AssetsManager.ResType.Projectile, mProjectiles[i].PrefabName);
					mProjectiles.RemoveAt(i);
				} else {
					i++;
				}
			}
		}
	}

	/// <summary>
	/// Unregisters an effect. One not in the list is logged as a duplicate death and ignored.
	/// </summary>
	public void RemoveEffect(SpecialEffect se) {
		if (!mEffect.Contains(se)) {
			KXDebug.LogError("重复的死亡事件，发送者： " + se);
			return;
		}
		mEffect.Remove(se);
	}

	/// <summary>
	/// Destroys only enemy-faction projectiles, optionally spawning a BulletExplosion effect at
	/// each one's position first. Null entries are skipped and stay in the list.
	/// </summary>
	public void RemoveEnemyAllProjectiles(bool showEffect) {
		for (var i = 0; i < mProjectiles.Count; i++) {
			Projectile proj = mProjectiles[i];
			if (null == proj) {
				continue;
			}
			if (proj.FactionId == (int)Game.Faction.Enemy) {
				if (showEffect) {
					var obj = AssetsManager.Singleton.LoadGameObjectByResType("BulletExplosion",
							AssetsManager.RestType2PathName(AssetsManager.ResType.Effect),
							AssetsManager.ResType.Effect);
					SpecialEffect se = obj.GetComponent<SpecialEffect>();
					if (null != se) {
						obj.transform.position = proj.transform.position;
						se.PrefabName = "BulletExplosion";
						se.Initialize();
					}
				}
				AssetsManager.Singleton.DestroyGameObject(proj.gameObject, AssetsManager.ResType.Projectile,
						proj.PrefabName);
				mProjectiles.RemoveAt(i);
				i--;
			}
		}
	}

	/// <summary>
	/// Destroys every non-null projectile and removes it. The decrement after RemoveAt keeps the
	/// loop from skipping the entry that moved into index i.
	/// </summary>
	public void RemoveAllProjectiles() {
		for (var i = 0; i < mProjectiles.Count; i++) {
			if (null != mProjectiles[i]) {
				AssetsManager.Singleton.DestroyGameObject(mProjectiles[i].gameObject,
						AssetsManager.ResType.Projectile, mProjectiles[i].PrefabName);
				mProjectiles.RemoveAt(i);
				i--;
			}
		}
	}

	/// <summary>
	/// Destroys every non-null player actor as an Armor resource and removes it, with the same step
	/// back after each RemoveAt.
	/// </summary>
	public void RemoveAllPlayerActors() {
		for (var i = 0; i < mPlayerActors.Count; i++) {
			if (null != mPlayerActors[i]) {
				AssetsManager.Singleton.DestroyGameObject(mPlayerActors[i].gameObject,
						AssetsManager.ResType.Armor, mPlayerActors[i].name);
				mPlayerActors.RemoveAt(i);
				i--;
			}
		}
	}
	
	/// <summary>
	/// Items use the Vector3 clip test, which has no upper z bound, so only items past either side
	/// or below the view are destroyed.
	/// </summary>
	private void RemoveInvisibleItems() {
		for (var i = 0; i < mItem.Count;) {
			if (ClipProjectile(mItem[i].transform.position)) {
				AssetsManager.Singleton.DestroyGameObject(mItem[i].gameObject, AssetsManager.ResType.Item,
						mItem[i].name);
				mItem.RemoveAt(i);
			} else {
				i++;
			}
		}
	}

	/// <summary>
	/// Default projectile clip: true once the position leaves the view bounds, which already
	/// include a 5-unit margin, on any side.
	/// </summary>
	private bool ClipProjectile(Projectile p) {
		Vector3 pos = p.transform.position;
		if (pos.x < mMinViewX || pos.x > mMaxViewX ||
				pos.z < mMinViewZ || pos.z > mMaxViewZ) {
			return true;
		}

		return false;
	}

	private bool ClipProjectile(Vector3 pos) {
		if (pos.x < mMinViewX || pos.x > mMaxViewX ||
			pos.z < mMinViewZ) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Computes the x/z bounds of the points, ignoring y. The extremes start at opposite infinities
	/// so the first point sets them. An empty array leaves the minimums at +infinity and the
	/// maximums at -infinity.
	/// </summary>
	public static void CalcRange(Vector3[] pts, 
			ref float minX, ref float minZ, ref float maxX, ref float maxZ) {
		minX = float.PositiveInfinity;
		maxX = float.NegativeInfinity;
		minZ = float.PositiveInfinity;
		maxZ = float.NegativeInfinity;
		for (var i = 0; i < pts.Length; i++) {
			if (pts[i].x < minX) {
				minX = pts[i].x;
			}
			if (pts[i].x > maxX) {
				maxX = pts[i].x;
			}
			if (pts[i].z < minZ) {
				minZ = pts[i].z;
			}
			if (pts[i].z > maxZ) {
				maxZ = pts[i].z;
			}
		}
	}
    
    /// <summary>
    /// Finds where the ray through the screen centre meets the ground plane y = 0. t solves
    /// origin.y + t * direction.y = 0, e.g. origin y 10 and direction y -0.5 give t = 20.
    /// </summary>
    private Vector3 CalcCenterPos() {
    	Vector3 screenPos = Vector3.zero;
    	
    	screenPos.x = Screen.width * 0.5f;
		screenPos.y = Screen.height * 0.5f;
		Ray r = Camera.main.ScreenPointToRay(screenPos);
		float t = - 1 * Vector3.Dot(Vector3.up, r.origin) / Vector3.Dot(Vector3.up, r.direction);
		return r.origin + r.direction * t;
    }

    /// <summary>
    /// Casts the bottom-left and top-right screen corners onto the ground plane and stores their x
    /// and z extents, widened by 5 on each side, as the view bounds. v2 holds the two hits as (x1,
    /// z1, x2, z2). The return value is Game.MaskWorldTopLength divided by the summed absolute z of
    /// the world points at the screen's bottom-left and top-left, and CalcSpawnPoint uses only its
    /// z.
    /// </summary>
    private Vector3 CalcViewExtPoints() {
    	Vector3 screenPos = Vector3.zero;
    	Ray r = Camera.main.ScreenPointToRay(screenPos);
		float t = - 1 * Vector3.Dot(Vector3.up, r.origin) / Vector3.Dot(Vector3.up, r.direction);
		Vector3 P1 = r.origin + r.direction * t;
		Vector4 v2 = Vector4.zero;
		v2.x = P1.x;
		v2.y = P1.z;
		
		screenPos.x = Screen.width;
		screenPos.y = Screen.height;
		r = Camera.main.ScreenPointToRay(screenPos);
		t = - 1 * Vector3.Dot(Vector3.up, r.origin) / Vector3.Dot(Vector3.up, r.direction);
		P1 = r.origin + r.direction * t;
		v2.z = P1.x;
		v2.w = P1.z;

		Vector3 P3 = Camera.main.ScreenToWorldPoint(Vector2.zero);
		Vector3 P4 = Camera.main.ScreenToWorldPoint(Vector2.up * Screen.height);

		mMinViewX = Mathf.Min(v2.x, v2.z) - 5;
		mMaxViewX = Mathf.Max(v2.x, v2.z) + 5;
		mMinViewZ = Mathf.Min(v2.y, v2.w) - 5;
		mMaxViewZ = Mathf.Max(v2.y, v2.w) + 5;

		return (Game.MaskWorldTopLength / (Mathf.Abs(P4.z) + Mathf.Abs(P3.z)));
    }


    /// <summary>
    /// Ground positions and facing rotations of the nine spawn points, indexed by SpawnPoint. They
    /// are filled during initialization and read by SpawnGroup and SpawnPointToVector3.
    /// </summary>
    private Vector3[] mSpawnPts;
    private Quaternion[] mSpawnerRots;
    /// <summary>
    /// Turns a spawn point's screen fraction position from Game into a ground position. topHeight.z
    /// is added to y and x is scaled by screen width. y is flipped, since it counts from the top
    /// while Unity screen y grows upward, then the ray is cast onto y = 0. For example, y 0.1 plus
    /// 0.05 becomes 0.85 of the screen height from the bottom.
    /// </summary>
    private Vector3 CalcSpawnPoint(SpawnPoint sp, Vector3 centerPos, Vector3 topHeight) {
    	var ret = Vector3.zero;
    	Vector3 ssp = Vector3.zero;
    	
    	switch (sp) {
    	case SpawnPoint.TopLeft:
    		ssp = Game.Singleton.SpawnPoint_TopLeft;
    		break;
    	case SpawnPoint.TopCenter:
    		ssp = Game.Singleton.SpawnPoint_TopMid;
    		break;
    	case SpawnPoint.TopRight:
    		ssp = Game.Singleton.SpawnPoint_TopRight;
    		break;
    	case SpawnPoint.LeftHigh:
    		ssp = Game.Singleton.SpawnPoint_LeftHigh;
    		break;
    	case SpawnPoint.LeftMid:
    		ssp = Game.Singleton.SpawnPoint_LeftMid;
    		break;
    	case SpawnPoint.LeftLow:
    		ssp = Game.Singleton.SpawnPoint_LeftLow;
    		break;
    	case SpawnPoint.RightHigh:
    		ssp = Game.Singleton.SpawnPoint_RightHigh;
    		break;
    	case SpawnPoint.RightMid:
    		ssp = Game.Singleton.SpawnPoint_RightMid;
    		break;
    	case SpawnPoint.RightLow:
    		ssp = Game.Singleton.SpawnPoint_RightLow;
    		break;
    	default:
    		break;
    	}

    	ssp += Vector3.up * topHeight.z;
    	ssp.x *= Screen.width;
    	ssp.y = (1 - ssp.y);
    	ssp.y *= Screen.height;

		Ray r = Camera.main.ScreenPointToRay(ssp);
		float t = - 1 * Vector3.Dot(Vector3.up, r.origin) / Vector3.Dot(Vector3.up, r.direction);
		ret = r.origin + r.direction * t;
    	return ret;
    }

    /// <summary>
    /// Turns a crew schedule into live aircraft. For each member it fetches the preloaded prefab
    /// and places it at the crew's spawn point, adding the member offset rotated by the crew
    /// rotation unless offsets are ignored. It looks up enemy stats and AircraftInfo; sets tier,
    /// path, faction, drops, defence, HP and speed; and adds the aircraft to mAircrafts or hides it
    /// in the delay list. It then arms the wave push timer and sets the scroller to the crew's
    /// scroll multiplier.
    /// </summary>
    private void SpawnGroup(AircraftGroupSpawnSchedule sc) {
    	ActorPath.QuatT qt;
    	qt.T = mSpawnPts[(int)sc.mSpawnPoint];
    	qt.Rot = mSpawnerRots[(int)sc.mSpawnPoint];
		for (int i = 0; i < sc.mAircrafts.Count; i++) {
			AircraftSpawnSchedule ac = sc.mAircrafts[i];

			var resType = sc.mIsBoss ? AssetsManager.ResType.Boss : AssetsManager.ResType.Aircraft;
            var obj = mPreloadStuff.FetchPreloadedItem(ac.mPrefabName, resType);
			if (null != obj) {
                obj.SetActive(true);
                obj.transform.rotation = ac.mRot;
                obj.transform.position = sc.mIgnoreOffset ? qt.T :
                		qt.T + sc.mGroupRot * ac.mRelPos;
				Aircraft a = obj.GetComponent<Aircraft>();

				if (ac.mParameterId != 0) {
					if(Game._GameMode != Game.GameMode.Endless)
					{
						// Endless stats are also fetched with the current endless difficulty
						// level.
						mEnemyModel = GameData.Singleton.EnemyContainer.
									getEnemyValueFromIndex(ac.mParameterId);
					}else
					{
						mEnemyModel = GameData.Singleton.EnemyContainer.
									getEnemyValueFromIndex(ac.mParameterId, mEndlessStageDiffLv);
					}
					
				} else {
					KXDebug.LogError("ParameterId 不能为0");
				}
				if (null == a) {
					KXDebug.LogError(obj.name + " 没有Aircraft组件!");
					continue;
				}
                string pathName = ac.mPathName;
				ActorPath p = PathManager.Singleton.CreatePath(pathName);
				if (p == null) {
					KXDebug.LogError("创建Path " + ac.mPathName + "失败");
					continue;
				}
                a.CrewId = sc.mCrewId;
                a.ParameterId = ac.mParameterId;
                a.Towards2Target = sc.mTowards2Target;
				a.WaveIndex = sc.mWaveIndex;
				a.SetFaction((int)Game.Faction.Enemy);
				a.SetDropInfo(ac.mDropInfo);

				// The numeric id after the last underscore keys AircraftInfo and sets the tier.
				// Its first two digits 80 to 84 give tiers D, C, B, A and S, e.g. 81xxx is tier C.
				// Bosses are switched to the Boss tier below.
				int underscoreIndex = ac.mPrefabName.LastIndexOf("_");
				string resourceId = ac.mPrefabName.Substring(underscoreIndex + 1);
				if(mAllAircraftInfo.ContainsKey(int.Parse(resourceId)))
				{
					a.SetAircraftInfo(mAllAircraftInfo[int.Parse(resourceId)]);
				}else
				{
					KXDebug.LogError("找不到" + ac.mPrefabName + "数据");
				}
				
				string tierName = resourceId.Substring(0,2);
				switch(tierName)
				{
					case "80":
						a.Tier = Aircraft.Tiers.D;
						break;
					case "81":
						a.Tier = Aircraft.Tiers.C;
						break;
					case "82":
						a.Tier = Aircraft.Tiers.B;
						break;
					case "83":
						a.Tier = Aircraft.Tiers.A;
						break;
					case "84":
						a.Tier = Aircraft.Tiers.S;
						break;
				}
				
				a.Id = int.Parse(resourceId);
				a.Force = mEnemyModel.FinalAtk;
				
				// Only non-boss aircraft build emitters from child transforms here. A boss instead
				// appends its stats to the debug label when that label exists.
				if (!sc.mIsBoss) {
					a.InitEmittersBySubTransfroms();
				} else {
					Boss b = a as Boss;
					if (null != b && null != mLevelInfo) {
						string tt = "\nBossId : " + b.Id + "\n攻击 : " + (int)mEnemyModel.FinalAtk
						+ "\n防御 : " + (int)mEnemyModel.FinalDef
						+ "\n生命 : " + (int)mEnemyModel.FinalHp;
						mLevelInfo.text += tt;
					}
					a.Tier = Aircraft.Tiers.Boss;
				}
                // OnGameInitialize and SetPath come before OnGameStart; defence, HP and speed are
                // set after it.
                a.OnGameInitialize();
				a.SetPath(p);
				a.OnGameStart();
				a.Def = mEnemyModel.FinalDef;
                a.tag = ActorTag_Aircraft;
				a.SetMaxHP(mEnemyModel.FinalHp);
				a.Locomotion.SpeedMultipiler = sc.mSpeedMultiplier;
				
				// Member i waits mSpawnDelay * i, e.g. a 0.5 s stagger gives 0, 0.5, 1.0 and so
				// on. Member 0 still goes through the delay list, with zero delay.
				if (sc.mSpawnDelay > 0) {
					AircraftDelaySpawn ds = new AircraftDelaySpawn();
					ds.mAC = a;
					ds.mDelay = sc.mSpawnDelay * i;
					a.gameObject.SetActive(false);
					mAircraftDelaySpawns.Add(ds);
				} else {
					mAircrafts.Add(a);
				}
			}
		}
		// The push timer equals the last member's delay, e.g. 5 members at 0.5 s give 2 s. For a
		// crew with no members it becomes negative, which counts as already expired.
		mDelay2Push = sc.mSpawnDelay * (sc.mAircrafts.Count - 1);
		mWave_Delay2Push = sc.mWaveIndex;
		
		BGScroller bg = BGScroller.Singleton;
		if (null != bg) {
			bg.ToScrollSpeed(sc.mScrollMultiplier * bg.InitialScrollSpeed);
		}
    }

    /// <summary>
    /// Each registration method adds an object once and tags it. Calling it again with the same
    /// object has no effect.
    /// </summary>
    public void OnAircraftSpawn(Actor a) {
    	if (!mAircrafts.Contains(a)) {
    		a.tag = ActorTag_Aircraft;
    		mAircrafts.Add(a);
    	}
    }

    public void OnPlayerActorSpawn(Actor a) {
    	if (!mPlayerActors.Contains(a)) {
    		a.tag = ActorTag_Aircraft;
    		mPlayerActors.Add(a);
    	}
    }
    
    public void OnItemSpawn(Actor item) {
    	if (!mItem.Contains(item)) {
    		item.tag = ActorTag_Item;
    		mItem.Add(item);
    	}
    }

	public void OnEffectSpawn(SpecialEffect effect) {
		if (!mEffect.Contains(effect)) {
			effect.tag = ActorTag_Effect;
			mEffect.Add(effect);
		}
	}

	public void OnSpawnProjectile(Projectile p) {
		if (!mProjectiles.Contains(p)) {
			p.tag = ActorTag_Projectile;
			mProjectiles.Add(p);
		}
	}
	
	public void OnDestroyProjectile(Projectile p) {
		if (mProjectiles.Contains(p)) {
			mProjectiles.Remove(p);
		}
	}

    public void OnGameEnd() {
    }
    
    /// <summary>
    /// Forgets all actors, projectiles, items, effects and pending spawns, drops the SuperMan
    /// reference and resets the preload. The game objects themselves are not destroyed here.
    /// </summary>
    public void OnGameUninitialize() {
    	mAircrafts.Clear();
    	mProjectiles.Clear();
    	mPlayerActors.Clear();
    	mItem.Clear();
		mEffect.Clear();
        mAircraftGroup2Spawns.Clear();
        mAircraftDelaySpawns.Clear();
        mAircraftWave2Spawns.Clear();
    	mSuperMan = null;

		mPreloadStuff.Reset();
    }

	public void ActorDie(Actor ac, float fadeTime = 1f) {
	}

	/// <summary>
	/// Visits live aircraft in list order and stops at the first one for which pred returns true.
	/// </summary>
	public void IterateActors(Predicate<Actor> pred) {
		for (var i = 0; i < mAircrafts.Count; i++) {
			if (pred(mAircrafts[i])) {
				break;
			}
		}
	}

	/// <summary>
	/// Visits projectiles in list order and stops at the first one for which pred returns true.
	/// </summary>
	public void IterateProjectiles(Predicate<Projectile> pred) {
		for (var i = 0; i < mProjectiles.Count; i++) {
			if (pred(mProjectiles[i])) {
				break;
			}
		}
	}

	/// <summary>
	/// Valid only after initialization has filled mSpawnPts.
	/// </summary>
	public Vector3 SpawnPointToVector3(GameScene.SpawnPoint sp) {
		return mSpawnPts[(int)sp];
	}

}
