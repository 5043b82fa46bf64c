using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Microsoft.Data.Sqlite;
using UnityEngine;
using Xunit;

/// <summary>
/// The login job: Logo fetches the server time (server stand-in) or goes offline, applies the
/// check-in rules, the daily reset and the stamina regained while away.
/// </summary>
public class LoginTests : IDisposable
{
	private static int sPort;

	/// <summary>Leaves the shared game data offline for the next test.</summary>
	public void Dispose()
	{
		GameData.Singleton.STime = null;
		WWW.HostMap.Clear();
	}

	private static long NowMs(double minutesAgo)
	{
		return DateTimeOffset.UtcNow.AddMinutes(-minutesAgo).ToUnixTimeMilliseconds();
	}

	private static string RunPlayerOnline(string saveDir)
	{
		ProcessStartInfo psi = new ProcessStartInfo("dotnet");
		psi.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Player.dll"));
		psi.ArgumentList.Add("--online");
		psi.ArgumentList.Add(saveDir);
		psi.ArgumentList.Add("300");
		psi.RedirectStandardOutput = true;
		psi.WorkingDirectory = AppContext.BaseDirectory;
		using (Process p = Process.Start(psi))
		{
			string output = p.StandardOutput.ReadToEnd();
			p.WaitForExit();
			return output;
		}
	}

	private static string Sql(string saveDir, string sql)
	{
		using (SqliteConnection c = new SqliteConnection("Data Source=" + Path.Combine(saveDir, DbUtil.DB_NAME) + ";Pooling=False"))
		{
			c.Open();
			SqliteCommand cmd = c.CreateCommand();
			cmd.CommandText = sql;
			object v = cmd.ExecuteScalar();
			return v == null ? null : v.ToString();
		}
	}

	private static void UsePrefsOf(string saveDir)
	{
		EngineLoop.Reset();
		Application.persistentDataPath = saveDir;
	}

	[Fact]
	public void PlayerLogsInOnlineThenOnTheNextDay()
	{
		string save = Path.Combine(Path.GetTempPath(), "login_" + Guid.NewGuid().ToString("N"));

		string first = RunPlayerOnline(save);
		Assert.Contains("Game state: Lobby", first);
		UsePrefsOf(save);
		Assert.Equal(0, PlayerPrefs.GetInt("isSign", -1));
		Assert.Equal("1", Sql(save, "SELECT ContinuousSign FROM player"));

		// The next day, with stamina spent: streak + 1, daily reset, stamina regained.
		PlayerPrefs.SetString("LastLoginTime", NowMs(24 * 60).ToString());
		PlayerPrefs.SetString("lastLogoutTime", NowMs(24 * 60).ToString());
		PlayerPrefs.SetInt("isSign", 1);
		PlayerPrefs.SetInt("bossChallengeCount", 0);
		Sql(save, "UPDATE player SET CurStamina = '5', DailyKillEnemy = '7'");
		Sql(save, "UPDATE mission_detail SET CompleteProgress = '9', IsGetReward = '1' WHERE MissionId = '48001'");
		Assert.Contains("Game state: Lobby", RunPlayerOnline(save));
		UsePrefsOf(save);
		Assert.Equal(0, PlayerPrefs.GetInt("isSign", -1));
		Assert.Equal(3, PlayerPrefs.GetInt("bossChallengeCount", -1));
		Assert.Equal("2", Sql(save, "SELECT ContinuousSign FROM player"));
		Assert.Equal("2", Sql(save, "SELECT TotalSign FROM player"));
		Assert.Equal("0", Sql(save, "SELECT DailyKillEnemy FROM player"));
		Assert.Equal("0|0", Sql(save, "SELECT CompleteProgress || '|' || IsGetReward FROM mission_detail WHERE MissionId = '48001'"));
		Assert.Equal(PlayerInfo.DefaultStamina.ToString(), Sql(save, "SELECT CurStamina FROM player"));
		Directory.Delete(save, true);
	}

