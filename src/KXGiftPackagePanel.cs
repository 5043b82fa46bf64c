/*
 * Shows a series of gift packs described by a PopupConfig passed as PanelParams, one at a time in
 * a single KXGiftbagitem. PanelShow saves and locks the lobby back id, sizes the tap collider from
 * ClickRect and calls UpdateGift, which shows entry giftIndex and advances the index; Close just
 * moves on to the next entry. Purchase pays through Game.Singleton.RMBPay and grants a reward
 * chosen by product id. It then either advances or closes the whole series. GiftClose hides the
 * panel, resumes a paused game and raises GiftCloseEvent, and PanelHide restores the saved back
 * id.
 */
using UnityEngine;
using System;

public class KXGiftPackagePanel : KXPanel {
	
	public KXGiftbagitem gItem;
	
	public GameObject closeGo;
	public GameObject closeCloseGo;
	public GameObject fingerGo;
	
	public BoxCollider bCollider;

	
	/// <summary>
	/// Collider size and centre for ClickRect 1, ClickRect 2 and any other value. The last is a 260
	/// x 70 area 115 below the centre.
	/// </summary>
	private Vector3 bV1 = new Vector3(700, 1200);
	private Vector3 bV2 = new Vector3(600, 300);
	private Vector3 bV3 = new Vector3(260, 70);

	private Vector3 cV1 = new Vector3(0, 0);
	private Vector3 cV2 = new Vector3(0, 0);
	private Vector3 cV3 = new Vector3(0, -115);
		private PopupConfig p;
		
		/// <summary>
		/// Index into p.PackageList of the next pack to show. PanelShow resets it to 0, and every
		/// UpdateGift call increments it, including the call that ends the series.
		/// </summary>
		private int giftIndex ;

		/// <summary>
		/// Receives false when the series runs out, and true when a purchase that reaches the end
		/// of the success path closes it.
		/// </summary>
		public System.Action<bool> PurchaseStateCallback;
	public delegate void GiftCloseDelegate();
	public event GiftCloseDelegate GiftCloseEvent;
	private int cacheId ;

	protected override void PanelShow() {
			giftIndex = 0 ;
			// The back id is saved before it is locked so that PanelHide can restore it; without a
			// lobby, nothing is saved or locked.
			if(mLobby!=null)
				cacheId = mLobby.BackId;
		// A missing parameter, or one that is not a PopupConfig, closes the panel straight away
		// through GiftClose.
		if (PanelParams != null)
		{
			this.p = PanelParams as PopupConfig;
			if(p != null){
					if(mLobby!=null)
						mLobby.BackId = Lobby.BACK_LOCKED ;
					if (p.ClickRect == 1) {
						bCollider.size = bV1;
						bCollider.center = cV1;
					} else if (p.ClickRect == 2) {
						bCollider.size = bV2;
						bCollider.center = cV2;
					} else {
						bCollider.size = bV3;
						bCollider.center = cV3;
					}

				SetGOActive(fingerGo, p.IsFinger);

					UpdateGift();
			}else{
					GiftClose();
					KXDebug.LogError("弹窗错误2 : 参数为空");
			}
		}else{
					GiftClose();
					KXDebug.LogError("弹窗错误1 : 参数为空");
		}
	}

	void ShowClose() {
		SetGOActive(closeGo,true);
	}

	/// <summary>
	/// 显示下一个礼包
	/// </summary>
	public void UpdateGift()
	{
		if (gItem != null) {
					// The series ends when PopSequence is 0 and one pack has already been shown,
					// or when all PackageList entries are used. Example: with PopSequence 1 and
					// two ids, indexes 0 and 1 are shown, and the third call closes because
					// giftIndex equals 2.
					if(p.PopSequence == 0&&giftIndex == 1 || p.PackageList.Count == giftIndex) {
							GiftClose();
							if(PurchaseStateCallback != null)
								PurchaseStateCallback(false);
					}else {
						
						BigGiftBag big = BigGiftBag.GetGiftByProductId(p.PackageList[giftIndex]);
						// A pack that is not found, or whose CanBuyCount is 0, is skipped without
						// touching the item, but the index still advances.
						if(big!=null&&big.CanBuyCount!=0){
							// Free packs get no close button. For paid packs, CloseStyle 0 shows
							// it at once, CloseStyle 1 shows it after 3 seconds via ShowClose, and
							// other values leave it as it was.
							if(big.IsFree) {
								//免费礼包
								DynamicReplaceFreeSprite(big);
								SetGOActive(closeGo,false);
							}
							else {
								if(p.CloseStyle == 0) 
									SetGOActive(closeGo,true);
								else if(p.CloseStyle == 1) {
									SetGOActive(closeGo,false);
									Invoke("ShowClose",3);
								}
								
							}
							
							gItem.SetBigGiftBag(big);
						}
					
									
					}
				
		}
		giftIndex++;
	}

