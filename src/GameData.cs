/*
 * Holds the game's loaded data as one shared instance, reached through Singleton. LoadData builds
 * each container, runs Load on all of them in a fixed order, then fills the shop lists and may
 * switch on boss mode, and only then sets IsLoad. Several properties read their rows lazily from
 * the CSV parser collection on first access and keep them afterwards. The boss-mode flags live in
 * PlayerPrefs rather than in fields. The stage and stamina methods forward to the stage containers
 * and to Game.Singleton.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameData
{
	private GameData()
	{
		
	}
	/// <summary>
	/// Created eagerly when the class is first used; with the private constructor this is the only
	/// instance.
	/// </summary>
	private static readonly GameData msSingleton = new GameData();
	
	public static GameData Singleton
	{
		get
		{
			return msSingleton;
		}
	}
	
	/// <summary>
	/// False until LoadData has run to its end, so callers can wait on it before reading the
	/// containers.
	/// </summary>
	public bool IsLoad{
		get{return isLoad;}	
	}
	
	private const string BOSS_MODE_ENABLED = "bossModeEnabled";
	private const string BOSS_CHALLENGE_COUNT = "bossChallengeCount";
	
	private bool isLoad = false;
	
	private bool bossModeEnabled;
	/// <summary>
	/// PlayerPrefs is the source of truth: every read reloads the stored int, where 1 means enabled
	/// and an absent key reads as false, so the field only mirrors the last value read or written.
	/// </summary>
	public bool BossModeEnabled
	{
		get{
			if(PlayerPrefs.HasKey(BOSS_MODE_ENABLED))
			{
				bossModeEnabled = PlayerPrefs.GetInt(BOSS_MODE_ENABLED) == 1? true : false;
			}
			else
			{
				bossModeEnabled = false;
			}
			return bossModeEnabled;
		}
		set
		{
			bossModeEnabled = value;
			PlayerPrefs.SetInt(BOSS_MODE_ENABLED, value? 1: 0);
		}
	}
	
	private bool isNetWork = false;
	public bool IsNetWork {
		get {
			return this.isNetWork;
		}
		set {
			isNetWork = value;
		}
	}
	private int bossChallengeCount;
	/// <summary>
	/// Reads are clamped to the range 0 to 3 while the setter stores the raw value, so a stored 5
	/// reads as 3 and a stored -2 reads as 0.
	/// </summary>
	public int BossChallengeCount
	{
		get
		{
			if(PlayerPrefs.HasKey(BOSS_CHALLENGE_COUNT))
			{
				bossChallengeCount = PlayerPrefs.GetInt(BOSS_CHALLENGE_COUNT);
			}
			else
			{
				bossChallengeCount = 0;
			}
			
			if(bossChallengeCount < 0)
			{
				bossChallengeCount = 0;
			}
			if(bossChallengeCount > 3)
			{
				bossChallengeCount = 3;
			}
			
			return bossChallengeCount;
		}
		set
		{
			bossChallengeCount = value;
			PlayerPrefs.SetInt (BOSS_CHALLENGE_COUNT, bossChallengeCount);
		}
	}
	/// <summary>
	/// 数据容器
	/// </summary>
	private List<DataLoder> dataContainerList;
	public List<DataLoder> DataContainerList
	{
		get
		{
			return dataContainerList;
		}
		set
		{
			dataContainerList = value;
		}
	}
	
	/// <summary>
	/// 玩家信息
	/// </summary>
	private PlayerInfo playerInfo;
	public PlayerInfo PlayerInfo
	{
		get
		{
			return playerInfo;
		}
	}
	
	/// <summary>
	/// 团队仓库
	/// </summary>
	private GangContainer gangContainer;
	
	public GangContainer GangContainer{
		get{return gangContainer;}	
	}
	
	/// <summary>
	/// 当前团队信息
	/// </summary>
	private Gang currentGang;	
	/// <summary>
	/// Assigning a gang with the same Id as the current one does nothing; otherwise the new gang is
	/// stored and its Count is run.
	/// </summary>
	public Gang CurrentGang
	{
		get
		{
			return currentGang;	
		}
		set
		{
			if (currentGang != null && currentGang.Id == value.Id)
			{
				return;
			}
			
			currentGang = value;	
	 		CurrentGang.Count ();
		}
	}
	
	/// <summary>
	/// 当前宠物
	/// </summary>
	private PetModel currentPetModel;
	/// <summary>
	/// Reruns Count on the current gang, so a gang must be set before a pet is assigned.
	/// </summary>
	public PetModel CurrentPetModel{
		get
		{
			return currentPetModel;	
		}
		set
		{
			currentPetModel = value;
			CurrentGang.Count();
		}
	}
	
	/// <summary>
	/// 任务模块
	/// </summary>
	private MissionContainer missionContainer;
	public MissionContainer MissionContainer{
		get{return missionContainer;}	
	}	
	
	/// <summary>
	/// 敌人容器
	/// </summary>
	private EnemyContainer enemyContainer;
	public EnemyContainer EnemyContainer{
		get{return enemyContainer;}	
	}
	
	/// <summary>
	/// 路径库
	/// </summary>
	private PathLibraryContainer pathLibraryContainer;
	public PathLibraryContainer PathLibraryContainer{
		get{return pathLibraryContainer;}	
	}
	
	/// <summary>
	/// 签到仓库
	/// </summary>
	private SignContainer signContainer;
	public SignContainer SignContainer{
		get{return signContainer;}	
	}		
	
	/// <summary>
	/// 简单的关卡仓库
	/// </summary>
	private StageContainer easyStageContainer;
	/// <summary>
	/// Holds the easy-difficulty stages; LoadData reads its MaxStage to decide whether to switch on
	/// boss mode.
	/// </summary>
	public StageContainer EasyStageContainer{
		get{return easyStageContainer;}	
	}
	
	/// <summary>
	/// 普通的关卡仓库
	/// </summary>
	private StageContainer normalStageContainer;
	public StageContainer NormalStageContainer{
		get{return normalStageContainer;}	
	}
	
	/// <summary>
	/// 困难的关卡仓库
	/// </summary>
	private StageContainer hardStageContainer;
	public StageContainer HardStageContainer{
		get{return hardStageContainer;}	
	}
	
	/// <summary>
	/// 抽奖卡
	/// </summary>
	private LotteryContainer lotteryCard;
	public LotteryContainer LotteryCard{
		get{return lotteryCard;}	
	}
	
	/// <summary>
	/// Luckdraw抽奖卡
	/// </summary>
	private LotteryContainer luckDraw;
	public LotteryContainer LuckDraw{
		get{return luckDraw;}	
	}	
	
	/// <summary>
	/// 关卡索引
	/// </summary>
	private int stageIndex;
	public int StageIndex{
		get{return stageIndex;}
		set{stageIndex = value;}
	}
	
	//怪物生成容器
	private EnemySettingContainer mEnemySettingContainer;
	
	public EnemySettingContainer EnemySettingContainer{
		get{return mEnemySettingContainer;}	
	}
	
	//怪物生成容器
	private WaveItemContainer mWaveItemContainer;
	
	public WaveItemContainer WaveItemContainer{
		get{return mWaveItemContainer;}
	}
	
	private ArrayList mWaveItems;
	/// <summary>
	/// On first read, picks the wave CSV that matches the current stage's difficulty, so
	/// CurrentStage must be set by then; later reads return the same cached rows whatever the
	/// current difficulty is.
	/// </summary>
	public ArrayList WaveItems
	{
		get{
			
			if(mWaveItems == null)
			{
				StageDifficulty sd = Singleton.CurrentStage.SDifficulty;
				string fileName = string.Empty;
				switch(sd){
				case StageDifficulty.EASY:
					fileName = "WaveInfoEasy.csv";
					break;
				case StageDifficulty.NORMAL:
					fileName = "WaveInfoNormal.csv";
					break;
				case StageDifficulty.HARD:
					fileName = "WaveInfoHard.csv";
					break;
				}
				mWaveItems = CsvHelper.CsvMgr.GetInstance().CsvParserCollection[fileName] as ArrayList;
			}
			return mWaveItems;
		}
	}
	
	private ArrayList mBossItems;
	/// <summary>
	/// Loaded on first read from the parsed BossItem CSV and kept afterwards.
	/// </summary>
	public ArrayList BossItems
	{
		get
		{
			if(mBossItems == null)
			{
				mBossItems = CsvHelper.CsvMgr.GetInstance().CsvParserCollection["BossItem.csv"] as ArrayList;
			}
			return mBossItems;
		}
	}
	
	private StageInfo currentStage;
	public StageInfo CurrentStage
	{
		get{
			return currentStage;	
		}
		set
		{
			currentStage = value;
		}
		
	}
	
	private BossConfig currentBC;
	public BossConfig CurrentBC
	{
		get{
			return currentBC;	
		}
		set
		{
			currentBC = value;
		}
		
	}
	
	
	private ArrayList currentEC;
	/// <summary>
	/// Follows the same lazy pattern, reading the parsed EndlessCF CSV rows once and reusing them.
	/// </summary>
	public ArrayList CurrentEC
	{
		get
		{
			if(currentEC == null)
			{
				currentEC = CsvHelper.CsvMgr.GetInstance().CsvParserCollection["EndlessCF.csv"] as ArrayList;
			}
			return currentEC;
		}
	}
	
	//战斗奖励结果
	private BattleResultModel battleResultModel;
	/// <summary>
	/// Created on first read, so callers always get a non-null model and all of them share the same
	/// instance.
	/// </summary>
	public BattleResultModel BattleResultModel
	{
		get
		{
			if(battleResultModel == null)
			{
				battleResultModel = new BattleResultModel();
			}
			return battleResultModel;
		}
	}
	
	//包裹组
	private MaterialPackageContainer materialPackage;
	
	public MaterialPackageContainer MaterialPackage{
		
		get{return materialPackage;}
		
	}
	
	/// <summary>
	/// 弹出窗口容器，用以过渡弹出窗口
	/// </summary>
	private PopConfigContainer popConfigContainer;
	
	public PopConfigContainer PopContainer
	{
		get
		{
			return popConfigContainer;
		}
	}
	
	//boss窗口数据
	private BossConfigContainer bcContainer;
	
	public BossConfigContainer BcContainer{
		
		get{return bcContainer;}
		
	}

	//大礼包信息
	private GiftCardContainer gcContainer;
	
	public GiftCardContainer GcContainer{
		get{
			return gcContainer;
		}
	}
	
	//服务器时间
	private ServerTime sTime;
	public ServerTime STime
	{
		get
		{
			return sTime;
		}
		
		set
		{
			sTime = value;
		}
	}
	
	/// <summary>
	/// 加载数据
	/// </summary>
	public void LoadData()
	{
		// PlayerInfo is the shared instance rather than a new one; every other container is built
		// fresh on each call.
		playerInfo = PlayerInfo.Singleton;
		gangContainer = new GangContainer();
		signContainer = new SignContainer();
		missionContainer = new MissionContainer();
		enemyContainer = new EnemyContainer();
		pathLibraryContainer = new PathLibraryContainer();
		easyStageContainer = new StageContainer(StageDifficulty.EASY);
		normalStageContainer = new StageContainer(StageDifficulty.NORMAL);
		hardStageContainer = new StageContainer(StageDifficulty.HARD);
		lotteryCard = new LotteryContainer(CsvHelper.CsvMgr.GetInstance().CsvParserCollection["Reward.csv"] as ArrayList);
		luckDraw = new LotteryContainer(CsvHelper.CsvMgr.GetInstance().CsvParserCollection["LuckyDraw.csv"] as ArrayList);
		
		mWaveItemContainer =  new WaveItemContainer();
		mEnemySettingContainer = new EnemySettingContainer();
		
		materialPackage = new MaterialPackageContainer();
		popConfigContainer = new PopConfigContainer();
		bcContainer = new BossConfigContainer();
		
		//大礼包数据
		gcContainer = new GiftCardContainer();
		
		// The order of this list sets the load order: player info loads first, then missions,
		// gangs and the rest, with the gift card container last.
		dataContainerList = new List<DataLoder>();
		dataContainerList.Add(playerInfo);
		dataContainerList.Add(missionContainer);
		dataContainerList.Add(gangContainer);
		dataContainerList.Add(signContainer);
		dataContainerList.Add(enemyContainer);
		dataContainerList.Add(pathLibraryContainer);
		dataContainerList.Add(easyStageContainer);
		dataContainerList.Add(normalStageContainer);
		dataContainerList.Add(hardStageContainer);
		dataContainerList.Add(lotteryCard);
		dataContainerList.Add(luckDraw);
		dataContainerList.Add(mWaveItemContainer);
		dataContainerList.Add(mEnemySettingContainer);
		dataContainerList.Add(materialPackage);
		dataContainerList.Add(popConfigContainer);
		dataContainerList.Add(bcContainer);
		dataContainerList.Add(gcContainer);
		
		foreach (DataLoder d in dataContainerList)
		{
			d.Load ();
		}
		
		// Runs only after every container in the list has loaded.
		BigGiftBag.LoadAllGiftDesc();
		BuildDiamondList();
		buildPlayer();
		
		// Boss mode is only switched on here, once the easy MaxStage reaches 4 or the player is
		// VIP; this method never switches it off.
		if(EasyStageContainer.MaxStage >= 4 || PlayerInfo.Singleton.IsVip())
		{
			GameData.Singleton.BossModeEnabled = true;
		}

		// Set last so that IsLoad reports true only after every step above has finished.
		isLoad = true;
	}
	
	void buildPlayer()
	{
	}
	
	/// <summary>
	/// Filled by BuildDiamondList, which appends without clearing, so each LoadData call adds three
	/// more entries to each list.
	/// </summary>
	public List<Diamond> DiamondList = new List<Diamond>();
	public List<Coin> CoinList = new List<Coin>();
	void BuildDiamondList()
	{
		DiamondList.Add(new Diamond(Diamond.Type.LARGE));
		DiamondList.Add(new Diamond(Diamond.Type.MEDIUM));
		DiamondList.Add(new Diamond(Diamond.Type.SMALL));
		
		// Three coin tiers, each built from three fixed numbers passed to Coin.
		CoinList.Add(new Coin(100, 10000, 500));
		CoinList.Add(new Coin(50, 5000, 150));
		CoinList.Add(new Coin(10, 1000, 0));
	}
	
	void ResetGiftBagTest()
	{
		PlayerPrefs.DeleteKey("banner_Package_09");
		PlayerPrefs.DeleteKey("banner_Package_10");
		PlayerPrefs.DeleteKey("banner_Package_11");
		PlayerPrefs.DeleteKey("banner_Package_13");
	}
	
	/// <summary>
	/// 抽奖
	/// </summary>
	public void Lottery()
	{
		// Draws using the current gang's armor level and the current stage's ID, falling back to
		// stage 1 when no stage is set; currentGang must already be set.
		lotteryCard.Lottery(currentGang.ArmorM.Level,CurrentStage != null? CurrentStage.StageID:1);
	}
	
	
	/// <summary>
	/// 消耗体力
	/// </summary>
	/// <param name='value'>
	/// Value.
	/// </param>
	public void ConsumeStamina(int value)
	{
		// Forwards to Game.Singleton; stamina is not held in this class.
		Game.Singleton.ConsumeStamina(value);
	}
	
	/// <summary>
	/// 恢复体力
	/// </summary>
	/// <param name='value'>
	/// Value.
	/// </param>
	public void ResumeStamina(int value)
	{
		Game.Singleton.ResumeStamina(value);
	}
	
	/// <summary>
	/// 通关
	/// </summary>
	/// <param name='si'>
	/// Si.
	/// </param>
	public void PassStage(StageInfo si)
	{
		// Routes the stage result to the container of the matching difficulty; any other
		// difficulty value is ignored.
		StageDifficulty sType = si.SDifficulty;
		switch(sType)
		{
		case StageDifficulty.EASY:
			EasyStageContainer.PassStage(si.Result);
			break;
		case StageDifficulty.NORMAL:
			NormalStageContainer.PassStage(si.Result);
			break;
		case StageDifficulty.HARD:
			HardStageContainer.PassStage(si.Result);
			break;
		}
		
	}
}
