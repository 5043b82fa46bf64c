/*
 * Builds per-type mission lists (main, achievement, event, daily) from the MissionSystem.csv
 * objects, overlays progress saved in the local mission table, and keeps one claimable flag per
 * type. Load does its work only while the static allMissionList is null: HandlerMission copies
 * stored state onto the CSV objects, then open missions are split into the four lists. The Check
 * methods feed current counters from PlayerInfo or GangContainer into UpdateProgress, and when it
 * returns true, SetNotification raises that type's flag and rebuilds its list with claimable
 * missions first. GetMissionReward, ResetDailyMission and FilterDailyMission later shrink or reset
 * the lists and flags.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 任务数据加载器
/// </summary>
public class MissionContainer : DataLoder
{
	/// <summary>
	/// Mission-type codes as text; Load compares them with the trimmed MissionType field, while
	/// getMissionList and SetNotification compare strings as given, without Trim.
	/// </summary>
	public const string MAIN_MISSION = "1";
	public const string ACHIEVE_MISSION = "2";
	public const string EVENT_MISSION = "3";
	public const string DAILY_MISSION = "4";
	
    //完成类型
    public const int ACTION_NONE_ID = -1;               //无动作
	//主线
	public const int MAIN_STAGE_CLEARED_EASY = 10;      //简单模式
	/// <summary>
	/// CheckMainMission picks one of these three codes from the cleared stage's difficulty and
	/// updates only missions whose ActionID equals it.
	/// </summary>
	public const int MAIN_STAGE_CLEARED_NORMAL = 11;    //普通模式
	public const int MAIN_STAGE_CLEARED_HARD = 12;      //困难模式
	public const int MAIN_STAGE_ALL_CLEARED_EASY = 13;    //简单模式全通
	public const int MAIN_STAGE_ALL_CLEARED_NORMAL = 14;  //普通模式全通
	public const int MAIN_STAGE_ALL_CLEARED_HARD = 15;    //困难模式全通
	//成就
	public const int ACHIEVE_TOTAL_KILL_ENEMY = 30;       //任务条件为总击杀指定次数
	public const int ACHIEVE_TOTAL_CONSUME_DIAMOND = 35;  //任务条件为骨钻消耗总和
	public const int ACHIEVE_REQUIREMENT_ARMOR_LEVEL = 40;//任务条件为战甲最高星
	public const int ACHIEVE_ACTIVATE_ARMOR = 45;         //任务条件为激活指定战甲
	public const int ACHIEVE_HAVE_PET_COUNT = 50;         //任务条件为拥有一定数量的喽啰
	//活动
	public const int EVENT_REQUIREMENT_TOU_UP_RMB = 60;   //任务条件在活动时间内冲值指定水晶
	//日常
	public const int DAILY_UPGRADE_ARMOR = 72;            //升级战甲指定次数
	/// <summary>
	/// Daily ActionIDs are read by both CheckDailyAllMission and CheckDailyMissionById, and each
	/// one maps to a single PlayerInfo daily counter.
	/// </summary>
	public const int DAILY_UPGRADE_PET = 73;              //升级卡片指定次数
	public const int DAILY_UPGRADE_SKILL = 74;            //升级技能指定次数
	public const int DAILY_KILL_ENEMY = 80;               //击杀指定数量的敌人
	public const int DAILY_KILL_BOSS = 81;                //击杀指定数量的boss
	public const int DAILY_CONSUME_DIAMOND = 90;          //消耗指定水晶数量

    private DbAccess db;
    /// <summary>
    /// Static, so its null check in Load decides whether list building runs at all; its entries are
    /// the CSV MissionModel objects whose fields HandlerMission overwrites.
    /// </summary>
    private static ArrayList allMissionList = null;				//全任务列表
    /// <summary>
    /// Each type list holds only open missions; FilterMission returns a new list object, so a
    /// caller holding an older reference keeps the old order.
    /// </summary>
    private ArrayList mainMissionList;                      //主任务列表
    private ArrayList achieveMissionList;                   //成就列表
    private ArrayList eventMissionList;                     //活动任务列表
    private ArrayList dailyMissionList;                     //日常任务列表
    //任务类型对应的任务是否可以领奖
    public bool MainNotification = false;
    public bool AchieveNotification = false;
    public bool EventNotification = false;
    public bool DailyNotification = false;
    private MissionSort missionSort = new MissionSort();   //任务列表排序
    public void Load()
    {
        if (allMissionList == null)
        {
            db = DbMgr.Singleton.DbAccess;
            // The CSV collection's own list is kept, so progress written by HandlerMission and
            // UpdateProgress lives on those shared objects.
            allMissionList = CsvHelper.CsvMgr.GetInstance().CsvParserCollection["MissionSystem.csv"] as ArrayList;

            //初始化任务类型
            mainMissionList = new ArrayList();
            achieveMissionList = new ArrayList();
            eventMissionList = new ArrayList();
            dailyMissionList = new ArrayList();

            // Must run after allMissionList is set, because GetMissionById scans it, and before
            // the loop below, which reads IsComplete and IsGetReward after the stored state is
            // applied.
            HandlerMission();
            //加载开放的，并且没有全部领取的任务
            foreach (MissionModel mission in allMissionList)
            {
                mission.UpdateMissionDesc();
                if (mission.IsOpen)
                {
                    // Main, achievement and event missions are dropped once their reward is taken;
                    // daily missions are handled after this block and are kept even when already
                    // rewarded.
                    if (!mission.IsGetReward)
                    {
                        if (mission.MissionType.Trim().Equals(MAIN_MISSION))
                        {
                            if (mission.IsComplete)
                            {
                                MainNotification = true;
                            }
                           
                            mainMissionList.Add(mission);
                        }
                        else if (mission.MissionType.Trim().Equals(ACHIEVE_MISSION))
                        {
                            if (mission.IsComplete)
                            {
                                AchieveNotification = true;
                            }
                            achieveMissionList.Add(mission);
                        }
                        else if (mission.MissionType.Trim().Equals(EVENT_MISSION))
                        {
                            if (mission.IsComplete)
                            {
                                EventNotification = true;
                            }
                            eventMissionList.Add(mission);
                        }
                    }
                    //日常任务手动领取
                    if (mission.MissionType.Trim().Equals(DAILY_MISSION))
                    {
                        // A daily mission raises the flag only when complete and not yet rewarded,
                        // the same claimable test FilterMission uses.
                        if (!mission.IsGetReward && mission.IsComplete)
                        {
                            DailyNotification = true;
                        }
                        dailyMissionList.Add(mission);
                    }

                }
            }

            //排序 可领取的排在前面
            if (MainNotification)
            {
                // A list is reordered only when its type has a claimable mission; otherwise it
                // stays in CSV order.
                mainMissionList = FilterMission(mainMissionList);
            }

            if (AchieveNotification)
            {
                 achieveMissionList = FilterMission(achieveMissionList);
            }

            if (EventNotification)
            {
                eventMissionList = FilterMission(eventMissionList);
            }

            if (DailyNotification)
            {
                dailyMissionList = FilterMission(dailyMissionList);
            }

        }
    }

    //检测活动任务
    public void CheckEventMission()
    {
        // No work is done unless at least one event mission is open.
        if (!CheckEventMissionTime())
        {
            return;
        }
        foreach (MissionModel em in eventMissionList)
        {
            if (em.IsOpen)
            {
                // The value passed is the stored progress plus PlayerInfo.SingleTopup, so each
                // call adds the top-up on top; e.g. progress 100 and SingleTopup 30 passes 130.
                if (em.UpdateProgress(em.CompleteProgress + PlayerInfo.Singleton.SingleTopup))
                {
                    // SetNotification replaces eventMissionList with a new sorted list; this
                    // foreach keeps walking the old list object, which is not modified.
                    SetNotification(MissionContainer.EVENT_MISSION, true);
                }
            }
        }
    }

    //检查战斗结果相关任务
    public void CheckBattleResultMission(StageInfo si)
    {
        // ChapterID 0 skips the main-mission check; the kill achievement is checked for every
        // result.
        if (si.ChapterID != 0)
        {
            CheckMainMission(si);
        }
        CheckKillEnemy();
    }

    //检查主线任务
    private void CheckMainMission(StageInfo si)
    {
        ArrayList list = getMissionList(MAIN_MISSION);

        foreach (MissionModel mission in list)
        {
            if (!mission.IsComplete)
            {
                //简单模式
                int type = ACTION_NONE_ID;
                // The action code depends only on the stage difficulty, so every mission in the
                // loop gets the same value; an unknown difficulty leaves ACTION_NONE_ID, which
                // equals none of the ActionID constants in this class.
                StageDifficulty d = si.SDifficulty;
                if (d == StageDifficulty.EASY)
                {
                    type = MAIN_STAGE_CLEARED_EASY;
                }
                else if (d == StageDifficulty.NORMAL)
                {
                    type = MAIN_STAGE_CLEARED_NORMAL;
                }
                else if (d == StageDifficulty.HARD)
                {
                    type = MAIN_STAGE_CLEARED_HARD;
                }
                else
                {
                    KXDebug.LogError("没有该类型的关卡");
                }

                if (mission.ActionID == type)
                {
                    // Progress counts finished chapters: clearing the last stage of chapter 3
                    // passes 3, clearing an earlier stage of chapter 3 passes 2.
                    if (mission.UpdateProgress(si.IsLastStage ? si.ChapterID : si.ChapterID - 1))
                    {//如果是最后一关 进度值是sinfo.chapterid
                        SetNotification(mission.MissionType, true);
                    }
                }
            }
        }
    }

    //检查今日部分任务 记录到数据库
    public void CheckDailyAllMission()
    {
        ArrayList list = getMissionList(DAILY_MISSION);
        bool anyCompleted = false;
        // Every incomplete daily mission is refreshed from its PlayerInfo counter; missions with
        // other ActionIDs are ignored.
        foreach (MissionModel mission in list)
        {
            if (!mission.IsComplete)
            {
                if (mission.ActionID == DAILY_UPGRADE_ARMOR)
                {
                    if (mission.UpdateProgress(PlayerInfo.Singleton.DailyUpgradeArmor))
                    {
                        anyCompleted = true;
                    }
                    
                }
                else if (mission.ActionID == DAILY_UPGRADE_PET)
                {
                    if (mission.UpdateProgress(PlayerInfo.Singleton.DailyUpgradePet))
                    {
                        anyCompleted = true;
                    }
                    
                }
                else if (mission.ActionID == DAILY_UPGRADE_SKILL)
                {
                    if (mission.UpdateProgress(PlayerInfo.Singleton.DailyUpgradeSkill))
                    {
                        anyCompleted = true;
                    }
                   
                }
                else if (mission.ActionID == DAILY_KILL_ENEMY)
                {
                    if (mission.UpdateProgress(PlayerInfo.Singleton.DailyKillEnemy))
                    {
                        anyCompleted = true;
                    }
               
                }
                else if (mission.ActionID == DAILY_KILL_BOSS)
                {
                    if (mission.UpdateProgress(PlayerInfo.Singleton.DailyKillBoss))
                    {
                        anyCompleted = true;
                    }
                    
                }
                else if (mission.ActionID == DAILY_CONSUME_DIAMOND)
                {
                    if (mission.UpdateProgress(PlayerInfo.Singleton.DailyConsumeDiamond))
                    {
                        anyCompleted = true;
                    }
                    
                }
            }
        }


        // Like the other checks, this only sets DailyNotification; a mission already claimable
        // keeps it set when no mission changed in this call.
        if (anyCompleted)
        {
            SetNotification(DAILY_MISSION, true);
        }
    }

    //检查杀敌成就  在战争结束的时候再做判断
    public void CheckKillEnemy()
    {
        ArrayList list = getMissionList(ACHIEVE_MISSION);
        foreach (MissionModel mission in list)
        {
            // TotalKill is passed as absolute progress rather than added to the stored value,
            // unlike the event top-up check.
            if ( !mission.IsComplete && mission.ActionID == ACHIEVE_TOTAL_KILL_ENEMY)
            {
                if (mission.UpdateProgress(PlayerInfo.Singleton.TotalKill))
                {
                    SetNotification(mission.MissionType, true);
                }
                
            }
        }
    }

    //检查消耗成就
    public void CheckConsumeDiamond()
    {
        ArrayList list = getMissionList(ACHIEVE_MISSION);
        foreach (MissionModel mission in list)
        {
            if (!mission.IsComplete && mission.ActionID == ACHIEVE_TOTAL_CONSUME_DIAMOND)
            {
                if (mission.UpdateProgress(PlayerInfo.Singleton.ConsumedDiamond))
                {
                    SetNotification(mission.MissionType, true);
                }
            }
        }
    }
    //检查升级战甲成就
    public void CheckUpgradeArmor()
    {
        ArrayList list = getMissionList(ACHIEVE_MISSION);
        foreach (MissionModel mission in list)
        {
            if (!mission.IsComplete && mission.ActionID == ACHIEVE_REQUIREMENT_ARMOR_LEVEL)
            {
                // Progress is GangContainer.GangMaxLevel, the highest armor level.
                if (mission.UpdateProgress(GameData.Singleton.GangContainer.GangMaxLevel))
                {
                    SetNotification(mission.MissionType, true);
                }
                
            }
        }
    }

    //检查激活战甲成就
    public void CheckActivateArmor()
    {
        ArrayList list = getMissionList(ACHIEVE_MISSION);
        foreach (MissionModel mission in list)
        {
            if (!mission.IsComplete && mission.ActionID == ACHIEVE_ACTIVATE_ARMOR)
            {
                // The mission completes when any bought gang's ArmorM.Id equals its Condition;
                // progress jumps straight to CompleteTotal and the search stops at the first
                // match.
                foreach (Gang gang in GameData.Singleton.GangContainer.GangList)
                {
                    if (gang != null && gang.IsBuy && gang.ArmorM.Id == mission.Condition)
                    {
                        if (mission.UpdateProgress(mission.CompleteTotal))
                        {
                            SetNotification(mission.MissionType, true);
                        }
                        break;
                    }
                }
            }
        }
    }

    //检查拥有喽啰数量成就
    public void CheckHavePetCount()
    {
        ArrayList list = getMissionList(ACHIEVE_MISSION);
        foreach (MissionModel mission in list)
        {
            if (!mission.IsComplete && mission.ActionID == ACHIEVE_HAVE_PET_COUNT)
            {
                if (mission.UpdateProgress(GameData.Singleton.GangContainer.HavePetCount))
                {
                    SetNotification(mission.MissionType, true);
                }
            }
        }
    }

   //检测每日任务
    public void CheckDailyMissionById(int id)
    {
        ArrayList list = getMissionList(DAILY_MISSION);
        foreach (MissionModel mission in list)
        {
            // Only the first incomplete mission whose ActionID equals id is updated, since every
            // branch breaks out of the loop; later missions with the same ActionID are not touched
            // in this call.
            if (!mission.IsComplete && mission.ActionID == id)
            {
                if (id == DAILY_UPGRADE_ARMOR)
                {
                    if (mission.UpdateProgress(PlayerInfo.Singleton.DailyUpgradeArmor))
                    {
                        SetNotification(mission.MissionType, true);
                    }
                    break;
                }
                else if (id == DAILY_UPGRADE_PET)
                {
                    if (mission.UpdateProgress(PlayerInfo.Singleton.DailyUpgradePet))
                    {
                        SetNotification(mission.MissionType, true);
                    }
                    break;
                }
                else if (id == DAILY_UPGRADE_SKILL)
                {
                    if (mission.UpdateProgress(PlayerInfo.Singleton.DailyUpgradeSkill))
                    {
                        SetNotification(mission.MissionType, true);
                    }
                    break;
                }
                else if (id == DAILY_KILL_ENEMY)
                {
                    if (mission.UpdateProgress(PlayerInfo.Singleton.DailyKillEnemy))
                    {
                        SetNotification(mission.MissionType, true);
                    }
                    break;
                }
                else if (id == DAILY_KILL_BOSS)
                {
                    if (mission.UpdateProgress(PlayerInfo.Singleton.DailyKillBoss))
                    {
                        SetNotification(mission.MissionType, true);
                    }
                    break;
                }
                else if (id == DAILY_CONSUME_DIAMOND)
                {
                    if (mission.UpdateProgress(PlayerInfo.Singleton.DailyConsumeDiamond))
                    {
                        SetNotification(mission.MissionType, true);
                    }
                    break;
                }
            }
        }
    }

    //根据任务类型，返回相应的list
    //主线1，成就2，活动3，日常4
    public ArrayList getMissionList(string missionType)
    {
        // Any string other than the four type constants returns null.
        if (missionType.Equals(MAIN_MISSION))
        {
            return mainMissionList;
        }
        else if (missionType.Equals(ACHIEVE_MISSION))
        {
            return achieveMissionList;
        }
        else if (missionType.Equals(EVENT_MISSION))
        {
            return eventMissionList;
        }
        else if (missionType.Equals(DAILY_MISSION))
        {
            return dailyMissionList;
        }

        return null;
    }

    //设置任务类型显示状态
    private void SetNotification(string missionType, bool notification)
    {
        // Passing false only clears the flag; the list is re-sorted only when the flag is raised,
        // and an unknown type changes nothing.
        if (missionType.Equals(MAIN_MISSION))
        {
            MainNotification = notification;
            if (notification)
            {
                mainMissionList = FilterMission(mainMissionList);
            }
        }
        else if (missionType.Equals(ACHIEVE_MISSION))
        {
            AchieveNotification = notification;
            if (notification)
            {
                achieveMissionList = FilterMission(achieveMissionList);
            }
        }
        else if (missionType.Equals(EVENT_MISSION))
        {
            EventNotification = notification;
            if (notification)
            {
                eventMissionList = FilterMission(eventMissionList);
            }
        }
        else if (missionType.Equals(DAILY_MISSION))
        {
            DailyNotification = notification;
            if (notification)
            {
                dailyMissionList = FilterMission(dailyMissionList);
            }
        }
    }

    //可领取的任务排在前面，其余排在后面
    private ArrayList FilterMission(ArrayList list)
    {
        // Splits the list into claimable (complete, not rewarded) and the rest, sorts each by
        // MissionId ascending and appends them in that order. Example: ids 5 claimable, 2, 7
        // claimable, 1 give 5, 7, 1, 2.
        ArrayList trueList = new ArrayList();


        ArrayList canGetList = new ArrayList(); //可以领取
        ArrayList unFinishList = new ArrayList(); //未完成列表

        for (int i = 0 , j = list.Count; i <j ; i ++)
        {
            MissionModel mission = list[i] as MissionModel;
            if (mission.IsComplete && !mission.IsGetReward)
            {
                canGetList.Add(mission);
            }
            else
            {
                unFinishList.Add(mission);
            }
        }

        canGetList.Sort(missionSort);
        unFinishList.Sort(missionSort);

        foreach (MissionModel mm in canGetList)
        {
            trueList.Add(mm);
        }

        foreach (MissionModel mm in unFinishList)
        {
            trueList.Add(mm);
        }

        return trueList;
    }

    public bool CheckNotication()
    {
        // A null STime clears the daily and event flags on the fields themselves, so they stay
        // cleared until a later check raises them; the result is true when any of the four flags
        // is set.
        if (GameData.Singleton.STime == null)
        {
            DailyNotification = false;
            EventNotification = false;
        }

        if (!MainNotification && !AchieveNotification && !EventNotification && !DailyNotification)
        {
            return false;
        }
        return true;
    }

    //获取任务奖励
    public void GetMissionReward(MissionModel mm)
    {
        // Removes the rewarded mission from its type list, then sets the flag to whether any
        // claimable mission remains. Example: with two claimable main missions, claiming one
        // leaves the flag true and re-sorts the list.
        mm.GetReward();
        ArrayList list = getMissionList(mm.MissionType);
        list.Remove(mm);
        bool hasMission = false;
        foreach (MissionModel mission in list)
        {
            if (mission.IsComplete && !mission.IsGetReward)
            {
                hasMission = true;
                break;
            }
        }
        SetNotification(mm.MissionType, hasMission);
    }

    //处理Mission数据
    private void HandlerMission()
    {
        // Each stored row is read as mission id, completion flag, reward flag, progress and total,
        // in that order; a flag is false only for the text "0", and int.Parse throws on a
        // non-numeric field.
        ArrayList missionList = db.ReadFullTable(DbUtil.TABLE_MISSION);
        if (missionList != null && missionList.Count > 0)
        {
            foreach (string[] mission_data in missionList)
            {
                int p = 0;
                int missionId = int.Parse(mission_data[p++]);
                bool isComplete = mission_data[p++].Equals("0") ? false : true;
                bool isGetReward = mission_data[p++].Equals("0") ? false : true;
                int progress = int.Parse(mission_data[p++]);
                int total = int.Parse(mission_data[p++]);

                // Rows whose id has no CSV mission are logged and skipped.
                MissionModel mm = GetMissionById(missionId);
                if (mm != null)
                {
                    mm.IsComplete = isComplete;
                    mm.IsGetReward = isGetReward;
                    mm.CompleteProgress = progress;
                    mm.CompleteTotal = total;
                }
                else
                {
                    KXDebug.LogError("本地数据库存在missionId : " + missionId + ",但是服务器csv已经删掉");
                }
            }
        }

    }

    public MissionModel GetMissionById(int id)
    {
        if (allMissionList != null)
        {
            // Linear scan: the first mission with this id is returned, or null when none matches
            // or the list is not loaded.
            for (int i = 0 , j = allMissionList.Count; i < j; i++)
            {
                MissionModel mm = allMissionList[i] as MissionModel;
                if (mm.MissionId == id)
                {
                    return mm;
                }
            }
        }
        else
        {
            KXDebug.LogError("mission data is missing");
        }
        return null;
    }

    //处理活动任务时间
    public void HandlerEventMissionTime()
    {
        foreach (MissionModel mm in eventMissionList)
        {
            mm.ChceckEventTime();
        }
    }
    public bool CheckEventMissionTime()
    {
        // True as soon as one event mission is open; an empty event list gives false.
        foreach (MissionModel mm in eventMissionList)
        {
            if (mm.IsOpen == true)
            {
                return true;
            }
        }
        return false;
    }

    //重置每日任务
    public void ResetDailyMission()
    {
        // Resets each daily mission in place and clears the flag; the list order is left as it is.
        DailyNotification = false;
        foreach (MissionModel mm in dailyMissionList)
        {
            mm.ResetMission();
        }
    }

    public void FilterDailyMission()
    {
        // Removes rewarded daily missions from the same list object; the index advances only when
        // nothing was removed, because RemoveAt shifts the next item into slot i. Example:
        // claimed, claimed, open leaves only the open mission.
        int i = 0;
        while (i < dailyMissionList.Count)
        {
            MissionModel mm = dailyMissionList[i] as MissionModel;
            if (mm.IsGetReward)
            {
                dailyMissionList.RemoveAt(i);
                continue;
            }
            i++;
        }
    }

    //排序id赛选
    private class MissionSort : IComparer
    {
        public int Compare(object x, object y)
        {
			// Orders missions by MissionId ascending; the casts throw for any element that is not
			// a MissionModel.
			MissionModel xm = (MissionModel)x;
            MissionModel ym = (MissionModel)y;
			
            if (xm.MissionId < ym.MissionId)
            {
                return -1;
            }
            else if (xm.MissionId > ym.MissionId)
            {
                return 1;
            }
            return 0;
        }
    }
}