	//动态替换免费礼包的sprite
	private void DynamicReplaceFreeSprite(BigGiftBag b)
	{
		// Sprite and label names depend on product id and the current scene's difficulty. Any id
		// or difficulty not matched leaves the relevant strings empty before they are assigned.
		string qty = string.Empty;
		string item = string.Empty;
		string itemName =  string.Empty;

		if(b.ProductId ==100)
		{
			item = "FreeGift_100";
			itemName = string.Empty;

			StageDifficulty d=GameScene.Singleton.SDifficulty;
			
			if(d == StageDifficulty.EASY) 
			{
				qty = "FreeGift_amount_100_1";
			} 
			
			if(d == StageDifficulty.NORMAL) 
			{
				qty = "FreeGift_amount_100_2";
			} 
			
			if(d == StageDifficulty.HARD) 
			{
				qty = "FreeGift_amount_100_3";
			} 
			
		}else if(b.ProductId ==101)
		{
			qty = "FreeGift_amount_101";

			StageDifficulty d=GameScene.Singleton.SDifficulty;
			
			if(d == StageDifficulty.EASY) 
			{
				item = "FreeGift_101_1";
				itemName = "初级经验卡";
			} 
			
			if(d == StageDifficulty.NORMAL) 
			{
				item = "FreeGift_101_2";
				itemName = "中级经验卡";
			} 
			
			if(d == StageDifficulty.HARD) 
			{
				item = "FreeGift_101_3";
				itemName = "高级经验卡";
			}
		}else
		{
			KXDebug.LogError("FreeGift PID错误！PID只能为100和101！");
		}

		gItem.ItemSprite.spriteName = item;
		gItem.QtySprite.spriteName = qty;
		gItem.ItemText.text = itemName;

		// Resizes each widget to match the content just assigned.
		gItem.ItemSprite.MakePixelPerfect();
		gItem.QtySprite.MakePixelPerfect();
		gItem.ItemText.MakePixelPerfect();
	}
	
