/*
 * Starts the built Player in a separate dotnet process against a temporary save folder, then
 * checks its console output, the SQLite save it writes and the cached CSV tables. RunPlayer passes
 * --online when asked, then the save folder and the frame count, and returns stdout followed by
 * stderr. Column reads the first column of a query with pooling off, so no connection holds the
 * file open before Directory.Delete. CachedSave seeds a save with the shipped CSV folder; tests
 * then alter a cached file's timestamp, content or version row and see whether the Player keeps
 * it, downloads again or quits.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using CsvHelper;
using Microsoft.Data.Sqlite;
using UnityEngine;
using Xunit;

public class StartTests
{
	/// <summary>
	/// Runs the Player in its own process (the game's singletons live for one start, as on a
	/// device) and returns its console output.
	/// </summary>
	private static string RunPlayer(string saveDir, int frames, bool online = false)
	{
		string dll = Path.Combine(AppContext.BaseDirectory, "Player.dll");
		ProcessStartInfo psi = new ProcessStartInfo("dotnet");
		psi.ArgumentList.Add(dll);
		if (online)
		{
			psi.ArgumentList.Add("--online");
		}
		psi.ArgumentList.Add(saveDir);
		psi.ArgumentList.Add(frames.ToString());
		psi.RedirectStandardOutput = true;
		psi.RedirectStandardError = true;
		psi.WorkingDirectory = AppContext.BaseDirectory;
		using (Process p = Process.Start(psi))
		{
			// Stderr is read asynchronously while stdout is read to the end, so neither pipe can
			// fill up and stall the child while the other is being drained.
			System.Threading.Tasks.Task<string> err = p.StandardError.ReadToEndAsync();
			string output = p.StandardOutput.ReadToEnd();
			p.WaitForExit();
			return output + err.Result;
		}
	}

	private static List<string> Column(string dbFile, string sql)
	{
		List<string> rows = new List<string>();
		using (SqliteConnection c = new SqliteConnection("Data Source=" + dbFile + ";Pooling=False"))
		{
			c.Open();
			SqliteCommand cmd = c.CreateCommand();
			cmd.CommandText = sql;
			using (SqliteDataReader r = cmd.ExecuteReader())
			{
				while (r.Read())
				{
					rows.Add(r.GetValue(0).ToString());
				}
			}
		}
		return rows;
	}

	[Fact]
	public void FirstStartLoadsTheTablesCreatesThePlayerAndSwitchesToLogo_SecondStartReadsTheCache()
	{
		string save = Path.Combine(Path.GetTempPath(), "start_" + Guid.NewGuid().ToString("N"));

		string first = RunPlayer(save, 90);
		// Everything printed before the switch to Login is the start-up phase. The index must be
		// positive, and the whole output serves as the failure message.
		int logo = first.IndexOf("Game state: Login");
		Assert.True(logo > 0, first);
		string initializing = first.Substring(0, logo);
		Assert.Contains("load csv end", initializing);
		Assert.DoesNotContain("Exception", initializing);

		string db = Path.Combine(save, DbUtil.DB_NAME);
		List<string> tables = Column(db, "SELECT name FROM sqlite_master WHERE type = 'table'");
		Assert.Contains(DbUtil.TABLE_PLAYER, tables);
		Assert.Contains(DbUtil.TABLE_BATTLE_BOSS, tables);
		// First start leaves exactly one player row and one package row.
		Assert.Single(Column(db, "SELECT CurStamina FROM " + DbUtil.TABLE_PLAYER));
		Assert.Single(Column(db, "SELECT * FROM " + DbUtil.TABLE_PLAYER_PACKAGE_1));
		Assert.True(File.Exists(Path.Combine(save, "Version.csv")));

		// The second start reads the cached tables: none is written again from the bundled copy.
		string cachedSign = Path.Combine(save, "Sign.csv");
		// A fixed old timestamp marks the cached Sign.csv; if the second start rewrote it from the
		// bundled copy, the timestamp would change.
		DateTime stamp = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		File.SetLastWriteTimeUtc(cachedSign, stamp);
		string second = RunPlayer(save, 90);
		Assert.Equal(stamp, File.GetLastWriteTimeUtc(cachedSign));
		Assert.Contains("Game state: Login", second);
		// The second start must not add a second player or package row.
		Assert.Single(Column(db, "SELECT CurStamina FROM " + DbUtil.TABLE_PLAYER));
		Assert.Single(Column(db, "SELECT * FROM " + DbUtil.TABLE_PLAYER_PACKAGE_1));
		Directory.Delete(save, true);
	}

	/// <summary>
	/// A save folder holding a cached copy of every shipped table and of Version.csv.
	/// </summary>
	private static string CachedSave()
	{
		string save = Path.Combine(Path.GetTempPath(), "start_" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(save);
		foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "StreamingAssets", "CSV")))
		{
			File.Copy(file, Path.Combine(save, Path.GetFileName(file)));
		}
		return save;
	}

	[Fact]
	public void OnlineStartReadsTheCacheAtAnEqualVersionCodeAndFetchesEveryTableAgainAtAnOlderOne()
	{
		string save = CachedSave();
		string cachedSign = Path.Combine(save, "Sign.csv");
		DateTime stamp = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		File.SetLastWriteTimeUtc(cachedSign, stamp);
		// At an equal version code the cache is used as is, so the timestamp stays and no download
		// request for Sign.csv appears in the output.
		string equal = RunPlayer(save, 120, true);
		Assert.Contains("Game state: Login", equal);
		Assert.Equal(stamp, File.GetLastWriteTimeUtc(cachedSign));
		Assert.DoesNotContain("GET /download/Sign.csv", equal);

		string version = Path.Combine(save, "Version.csv");
		// Turns the first data row's version code from 1 into 0. Every file listed in the version
		// table must then be fetched with status 200, Sign.csv is rewritten, no md5 failure is
		// printed and Version.csv ends up equal to the shipped one.
		File.WriteAllText(version, File.ReadAllText(version).Replace("\r\n1,1.0.0,", "\r\n0,1.0.0,"));
		string older = RunPlayer(save, 120, true);
		Assert.Contains("Game state: Login", older);
		Assert.NotEqual(stamp, File.GetLastWriteTimeUtc(cachedSign));
		foreach (string table in CsvMgr.GetInstance().ParserVersion(File.ReadAllText(version)).files.Keys)
		{
			Assert.Contains("GET /download/" + table + " HTTP/1.1 200", older);
		}
		Assert.DoesNotContain("md5", older);
		Assert.Equal(DataLoading.ReadShipped(Csv.VersionName), File.ReadAllText(version));
		Directory.Delete(save, true);
	}

	[Fact]
	public void CachedTableFailingItsMd5IsRetriedThreeTimesThenTheGameQuits()
	{
		string save = CachedSave();
		string cachedSign = Path.Combine(save, "Sign.csv");
		// Replacing 500 with 501 changes the content so its md5 no longer matches; the Player
		// deletes the file, requests it three times and quits without reaching Login.
		File.WriteAllText(cachedSign, File.ReadAllText(cachedSign).Replace("500", "501"));

		string output = RunPlayer(save, 120);
		Assert.Contains("(Application.Quit)", output);
		Assert.DoesNotContain("Game state: Login", output);
		Assert.False(File.Exists(cachedSign));
		// Split yields one more piece than there are matches, so subtracting one counts the
		// requests.
		Assert.Equal(3, output.Split("download/Sign.csv").Length - 1);
		Directory.Delete(save, true);
	}

	[Fact]
	public void SavedPetGoneFromTheTablesIsSkippedAtStart()
	{
		string save = CachedSave();
		// The first run creates the database. Column also runs the INSERT, whose reader yields no
		// rows; the added package row names pet 79999, and the second start must skip it without
		// an exception.
		RunPlayer(save, 90);
		Column(Path.Combine(save, DbUtil.DB_NAME), "INSERT INTO " + DbUtil.TABLE_PLAYER_PACKAGE_2 + " VALUES ('79999', '1')");
		string output = RunPlayer(save, 90);
		Assert.Contains("Game state: Login", output);
		Assert.DoesNotContain("Exception", output);
		Directory.Delete(save, true);
	}

	[Fact]
	public void LocalVersionFileWithNoRowsQuitsTheOfflineStart()
	{
		string save = CachedSave();
		string version = Path.Combine(save, "Version.csv");
		// Keeps only the first line of Version.csv, so the file has no data rows; the offline
		// start must quit through Application.Quit rather than throw.
		File.WriteAllText(version, File.ReadAllText(version).Split("\r\n")[0] + "\r\n");
		string output = RunPlayer(save, 90);
		Assert.Contains("(Application.Quit)", output);
		Assert.DoesNotContain("Exception", output);
		Directory.Delete(save, true);
	}
}
