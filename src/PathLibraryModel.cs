/*
 * Parses a path-library row of three cells: a path, a '|' separated list of Aircraft.Tiers names
 * and a '|' separated list of GameScene.SpawnPoint names. Empty segments are skipped, and each
 * remaining name must match an enum member exactly or Enum.Parse throws. Every call returns a new
 * model and leaves the receiver unchanged.
 */
using System;
using System.Collections.Generic;

public class PathLibraryModel : IResolver
{
    public string Path;
    public List<Aircraft.Tiers> Tiers = new List<Aircraft.Tiers>();
    public List<GameScene.SpawnPoint> SpawnPoints = new List<GameScene.SpawnPoint>();

    #region IResolver 成员

    public IResolver onLoadCsvToObject(string[] values)
    {
        PathLibraryModel pathLibraryModel = new PathLibraryModel();
        // Drops the first character of the cell, so the cell must not be empty; for example,
        // 'xabc' gives 'abc'.
        pathLibraryModel.Path = values[0].Substring(1, values[0].Length - 1);

        string[] tierString = values[1].Split(new char[] { '|' });
        if (tierString != null)
        {
            for (int i = 0, count = tierString.Length; i < count; i++)
            {
                if (tierString[i] != string.Empty)
                {
                    pathLibraryModel.Tiers.Add((Aircraft.Tiers)Enum.Parse(typeof(Aircraft.Tiers), tierString[i]));
                }
            }
        }

        string[] spawnString = values[2].Split(new char[] { '|' });
        if (spawnString != null)
        {
            for (int i = 0, count = spawnString.Length; i < count; i++)
            {
                if (spawnString[i] != string.Empty)
                {
                    pathLibraryModel.SpawnPoints.Add((GameScene.SpawnPoint)Enum.Parse(typeof(GameScene.SpawnPoint), spawnString[i]));
                }
            }
        }

        return pathLibraryModel;
    }

    #endregion 
}