	//购买进度
	public void Purchase()
	{
			// Only a payResult of 0 is handled; any other result leaves the panel and the current
			// pack as they are.
			DCEvent.onEvent("点击购买弹窗礼包 : "+gItem.GiftData.ProductId + "按钮");
			Game.Singleton.RMBPay(gItem.GiftData.ProductId, delegate(int payResult,BigGiftBag b) {
				if (payResult == 0) {
					// Product 12 falls through to the shared ending below. The free ids 100 and
					// 101 instead call Close to show the next pack and return, skipping GiftClose
					// and the callback.
					if (b.ProductId == 12) {
						b.Buy ();
						PlayerInfo.Singleton.PurchaseVipSuc ();
						mLobby.RefreshVipInfo ();
						mLobby.ShowToast ("[ffff00]恭喜你成为月卡用户!!!");							

					} else if (b.ProductId == 100) {
						
						//免费金币礼包
						StageInfo s = GameData.Singleton.CurrentStage;
						if(s != null){
							StageDifficulty d = s.SDifficulty;
							// The coin amount is 100, 200 or 500 for EASY, NORMAL or HARD, and
							// stays 500 for any other difficulty.
							int coin = 500;
							
							if(d == StageDifficulty.EASY) 
							{
								coin = 100 ;
							} 
							
							if(d == StageDifficulty.NORMAL) 
							{
								coin = 200 ;
							} 
							
							if(d == StageDifficulty.HARD) 
							{
								coin = 500 ;
							} 
							
							GameData.Singleton.MaterialPackage.CheckGoods( 10003, coin,"免费金币礼包");
							
							Close();
							
							b.BuySucString = "购买成功！\n获得 金币" + "[ffff00]x" + coin + "[ffffff]";
							
							GameScene.Singleton.mBattle.ShowToast(b.BuySucString);
							return;
						}else
						{
							KXDebug.Log("购买失败！");
						}
						
						
					} else if (b.ProductId == 101) {//免费升级礼包
						StageInfo s = GameData.Singleton.CurrentStage;
						if(s != null){
							StageDifficulty d = s.SDifficulty;
							int id = 30301;
							
							
							if(d == StageDifficulty.EASY) 
							{
								id = 30301;
								b.BuySucString = "购买成功！\n获得 初级经验卡" + "[ffff00]x" + 1 + "[ffffff]";
							} 
							
							if(d == StageDifficulty.NORMAL) 
							{
								id = 30302;
								b.BuySucString = "购买成功！\n获得 中级经验卡" + "[ffff00]x" + 1 + "[ffffff]";
							} 
							
							if(d == StageDifficulty.HARD) 
							{
								id = 30303;
								b.BuySucString = "购买成功！\n获得 高级经验卡" + "[ffff00]x" + 1 + "[ffffff]";
							} 
							
							GameData.Singleton.MaterialPackage.CheckGoods( id, 1,"免费升级礼包");
							
							Close();
							
							
							GameScene.Singleton.mBattle.ShowToast(b.BuySucString);
							return;
							
							
						}else
						{
							KXDebug.Log("购买失败！");
						}
						
						
						
					}
					else if(b.ProductId ==102)
					{
						// Product 102 spends 10 diamonds for one bomb and one shield, or opens the
						// battle purchase panel when diamonds are short. It always returns, so
						// only a successful buy advances through Close.
						SuperMan player = GameScene.Singleton.mSuperMan;

						if(player != null)
						{
							if(PlayerInfo.Singleton.TotalDiamond >= 10)
							{
								PlayerInfo.Singleton.TotalDiamond -= 10;
								player.BombNum ++ ;
								player.ShieldNum ++ ;
								GameScene.Singleton.mBattle.ShowToast(b.BuySucString);
								
								Close();
							}else
							{
								GameScene.Singleton.mBattle.BattlePurchase.Show();
							}
							
						}
						return;
						
					}else {
						
						b.Buy ();
						if(mLobby != null){
							// The toast goes to the lobby when one exists, otherwise to the battle
							// scene.
							ShowToast (b.BuySucString);
						}else{
							GameScene.Singleton.mBattle.ShowToast(b.BuySucString);
						}
					}
					
					// This shared ending closes the whole series rather than advancing it, after
					// refreshing lobby stats when a lobby exists.
					if(mLobby!=null)
					{
						mLobby.RefreshCombatPower ();
						mLobby.RefreshPlayerProperty ();
					}
					
					
					GiftClose();
					if(PurchaseStateCallback != null)
						PurchaseStateCallback(true);
				}
				
			});
	}
	
	//关闭当前界面显示下一个
	public void Close ()
	{
		// Moves to the next pack; the panel hides only when UpdateGift finds the series finished.
		UpdateGift ();
	}


	protected override void PanelHide() {
		if(mLobby!=null)
			mLobby.BackId = cacheId;
		if (KXUIdelegate != null){
			KXUIdelegate(null); 
		}
	}
		
		//关闭礼包子界面
		public void GiftClose()
		{
			Hide();


			
			//时间无缝对接
			if(GameScene.Singleton.GameTimeScale == 0)
			{
				// Only a fully paused game (scale 0) is resumed, back to 1, and the global
				// behaviour parameters are restored with it.
				GameScene.Singleton.SetGameTimeScale(1);
				BasicSuperManBehaviors.RestoreGlobalBehaviorParams(true);
			}
				if(GiftCloseEvent != null)
					GiftCloseEvent();
		}

		public void GiftShow()
		{
			Show();
		}
		
}
