/*
 * Keeps the player's single saved profile in memory and mirrors its changes to one row of the
 * player table. Load must run once before any setter is used. It fetches the DbAccess that queued
 * writes rely on, then either parses the stored row or fills in defaults and inserts a new row.
 * Setters clamp or filter the value, store it and queue an update of the matching Columns entry.
 * Several setters also feed daily counters or the mission checks in GameData, so one assignment
 * can cascade into further writes. Columns, the parse order in GetPlayerInfoFromDb and the order
 * in GetColumnsValues must match.
 */
using System.Collections;

/// <summary>
/// 玩家信息
/// </summary>
public class PlayerInfo: DataLoder
{
    /// <summary>
    /// Private, so the only instance is msSingleton, reached through Singleton.
    /// </summary>
    private PlayerInfo(){}
    
    /// <summary>
    /// 资料库栏位.
    /// </summary>
    public static string[] Columns = new string[] {
		"ID",
		"CurGangId",
		"CurPetId",
		"CurStamina",
		"MaxStamina",
		"TotalCoin",
		"TotalDiamond",
		"TotalScore",
		"TotalDistance",
		"TotalTime",
		"TotalKill",
		"TotalDeath",
		"TotalResurrect",
		"TotalShield",
		"TotalBomb",
		"TotalRescue",
		"BestMaxCombo",
		"TotalShieldConsumed",
		"TotalBombConsumed",
		"QtyUpgradeArmor",
		"QtyUpgradeSuperman",
		"QtyUpgradePet",
		"QtyUpgradeBomb",
		"ContinuousSign",
		"TotalSign",
		"TotalTopup",
		"QtyTopup",
		"MaxTopup",
		"ConsumedCoin",
		"ConsumedDiamond",
		"VipLevel",
		"VipDueDate",
		"QtyLuckydrawCoin",
		"TotalCoinConsumedLuckydraw",
		"QtyLuckydrawDiamond",
		"TotalDiamondConsumedLuckydraw",
		"StageClearedEasy",
		"StageClearedNormal",
		"StageClearedHard",
		"TotalStageReplayed",
		"DailyUpgradeArmor",
		"DailyUpgradePet",
		"DailyUpgradeSkill",
		"DailyKillEnemy",
		"DailyKillBoss",
		"DailyConsumeDiamond",
		"TotalKillBoss"};

    /// <summary>
    /// Starting stamina for a new profile, the value ResetStamina restores, and the threshold both
    /// StaminaIsFull overloads compare against.
    /// </summary>
    public static int DefaultStamina = 20;
    public static int StaminaResumeMinutes = 5;
    /// <summary>
    /// Computed once during static initialisation; changing StaminaResumeMinutes later leaves this
    /// at 300 unless it is reassigned too.
    /// </summary>
    public static int StaminaResumeSeconds = StaminaResumeMinutes * 60;
	
	#region 存档属性

	/// <summary>
	/// Row id read from the table; it has no setter and goes back to the database only through
	/// GetColumnsValues.
	/// </summary>
	private int id;

    /// <summary>
    /// 当前帮派
    /// </summary>
	private int curGangId;
	public int CurGangId{
		get{return curGangId;}
		set{
			// Skips the database write when the gang id is unchanged, while most other setters
			// write even for an equal value.
			if(curGangId!=value){
				curGangId=value;
				UpdatePlayerInfo(Columns[1],value.ToString());
			}
		}
	}
	
    /// <summary>
    /// 当前幻兽
    /// </summary>
	private int curPetId;
	public int CurPetId{
		get{return curPetId;}
		set{
			curPetId=value;
			UpdatePlayerInfo(Columns[2],value.ToString());
		}
	}
	
    /// <summary>
    /// 当前体力
    /// </summary>
	private int curStamina;
	public int CurStamina{
		get{return curStamina;}
		set{
			// Negative stamina is stored as 0; there is no upper clamp, so values above MaxStamina
			// are kept.
			if(value<0){value = 0;}
			curStamina = value;
			UpdatePlayerInfo(Columns[3],value.ToString());
		}
	}

