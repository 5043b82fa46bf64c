/*
 * Represents one mission: its config row, its progress and reward state, and its saved copy in the
 * mission table. onLoadCsvToObject builds an instance from a row; the MissionId setter splits out
 * the type and action id, and the Condition setter derives the completion target and fills in the
 * description. ChceckEventTime opens event missions only inside their date range. UpdateProgress,
 * Complete and GetReward move a mission from in progress to complete to rewarded, logging instead
 * of acting on out-of-order calls, and each change is queued to the database on the main thread.
 */
using System;
using System.Collections;

// 任务配置表读取数据实体
public class MissionModel : IResolver
{
    #region 表头
    // 列
    public static string[] Columns = new string[]{
        "MissionId",
        "IsComplete",
        "IsGetReward",
        "CompleteProgress",
        "CompleteTotal"
    };
    #endregion

    public string[] GetColumnsValues()
    {
        // Values follow the Columns order, booleans are saved as 1 or 0, and every value is
        // single-quoted. For example, mission 10203, not complete at 3 of 5, gives
        // '10203','0','0','3','5'.
        string[] cv = new string[]{
        missionId.ToString(),
        isComplete?"1":"0",
        isGetReward?"1":"0",
        completeProgress.ToString(),
        completeTotal.ToString()
        };
        for (int i = 0; i < cv.Length; i++)
        {
            cv[i] = "'" + cv[i] + "'";
        }
        return cv;
    }

    #region 私有变量

    // 任务id
    private int missionId;

    // 任务类型
    private string missionType;

    // 任务描述
    private string missionDesc;

    //任务行为
    private int actionID;

    // 条件
    private int condition;

    // 奖励物品
    private string bonusItem;

    // 奖励物品id
    private int bonusItemID;

    // 奖励数量
    private int qty;

    // 开关id
    private int switchId;

    // 开始时间
    private string beginDate;

    // 结束时间
    private string dueDate;

    /// <summary>
    /// 活动时间是否已到
    /// </summary>
    private bool isOpen;

    // 是否完成
    private bool isComplete;

    // 是否已经领取奖励
    private bool isGetReward;

    /// <summary>
    /// 当前任务完成的进度
    /// </summary>
    private int completeProgress;

    /// <summary>
    /// 任务完成所需要的进度
    /// </summary>
    private int completeTotal;
    #endregion

    #region 属性
    public int MissionId
    {
        get { return missionId; }
        // 并识别出任务的行为
        set
        {
            missionId = value;
            // The first digit is the type and the next two digits are the action id, so 12305
            // gives type 1 and action 23. Ids below 100 have too few digits and make Substring
            // throw.
            missionType = missionId.ToString().Substring(0, 1);
            actionID = int.Parse(missionId.ToString().Substring(1, 2));
        }
    }

    public string MissionType
    {
        get { return missionType; }
        set { missionType = value; }
    }

    public string MissionDesc
    {
        get { return missionDesc; }
        set { missionDesc = value; }
    }

    public int ActionID
    {
        get { return actionID; }
        set { actionID = value; }
    }

    public int Condition
    {
        get { return condition; }
        set
        {
            // Reads ActionID, so MissionId must be set first. For the armour-activation action,
            // the target is 1 and the condition is kept as an armour id for UpdateMissionDesc.
            // Otherwise, the target equals the condition and each Z in the description becomes a
            // space plus the number, so a condition of 5 turns Z into ' 5'. MissionDesc must
            // already be set, or the Replace call has nothing to work on.
            condition = value;
            if (ActionID == MissionContainer.ACHIEVE_ACTIVATE_ARMOR)
            {
                completeTotal = 1;
            }
            else
            {
                completeTotal = value;
                missionDesc = MissionDesc.Replace("Z", (" " + value.ToString()));
            }
        }
    }

