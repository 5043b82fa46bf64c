/*
 * Shop screen: a pager of gift bags built once in UIStart, plus fixed purchase buttons. Gift pages
 * are kept only for bags that exist and can still be bought. Paying runs through
 * Game.Singleton.RMBPay and applies the bag only on a result of 0. Sold-out pages are dropped
 * right after a buy and again each time the panel is shown.
 */
using UnityEngine;
using System.Collections.Generic;

public class KXShopPanel : KXPanel {
	
	public GameObject ConfigTouchRectGo;
	public GameObject Action1,Action2;

	public KXViewPager ViewPager;
	private int currentClickIndex;
	private List<GameObject> GoList = new List<GameObject>();
	
	protected override void UIStart ()
	{
		GoList.Clear ();
		// A null or sold-out bag adds no page, so the pager may hold fewer than four.
		SetGift (BigGiftBag.GetGiftByProductId (9));
		SetGift (BigGiftBag.GetGiftByProductId (10));
		SetGift (BigGiftBag.GetGiftByProductId (11));
		SetGift (BigGiftBag.GetGiftByProductId (12));

		ViewPager.KXViewPagerdelegate = new KXViewPager.ViewPagerdelegate (ViewPagerClick);
		ViewPager.SetGameObjects (GoList);
		ViewPager.SetUpdateEnable (false);
		// The popup flag picks the pager's touch mode and which of the two action objects and the
		// touch rect are active.
		bool b = GameData.Singleton.PopContainer.Popup15Enable;
		ViewPager.MinTouchMode = !b;
		SetGOActive (ConfigTouchRectGo, !b);
		SetGOActive (Action1, b);
		SetGOActive (Action2, !b);
	}

	private void SetGift(BigGiftBag b){
		if (b != null && b.CanBuyCount != 0) {
			GameObject g = KXUI.BuildUIPrefab("KXGiftbagitem",true);
			KXGiftbagitem ui = g.GetComponent<KXGiftbagitem>();
			if(ui!=null){
				ui.SetBigGiftBag(b);
			}
			GoList.Add(g);
		}
	}
	
	private void ViewPagerClick(int index, GameObject o){
		currentClickIndex = index;
		// Pager updates stay paused until the payment callback, which resumes them whatever the
		// result.
		ViewPager.SetUpdateEnable (false);
		KXGiftbagitem ui = o.GetComponent<KXGiftbagitem> ();
		if (ui != null) {
			DCEvent.onEvent ("点击商店banner人民币购买 id : " + ui.GiftData.ProductId + "按钮");
			Game.Singleton.RMBPay (ui.GiftData.ProductId,delegate(int payResult, BigGiftBag b) {
				ViewPager.SetUpdateEnable (true);
				if (payResult == 0) {
					b.Buy ();
					if(b.CanBuyCount==0){
						// The clicked index is kept in a field so the callback can remove that
						// page once the bag has no buys left.
						ViewPager.RemoveItem(currentClickIndex);
					}
					if (b.ProductId == 12) {
						// 月卡
						PlayerInfo.Singleton.PurchaseVipSuc ();
						mLobby.RefreshVipInfo ();
					}
					mLobby.RefreshPlayerProperty ();
					ShowToast (b.BuySucString);
				}
			});
		}
	}

	protected override void PanelShow ()
	{
		//ViewPager
		int i = 0;
		// The index only advances past kept items, so the loop ends only if RemoveItem1 shrinks
		// GoList, the same list given to the pager. For pages [sold out, ok, sold out], it removes
		// item 0, keeps the new item 0, then removes item 1.
		while (i<GoList.Count) {
			KXGiftbagitem ui = GoList[i].GetComponent<KXGiftbagitem> ();
			BigGiftBag b = ui.GiftData;
			if(b==null || b.CanBuyCount == 0){
				ViewPager.RemoveItem1(i);
			}else{
				i++;
			}
		}
		ViewPager.Reset ();

		mLobby.SwitchArmorDemoEnum(ArmorDemo.DemoType.Null);
		mLobby.BackId = Lobby.MAIN;
		ShowUI (Lobby.PLAYER_PROPERTY);
		ShowUI (Lobby.TITLE, new Title (true, Title.SHOP, false));
		mLobby.HideCombatPower ();
		ViewPager.SetUpdateEnable (true);
		
		if (KXTutorial.Singleton.IsEventFinished (430, true) && GameData.Singleton.PopContainer.CheckPopup4()) {
			mLobby.ShowGift(GameData.Singleton.PopContainer.GetPCById(4));
		}

	}
	
	protected override void PanelHide ()
	{
		ViewPager.SetUpdateEnable (false);
	}

	private void Purchase(int pId){
		// 购买操作
		DCEvent.onEvent ("点击商店人民币购买id : " + pId + "按钮");
		Game.Singleton.RMBPay (pId,delegate(int payResult, BigGiftBag b) {
			if (payResult == 0) {
				b.Buy ();
				ShowToast(b.BuySucString);
				mLobby.RefreshPlayerProperty ();
			}
		});
	}

	public void ASetOnClick(){
		Purchase (2);
	}

	public void BSetOnClick(){
		Purchase (3);
	}
	
	public void CSetOnClick(){
		Purchase (4);
	}

	public override string GetBackgroundSpriteName ()
	{
		return "Background2";
	}

}
