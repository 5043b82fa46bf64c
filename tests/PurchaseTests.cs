using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// Purchases through Game.RMBPay and the billing stand-in (unpaid unless a test says paid), and
/// gift-code redemption through the server stand-in.
/// </summary>
public class PurchaseTests
{
	private static int sPort;

	/// <summary>
	/// Loaded tables, a fresh Game and gift bags, and a lobby (not started) that shows toasts.
	/// </summary>
	private static Lobby NewLobby()
	{
		DataLoading.EnsureGameData();
		EngineLoop.Reset();
		File.Delete(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"));
		new GameObject("Game").AddComponent<Game>();
		PlayerInfo.Singleton.VipDueDate = 0;
		BigGiftBag.LoadAllGiftDesc();

		GameObject toast = new GameObject("Toast");
		toast.AddComponent<Toast>().u = toast.AddComponent<UILabel>();
		Resources.Register("Test/Toast", toast);
		GameObject lobbyGo = new GameObject("Lobby");
		lobbyGo.SetActive(false);
		Lobby lobby = lobbyGo.AddComponent<Lobby>();
		lobby.ToastGo = toast;
		lobby.KXUIRoot = new GameObject("UI Root").AddComponent<UIRoot>();
		return lobby;
	}

	private static T Panel<T>(Lobby lobby, bool active = false) where T : KXPanel
	{
		GameObject go = new GameObject(typeof(T).Name);
		go.SetActive(active);
		T panel = go.AddComponent<T>();
		panel.RegisterToLobby(lobby, 0);
		return panel;
	}

	/// <summary>The texts of the toasts shown so far (then cleared).</summary>
	private static List<string> Toasts()
	{
		List<string> texts = new List<string>();
		foreach (Toast t in Object.FindObjectsOfType<Toast>())
		{
			texts.Add(t.u.text);
			Object.DestroyImmediate(t.gameObject);
		}
		return texts;
	}

	private static int[] Goods()
	{
		PlayerInfo p = PlayerInfo.Singleton;
		return new int[] { p.TotalDiamond, p.TotalShield, p.TotalBomb, p.TotalCoin };
	}

	[Fact]
	public void ShopDiamondsAreGrantedOnlyWhenPaid()
	{
		KXShopPanel shop = Panel<KXShopPanel>(NewLobby());
		int[] before = Goods();

		shop.ASetOnClick();
		shop.BSetOnClick();
		shop.CSetOnClick();
		Assert.Equal(before, Goods());
		Assert.Empty(Toasts());

		Billing.PaymentStub.Result = 0;
		try
		{
			shop.BSetOnClick();
		}
		finally
		{
			Billing.PaymentStub.Result = 1;
		}
		Assert.Equal(new int[] { before[0] + 150, before[1] + 3, before[2] + 3, before[3] }, Goods());
		Assert.Equal(new[] { BigGiftBag.GetGiftByProductId(3).BuySucString }, Toasts());
	}

	[Fact]
	public void PaidGiftPackagesGrantTheirGangPetAndVipCard()
	{
		Lobby lobby = NewLobby();
		KXGiftPackagePanel gifts = Panel<KXGiftPackagePanel>(lobby, true);
		gifts.gItem = new GameObject("KXGiftbagitem").AddComponent<KXGiftbagitem>();
		lobby.CombatPowerNumLabel = new GameObject("Power").AddComponent<UILabel>();
		KXMainPanel main = Panel<KXMainPanel>(lobby);
		main.VipLabel = new GameObject("Vip").AddComponent<UILabel>();
		lobby.MainPanel = main;
		GangContainer gangs = GameData.Singleton.GangContainer;

		gifts.gItem.SetBigGiftBag(BigGiftBag.GetGiftByProductId(BigGiftBag.TEAM_GIFT));
		int[] before = Goods();
		gifts.Purchase();
		Assert.Equal(before, Goods());
		Assert.Equal(1, BigGiftBag.GetGiftByProductId(BigGiftBag.TEAM_GIFT).CanBuyCount);

		Billing.PaymentStub.Result = 0;
		try
		{
			gifts.Purchase();
			gifts.gItem.SetBigGiftBag(BigGiftBag.GetGiftByProductId(BigGiftBag.VIP_GIFT));
			int diamonds = PlayerInfo.Singleton.TotalDiamond;
			gifts.Purchase();
			Assert.Equal(30, PlayerInfo.Singleton.VipDueDate);
			Assert.Equal("剩余 [ffff00]30 [ffffff]天", main.VipLabel.text);
			Assert.Equal(diamonds + 80, PlayerInfo.Singleton.TotalDiamond);
		}
		finally
		{
			Billing.PaymentStub.Result = 1;
		}
		Assert.True(gangs.IsByGangById(1002));
		Assert.True(gangs.GetPetById(72001).IsBuy);
		Assert.Equal(0, BigGiftBag.GetGiftByProductId(BigGiftBag.TEAM_GIFT).CanBuyCount);
	}

	[Fact]
	public void FreeBagAnswersPaidWithoutBillingAndPaidBagsAnswerUnpaid()
	{
		NewLobby();
		List<int> results = new List<int>();
		foreach (int id in new[] { BigGiftBag.COIN_GIFT, BigGiftBag.LEVEL_GIFT, BigGiftBag.DIAMOND_6, BigGiftBag.VIP_GIFT })
		{
			Game.Singleton.RMBPay(id, (int payResult, BigGiftBag b) => {
				Assert.Same(BigGiftBag.GetGiftByProductId(id), b);
				results.Add(payResult);
			});
		}
		Assert.Equal(new[] { 0, 0, 1, 1 }, results);
	}

	[Fact]
	public void OnceOnlyBagsSellOutAcrossLoadsAndTheVipCardWhileVip()
	{
		NewLobby();
		BigGiftBag novice = BigGiftBag.GetGiftByProductId(BigGiftBag.NOVICE_GIFT);
		int shields = PlayerInfo.Singleton.TotalShield;
		Assert.True(novice.Buy());
		Assert.False(novice.Buy());
		Assert.Equal(shields + 1, PlayerInfo.Singleton.TotalShield);

		PlayerInfo.Singleton.PurchaseVipSuc();
		BigGiftBag.LoadAllGiftDesc();
		Assert.Equal(0, BigGiftBag.GetGiftByProductId(BigGiftBag.NOVICE_GIFT).CanBuyCount);
		Assert.Equal(0, BigGiftBag.GetGiftByProductId(BigGiftBag.VIP_GIFT).CanBuyCount);
		Assert.True(BigGiftBag.GetGiftByProductId(BigGiftBag.DIAMOND_6).CanBuyCount < 0);
	}

	[Fact]
	public void VipCardGivesEightyDiamondsADayForThirtyDays()
	{
		NewLobby();
		PlayerInfo.Singleton.PurchaseVipSuc();
		int diamonds = PlayerInfo.Singleton.TotalDiamond;
		for (int day = 0; day < 30; day++)
		{
			Assert.True(PlayerInfo.Singleton.GetVipReward());
		}
		Assert.False(PlayerInfo.Singleton.GetVipReward());
		Assert.Equal(diamonds + 30 * 80, PlayerInfo.Singleton.TotalDiamond);
		Assert.False(PlayerInfo.Singleton.IsVip());
		Assert.True(GameData.Singleton.BossModeEnabled);
	}

	[Fact]
	public void ExchangesSpendDiamondsOrCoinsAndRefuseWhenShort()
	{
		Lobby lobby = NewLobby();
		PlayerInfo.Singleton.TotalDiamond = 15;
		PlayerInfo.Singleton.TotalCoin = 100;

		Assert.True(lobby.Purchase(10007, 10, "兑换金币"));
		Assert.False(lobby.Purchase(10007, 10, "兑换金币"));
		Assert.True(lobby.Purchase(10003, 60, "升级"));
		Assert.False(lobby.Purchase(10003, 60, "升级"));
		Assert.Equal(5, PlayerInfo.Singleton.TotalDiamond);
		Assert.Equal(40, PlayerInfo.Singleton.TotalCoin);
		Assert.Equal(new[] { "钻石不足" }, Toasts());
	}

	[Fact]
	public void GiftCodeRedeemsOnceThenAnswersUsedAndAWrongCodeAnswersWrong()
	{
		Lobby lobby = NewLobby();
		if (sPort == 0)
		{
			sPort = Server.GameServer.Start();
		}
		Program.GoOnline(sPort);
		GameObject main = new GameObject("KXMainPanel");
		KXMainPanel panel = main.AddComponent<KXMainPanel>();
		panel.AboutSprite = new GameObject("About").AddComponent<UISprite>();
		panel.MoreSprite = new GameObject("More").AddComponent<UISprite>();
		panel.RegisterToLobby(lobby, 1);
		panel.RedeemCodeLabel = new GameObject("Code").AddComponent<UILabel>();
		int coins = PlayerInfo.Singleton.TotalCoin;
		int diamonds = PlayerInfo.Singleton.TotalDiamond;
		try
		{
			Assert.StartsWith("[ffff00]兑换成功!", Redeem(panel, "KXWELCOME01"));
			Assert.Equal(coins + 1000, PlayerInfo.Singleton.TotalCoin);
			Assert.Equal(diamonds + 10, PlayerInfo.Singleton.TotalDiamond);
			Assert.Equal("[ff0000]该兑换码不可重复使用!", Redeem(panel, "KXWELCOME01"));
			Assert.Equal("[ff0000]该兑换码错误!", Redeem(panel, "NOSUCHCODE"));
			Assert.Equal(coins + 1000, PlayerInfo.Singleton.TotalCoin);
		}
		finally
		{
			WWW.HostMap.Clear();
		}
	}

	private static string Redeem(KXMainPanel panel, string code)
	{
		panel.RedeemCodeLabel.text = code;
		panel.doExchangeGift();
		List<string> toasts = new List<string>();
		for (int i = 0; i < 300 && toasts.Count == 0; i++)
		{
			EngineLoop.Step(1f / 30f);
			Thread.Sleep(5);
			toasts = Toasts();
		}
		Assert.Single(toasts);
		return toasts[0];
	}
}