	/// <summary>
	/// Runs scene Logo as the Player builds it (online through the server stand-in, or offline)
	/// on the loaded tables until it has switched to Lobby (left empty here).
	/// </summary>
	private static void RunLogo(bool online)
	{
		EngineLoop.SceneBuilder = name => { if (name == "Logo") Program.BuildScene(name); };
		Program.BuildScene("Logo");
		if (online)
		{
			if (sPort == 0)
			{
				sPort = Server.GameServer.Start();
			}
			Program.GoOnline(sPort);
		}
		Stopwatch clock = Stopwatch.StartNew();
		while (clock.Elapsed.TotalSeconds < 20 && Application.loadedLevelName != "Lobby")
		{
			EngineLoop.Step(1f / 30f);
			Thread.Sleep(5);
		}
		Assert.Equal("Lobby", Application.loadedLevelName);
	}

	/// <summary>
	/// Loaded tables, a fresh Game, no saved prefs; the player's check-in counts and daily
	/// counters set to known values.
	/// </summary>
	private static void NewLogin(string lastLogin, int isSign)
	{
		DataLoading.EnsureGameData();
		EngineLoop.Reset();
		File.Delete(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"));
		new GameObject("Game").AddComponent<Game>();
		if (lastLogin != null)
		{
			PlayerPrefs.SetString("LastLoginTime", lastLogin);
			PlayerPrefs.SetString("lastLogoutTime", lastLogin);
		}
		PlayerPrefs.SetInt("isSign", isSign);
		PlayerPrefs.SetInt("bossChallengeCount", 1);
		PlayerInfo.Singleton.ContinuousSign = 4;
		PlayerInfo.Singleton.TotalSign = 10;
		PlayerInfo.Singleton.DailyKillEnemy = 7;
		PlayerInfo.Singleton.CurStamina = PlayerInfo.DefaultStamina;
	}

	[Theory]
	[InlineData(-1.0, 1, 0, 1, 1, true)]       // first login
	[InlineData(1.0, 1, 0, 5, 11, true)]       // next day: streak + 1
	[InlineData(3.0, 1, 0, 1, 11, true)]       // two days missed: streak restarts
	[InlineData(0.0, 0, 0, 4, 10, true)]       // same day, not yet claimed: still owed
	[InlineData(0.0, 1, 1, 4, 10, false)]      // same day, claimed
	public void CheckInDayRules(double daysAgo, int isSignBefore, int isSign, int streak, int total, bool dailyReset)
	{
		NewLogin(daysAgo < 0 ? null : NowMs(daysAgo * 24 * 60).ToString(), isSignBefore);

		RunLogo(true);

		Assert.Equal(isSign, PlayerPrefs.GetInt("isSign", -1));
		Assert.Equal(streak, PlayerInfo.Singleton.ContinuousSign);
		Assert.Equal(total, PlayerInfo.Singleton.TotalSign);
		Assert.Equal(dailyReset ? 0 : 7, PlayerInfo.Singleton.DailyKillEnemy);
		Assert.Equal(dailyReset ? 3 : 1, GameData.Singleton.BossChallengeCount);
		Assert.NotNull(GameData.Singleton.STime);
	}

	[Theory]
	[InlineData(23, 5, 9, 10)]      // 4 whole points; the 3 leftover minutes shorten the next one
	[InlineData(200, 5, 20, 20)]    // regain past full stops at DefaultStamina
	[InlineData(60, 25, 25, 25)]    // above full: nothing counted
	public void OfflineStaminaRegainFromTheDeviceClock(int minutesAway, int before, int after, int twoMinutesLater)
	{
		NewLogin(NowMs(minutesAway).ToString(), 0);
		PlayerInfo.Singleton.CurStamina = before;

		RunLogo(false);

		Assert.Equal(1, PlayerPrefs.GetInt("isSign", -1));
		Assert.Equal(after, PlayerInfo.Singleton.CurStamina);
		for (int i = 0; i < 125; i++)
		{
			EngineLoop.Step(1);
		}
		Assert.Equal(twoMinutesLater, PlayerInfo.Singleton.CurStamina);
	}
}
