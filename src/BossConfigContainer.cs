/*
 * Loads boss rows and groups them by SpriteNameEnd, then overlays best scores and times read from
 * a database table. After a successful challenge it writes the results back. Load must run before
 * ChallengeBossSuccess, because Load assigns the database handle.
 */
using System;
using System.Collections.Generic;
using CsvHelper;
using System.Collections;

public class BossConfigContainer : DataLoder
{
    
    private DbAccess db;
    
	private List<BossConfig> configList = new List<BossConfig>();
	
	public List<BossConfig> ConfigList {
		get {
			return configList;
		}
	}

	

    public void Load()
    {
        ArrayList list = CsvMgr.GetInstance().CsvParserCollection["BossMode.csv"] as ArrayList;
        
        db = DbMgr.Singleton.DbAccess;

        // Rows sharing a SpriteNameEnd go into one group record's DiffList in CSV order. The group
        // itself has only SpriteNameEnd set, so its BossId stays 0. Calling Load again appends the
        // rows to the existing groups a second time.
        foreach (BossConfig bc in list)
        {
            bool hasExist = false;
            for (int i = 0; i < configList.Count; i++)
            {
                BossConfig config = configList[i];
                if (config.SpriteNameEnd.Equals(bc.SpriteNameEnd))
                {
                    config.DiffList.Add(bc);
                    hasExist = true;
                    break;
                }
            }

            if (!hasExist)
            {
                BossConfig newBossConfig = new BossConfig();
                newBossConfig.SpriteNameEnd = bc.SpriteNameEnd;
                newBossConfig.DiffList.Add(bc);
                configList.Add(newBossConfig);
            }
        }
        GetDataFromLocal();
    }
	
    /// <summary>
    /// Updates the row whose BossId matches when one exists and inserts one otherwise. b should be
    /// a per-difficulty row, so that its BossId and best values are the ones stored.
    /// </summary>
    public void ChallengeBossSuccess(BossConfig b)
    {
        ArrayList al = db.SelectWhere(DbUtil.TABLE_BATTLE_BOSS, new string[] { "*" }, new string[] { "BossId" }, new string[] { "=" }, new string[] { b.BossId.ToString() });

        if (al != null && al.Count > 0)
        {
            db.UpdateInto(DbUtil.TABLE_BATTLE_BOSS, BossConfig.Columns, b.GetColumnsValues(), "BossId", b.BossId.ToString());
        }
        else
        {
            db.InsertInto(DbUtil.TABLE_BATTLE_BOSS, b.GetColumnsValues());
        }
    }

    private void GetDataFromLocal()
    {
        ArrayList list = db.ReadFullTable(DbUtil.TABLE_BATTLE_BOSS);

        if (list != null)
        {
            // Each database row is read in Columns order: BossId, BestScore, BestTime.
            foreach (string[] values in list)
            {
                int index = 0;
                int bossId = int.Parse(values[index++]);
                int bestScore = int.Parse(values[index++]);
                float bestTime = float.Parse(values[index++]);

                BossConfig bc = GetBCById(bossId);
                if (bc != null)
                {
                    bc.BestScore = bestScore;
                    bc.BestTime = bestTime;
                }
                else
                {
                    
                    // Saved records for ids no longer present in the CSV are logged and otherwise
                    // ignored.
                    KXDebug.LogError("csv已经把该BOSS删除 : " + bossId);
                }
            }
        }
    }

    /// <summary>
    /// Searches only the rows inside each group's DiffList and returns the first with a matching
    /// id, or null.
    /// </summary>
    private BossConfig GetBCById(int id)
    {
        foreach (BossConfig bossConfig in configList)
        {
            foreach (BossConfig config in bossConfig.DiffList)
            {
                if (config.BossId == id)
                    return config;
            }
        }
        return null;
    }
        
}
