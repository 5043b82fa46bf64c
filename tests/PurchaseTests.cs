using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// Purchases through Game.RMBPay and the billing stand-in (unpaid unless a test says paid), and
/// gift-code redemption through the server stand-in.
/// </summary>
public class PurchaseTests : System.IDisposable
{
	/// <summary>
	/// Port of the game server, started on first need and reused by later tests in this class.
	/// </summary>
	private static int sPort;

	/// <summary>Leaves the shared player unpaid, not VIP and offline for the next test.</summary>
	public void Dispose()
	{
		Billing.PaymentStub.Result = 1;
		PlayerInfo.Singleton.VipDueDate = 0;
		WWW.HostMap.Clear();
	}

	/// <summary>
	/// The lobby scene with no VIP card and every gift bag on sale.
	/// </summary>
	private static LobbyScene Open()
	{
		LobbyScene s = LobbyScene.Open();
		PlayerInfo.Singleton.VipDueDate = 0;
		BigGiftBag.LoadAllGiftDesc();
		// Called only to throw away toasts left by earlier steps, so a test sees just its own.
		Toasts();
		return s;
	}

	/// <summary>The texts of the toasts shown so far (then cleared).</summary>
	private static List<string> Toasts()
	{
		List<string> texts = new List<string>();
		foreach (Toast t in Object.FindObjectsOfType<Toast>())
		{
			// Only instantiated copies carry the (Clone) suffix, so the template toast stays. Each
			// copy is destroyed once read, so the next call returns only toasts raised since.
			if (t.name.EndsWith("(Clone)"))
			{
				texts.Add(t.u.text);
				Object.DestroyImmediate(t.gameObject);
			}
		}
		return texts;
	}

	private static int[] Goods()
	{
		PlayerInfo p = PlayerInfo.Singleton;
		// The order is fixed: index 0 diamonds, 1 shields, 2 bombs, 3 coins, as the expected
		// arrays below assume.
		return new int[] { p.TotalDiamond, p.TotalShield, p.TotalBomb, p.TotalCoin };
	}

	[Fact]
	public void ShopDiamondsAreGrantedOnlyWhenPaid()
	{
		// The shop's buttons, on a panel that is not shown (LobbyScene leaves the shop out).
		GameObject go = new GameObject("KXShopPanel");
		// The panel stays inactive, so its own lifecycle does not run; the test calls the click
		// handlers directly after registering it with the lobby under Lobby.SHOP.
		go.SetActive(false);
		KXShopPanel shop = go.AddComponent<KXShopPanel>();
		shop.RegisterToLobby(Open().Lobby, Lobby.SHOP);
		int[] before = Goods();

		// While payment answers unpaid, none of the three buttons changes goods or raises a toast.
		shop.ASetOnClick();
		shop.BSetOnClick();
		shop.CSetOnClick();
		Assert.Equal(before, Goods());
		Assert.Empty(Toasts());

		Billing.PaymentStub.Result = 0;
		shop.BSetOnClick();
		// Button B once paid: +150 diamonds, +3 shields, +3 bombs, coins unchanged, and exactly
		// one toast carrying product 3's success text.
		Assert.Equal(new int[] { before[0] + 150, before[1] + 3, before[2] + 3, before[3] }, Goods());
		Assert.Equal(new[] { BigGiftBag.GetGiftByProductId(3).BuySucString }, Toasts());
	}

	[Fact]
	public void PaidGiftPackagesGrantTheirGangPetAndVipCard()
	{
		LobbyScene s = Open();
		KXGiftPackagePanel gifts = s.Lobby.GiftPackagePanel;
		GangContainer gangs = GameData.Singleton.GangContainer;
		// Pop entry 2 opens the gift panel on the team gift; Frames(3) lets the panel fill gItem
		// before it is read.
		s.Lobby.ShowGift(GameData.Singleton.PopContainer.GetPCById(2));
		s.Frames(3);
		Assert.Equal(BigGiftBag.TEAM_GIFT, gifts.gItem.GiftData.ProductId);
		int[] before = Goods();
		gifts.Purchase();
		Assert.Equal(before, Goods());
		// An unpaid attempt leaves the single allowed purchase still available.
		Assert.Equal(1, gifts.gItem.GiftData.CanBuyCount);

		Billing.PaymentStub.Result = 0;
		gifts.Purchase();
		// Paid: gang 1002 and pet 72001 become owned, with +3 shields and +3 bombs, and diamonds
		// and coins unchanged.
		Assert.True(gangs.IsByGangById(1002));
		Assert.True(gangs.GetPetById(72001).IsBuy);
		Assert.Equal(new int[] { before[0], before[1] + 3, before[2] + 3, before[3] }, Goods());

		s.Lobby.ShowGift(GameData.Singleton.PopContainer.GetPCById(3));
		s.Frames(3);
		gifts.Purchase();
		// Payment still answers paid, so buying pop entry 3 sets 30 VIP days, adds 80 diamonds,
		// updates the main panel's label and enables boss mode.
		Assert.Equal(30, PlayerInfo.Singleton.VipDueDate);
		Assert.Equal(before[0] + 80, PlayerInfo.Singleton.TotalDiamond);
		Assert.Equal("剩余 [ffff00]30 [ffffff]天", s.Panel<KXMainPanel>().VipLabel.text);
		Assert.True(GameData.Singleton.BossModeEnabled);
	}