    /// <summary>
    /// 最大体力
    /// </summary>
	private int maxStamina;
	public int MaxStamina{
		get{return maxStamina;}
		set{
			maxStamina=value;
			UpdatePlayerInfo(Columns[4],value.ToString());
		}
	}

    /// <summary>
    /// 总金币数
    /// </summary>
	private int totalCoin;
	public int TotalCoin{
		get{return totalCoin;}
		set{
			if(value<0){value = 0;}
			totalCoin=value;
			UpdatePlayerInfo(Columns[5],value.ToString());
		}
	}

    /// <summary>
    /// 总钻石数
    /// </summary>
	private int totalDiamond;
	public int TotalDiamond{
		get{return totalDiamond;}
		set{
			if(value<0){value = 0;}
            // A decrease counts as spending, so going from 100 to 70 adds 30 to ConsumedDiamond,
            // which in turn adds to DailyConsumeDiamond and runs the mission checks. The clamp
            // runs first, so asking for -20 from 100 records 100 spent. Increases leave the
            // consumed totals alone.
            if (value < totalDiamond) ConsumedDiamond += (totalDiamond - value);
			totalDiamond=value;
			UpdatePlayerInfo(Columns[6],value.ToString());
		}
	}

    /// <summary>
    /// 总分数
    /// </summary>
	private int totalScore;
	public int TotalScore{
		get{return totalScore;}
		set{
			if(value<0){value = 0;}
			totalScore=value;
			UpdatePlayerInfo(Columns[7],value.ToString());
		}
	}

    /// <summary>
    /// 总距离
    /// </summary>
	private double totalDistance;
	public double TotalDistance{
		get{return totalDistance;}
		set{
			if(value<0) {value = 0;}
			totalDistance=value;
			UpdatePlayerInfo(Columns[8],value.ToString());
		}
	}

    /// <summary>
    /// 总秒数
    /// </summary>
	private double totalTime;
	public double TotalTime{
		get{return totalTime;}
		set{
			if(value<0) {value = 0;}
			totalTime=value;
			UpdatePlayerInfo(Columns[9],value.ToString());
		}
	}

    /// <summary>
    /// 总杀怪个数
    /// </summary>
	private int totalKill;
	public int TotalKill{
		get{return totalKill;}
		set{
			if(value<0) {value = 0;}
            // Only increases feed the daily counter: going from 10 to 13 adds 3 to DailyKillEnemy,
            // while lowering the total changes nothing daily.
            if (value > totalKill) DailyKillEnemy += (value - totalKill);
			totalKill=value;
			UpdatePlayerInfo(Columns[10],value.ToString());
		}
	}

    /// <summary>
    /// 总死亡次数
    /// </summary>
	private int totalDeath;
	public int TotalDeath{
		get{return totalDeath;}
		set{
			if(value<0) {value = 0;}				
			totalDeath=value;
			UpdatePlayerInfo(Columns[11],value.ToString());
		}
	}

    /// <summary>
    /// 总复活次数
    /// </summary>
	private int totalResurrect;
	public int TotalResurrect{
		get{return totalResurrect;}
		set{
			totalResurrect=value;
			UpdatePlayerInfo(Columns[12],value.ToString());
		}
	}

    /// <summary>
    /// 总护盾次数
    /// </summary>
	private int totalShield;
	public int TotalShield{ 
		get{return totalShield;}
		set{
			if(value<0) {value = 0;}
			totalShield=value;
			UpdatePlayerInfo(Columns[13],value.ToString());
		}
	}

    /// <summary>
    /// 总炸弹次数
    /// </summary>
	private int totalBomb;
	public int TotalBomb{
		get{return totalBomb;}
		set{
			if(value<0) {value = 0;}
			totalBomb=value;
			UpdatePlayerInfo(Columns[14],value.ToString());
		}
	}

    /// <summary>
    /// 总拯救次数
    /// </summary>
	private int totalRescue;
	public int TotalRescue{
		get{return totalRescue;}
		set{
			totalRescue=value;
			UpdatePlayerInfo(Columns[15],value.ToString());
		}
	}

