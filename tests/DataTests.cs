/*
 * Checks the shipped tables and the data rules built on them. Tests that need full game data call
 * DataLoading.EnsureGameData, which loads only once per process, so they share its singletons and
 * whatever an earlier test changed. The other tests call EngineLoop.Reset and, where they write
 * saves, point Application.persistentDataPath at a fresh temporary folder.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using CsvHelper;
using UnityEngine;
using Xunit;

public class DataTests
{
	[Fact]
	public void ShippedTablesLoadIntoTheContainers()
	{
		DataLoading.EnsureGameData();
		CsvMgr mgr = CsvMgr.GetInstance();
		GameData gd = GameData.Singleton;

		Assert.Equal(27, mgr.FileCount);
		Assert.True(mgr.checkAllCsvLoadComplete());
		Assert.True(gd.IsLoad);
		Assert.Equal(7, gd.SignContainer.SignList.Count);
		Assert.True(gd.GangContainer.IsByGangById(1001));
		Assert.Equal(46, ((ArrayList)mgr.CsvParserCollection["ArmorUpgRequirement.csv"]).Count);
		foreach (StageContainer sc in new[] { gd.EasyStageContainer, gd.NormalStageContainer, gd.HardStageContainer })
		{
			// In each difficulty, the fifth stage closes a group and the sixth starts again at
			// MinSID 1, so stage numbering restarts after each last stage.
			StageInfo last = (StageInfo)sc.StageList[4];
			Assert.True(last.IsLastStage && last.MinSID == 5 && last.PortraitID > 0);
			Assert.Equal(1, ((StageInfo)sc.StageList[5]).MinSID);
		}
		Assert.NotNull(gd.EnemyContainer.getEnemyValueFromIndex(11, 20));
		Assert.Equal(10, gd.LuckDraw.LuckDraw(10).Count);
		Assert.All(gd.BcContainer.ConfigList, b => Assert.Equal(3, b.DiffList.Count));
		Assert.NotNull(gd.PopContainer.VipConfig);
	}

	[Fact]
	public void ChangedOrUnlistedTableFailsTheMd5CheckAndIsDeleted()
	{
		EngineLoop.Reset();
		CsvMgr mgr = DataLoading.VersionedMgr();

		Csv changed = new Csv(Csv.SIGN_CSV);
		changed.CsvActionType = Csv.ACTION_FIRST_BUT_NONET;
		// Changing the text gives a hash that no longer matches the one Version.csv lists, so
		// Parser refuses it, clears IsMD5check and keeps no local copy.
		Assert.False(mgr.Parser(changed, DataLoading.ReadShipped(Csv.SIGN_CSV).Replace("500", "501")));
		Assert.False(changed.IsMD5check);
		Assert.False(File.Exists(Csv.LOCAL_BASE_PATH + Csv.SIGN_CSV));

		Csv unlisted = new Csv("Extra.csv");
		unlisted.CsvActionType = Csv.ACTION_FIRST_BUT_NONET;
		// A name that Version.csv does not list has no hash to match, so even a small well-formed
		// table is refused.
		Assert.False(mgr.Parser(unlisted, "a\r\n1\r\n"));
	}

	[Fact]
	public void ParserSplitsRowsOnCarriageReturnsAndSkipsTheHeaderAndBlankLines()
	{
		// Rows end in \r\n. The header row and the blank line are dropped, which leaves two model
		// rows.
		ArrayList rows = CsvResolver.Parser(new SignModel(), "day,itemId,qty,name\r\n1,10003,500,a\r\n\r\n2,10007,5,b\r\n");
		Assert.Equal(2, rows.Count);
		Assert.Equal(10007, ((SignModel)rows[1]).itemId);
		// With bare \n endings the text is not split into rows, and Parser returns null.
		Assert.Null(CsvResolver.Parser(new SignModel(), "day,itemId,qty,name\n1,10003,500,a\n"));
	}

	[Fact]
	public void DrawnQuantityIsRecomputedFromTheRowsBaseForArmorLevelAndStage()
	{
		RewardModel r = (RewardModel)new RewardModel().onLoadCsvToObject("\n1001,10003,60,c,500,10,50".Split(','));
		// Both calls with armor level 3 and stage 2 must give 500 + 10 × 3 + 50 × 2 = 630, because
		// the quantity is rebuilt from the row's base of 500 each time and is not added onto the
		// previous result.
		r.countQtyFormula(3, 2);
		r.countQtyFormula(3, 2);
		Assert.Equal(500 + 30 + 100, r.Qty);
	}

	[Fact]
	public void PopupFilterSwitchesOffAPopupWithNothingLeftToBuy()
	{
		EngineLoop.Reset();
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "data_" + Guid.NewGuid().ToString("N"));
		BigGiftBag.LoadAllGiftDesc();
		PopupConfig p = (PopupConfig)new PopupConfig().onLoadCsvToObject("\n1,1,9|99,0,0,1,1,0".Split(','));
		p.Filter();
		Assert.True(p.Enabled);
		// The popup stays enabled while product 9 can be bought, and setting that product's
		// CanBuyCount to 0 is enough to switch it off.
		BigGiftBag.GetGiftByProductId(9).CanBuyCount = 0;
		p.Filter();
		Assert.False(p.Enabled);
	}

	[Fact]
	public void SavedBossRecordsAreReadBackWhenTheBossTableLoads()
	{
		DataLoading.EnsureGameData();
		BossConfigContainer bcs = GameData.Singleton.BcContainer;
		BossConfig b = bcs.ConfigList[0].DiffList[1];
		b.BestScore = 4321;
		b.BestTime = 12.5;
		// ChallengeBossSuccess stores the record. Load on a new container must write it back onto
		// the row GameData already holds, since the assertions read b and not the new container's
		// rows.
		bcs.ChallengeBossSuccess(b);
		// A new start builds the rows afresh from the csv, with no records.
		b.BestScore = 0;
		b.BestTime = 0;
		new BossConfigContainer().Load();
		Assert.Equal(4321, b.BestScore);
		Assert.Equal(12.5, b.BestTime);
	}

	[Fact]
	public void DateHelpersReadMillisecondsAndCountDaysAcrossMonths()
	{
		Assert.Equal(DateUtil.GetTime("1700000000000"), DateUtil.GetTime13("1700000000000"));
		// Days are counted by calendar date: two hours across midnight count as one day, and the
		// result stays positive when the later date comes first.
		Assert.Equal(1, DateUtil.DateDiffOfDayAbs(new DateTime(2026, 1, 31, 23, 0, 0), new DateTime(2026, 2, 1, 1, 0, 0)));
		// Across a 28-day month, the gap from a month's last day to the first of the month after
		// next is 28 + 1 = 29.
		Assert.Equal(29, DateUtil.DateDiffOfDayAbs(new DateTime(2026, 3, 1), new DateTime(2026, 1, 31)));
	}

	[Fact]
	public void SavedDataReadAgainCountsPetsAndCharactersOnce_NoArmourHasNoBombAttack()
	{
		DataLoading.EnsureGameData();
		GangContainer gc = GameData.Singleton.GangContainer;
		PetModel pet = (PetModel)gc.PetList[gc.PetList.Count - 1];
		if (!pet.IsBuy)
		{
			// When the pet is not owned, its row is written straight into the pet table so that
			// UpdateData finds an owned pet.
			DbMgr.Singleton.DbAccess.InsertInto(DbUtil.TABLE_PLAYER_PACKAGE_2, pet.GetColumnsValues());
		}
		gc.UpdateData();
		int pets = gc.HavePetCount;
		int armours = gc.HaveArmorCount;
		// A second UpdateData must leave both counts as the first call left them, and the pet
		// count must equal the number of rows in the pet table.
		gc.UpdateData();
		Assert.True(pet.IsBuy);
		Assert.Equal(DbMgr.Singleton.DbAccess.ReadFullTable(DbUtil.TABLE_PLAYER_PACKAGE_2).Count, pets);
		Assert.Equal(pets, gc.HavePetCount);
		Assert.Equal(armours, gc.HaveArmorCount);

		// A character with no armour has no armour bomb attack; the pet's bomb bonus stays.
		Gang noArmour = Gang.CountGangValue(null, gc.GetSuperManById(((Gang)gc.GangList[0]).SuperManId), pet, null, null);
		Assert.Equal(pet.Attribute.BombUp * pet.Level, noArmour.BombDamage);
	}

	[Fact]
	public void ClaimableDailyMissionKeepsItsNotificationAndConsumingAMissingMaterialDeducts()
	{
		DataLoading.EnsureGameData();
		MissionContainer mc = GameData.Singleton.MissionContainer;
		mc.ResetDailyMission();
		PlayerInfo.Singleton.DailyKillEnemy = 100000;
		Assert.True(mc.DailyNotification);
		mc.CheckDailyAllMission();
		Assert.True(mc.DailyNotification);
		mc.ResetDailyMission();
		PlayerInfo.Singleton.DailyKillEnemy = 0;

		MaterialPackageContainer bag = GameData.Singleton.MaterialPackage;
		// Takes the first of these ids that is absent from the bag; First throws if all six are
		// present. Consuming from an absent entry must leave the quantity at 0.
		int id = new[] { 30303, 30302, 30301, 20004, 20003, 20002 }.First(i => !bag.MaterialList.Cast<KXMaterial>().Any(m => m.Id == i));
		bag.ConsumeMaterialQty(id, 2);
		Assert.Equal(0, bag.GetQtyById(id));
	}
}