	[Fact]
	public void FreeBagsAnswerPaidWithoutBillingAndEveryPaidProductAnswersUnpaid()
	{
		Open();
		List<int> results = new List<int>();
		// Billing still answers 1 here, so the thirteen 1s are refusals and the three 0s are bags
		// answered as paid without billing. A product whose bag is null is not recorded.
		for (int id = BigGiftBag.FIRST_RESURRECT; id <= BigGiftBag.BATTLE_GIFT; id++)
		{
			Game.Singleton.RMBPay(id, (int payResult, BigGiftBag b) => {
				// results is checked straight after the loop, so each callback is expected to run
				// during RMBPay and to receive the very bag registered under that id.
				Assert.Same(BigGiftBag.GetGiftByProductId(id), b);
				if (b != null)
				{
					results.Add(payResult);
				}
			});
		}
		Assert.Equal(new[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 0, 0, 0 }, results);
	}

	[Fact]
	public void OnceOnlyBagsSellOutAcrossLoadsAndTheVipCardWhileVip()
	{
		Open();
		BigGiftBag novice = BigGiftBag.GetGiftByProductId(BigGiftBag.NOVICE_GIFT);
		int shields = PlayerInfo.Singleton.TotalShield;
		// The novice bag sells once: the first Buy succeeds and adds one shield, the second fails.
		Assert.True(novice.Buy());
		Assert.False(novice.Buy());
		Assert.Equal(shields + 1, PlayerInfo.Singleton.TotalShield);

		PlayerInfo.Singleton.PurchaseVipSuc();
		// After the VIP purchase and a reload, the novice bag and the VIP card both show 0 left,
		// while DIAMOND_6 shows a negative count.
		BigGiftBag.LoadAllGiftDesc();
		Assert.Equal(0, BigGiftBag.GetGiftByProductId(BigGiftBag.NOVICE_GIFT).CanBuyCount);
		Assert.Equal(0, BigGiftBag.GetGiftByProductId(BigGiftBag.VIP_GIFT).CanBuyCount);
		Assert.True(BigGiftBag.GetGiftByProductId(BigGiftBag.DIAMOND_6).CanBuyCount < 0);
	}

	[Fact]
	public void GiftCodeRedeemsOnceThenAnswersUsedAndAWrongCodeAnswersWrong()
	{
		KXMainPanel panel = Open().Panel<KXMainPanel>();
		if (sPort == 0)
		{
			sPort = Server.GameServer.Start();
		}
		Program.GoOnline(sPort);
		panel.ShowRedeemCode();
		int coins = PlayerInfo.Singleton.TotalCoin;
		int diamonds = PlayerInfo.Singleton.TotalDiamond;

		// The first use of the code grants 1000 coins and 10 diamonds. A repeat and an unknown
		// code each give their own error toast and grant nothing.
		Assert.StartsWith("[ffff00]兑换成功!", Redeem(panel, "KXWELCOME01"));
		Assert.Equal(coins + 1000, PlayerInfo.Singleton.TotalCoin);
		Assert.Equal(diamonds + 10, PlayerInfo.Singleton.TotalDiamond);
		Assert.Equal("[ff0000]该兑换码不可重复使用!", Redeem(panel, "KXWELCOME01"));
		Assert.Equal("[ff0000]该兑换码错误!", Redeem(panel, "NOSUCHCODE"));
		Assert.Equal(coins + 1000, PlayerInfo.Singleton.TotalCoin);
	}

	private static string Redeem(KXMainPanel panel, string code)
	{
		panel.RedeemCodeLabel.text = code;
		panel.doExchangeGift();
		List<string> toasts = new List<string>();
		Stopwatch clock = Stopwatch.StartNew();
		// Redemption answers asynchronously, so the loop steps at 1/30 s with short sleeps for up
		// to 20 real seconds, stopping at the first toast; Assert.Single fails if none or several
		// arrived.
		while (clock.Elapsed.TotalSeconds < 20 && toasts.Count == 0)
		{
			EngineLoop.Step(1f / 30f);
			Thread.Sleep(5);
			toasts = Toasts();
		}
		Assert.Single(toasts);
		return toasts[0];
	}
}