    /// <summary>
    /// 连击数
    /// </summary>
	private int bestMaxCombo;
	public int BestMaxCombo{
		get{return bestMaxCombo;}
		set{
			bestMaxCombo=value;
			UpdatePlayerInfo(Columns[16],value.ToString());
		}
	}

    /// <summary>
    /// 累积消耗护盾
    /// </summary>
	private int totalShieldConsumed;
	public int TotalShieldConsumed{ 
		get{return totalShieldConsumed;}
		set{
			totalShieldConsumed=value;
			UpdatePlayerInfo(Columns[17],value.ToString());
		}
	}

    /// <summary>
    /// 累积消耗炸弹
    /// </summary>
	private int totalBombConsumed;
	public int TotalBombConsumed{
		get{return totalBombConsumed;}
		set{
			totalBombConsumed=value;
			UpdatePlayerInfo(Columns[18],value.ToString());
		}
	}

    /// <summary>
    /// 累积改造战机次数
    /// </summary>
	private int qtyUpgradeArmor;
	public int QtyUpgradeArmor{
		get{return qtyUpgradeArmor;}
		set{
            // Only an increase is stored, and it adds exactly one to DailyUpgradeArmor whatever
            // the step, so going from 3 to 6 counts as one daily upgrade. Equal or smaller values
            // are dropped without a write.
            if (value > qtyUpgradeArmor)
            {
                DailyUpgradeArmor++;
                qtyUpgradeArmor = value;
                UpdatePlayerInfo(Columns[19], value.ToString());
            }
		}
	}

    /// <summary>
    /// 累积超人变身
    /// </summary>
	private int qtyUpgradeSuperman;
	public int QtyUpgradeSuperman{
		get{return qtyUpgradeSuperman;}
		set{
			qtyUpgradeSuperman=value;
			UpdatePlayerInfo(Columns[20],value.ToString());
		}
	}

    /// <summary>
    /// 累积升级幻兽 
    /// </summary>
	private int qtyUpgradePet;
	public int QtyUpgradePet{
		get{return qtyUpgradePet;}
		set{
			qtyUpgradePet=value;
			UpdatePlayerInfo(Columns[21],value.ToString());
		}
	}

    /// <summary>
    /// 累积升级技能
    /// </summary>
	private int qtyUpgradeBomb;
	public int QtyUpgradeBomb{
		get{return qtyUpgradeBomb;}
		set{
            // Same rule as QtyUpgradeArmor, but feeding DailyUpgradeSkill.
            if (value > qtyUpgradeBomb)
            {
                DailyUpgradeSkill++;
                qtyUpgradeBomb = value;
                UpdatePlayerInfo(Columns[22], value.ToString());
            }
		}
	}

    /// <summary>
    /// 连续签到次数
    /// </summary>
	private int continuousSign;
	public int ContinuousSign{
		get{return continuousSign;}
		set{
			continuousSign=value;
			UpdatePlayerInfo(Columns[23],value.ToString());
		}
	}

    /// <summary>
    /// 累积签到次数
    /// </summary>
	private int totalSign;
	public int TotalSign{
		get{return totalSign;}
		set{
			totalSign = value;
			UpdatePlayerInfo(Columns[24],value.ToString());
		}
	}

    /// <summary>
    /// 累积充值人民币
    /// </summary>
	private float totalTopup;
	public float TotalTopup{
		get{return totalTopup;}
		set{
			// The total never goes down. The difference, truncated to an int, becomes SingleTopup,
			// so going from 30 to 45.5 gives 15 and starts the event mission check. Setting the
			// same total again gives SingleTopup 0 and still runs that check.
			if(value<totalTopup){
				return;
			}
			SingleTopup = (int)(value-totalTopup);
			totalTopup=value;
			UpdatePlayerInfo(Columns[25],value.ToString());
		}
	}
	