    public void UpdateMissionDesc()
    {
        // Only the armour-activation mission changes here. Z becomes a space plus the name of the
        // armour whose id is the condition, looked up in the gang container; if that armour is
        // missing, the error is only logged.
        if (ActionID == MissionContainer.ACHIEVE_ACTIVATE_ARMOR)
        {
            ArmorModel armorModel = GameData.Singleton.GangContainer.GetArmorById(condition);
            if (armorModel != null)
            {
                missionDesc = MissionDesc.Replace("Z", (" " + armorModel.Name));
            }
            else
            {
                KXDebug.LogError("战机csv表里面没有该战机 :" + condition);
            }
        }
    }

    public string BonusItem
    {
        get { return bonusItem; }
        set { bonusItem = value; }
    }

    public int BonusItemID
    {
        get { return bonusItemID; }
        set { bonusItemID = value; }
    }

    public int Qty
    {
        get { return qty; }
        set { qty = value; }
    }

    public int SwitchId
    {
        get { return switchId; }
        set { switchId = value; }
    }

    public string BeginDate
    {
        get { return beginDate; }
        set { beginDate = value; }
    }

    public string DueDate
    {
        get { return dueDate; }
        set { dueDate = value; }
    }

    /// <summary>
    /// 活动时间是否已到
    /// </summary>
    public bool IsOpen
    {
        get { return isOpen; }
        set { isOpen = value; }
    }

    public bool IsComplete
    {
        get { return isComplete; }
        set
        {
            // Marking the mission complete also fills progress up to the target; clearing the flag
            // leaves progress as it is.
            isComplete = value;
            if (value)
            {
                this.completeProgress = this.completeTotal;
            }
        }
    }

    public bool IsGetReward
    {
        get { return isGetReward; }
        set { isGetReward = value; }
    }

    /// <summary>
    /// 当前任务完成的进度
    /// </summary>
    public int CompleteProgress
    {
        get { return completeProgress; }
        set { completeProgress = value; }
    }

    /// <summary>
    /// 任务完成所需要的进度
    /// </summary>
    public int CompleteTotal
    {
        get { return completeTotal; }
        set { completeTotal = value; }
    }
    #endregion

    /// <summary>
    /// 根据当前时间判断活动能否开启
    /// </summary>
    public void ChceckEventTime()
    {
        // Only event missions are date-checked; every other type is always open. An event is open
        // when the server time lies between the begin and due dates inclusive. A reversed range, a
        // missing server time or an unparsable date closes it, and the last case also logs an
        // error.
        if (MissionType.Equals(MissionContainer.EVENT_MISSION))
        {
            try
            {
                DateTime t1 = System.Convert.ToDateTime(BeginDate);
                DateTime t2 = System.Convert.ToDateTime(DueDate);
                if (t1 <= t2)
                {
                    if (GameData.Singleton.STime != null)
                    {
                        if (GameData.Singleton.STime.DateTime <= t2 && GameData.Singleton.STime.DateTime >= t1)
                        {
                            IsOpen = true;
                        }
                        else
                        {
                            IsOpen = false;
                        }
                    }
                    else
                    {
                        IsOpen = false;
                    }
                }
                else
                {
                    IsOpen = false;
                }
            }
            catch (System.Exception)
            {
                IsOpen = false;
                KXDebug.LogError("任务时间格式配置错误");
            }
        }
        else
        {
            IsOpen = true;
        }
    }

    #region IResolver 成员

    public IResolver onLoadCsvToObject(string[] values)
    {
        // A null row yields null. Otherwise the cells must appear as id, description, condition,
        // bonus item, bonus item id, quantity, switch id, begin date, due date. The description
        // must be set before Condition, because the Condition setter edits it.
        if (values != null)
        {
            MissionModel mm = new MissionModel();
            int i = 0;
            mm.MissionId = int.Parse(values[i++]);
            mm.MissionDesc = values[i++];
            mm.Condition = int.Parse(values[i++]);
            mm.BonusItem = values[i++];
            mm.BonusItemID = int.Parse(values[i++]);
            mm.Qty = int.Parse(values[i++]);
            mm.SwitchId = int.Parse(values[i++]);
            mm.BeginDate = values[i++];
            mm.DueDate = values[i++];
            mm.IsOpen = true;
            return mm;
        }
        return null;
    }
    #endregion

    #region 任务数据操作

