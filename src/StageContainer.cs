/*
 * Holds the stage list of one difficulty: Load takes the matching StageInfo CSV, attaches saved
 * StageResult rows from that difficulty's battle-result table, and marks each stage's chapter end
 * and position. PassStage stores a new result, raises MaxStage and saves the row locally. MaxStage
 * lives in PlayerInfo per difficulty, so its getter reads and its setter writes there, and
 * IsStageAndStarOpen sums best stars over cleared stages.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 关卡数据容器
/// </summary>
public class StageContainer : DataLoder
{
	/// <summary>
	/// STAGE_OPEN_INDEX and STAGE_OPEN_STAR are the 8 cleared stages and 22 stars checked by
	/// IsStageAndStarOpen.
	/// </summary>
	public const int STAGE_OPEN_INDEX = 8;
	public const int STAGE_OPEN_STAR = 22;
	
    /// <summary>
    /// Both are set by Load and used by SavePassStageToLocal, so PassStage needs Load to have run
    /// first.
    /// </summary>
    private DbAccess db;
    private string dbName;

    private StageDifficulty sdifficulty;

    //关卡列表
    private ArrayList stageList;

    public StageContainer(StageDifficulty d)
    {
        SDifficulty = d;
    }

    public StageDifficulty SDifficulty
    {
        get { return sdifficulty; }
        set { sdifficulty = value; }
    }

    public ArrayList StageList
    {
        get { return stageList; }
    }

    //加载关卡数据
    public void Load()
    {
        if (stageList == null)
        {
            //获取数据库引用
            db = DbMgr.Singleton.DbAccess;


            // Each difficulty has its own CSV and its own battle-result table.
            string csvName = null;
            //根据难度加载对应的数据
            if (SDifficulty == StageDifficulty.EASY)
            {

                dbName = DbUtil.TABLE_BATTLE_RESULT_EASY;
                csvName = "StageInfoEasy.csv";

            }
            else if (SDifficulty == StageDifficulty.NORMAL)
            {

                dbName = DbUtil.TABLE_BATTLE_RESULT_NORMAL;
                csvName = "StageInfoNormal.csv";

            }
            else if (SDifficulty == StageDifficulty.HARD)
            {

                dbName = DbUtil.TABLE_BATTLE_RESULT_HARD;
                csvName = "StageInfoHard.csv";
            }

            this.stageList = (ArrayList)CsvHelper.CsvMgr.GetInstance().CsvParserCollection[csvName];

            // Needs stageList already set, because each stored row is placed through
            // GetStageInfoByIndex.
            GetStageFromLocal(dbName);

            // Marks the last stage of each chapter by comparing with the next stage, and numbers
            // stages from 1 within each chapter through MinSID. Example: chapters 1,1,1,2,2 give
            // MinSID 1,2,3,1,2 with last-stage flags on the third and fifth. A descending chapter
            // is only logged, leaving IsLastStage as it was.
            int count = stageList.Count;
            int sid = 0;
            for (int i = 0; i < count; i ++)
            {
                StageInfo si = stageList[i] as StageInfo;
                StageInfo nextSi = null;
                if (i != count - 1)
                {//取下一个
                    nextSi = stageList[i + 1] as StageInfo;
                }
                si.SDifficulty = sdifficulty;
                if (nextSi != null)
                {
                    if (si.ChapterID == nextSi.ChapterID)
                    {//同一章
                        si.IsLastStage = false;
                    }
                    else if (si.ChapterID < nextSi.ChapterID)
                    { //最后一关
                        si.IsLastStage = true;
                    }
                    else
                    {
                        KXDebug.LogError("关卡列表顺序有问题 : " + si.ChapterID + "===" + nextSi.StageID);
                    }
                }
                else
                { //血的教训 数组越界
                    si.IsLastStage = true;
                }

                //如果是最后一关
                si.MinSID = ++sid;
                if (si.IsLastStage)
                {
                    sid = 0;
                }
            }
        }
    }

    //判断关卡开到8 总星数到22 才能打怒气boss战
    public bool IsStageAndStarOpen()
    {
        // Stars are summed over indices 0 to MaxStage-1, and a missing result is logged and adds
        // nothing. Example: MaxStage 8 with best stars totalling 22 returns true; 21 returns
        // false.
        if (MaxStage >= STAGE_OPEN_INDEX)
        {
            int star = 0;
            for (int i = 0; i < MaxStage; i++)
            {
                StageInfo stageInfo = stageList[i] as StageInfo;
                if (stageInfo != null && stageInfo.Result != null)
                {
                    star += stageInfo.Result.StageBestStars;
                }
                else
                {
                    //有客户端报关卡结果为null的bug
                    KXDebug.LogError("maxStage与本地db数据不同步");
                }
			}

            if (star >= STAGE_OPEN_STAR)
            {
                return true;
            }
        }
        return false;
    }
    //该关卡通过
    public void PassStage(StageResult sr)
    {
        // StageID is 1-based, so stage 5 sits at index 4. MaxStage only grows, and the result is
        // saved even when it does not raise MaxStage.
        StageInfo si = GetStageInfoByIndex(sr.StageID - 1);
        if (si != null)
        {
            si.Result = sr;
            if (sr.StageID > MaxStage)
            {
                MaxStage = sr.StageID;
            }

            SavePassStageToLocal(sr);
        }
    }
   

    //存档
    private void SavePassStageToLocal(StageResult sr)
    {
        //查询
        ArrayList list = db.SelectWhere(dbName, new string[] { "*" }, new string[] { "StageID" }, new string[] { "=" }, new string[] { sr.StageID.ToString() });
        // An existing row for this StageID is updated in place; otherwise a new row is inserted.
        if (list != null && list.Count > 0)
        {
            //修改
           db.UpdateInto(dbName, StageResult.Columns, sr.GetColumnsValues(), "StageID", sr.StageID.ToString());
        }
        else
        {
            //添加
            db.InsertInto(dbName, sr.GetColumnsValues());
        }
    }


    //读档
    private void GetStageFromLocal(string dbName)
    {
        // Column order is StageID, then 16 result fields from coin total to best stars; rows with
        // an out-of-range StageID are logged by GetStageInfoByIndex and skipped, and the Parse
        // calls throw on bad text.
        ArrayList list = db.ReadFullTable(dbName);
        if (list != null)
        {
            foreach (string[] result_datas in list)
            {
                int p = 0;
                int sid = int.Parse(result_datas[p ++]);

                StageInfo si = GetStageInfoByIndex(sid - 1);

                if (si != null)
                {
                    //把数据库数据 放入关卡信息
                    StageResult sr = new StageResult();
                    sr.StageID = sid;
                    sr.StageTotalCoin = int.Parse(result_datas[p ++]);
                    sr.StageTotalDistance = double.Parse(result_datas[p ++]);
                    sr.StageTotalTime = double.Parse(result_datas[p ++]);
                    sr.StageTotalKill = int.Parse(result_datas[p ++]);
                    sr.StageTotalDeath = int.Parse(result_datas[p ++]);
                    sr.StageTotalResurrect = int.Parse(result_datas[p ++]);
                    sr.StageTotalRescue = int.Parse(result_datas[p ++]);
                    sr.StageTotalShieldConsumed = int.Parse(result_datas[p ++]);
                    sr.StageTotalBombConsumed = int.Parse(result_datas[p ++]);
                    sr.StageTotalBerserk = int.Parse(result_datas[p ++]);
                    sr.StageTotalHit = int.Parse(result_datas[p ++]);
                    sr.StageReplayed = int.Parse(result_datas[p ++]);
                    sr.StageBestScore = int.Parse(result_datas[p ++]);
                    sr.StageBestTime = double.Parse(result_datas[p ++]);
                    sr.StageBestMaxCombo = int.Parse(result_datas[p ++]);
                    sr.StageBestStars = int.Parse(result_datas[p ++]);

                    si.Result = sr;


                    // This goes through the MaxStage setter, so PlayerInfo is updated and boss
                    // mode can be enabled while loading easy stages.
                    if (MaxStage < si.StageID)
                    {
                        MaxStage = si.StageID;
                    }
                }
            }
        }
    }

    private int maxStage; //已通过的最大关卡
	public int MaxStage
	{
		get
		{
            // The backing field is refreshed from PlayerInfo on every read, so PlayerInfo holds
            // the real value; for any other difficulty the field is returned unchanged.
            if (SDifficulty == StageDifficulty.EASY)
            {
                maxStage =  PlayerInfo.Singleton.StageClearedEasy;
            }
            else if (SDifficulty == StageDifficulty.NORMAL)
            {
                maxStage = PlayerInfo.Singleton.StageClearedNormal;
            }
            else if (SDifficulty == StageDifficulty.HARD)
            {
                maxStage = PlayerInfo.Singleton.StageClearedHard;
            }

            return maxStage;
		}
		
  		set
  		{
  			maxStage = value;
            if (SDifficulty == StageDifficulty.EASY)
            {
                PlayerInfo.Singleton.StageClearedEasy = maxStage;
                // Clearing easy stage 4 or later turns boss mode on; nothing here turns it off.
                if (maxStage >= 4)
                {
                    GameData.Singleton.BossModeEnabled = true;
                }
            }
            else if (SDifficulty == StageDifficulty.NORMAL)
            {
                PlayerInfo.Singleton.StageClearedNormal = maxStage;
            }
            else if (SDifficulty == StageDifficulty.HARD)
            {
                PlayerInfo.Singleton.StageClearedHard = maxStage;
            }
            
  		}
	}

    public StageInfo GetStageInfoByIndex(int index)
    {
        // Valid indices are 0 to Count-1; e.g. with 30 stages, index 30 or -1 logs and returns
        // null.
        if (index < 0 || index > stageList.Count - 1)
        {
            KXDebug.LogError("索引异常 : " + index);
            return null;
        }
        return stageList[index] as StageInfo;
    }
}