    /// <summary>
    /// 单次充值金额
    /// </summary>
	private int singleTopup;
	/// <summary>
	/// Not in Columns and never saved; its setter only triggers the event mission check.
	/// </summary>
	public int SingleTopup{
		get{return singleTopup;}
		set{
			singleTopup=value;
			GameData.Singleton.MissionContainer.CheckEventMission();
		}
	}

    /// <summary>
    /// 累积充值次数
    /// </summary>
	private int qtyTopup;
	public int QtyTopup{
		get{return qtyTopup;}
		set{
			qtyTopup=value;
			UpdatePlayerInfo(Columns[26],value.ToString());
		}
	}

    /// <summary>
    /// 最大充值金额
    /// </summary>
	private float maxTopup;
	public float MaxTopup{
		get{return maxTopup;}
		set{
			// Keeps only a new maximum; smaller or equal values are ignored without a write.
			if (value <= maxTopup) {return;}
			maxTopup=value;
			UpdatePlayerInfo(Columns[27],value.ToString());
		}
	}

    /// <summary>
    /// 累积消耗金币数量
    /// </summary>
	private int consumedCoin;
	public int ConsumedCoin{
		get{return consumedCoin;}
		set{
			consumedCoin=value;
			UpdatePlayerInfo(Columns[28],value.ToString());
		}
	}

    /// <summary>
    /// 累积消耗钻石数量
    /// </summary>
	private int consumedDiamond;
	public int ConsumedDiamond{
		get{return consumedDiamond;}
		set{
            // Raising the consumed total adds the same step to DailyConsumeDiamond; lowering it
            // adds nothing there.
            if (value > consumedDiamond) DailyConsumeDiamond += (value - consumedDiamond);
			consumedDiamond = value;
			UpdatePlayerInfo(Columns[29],value.ToString());
			// 检查任务
			GameData.Singleton.MissionContainer.CheckConsumeDiamond();
		}
	}

    /// <summary>
    /// VIP等级
    /// </summary>
	private int vipLevel;
	public int VipLevel{
		get{return vipLevel;}
		set{
			vipLevel=value;
			UpdatePlayerInfo(Columns[30],value.ToString());
		}
	}

    /// <summary>
    /// VIP到期日期
    /// </summary>
	private long vipDueDate;
	public long VipDueDate{
		get{return vipDueDate;}
		set{
			// Negative due values are stored as 0, which IsVip treats as not VIP.
			if (value < 0) {value = 0;}
			vipDueDate=value;
			UpdatePlayerInfo(Columns[31],value.ToString());
		}
	}

    /// <summary>
    /// 铜币抽
    /// </summary>
    private int qtyLuckydrawCoin;
	public int QtyLuckydrawCoin{
		get{return qtyLuckydrawCoin;}
		set{
			if (value < 0) {value = 0;}
			qtyLuckydrawCoin=value;
			UpdatePlayerInfo(Columns[32],value.ToString());
		}
	}

    /// <summary>
    /// 铜币抽消耗累积金币
    /// </summary>
	private int totalCoinConsumedLuckydraw;
	public int TotalCoinConsumedLuckydraw{
		get{return totalCoinConsumedLuckydraw;}
		set{
			totalCoinConsumedLuckydraw = value;
			UpdatePlayerInfo(Columns[33],value.ToString());
		}
	}

    /// <summary>
    /// 钻石抽
    /// </summary>
	private int qtyLuckydrawDiamond;
	public int QtyLuckydrawDiamond{
		get{return qtyLuckydrawDiamond;}
		set{
			qtyLuckydrawDiamond = value;
			UpdatePlayerInfo(Columns[34],value.ToString());
		}
	}

    /// <summary>
    /// 钻石抽消耗累积钻石
    /// </summary>
	private int totalDiamondConsumedLuckydraw;
	public int TotalDiamondConsumedLuckydraw{
		get{return totalDiamondConsumedLuckydraw;}
		set{
			totalDiamondConsumedLuckydraw = value;
			UpdatePlayerInfo(Columns[35],value.ToString());;
		}
	}

