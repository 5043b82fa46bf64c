using System;
using System.Collections;
using System.IO;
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
		foreach (StageContainer sc in new[] { gd.EastStageContainer, gd.NormalStageContainer, gd.HardStageContainer })
		{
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
		Assert.False(mgr.Parser(changed, DataLoading.ReadShipped(Csv.SIGN_CSV).Replace("500", "501")));
		Assert.False(changed.IsMD5check);
		Assert.False(File.Exists(Csv.LOCAL_BASE_PATH + Csv.SIGN_CSV));

		Csv unlisted = new Csv("Extra.csv");
		unlisted.CsvActionType = Csv.ACTION_FIRST_BUT_NONET;
		Assert.False(mgr.Parser(unlisted, "a\r\n1\r\n"));
	}

	[Fact]
	public void ParserSplitsRowsOnCarriageReturnsAndSkipsTheHeaderAndBlankLines()
	{
		ArrayList rows = CsvResolver.Parser(new SignModel(), "day,itemId,qty,name\r\n1,10003,500,a\r\n\r\n2,10007,5,b\r\n");
		Assert.Equal(2, rows.Count);
		Assert.Equal(10007, ((SignModel)rows[1]).itemId);
		Assert.Null(CsvResolver.Parser(new SignModel(), "day,itemId,qty,name\n1,10003,500,a\n"));
	}

	[Fact]
	public void DrawnQuantityIsRecomputedFromTheRowsBaseForArmorLevelAndStage()
	{
		RewardModel r = (RewardModel)new RewardModel().onLoadCsvToObject("\n1001,10003,60,c,500,10,50".Split(','));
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
		BigGiftBag.GetGiftByProductId(9).CanBuyCount = 0;
		p.Filter();
		Assert.False(p.Enabled);
	}
}
