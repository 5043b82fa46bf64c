using UnityEngine;
using System.Collections;
using static GameScene;
using System.Collections.Generic;

public class PathLibraryContainer : DataLoder
{

    public PathLibraryContainer()
    { 
    }
    

    ArrayList mPathLibrary;
    List<TierSchedule> mTierSchedules = new List<TierSchedule>();
    public void Load()
    {
        if (mPathLibrary == null)
        {
            mPathLibrary = CsvHelper.CsvMgr.GetInstance().CsvParserCollection["EndlessMode.csv"] as ArrayList;
        }

        // Builds a fixed grid of 6 tiers by 9 spawn points, so Tiers and SpawnPoint values must
        // stay in 0-5 and 0-8 or the indexing throws.
        for (int i = 0; i < 6; i++)
        {
            List<SpawnPointSchedule> spawnpoints = new List<SpawnPointSchedule>();
            for (int j = 0; j < 9; j++)
            {
                SpawnPointSchedule shedule = new SpawnPointSchedule();
                shedule.Paths = new List<string>();
                spawnpoints.Add(shedule);
            }
            TierSchedule tier = new TierSchedule();
            mTierSchedules.Add(tier);
            tier.SpawnPointSchedules = spawnpoints;
        }

        for (int i = 0; i < mPathLibrary.Count; i++)
        {
            PathLibraryModel pathModel = mPathLibrary[i] as PathLibraryModel;
            for (int j = 0; j < pathModel.Tiers.Count; j++)
            {
                Aircraft.Tiers tier = pathModel.Tiers[j];
                for (int k = 0; k < pathModel.SpawnPoints.Count; k++)
                {
                    GameScene.SpawnPoint spawmPoint = pathModel.SpawnPoints[k];
                    // A path is registered under every tier and spawn point pair listed in its
                    // row, so the same path can appear in many lists.
                    TierSchedule tierSchedule = mTierSchedules[(int)tier];
                    SpawnPointSchedule spawnPointSchedule = tierSchedule.SpawnPointSchedules[(int)spawmPoint];
                    spawnPointSchedule.Paths.Add(pathModel.Path);
                }
            }
        }
    }

    GameScene.SpawnPoint mPreviousSpawnPoint;
    string mPreviousPathName;
    /// <summary>
    /// 随机匹配出出生点和路径  按照难度
    /// </summary>
    /// <param name="tier"></param>
    /// <returns></returns>
    public QuickSchedule QuickRandom(Aircraft.Tiers tier)
    {   
        GameScene.SpawnPoint spawnPoint = getRandomSpawnPoint(tier);
        
        List<SpawnPointSchedule> spss = mTierSchedules[(int)tier].SpawnPointSchedules;

        List<string> paths = spss[(int)spawnPoint].Paths;


        // If the pair drawn was the last one used, the draw repeats, as long as the tier has
        // another pair to draw; a tier with a single pair repeats it.
        int num = Random.Range(0, paths.Count);
        string pathName = paths[num];
        int pairs = 0;
        foreach (SpawnPointSchedule sps in spss)
            pairs += sps.Paths.Count;

        if (pairs > 1 && EqualPreviousSpawnPoint(spawnPoint, paths[num]))
        {
            Debug.Log("SpawnPoint和path相同重新匹配路径");
            return QuickRandom(tier);
        }

        QuickSchedule qs = new QuickSchedule();
        qs.SpawnPoint = spawnPoint;
        qs.Path = pathName;

        mPreviousSpawnPoint = spawnPoint;
        mPreviousPathName = pathName;

        return qs;
    }

    //随机获得出生点
    public GameScene.SpawnPoint getRandomSpawnPoint(Aircraft.Tiers  Tier)
    {
        // Random.Range with ints excludes the upper bound, so all 9 points 0-8 are drawn; it
        // retries until the list is not empty, so a tier with no paths at all recurses without end.
        SpawnPoint sp = (GameScene.SpawnPoint)Random.Range(0, (int)SpawnPoint.NumSpawnPoints);

        List<SpawnPointSchedule> spss = mTierSchedules[(int)Tier].SpawnPointSchedules;
        List<string> paths = spss[(int)sp].Paths;

        if (paths.Count == 0)
        {
            return getRandomSpawnPoint(Tier);
        }

        return sp;
    }

    //随机获得出生点对应路径
    public string getRandomPath(Aircraft.Tiers  Tier, SpawnPoint SpawnPoint)
    {
        List<SpawnPointSchedule> spss = mTierSchedules[(int)Tier].SpawnPointSchedules;

        List<string> paths = spss[(int)SpawnPoint].Paths;

        int num = Random.Range(0, paths.Count);

        // A point with no paths gives null. The retry keeps the same spawn point, so it is taken
        // only when the point has another path; a single path is used again.
        if (paths.Count == 0)
            return null;
        if (paths.Count > 1 && EqualPreviousSpawnPoint(SpawnPoint, paths[num]))
        {
            return getRandomPath(Tier, SpawnPoint);
        }

        mPreviousSpawnPoint = SpawnPoint;
        mPreviousPathName = paths[num];

        return paths[num];
    }

    private bool EqualPreviousSpawnPoint(GameScene.SpawnPoint spawnPoint,string path)
    {
        if (mPreviousPathName == null )
            return false;

        if (spawnPoint == mPreviousSpawnPoint && path == mPreviousPathName)
            return true;

        return false;
    }
}
public class TierSchedule
{
    public List<SpawnPointSchedule> SpawnPointSchedules;
}
public class SpawnPointSchedule
{
    public List<string> Paths;
}

public class QuickSchedule
{
    public GameScene.SpawnPoint SpawnPoint;
    public string Path;
}