    /// <summary>
    /// 简单通关关卡
    /// </summary>
	private int stageClearedEasy;
	public int StageClearedEasy{
		get{return stageClearedEasy;}
		set{
            stageClearedEasy = value;
			UpdatePlayerInfo(Columns[36],value.ToString());
		}
	}

    /// <summary>
    /// 普通通关关卡
    /// </summary>
	private int stageClearedNormal;
	public int StageClearedNormal{
		get{return stageClearedNormal;}
		set{
			stageClearedNormal = value;
			UpdatePlayerInfo(Columns[37],value.ToString());
		}
	}

    /// <summary>
    /// 困难通关关卡
    /// </summary>
	private int stageClearedHard;
	public int StageClearedHard{
		get{return stageClearedHard;}
		set{
			stageClearedHard = value;
			UpdatePlayerInfo(Columns[38],value.ToString());
		}
	}

    /// <summary>
    /// 累积重玩关卡次数
    /// </summary>
	private int totalStageReplayed;
	public int TotalStageReplayed{
		get{return totalStageReplayed;}
		set{
			totalStageReplayed = value;
			UpdatePlayerInfo(Columns[39],value.ToString());
		}
	}

    /// <summary>
    /// 今日战机改变次数
    /// </summary>
	private int dailyUpgradeArmor;
	/// <summary>
	/// Each daily setter persists the value and then rechecks the matching daily mission, including
	/// when ResetDaily sets it back to 0.
	/// </summary>
	public int DailyUpgradeArmor{
		get{return dailyUpgradeArmor;}
		set{
			dailyUpgradeArmor = value;
			UpdatePlayerInfo(Columns[40],value.ToString());
			// 检查任务
			GameData.Singleton.MissionContainer.CheckDailyMissionById(MissionContainer.DAILY_UPGRADE_ARMOR);
		}
	}

    /// <summary>
    /// 今日升级宠物次数
    /// </summary>
	private int dailyUpgradePet;
	public int DailyUpgradePet{
		get{return dailyUpgradePet;}
		set{
			dailyUpgradePet = value;
			UpdatePlayerInfo(Columns[41],value.ToString());
			// 检查任务
			GameData.Singleton.MissionContainer.CheckDailyMissionById(MissionContainer.DAILY_UPGRADE_PET);
		}
	}

    /// <summary>
    /// 今日升级技能
    /// </summary>
	private int dailyUpgradeSkill;
	public int DailyUpgradeSkill{
		get{return dailyUpgradeSkill;}
		set{
			dailyUpgradeSkill = value;
			UpdatePlayerInfo(Columns[42],value.ToString());
			// 检查任务
			GameData.Singleton.MissionContainer.CheckDailyMissionById(MissionContainer.DAILY_UPGRADE_SKILL);
		}
	}

    /// <summary>
    /// 今日累积消灭敌机
    /// </summary>
	private int dailyKillEnemy;
	public int DailyKillEnemy{
		get{return dailyKillEnemy;}
		set{
			dailyKillEnemy = value;
			UpdatePlayerInfo(Columns[43],value.ToString());
			// 检查任务
			GameData.Singleton.MissionContainer.CheckDailyMissionById(MissionContainer.DAILY_KILL_ENEMY);
		}
	}

    /// <summary>
    /// 今日累积消灭Boss
    /// </summary>
	private int dailyKillBoss;
	public int DailyKillBoss{
		get{return dailyKillBoss;}
		set{
			dailyKillBoss = value;
			UpdatePlayerInfo(Columns[44],value.ToString());
			// 检查任务
			GameData.Singleton.MissionContainer.CheckDailyMissionById(MissionContainer.DAILY_KILL_BOSS);
		}
	}

    /// <summary>
    /// 今日消费钻石
    /// </summary>
	private int dailyConsumeDiamond;
	public int DailyConsumeDiamond{
		get{return dailyConsumeDiamond;}
		set{
			dailyConsumeDiamond = value;
			UpdatePlayerInfo(Columns[45],value.ToString());
			// 检查任务
			GameData.Singleton.MissionContainer.CheckDailyMissionById(MissionContainer.DAILY_CONSUME_DIAMOND);
		}
	}
	
