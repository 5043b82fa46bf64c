/*
 * Looks up enemy attack, defence and HP for a difficulty level from three CSV tables cached in
 * static fields, so all instances share them once loaded.
 */
using System;
using System.Collections.Generic;
using CsvHelper;
using System.Collections;

public class EnemyContainer : DataLoder
{
	private static Dictionary<String, Object> enemyDict;
    private static ArrayList atks;
    private static ArrayList defs;
    private static ArrayList hps;
    public void Load()
    {
        // After the collection is obtained, later calls do nothing. A null collection leaves the
        // cache empty, and the load is retried on the next call.
        if (enemyDict == null)
        {
            enemyDict = CsvMgr.GetInstance().CsvParserCollection;
            if (enemyDict != null)
            {
                atks = enemyDict["EnemyAtk.csv"] as ArrayList;
                defs = enemyDict["EnemyDef.csv"] as ArrayList;
                hps = enemyDict["EnemyHP.csv"] as ArrayList;
            }
        }
    }

    /// <summary>
    /// level is 1-based and type selects the column: level 3 with type 1 reads row 2, column 1 of
    /// each table. A level outside the table rows throws ArgumentOutOfRangeException.
    /// </summary>
    public EnemyModel getEnemyValueFromIndex(int type, int level)
    {
        Load();
        if (atks != null && defs != null && hps != null)
        {
            EnemyModel em = new EnemyModel
            {
                FinalAtk = ((EnemyModel)(atks[level - 1])).Values[type],
                FinalDef = ((EnemyModel)(defs[level - 1])).Values[type],
                FinalHp = ((EnemyModel)(hps[level - 1])).Values[type]
            };
            return em;
        }
        return null;
    }

    public EnemyModel getEnemyValueFromIndex(int type)
    {
        // Stage and Endless use the current stage's level, BossMode uses the current boss row's
        // level, and other modes return null.
        if (Game._GameMode == Game.GameMode.Stage || Game._GameMode == Game.GameMode.Endless)
        {
            return getEnemyValueFromIndex(type, GameData.Singleton.CurrentStage.StageDiffLv);
        }
        else if (Game._GameMode == Game.GameMode.BossMode)
        {
            return getEnemyValueFromIndex(type, GameData.Singleton.CurrentBC.StageDiffLv);
        }
        return null;
    }
}
