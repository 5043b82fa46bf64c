/*
 * Caches the three enemy-setting tables in static fields on the first Load that finds the CSV
 * collection. The getters return the cached lists as-is, or null if Load has not run or the
 * collection was null.
 */
using System;
using System.Collections.Generic;
using CsvHelper;
using System.Collections;

public class EnemySettingContainer : DataLoder
{
    private static Dictionary<String, Object> enemyDict;
    private static ArrayList Easy;
    private static ArrayList Normal;
    private static ArrayList Hard;

    public void Load()
    {
        if (enemyDict == null)
        {
            enemyDict = CsvMgr.GetInstance().CsvParserCollection;
            if (enemyDict != null)
            {
                Easy = enemyDict["EnemySettingEasy.csv"] as ArrayList;
                Normal = enemyDict["EnemySettingNormal.csv"] as ArrayList;
                Hard = enemyDict["EnemySettingHard.csv"] as ArrayList;
            }
        }
    }
    public ArrayList GetEasySetting()
    {
        return Easy;
    }

    public ArrayList GetNormalSetting()
    {
        return Normal;
    }

    public ArrayList GetHardSetting()
    {
        return Hard;
    }
}