    /// <summary>
    /// 累积杀死Boss
    /// </summary>
	private int totalKillBoss;
	public int TotalKillBoss{
		get{return totalKillBoss;}
		set{
            // An increase adds the step to DailyKillBoss, so going from 2 to 3 bosses adds one
            // daily boss kill.
            if (value > totalKillBoss) DailyKillBoss += (value - totalKillBoss);
			totalKillBoss = value;
			UpdatePlayerInfo(Columns[46],value.ToString());
		}
	}
	
	#endregion
	
	/// <summary>
	/// Assigned only in Load; every queued write reads this field when it runs, not when it is
	/// queued.
	/// </summary>
	private DbAccess db;
	
	/// <summary>
	/// Created during static initialisation of the class, before Load can be called on it.
	/// </summary>
	private static readonly PlayerInfo msSingleton = 
        new PlayerInfo();
    
    public static PlayerInfo Singleton {
        get {
            return msSingleton;
        }
    }

    /// <summary>
    /// Must run before any setter or UpdatePlayerInfo call, since their queued writes use db.
    /// </summary>
    public void Load()
    {
        db = DbMgr.Singleton.DbAccess;
		GetPlayerInfoFromDb();
	}

    /// <summary>
    /// 更新玩家信息
    /// </summary>
	/// <param name="col">Col.</param>
	/// <param name="colvalue">Colvalue.</param>
	public void UpdatePlayerInfo(string col,string colvalue){
		UpdatePlayerInfo(new string[]{col},new string[]{colvalue});
	}

	/// <summary>
	/// Queues an update of the row with _ROWID_ 1, the single profile row. cols and colsvalues are
	/// paired by index and captured by the lambda, so changing those arrays after the call changes
	/// what gets written.
	/// </summary>
	public void UpdatePlayerInfo(string[] cols,string[] colsvalues){
        Game.Singleton.QueueOnMainThread(()=>{
		    db.UpdateInto (DbUtil.TABLE_PLAYER, cols, colsvalues, "_ROWID_", "1");
		});
	}

