using System;
using System.Collections.Generic;
using System.IO;
using CsvHelper;
using UnityEngine;

/// <summary>
/// Loads the shipped tables into the game's singletons once per test process, the way
/// Initializing joins them on a first start without network: Version.csv through
/// CsvMgr.ParserVersion, every listed table as a Csv with ACTION_FIRST_BUT_NONET through
/// CsvMgr.Parser, then DbMgr.CreateDB and GameData.LoadData. The game keeps these in statics
/// (CsvMgr, DbMgr, GameData, Csv.LOCAL_BASE_PATH), so a second load in one process is not possible.
/// </summary>
public static class DataLoading
{
	public static readonly string StreamingCsv = Path.Combine(AppContext.BaseDirectory, "StreamingAssets", "CSV");

	private static bool sLoaded;

	public static string ReadShipped(string name)
	{
		return File.ReadAllText(Path.Combine(StreamingCsv, name));
	}

	/// <summary>
	/// Sets the version list the MD5 checks read from the shipped Version.csv. The local copies go
	/// to Csv.LOCAL_BASE_PATH, fixed at the first use of Csv in the process.
	/// </summary>
	public static CsvMgr VersionedMgr()
	{
		Application.streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
		Directory.CreateDirectory(Csv.LOCAL_BASE_PATH);
		CsvMgr mgr = CsvMgr.GetInstance();
		mgr.CurrentVersion = mgr.ParserVersion(ReadShipped(Csv.VersionName));
		return mgr;
	}

	public static void EnsureGameData()
	{
		if (sLoaded)
		{
			return;
		}
		EngineLoop.Reset();
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "data_" + Guid.NewGuid().ToString("N"));
		CsvMgr mgr = VersionedMgr();
		foreach (string name in mgr.CurrentVersion.files.Keys)
		{
			Csv csv = new Csv(name);
			csv.CsvActionType = Csv.ACTION_FIRST_BUT_NONET;
			mgr.CsvFileArrayList.Add(csv);
			mgr.Parser(csv, ReadShipped(name));
		}
		if (Game.Singleton == null)
		{
			new GameObject("Game").AddComponent<Game>();
		}
		DbMgr.Singleton.CreateDB();
		GameData.Singleton.LoadData();
		sLoaded = true;
	}
}