    /// <summary>
    /// 设置任务完成
    /// </summary>
    public void Complete()
    {
        // A second call only logs an error, so SaveToDb runs once per completion.
        if (!IsComplete)
        {
            KXDebug.Log("任务完成 :" + MissionDesc);
            IsComplete = true;
            CompleteProgress = CompleteTotal;
            SaveToDb();
        }
        else
        {
            KXDebug.LogError("任务已经完成，重复提交 : " + missionId);
        }
    }

    public void GetReward()
    {
        // Only a complete mission that has not been rewarded yet gets its reward. The flag is
        // persisted first, then the item is reported to DCItem and passed to
        // MaterialPackage.CheckGoods with BonusItemID and Qty; any other state just logs.
        if (IsComplete)
        {
            if (!IsGetReward)
            {
                KXDebug.Log(GetCompleteDesc());
                IsGetReward = true;
                UpgradeDbValue(Columns[2], isGetReward ? "1" : "0");
                DCItem.get(bonusItem, "道具", qty, "任务奖励");
                GameData.Singleton.MaterialPackage.CheckGoods(BonusItemID, Qty, "任务奖励");
            }
            else
            {
                KXDebug.LogError("任务奖励已经领取，重复提交 : " + missionId);
            }
        }
        else
        {
            KXDebug.LogError("任务未完成,非法操作");
        }
    }

    /// <summary>
    /// 更新任务进度
    /// </summary>
    ///<returns>是否完成</returns>
    public bool UpdateProgress(int completeProgressCurrent)
    {
        // Progress is replaced, not added: with a target of 5, passing 4 saves 4 and returns
        // false, while passing 5 completes the mission and returns true. Once complete, further
        // calls do nothing and return false.
        if (!isComplete)
        {
            CompleteProgress = completeProgressCurrent;
            if (CompleteProgress >= CompleteTotal)
            {
                Complete();
                return true;
            }
            else
            {
                SaveToDb();
            }
        }
        return false;
    }

    /// <summary>
    /// The reset mission.
    /// </summary>
    public void ResetMission()
    {
        // Clears progress, completion and the reward flag and saves the whole row, so the guards
        // in Complete and GetReward let the mission be completed and rewarded again.
        CompleteProgress = 0;
        IsComplete = false;
        isGetReward = false;
        SaveToDb();
    }

    public string GetCompleteDesc()
    {
        return "完成任务 : " + missionId + "[" + missionDesc + "],奖励(" + bonusItemID + "),数量(" + qty + ")";
    }
    #endregion

    #region 升级DB字段
    public void UpgradeDbValue(string col, string colvalue)
    {
        UpgradeDbValue(new string[] { col }, new string[] { colvalue });
    }

    public void UpgradeDbValue(string[] cols, string[] colsvalues)
    {
        // cols and values are fixed when queued, but MissionId is read when the action runs, and
        // the update matches that value in the MissionId column.
        Game.Singleton.QueueOnMainThread(
            () =>
            {
                DbMgr.Singleton.DbAccess.UpdateInto(
                DbUtil.TABLE_MISSION,
                cols,
                colsvalues,
                Columns[0], MissionId.ToString());
            }
        );
    }

    private void SaveToDb()
    {
        Game.Singleton.QueueOnMainThread(
            () =>
            {
                // Runs on the main thread and reads state when it runs, not when it was queued. If
                // a row with this MissionId exists, every column is updated; otherwise a new row
                // is inserted from GetColumnsValues.
                ArrayList array = DbMgr.Singleton.DbAccess.SelectWhere(
                    DbUtil.TABLE_MISSION,
                    new string[] { "*" },
                    new string[] { Columns[0] },
                    new string[] { "=" },
                    new string[] { MissionId.ToString() });
                if (array != null && array.Count > 0)
                {
                    DbMgr.Singleton.DbAccess.UpdateInto(
                DbUtil.TABLE_MISSION,
                Columns,
                GetColumnsValues(),
                Columns[0], MissionId.ToString());
                }
                else
                {
                    DbMgr.Singleton.DbAccess.InsertInto(DbUtil.TABLE_MISSION, GetColumnsValues());
                }
            }
        );
    }
    #endregion
}