	private void GetPlayerInfoFromDb(){
		// Only the first row is used; a null or empty result is treated as a new player.
		ArrayList playerRW = db.ReadFullTable (DbUtil.TABLE_PLAYER);
		if (playerRW != null && playerRW.Count > 0) {
			string[] temp = (string[])playerRW [0];
			// Fields are assigned directly, bypassing the setters, so loading triggers no writes,
			// clamps or mission checks. The index walks the row in Columns order, and a missing or
			// non-numeric cell throws, leaving later fields unset.
			int i = 0;
			id = int.Parse (temp [i++]);
			curGangId = int.Parse (temp [i++]);
			curPetId = int.Parse (temp [i++]);
			curStamina = int.Parse (temp [i++]);
			maxStamina = int.Parse (temp [i++]);
			totalCoin = int.Parse (temp [i++]);
			totalDiamond = int.Parse (temp [i++]);
			totalScore = int.Parse (temp [i++]);
			totalDistance = double.Parse (temp [i++]);
			totalTime = double.Parse (temp [i++]);
			totalKill = int.Parse (temp [i++]);
			totalDeath = int.Parse (temp [i++]);
			totalResurrect = int.Parse (temp [i++]);
			totalShield = int.Parse (temp [i++]);
			totalBomb = int.Parse (temp [i++]);
			totalRescue = int.Parse (temp [i++]);
			bestMaxCombo = int.Parse (temp [i++]);
			totalShieldConsumed = int.Parse (temp [i++]);
			totalBombConsumed = int.Parse (temp [i++]);
			qtyUpgradeArmor = int.Parse (temp [i++]);
			qtyUpgradeSuperman = int.Parse (temp [i++]);
			qtyUpgradePet = int.Parse (temp [i++]);
			qtyUpgradeBomb = int.Parse (temp [i++]);
			continuousSign = int.Parse (temp [i++]);
			totalSign = int.Parse (temp [i++]);
			totalTopup = float.Parse (temp [i++]);
			qtyTopup = int.Parse (temp [i++]);
            maxTopup = float.Parse(temp[i++]);
			consumedCoin = int.Parse (temp [i++]);
			consumedDiamond = int.Parse (temp [i++]);
			vipLevel = int.Parse(temp[i++]);
			vipDueDate = long.Parse (temp [i++]);
			qtyLuckydrawCoin = int.Parse (temp [i++]);
			totalCoinConsumedLuckydraw = int.Parse (temp [i++]);
			qtyLuckydrawDiamond = int.Parse (temp [i++]);
			totalDiamondConsumedLuckydraw = int.Parse (temp [i++]);
			stageClearedEasy = int.Parse (temp [i++]);
			stageClearedNormal = int.Parse (temp [i++]);
			stageClearedHard = int.Parse (temp [i++]);
			totalStageReplayed = int.Parse (temp [i++]);
			dailyUpgradeArmor = int.Parse (temp [i++]);
			dailyUpgradePet = int.Parse (temp [i++]);
			dailyUpgradeSkill = int.Parse (temp [i++]);
			dailyKillEnemy = int.Parse (temp [i++]);
			dailyKillBoss = int.Parse (temp [i++]);
			dailyConsumeDiamond = int.Parse (temp [i++]);
			totalKillBoss = int.Parse (temp [i++]);
			
		} else {
			//默认数值
			curGangId=0;
			curPetId=0;
			// A new profile starts with curStamina at DefaultStamina and maxStamina at 5; id is
			// not assigned in this branch.
			curStamina=DefaultStamina;
			maxStamina=5;
			totalCoin=0;
			totalDiamond=0;
			totalScore=0;
			totalDistance=0;
			totalTime=0;
			totalKill=0;
			totalDeath=0;
			totalResurrect=0;
			totalShield=0;
			totalBomb=0;
			totalRescue=0;
			bestMaxCombo=0;
			totalShieldConsumed=0;
			totalBombConsumed=0;
			qtyUpgradeArmor=0;
			qtyUpgradeSuperman=0;
			qtyUpgradePet=0;
			qtyUpgradeBomb=0;
			continuousSign=0;
			totalSign=0;
			totalTopup=0;
			qtyTopup=0;
			maxTopup=0;
			consumedCoin=0;
			consumedDiamond=0;
			vipLevel=0;
			vipDueDate=0;
			qtyLuckydrawCoin=0;
			totalCoinConsumedLuckydraw=0;
			qtyLuckydrawDiamond=0;
			totalDiamondConsumedLuckydraw=0;
			stageClearedEasy=0;
			stageClearedNormal=0;
			stageClearedHard=0;
			totalStageReplayed=0;
			dailyUpgradeArmor=0;
			dailyUpgradePet=0;
			dailyUpgradeSkill=0;
			dailyKillEnemy=0;
			dailyKillBoss=0;
			dailyConsumeDiamond=0;
			totalKillBoss=0;
			// Called directly rather than through the main-thread queue, writing all defaults in
			// Columns order.
			db.InsertInto(DbUtil.TABLE_PLAYER,GetColumnsValues());
		}
	}
	
	/// <summary>
	/// Builds one value per Columns entry in the same order, each wrapped in single quotes, so a
	/// stamina of 20 becomes '20'.
	/// </summary>
	public string[] GetColumnsValues(){
		string[] values = new string[] {
			id.ToString(),
			curGangId.ToString(),
			curPetId.ToString(),
			curStamina.ToString(),
			maxStamina.ToString(),
			totalCoin.ToString(),
			totalDiamond.ToString(),
			totalScore.ToString(),
			totalDistance.ToString(),
			totalTime.ToString(),
			totalKill.ToString(),
			totalDeath.ToString(),
			totalResurrect.ToString(),
			totalShield.ToString(),
			totalBomb.ToString(),
			totalRescue.ToString(),
			bestMaxCombo.ToString(),
			totalShieldConsumed.ToString(),
			totalBombConsumed.ToString(),
			qtyUpgradeArmor.ToString(),
			qtyUpgradeSuperman.ToString(),
			qtyUpgradePet.ToString(),
			qtyUpgradeBomb.ToString(),
			continuousSign.ToString(),
			totalSign.ToString(),
			totalTopup.ToString(),
			qtyTopup.ToString(),
			maxTopup.ToString(),
			consumedCoin.ToString(),
			consumedDiamond.ToString(),
			vipLevel.ToString(),
			vipDueDate.ToString(),
			qtyLuckydrawCoin.ToString(),
			totalCoinConsumedLuckydraw.ToString(),
			qtyLuckydrawDiamond.ToString(),
			totalDiamondConsumedLuckydraw.ToString(),
			stageClearedEasy.ToString(),
			stageClearedNormal.ToString(),
			stageClearedHard.ToString(),
			totalStageReplayed.ToString(),
			dailyUpgradeArmor.ToString(),
			dailyUpgradePet.ToString(),
			dailyUpgradeSkill.ToString(),
			dailyKillEnemy.ToString(),
			dailyKillBoss.ToString(),
			dailyConsumeDiamond.ToString(),
			totalKillBoss.ToString()};
		for(int i=0;i<values.Length;i++){
			values[i] = "'"+values[i]+"'";
		}
		return values;
	}

    /// <summary>
    /// 判断耐力是否已满.
    /// </summary>
    /// <returns><c>true</c> if this instance is stamina full; otherwise, <c>false</c>.</returns>
	public bool StaminaIsFull(){
		// Compares with DefaultStamina, not MaxStamina, so any stamina of 20 or more reports full.
		if(curStamina>=DefaultStamina){return true;}
		return false;
	}

    /// <summary>
    /// Determines whether [is stamina full] [the specified value].
    /// </summary>
    /// <returns><c>true</c> if is stamina full the specified value; otherwise, <c>false</c>.</returns>
    /// <param name="value">Value.</param>
	public bool StaminaIsFull(int value){
		// Tells whether adding value would reach DefaultStamina: a current 18 plus 2 gives true,
		// and 18 plus 1 gives false.
		if(curStamina+value>=DefaultStamina){return true;}
		return false;
	}
	
	public void ResetStamina(){
		// Goes through the setter, so the reset is persisted.
		CurStamina = DefaultStamina;
	}
	
	public bool GetVipReward(){
		// Each successful claim adds 80 diamonds and lowers VipDueDate by one, so a value of 1
		// becomes 0 and IsVip turns false. Because diamonds rise, nothing is added to
		// ConsumedDiamond.
		if(IsVip()){TotalDiamond+=80;VipDueDate--;return true;}
		return false;
	}
	
	public void PurchaseVipSuc(){
		// Adds 30 to VipDueDate and 80 diamonds, then counts one top-up of 30 through TotalTopup,
		// which sets SingleTopup to 30 and runs the event mission check. It raises MaxTopup to 30
		// only if it was lower and enables boss mode. Each step persists its own column.
		VipDueDate += 30;
		TotalDiamond += 80;
		QtyTopup++;
		TotalTopup += 30;
		MaxTopup = 30;
		KXDebug.Log("购买成功,剩余VIP时间 : " + VipDueDate);
		GameData.Singleton.BossModeEnabled = true;
	}
	
	public bool IsVip(){
		// Any positive VipDueDate counts as VIP.
		if(VipDueDate>0){return true;}
		return false;
	}
	
	// 重置每日登陆重置信息
	public void ResetDaily(){
		// Each reset goes through its setter, so all six daily columns are written and each daily
		// mission is rechecked.
		DailyUpgradeArmor = 0;
		DailyUpgradePet = 0;
		DailyUpgradeSkill = 0;
		DailyKillEnemy = 0;
		DailyKillBoss = 0;
		DailyConsumeDiamond = 0;
	}

}
