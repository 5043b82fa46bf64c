/*
 * Runs the lobby game state: it owns every lobby panel, registers each under an integer id, and
 * routes requests from panels by those ids. Panels call UIInvoke with UIParams; a switch goes
 * through GetGOById, which hands the payload to the panel and records the location, then SwitchUI
 * hides the panel in mCurrentShowObject and shows the new one. BackId, together with the static
 * UIID and location strings, decides where Back, Close and Initialize lead. It also charges coins
 * or diamonds through Purchase, opening top-up dialogs on shortfall, and manages toasts, the
 * loading overlay and a cached background texture.
 */
using UnityEngine;
using System.Collections.Generic;

public class Lobby : GameState {
	public const int PANEL_NONE = -10000;
	/// <summary>
	/// Negative ids are overlay panels: GetGOById still resolves them, but only ids of 0 or more
	/// are recorded as the current location.
	/// </summary>
	public const int TOAST = -1;
	public const int TITLE = -2;
	public const int REWARD_SHOW = -3;
	public const int PLAYER_PROPERTY = -4;
	public const int TEST_UPGRADE = -5;

	/// <summary>
	/// Ids here become the location string when resolved, e.g. MAIN gives "1". Ids without a case
	/// in GetGOById, such as STORY_MODE, resolve to no object, though the location still changes.
	/// </summary>
	public const int DIALOG = 0;
	public const int MAIN = 1;
	public const int SIGN = 2;
	public const int VIP = 3;
	public const int STORY_MODE = 12;
	public const int ENDLESS_MODE = 13;
	public const int BOSS_MODE = 14;
	public const int MISSION = 15;
	public const int LUCKY_DRAW = 16;
	public const int SHOP = 17;
	public const int ARMOR_UPGRADE = 20;
	public const int PET_UPGRADE = 21;
	public const int ITEM_PURCHASE = 22;
	public const int STAGE_SELECT = 23;
	public const int GANG_UPGRADE_SUPERMAN = 24;
	public const int GANG_UPGRADE_ARMOR = 25;
	public const int GANG_UPGRADE_SKILL = 26;
	public const int GANG_UPGRADE_PET = 27;
	public const int GIFI_PACKAGE = 28;
	public const int ROUND_REWARD = 29;
	public const int BATTLE_RESULT = 30;
	public const int BATTLE_IN_GAME = 101;
	public const int BATTLE_RESURRECT = 102;

	public const string BACKGROUND_STYLE_1 = "Background1";
	public const string BACKGROUND_STYLE_2 = "Background2";
	public const string BACKGROUND_STYLE_3 = "Background3";
	public const string BACKGROUND_STYLE_4 = "Background4";

	/// <summary>
	/// Compared with the "isSign" PlayerPrefs value in Initialize; a missing key reads as DONE.
	/// </summary>
	public const int NONE = 0;
	public const int DONE = 1; //返回已经订阅了的UI熄灭的结果

	/// <summary>
	/// BACK_LOCKED makes Back and Close do nothing, BACK_DIALOG dismisses the dialog,
	/// BACK_EXIT_GAME exits from Back; any other BackId is used as the panel id to switch to.
	/// </summary>
	public const int BACK_LOCKED = -1000;
	public const int BACK_LAST = -1001;
	public const int BACK_DIALOG = -1002;
	public const int BACK_EXIT_GAME = -1003;

	public StaminaEneryCost mStaminaEneryCost;

	public static bool KXButtonEnable = true;

	/// <summary>
	/// Static, so it outlives this state object; if it is not BACK_LOCKED when Initialize runs, it
	/// picks the first panel shown.
	/// </summary>
	[HideInInspector]public static int UIID = BACK_LOCKED;
	/// <summary>
	/// locationPanelName keeps the last panel location so DismissDialogCallback can restore it
	/// after a dialog or gift panel overwrote LocationName.
	/// </summary>
	static string locationName = string.Empty;
	static string locationPanelName = string.Empty;
	public int BackId = BACK_LOCKED;

	public static string LocationName {
		get {
			return locationName;
		}
		set {
			locationName = value;
			KXDebug.Log("current location :"+locationName);
		}
	}

	/// <summary>
	/// Panels registered with false start inactive, the rest active. The dialog and gift panel get
	/// DismissDialogCallback so closing them restores the panel location. InitLoading runs last and
	/// needs KXLoadingGo assigned.
	/// </summary>
	void Init(){
		RegisterPanelToLobby(TitlePanel,TITLE);
		RegisterPanelToLobby(RewardShowPanel,REWARD_SHOW);
		RegisterPanelToLobby(PlayerProperty,PLAYER_PROPERTY);
		RegisterPanelToLobby(TestUpgrade,TEST_UPGRADE);

		RegisterPanelToLobby(MainPanel,MAIN);
		RegisterPanelToLobby(SignPanel,SIGN,false);

		RegisterPanelToLobby(LobbyDialog,DIALOG);
		LobbyDialog.KXUIdelegate = DismissDialogCallback;

		RegisterPanelToLobby(GiftPackagePanel,GIFI_PACKAGE);
		GiftPackagePanel.KXUIdelegate = DismissDialogCallback;

		RegisterPanelToLobby(MissionPanel,MISSION,false);
		RegisterPanelToLobby(LuckyDrawPanel,LUCKY_DRAW);
		RegisterPanelToLobby(ShopPanel,SHOP);

		RegisterPanelToLobby(ArmorUpgradePanel,ARMOR_UPGRADE,false);
		RegisterPanelToLobby(PetUpgradePanel,PET_UPGRADE,false);
		RegisterPanelToLobby(ItemPurchasePanel,ITEM_PURCHASE);

		RegisterPanelToLobby(StagePanel,STAGE_SELECT,false);
		RegisterPanelToLobby(BossSelectPanel,BOSS_MODE,false);

		RegisterPanelToLobby(RoundRewardPanel,ROUND_REWARD);
		RegisterPanelToLobby(BattleResultPanel,BATTLE_RESULT);

		InitLoading();
	}

	/// <summary>
	/// Builds params with no payload, so GetPanel passes null to the panel's SetParams.
	/// </summary>
	UIParams BuildNull(int id,UICallbackStatus us){
		return new UIParams(id,us,null);
	}

	public GameObject ToastGo;
	public GameObject LevelUpGo; 

	public GameObject CombatPowerGo;
	public UILabel CombatPowerNumLabel;

	public GameObject KXLoadingGo;
	public UIRoot KXUIRoot;

	[Tooltip("Vip对话框")]
	public KXGiftPackagePanel GiftPackagePanel;

	[Tooltip("标题栏")]
	public KXPanel TitlePanel;
	[Tooltip("奖品展示")]
	public KXPanel RewardShowPanel;
	[Tooltip("玩家属性")]
	public KXPanel PlayerProperty;
	[Tooltip("升级测试界面")]
	public KXPanel TestUpgrade;

	[Tooltip("各种弹出框")]
	public KXDialog LobbyDialog;

	[Tooltip("主页面")]
	public KXPanel MainPanel;
	[Tooltip("签到")]
	public KXPanel SignPanel;
	[Tooltip("任务")]
	public KXPanel MissionPanel;
	[Tooltip("寻宝")]
	public KXPanel LuckyDrawPanel;
	[Tooltip("商店")]
	public KXPanel ShopPanel;

	[Tooltip("战机选择")]
	public KXPanel ArmorUpgradePanel;
	[Tooltip("宠物选择界面")]
	public KXPanel PetUpgradePanel;
	[Tooltip("购买道具界面")]
	public KXPanel ItemPurchasePanel;

	[Tooltip("关卡选择")]
	public KXPanel StagePanel;

	[Tooltip("BOSS选择")]
	public KXPanel BossSelectPanel;

	[Tooltip("翻牌")]
	public KXPanel RoundRewardPanel;
	[Tooltip("战斗结算")]
	public KXPanel BattleResultPanel;

	[Tooltip("背景")]
	public UITexture Background;

	/// <summary>
	/// Only panels reached through SwitchUI are stored here; panels opened with SHOW are not, so
	/// they stay up over the switched panel.
	/// </summary>
	GameObject mCurrentShowObject;

	public ArmorDemo mArmorDemo;
	AudioSource mAudioSource;

	bool mInitialized = false;

	/// <summary>
	/// Caches textures by sprite name so each name is loaded from Resources once.
	/// </summary>
	Dictionary<string,Texture> BackgroundDict = new Dictionary<string, Texture>();

	/// <summary>
	/// The loading overlay is shown and hidden by moving its x position, not by deactivating it.
	/// </summary>
	Vector3 LoadingShowV3;
	Vector3 LoadingHideV3;

	/// <summary>
	/// Starts true so the HideLoading call in InitLoading passes its guard and moves the overlay
	/// off.
	/// </summary>
	bool loadingIsShow = true;

	public void RefreshPlayerProperty(){
		if(PlayerProperty != null){
			((KXPlayerPropertyPanel)PlayerProperty).Refresh();
		}
	}

	public void RefreshCombatPower(){
		// The float power is truncated, e.g. 1234.9 shows as "1234".
		CombatPowerNumLabel.text = ((int)GetCombatPower()).ToString();
	}

	public float GetCombatPower(){
		float petCP = 0;
		// With no current pet the pet share is 0, so the result is the gang's power alone.
		if(GameData.Singleton.CurrentPetModel != null){
			petCP = GameData.Singleton.CurrentPetModel.CombatPower;
		}
		return GameData.Singleton.CurrentGang.CombatPower + petCP;
	}

	public void ShowCombatPower(){
		RefreshCombatPower();
		if(CombatPowerGo != null && !CombatPowerGo.activeSelf){
			CombatPowerGo.SetActive(true);
		}
	}

	public void HideCombatPower(){
		if(CombatPowerGo != null && CombatPowerGo.activeSelf){
			CombatPowerGo.SetActive(false);
		}
	}

	/// <summary>
	/// A null target or the panel already shown is ignored, so switching to the current panel does
	/// not re-run its show; GetGOById has still set its params and location.
	/// </summary>
	void SwitchUI(GameObject go){
		if(go != null && go != mCurrentShowObject){
			HideSingleUI(mCurrentShowObject);
			ShowSingleUI(go);
			mCurrentShowObject = go;
		}
	}

	/// <summary>
	/// Example: on stage select with BackId 1, Back switches to MAIN, the location becomes "1", and
	/// BackId becomes BACK_EXIT_GAME so the next Back exits. Since the old location was "23", the
	/// gift with id 2 may pop up if the tutorial is finished and CheckPopup2 passes.
	/// </summary>
	public void Back(){
		if(BackId != BACK_LOCKED){
			if(BackId == BACK_DIALOG){
				DismissDialog();
			}else if(BackId == BACK_EXIT_GAME){
				Game.Singleton.ExitGame();
			}else{
				string oldLocation = locationName;
				LobbySwitchUI(BuildNull(BackId,UICallbackStatus.BACK));
				if(locationName.Equals(MAIN.ToString())){
					BackId = BACK_EXIT_GAME;
					if(oldLocation.Equals(STAGE_SELECT.ToString()) || oldLocation.Equals(BOSS_MODE.ToString())){
						if(KXTutorial.Singleton.IsEventFinished(HardcodeTutorialEventSelector.TUTORIAL_MAX_ID,true) && GameData.Singleton.PopContainer.CheckPopup2()){
							ShowGift(GameData.Singleton.PopContainer.GetPCById(2));
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Like Back but without the exit branch or the MAIN follow-up; BACK_EXIT_GAME falls to the
	/// switch branch with id -1003, which GetGOById maps to no panel.
	/// </summary>
	public void Close(){
		if(BackId != BACK_LOCKED){
			if(BackId == BACK_DIALOG){
				DismissDialog();
			}else{
				LobbySwitchUI(BuildNull(BackId,UICallbackStatus.BACK));
			}
		}
	}

	/// <summary>
	/// Activates the object, sets the background from the panel's sprite name, then sets ShowEnable
	/// for the panel to act on.
	/// </summary>
	public void ShowSingleUI(GameObject go){
		if(go != null){
			if(!go.activeSelf){
				go.SetActive(true);
			}
			KXPanel kxp = go.GetComponent<KXPanel>();
			if(kxp != null){
				SetBackground(kxp.GetBackgroundSpriteName());
				kxp.ShowEnable = true;
			}
		}
	}



	/// <summary>
	/// Does not deactivate the object; it only sets HideEnable and leaves the hide to the panel.
	/// </summary>
	public void HideSingleUI(GameObject go){
		if(go != null){
			KXPanel kxp = go.GetComponent<KXPanel>();
			if(kxp != null){
				kxp.HideEnable = true;
			}
		}
	}

	/// <summary>
	/// Payload goes to the panel via SetParams even when SwitchUI later ignores the result. The
	/// GANG_* ids and GIFI_PACKAGE return null.
	/// </summary>
	GameObject GetGOById(UIParams up){
		GameObject o = null;
		int id = up.id;
		switch (id) {
		case SIGN:
			o = GetPanel(SignPanel,up);
			break;
		case SHOP:
			o = GetPanel(ShopPanel,up);
			break;
		case MAIN:
			o = GetPanel(MainPanel,up);
			break;
		case ARMOR_UPGRADE:
			o = GetPanel(ArmorUpgradePanel,up);
			break;
		case PET_UPGRADE:
			o = GetPanel(PetUpgradePanel,up);
			break;
		case GANG_UPGRADE_SUPERMAN:
			break;
		case GANG_UPGRADE_ARMOR:
			break;
		case GANG_UPGRADE_SKILL:
			break;
		case GANG_UPGRADE_PET:
			break;
		case MISSION:
			o = GetPanel(MissionPanel,up);
			break;
		case LUCKY_DRAW:
			o = GetPanel(LuckyDrawPanel,up);
			break;
		case BATTLE_RESULT:
			o = GetPanel(BattleResultPanel,up);
			break;
		case GIFI_PACKAGE:
			break;
		case REWARD_SHOW:
			o = GetPanel(RewardShowPanel,up);
			break;
		case PLAYER_PROPERTY:
			o = GetPanel(PlayerProperty,up);
			break;
		case TITLE:
			o = GetPanel(TitlePanel,up);
			break;
		case STAGE_SELECT:
			o = GetPanel(StagePanel,up);
			break;
		case ROUND_REWARD:
			o = GetPanel(RoundRewardPanel,up);
			break;
		case TEST_UPGRADE:
			o = GetPanel(TestUpgrade,up);
			break;
		case DIALOG:
			o = GetPanel(LobbyDialog,up);
			break;
		case BOSS_MODE:
			o = GetPanel(BossSelectPanel,up);
			break;
		default:
			break;
		}
		// Records the location for ids 0 and up even when no panel matched; negative overlay ids
		// leave it unchanged.
		if(id >= 0){
			LocationName = id.ToString();
			locationPanelName = locationName;
		}
		return o;
	}

	GameObject GetPanel(KXPanel kxp){
		return GetPanel(kxp,null);
	}

	/// <summary>
	/// A null UIParams skips SetParams; a null panel yields null, which every caller treats as
	/// nothing to show.
	/// </summary>
	GameObject GetPanel(KXPanel kxp, UIParams up){
		if(kxp != null){
			if(up != null){
				kxp.SetParams(up.o);
			}
			return kxp.gameObject;
		}
		return null;
	}

	void LobbySwitchUI(UIParams up){
		SwitchUI(GetGOById(up));
	}

	void LobbyShowUI(UIParams up){
		// For a toast, up.o carries the text and must be a string; a null payload shows nothing.
		if(up.id == TOAST){
			if(up.o != null){
				ShowToast((string)up.o);
			}
		}else{
			ShowSingleUI(GetGOById(up));
		}
	}

	void LobbyHideUI(UIParams up){
		HideSingleUI(GetGOById(up));
	}

	void RegisterPanelToLobby(KXPanel kxp,int uilId){
		RegisterPanelToLobby(kxp,uilId,true);
	}

	/// <summary>
	/// The active state is set before RegisterToLobby is called.
	/// </summary>
	void RegisterPanelToLobby(KXPanel kxp,int uilId,bool active){
		if(kxp != null){
			kxp.gameObject.SetActive(active);
			kxp.RegisterToLobby(this,uilId);
		}
	}

	void SetBackground(string spriteName){
		// Skipped when no Background is assigned or the name is empty by StringUtil.IsNull. On a
		// cache miss it loads "Background/<name>"; if Resources.Load finds nothing, null is cached
		// for that name.
		if(Background != null && !StringUtil.IsNull(spriteName)){
			if(BackgroundDict.ContainsKey(spriteName)){
				Background.mainTexture = BackgroundDict[spriteName];
			}else{
				Background.mainTexture = Resources.Load("Background/"+spriteName,typeof(Texture2D)) as Texture2D;
				BackgroundDict.Add(spriteName,Background.mainTexture);
			}
		}
	}

	public void ShowLoading(){
		// The flag keeps repeated calls from moving the overlay again.
		if(!loadingIsShow && KXLoadingGo != null){
			loadingIsShow = true;
			KXLoadingGo.transform.localPosition = LoadingShowV3;
		}
	}

	public void HideLoading(){
		if(loadingIsShow && KXLoadingGo != null){
			loadingIsShow = false;
			KXLoadingGo.transform.localPosition = LoadingHideV3;
		}
	}

	public void SwitchArmorDemoEnum(ArmorDemo.DemoType type,int SuperManID = 0,int PetId = 0){
		mArmorDemo.ChangeArmor(type,SuperManID,PetId);
	}

	void InitLoading(){
		// Keeps the overlay's y and z and takes only x from KXUI, so it slides horizontally.
		LoadingHideV3 = new Vector3(KXUI.HideV3X,KXLoadingGo.transform.localPosition.y,KXLoadingGo.transform.localPosition.z);
		LoadingShowV3 = new Vector3(KXUI.ShowV3X,KXLoadingGo.transform.localPosition.y,KXLoadingGo.transform.localPosition.z);

		loadingIsShow = true;
		HideLoading();

		KXLoadingGo.gameObject.SetActive(true);
	}

	#region 界面信息刷新

	public void RefreshVipInfo(){
		((KXMainPanel)MainPanel).RefreshVipInfo();
	}

	#endregion

	#region 弹出对话框的接口

	public void ShowDialog(KXDialog.Style style,KXDialog.Dialogdelegate Dialogdelegate = null){
		if(LobbyDialog != null){
			// int plus string concatenates, so the location reads like "0PURCHASE_STAMINA". Each
			// call replaces the dialog delegate; passing none clears it.
			LocationName = DIALOG + style.ToString();
			LobbyDialog.KXDialogdelegate = Dialogdelegate;
			LobbyDialog.SetStyle(style);
			LobbyDialog.ShowDialog();
		}
	}

	public void ShowDialog(KXDialog.Style style,object o,KXDialog.Dialogdelegate Dialogdelegate = null){
		if(LobbyDialog != null){
			LocationName = DIALOG + style.ToString();
			LobbyDialog.KXDialogdelegate = Dialogdelegate;
			// Params is set before SetStyle so the style sees the new payload.
			LobbyDialog.Params = o;
			LobbyDialog.SetStyle(style);
			LobbyDialog.ShowDialog();
		}
	}

    #endregion

    #region 充值
    public void ShowPurchaseStaminaDialog(){
		#region Old
		string enable = PlayerPrefs.GetString(PlayerPrefsKeyUtil.FAST_PURCHASE_STAMINA_ENABLE);
		// With the fast-purchase pref on, charges 10 of unit 10007 at once with no dialog;
		// otherwise the dialog's REFRESH_UI hook wires the fast item to the same steps. On
		// shortfall Purchase opens the diamond dialog itself.
		if(enable.Equals(PlayerPrefsKeyUtil.KX_TRUE)){//快速购买生效,直接结算充值体力
			if(Purchase(10007,10,"体力不足被动购买")){
				GameData.Singleton.ResumeStamina(BATTLE_RESULT);
				DCItem.buy("体力","道具",BATTLE_RESULT,10,"钻石","10钻石兑换120体力");
				RefreshPlayerProperty();
				DismissDialog();
				ShowToast("购买成功,尽情的享受打飞机吧...");
			}
		}else{
			ShowDialog(KXDialog.Style.PURCHASE_STAMINA,(KXDialog.State s,object d)=>{
				KXDialog dialog = (KXDialog)d;
				if(s == KXDialog.State.REFRESH_UI){
					KXDialogItemFast itemFast = dialog.CurrentChild.GetComponent<KXDialogItemFast>();
					// Set on each REFRESH_UI, replacing any earlier handler on the same item.
					itemFast.KXUIdelegate = (object o)=>{
						if(Purchase(10007,10,"体力不足被动购买")){
							GameData.Singleton.ResumeStamina(BATTLE_RESULT);
							DCItem.buy("体力","道具",BATTLE_RESULT,10,"钻石","10钻石兑换120体力");
							RefreshPlayerProperty();
							DismissDialog();
							ShowToast("购买成功,尽情的享受打飞机吧...");
						}
					};
				}
			});
		}
		#endregion
	}

	/// <summary>
	/// Same steps as the dialog path above, but the toast shows before the dialog is dismissed.
	/// </summary>
	public void ShowMainPurchaseStaminaDialog(){
		ShowDialog(KXDialog.Style.MAIN_PURCHASE_STAMINA,(KXDialog.State s,object d)=>{
			KXDialog dialog = (KXDialog)d;
			if(s == KXDialog.State.REFRESH_UI){
				KXDialogItemFast itemFast = dialog.CurrentChild.GetComponent<KXDialogItemFast>();
				itemFast.KXUIdelegate = (object o)=>{
					if(Purchase(10007,10,"购买体力")){
						GameData.Singleton.ResumeStamina(BATTLE_RESULT);
						DCItem.buy("体力","道具",BATTLE_RESULT,10,"钻石","10钻石兑换120体力");
						RefreshPlayerProperty();
						ShowToast("购买成功,尽情的享受打飞机吧...");
						DismissDialog();
					}
				};
			}
		});
	}

	public void ShowPurchaseCoinDialog(){
		string enable = PlayerPrefs.GetString(PlayerPrefsKeyUtil.FAST_PURCHASE_COIN_ENABLE);
		// With the fast-coin pref on, the exchange dialog opens instead of the fixed 10-for-1000
		// offer.
		if(enable.Equals(PlayerPrefsKeyUtil.KX_TRUE)){
			ShowMainPurchaseCoinDialog();

		}else{
			ShowDialog(KXDialog.Style.PURCHASE_COIN,(KXDialog.State s,object d)=>{
				KXDialog dialog = (KXDialog)d;
				if(s == KXDialog.State.REFRESH_UI){
					KXDialogItemFast itemFast = dialog.CurrentChild.GetComponent<KXDialogItemFast>();
					itemFast.KXUIdelegate = (object o)=>{
						if(Purchase(10007,10,"金币不足被动购买")){
							GameData.Singleton.MaterialPackage.CheckGoods(10003,1000,"10钻石兑换1000金币");
							RefreshPlayerProperty();
							DismissDialog();
							ShowToast("购买成功,尽情的享受打飞机吧...");
						}
					};
				}
			});
		}
	}

	/// <summary>
	/// Example: a Coin with AddQty 1000 and SubjoinQty 200 costs coin.Price diamonds and adds 1200
	/// of goods 10003. The dialog stays open for further purchases.
	/// </summary>
	public void ShowMainPurchaseCoinDialog(){
		ShowDialog(KXDialog.Style.EXCHANGE_COIN,(KXDialog.State s,object d)=>{
			KXDialog dialog = (KXDialog)d;
			if(s == KXDialog.State.REFRESH_UI){
				KXDialogItemPurchase itemPurchase = dialog.CurrentChild.GetComponent<KXDialogItemPurchase>();
				if(itemPurchase != null){
					itemPurchase.SetItems(GameData.Singleton.CoinList);
					itemPurchase.KXUIdelegate = (object o)=>{
						KXPurchaseCardItem card = (KXPurchaseCardItem)o;
						Coin coin = (Coin)card.o;
						if(Purchase(10007,coin.Price,"主界面兑换金币")){
							int qty = coin.AddQty + coin.SubjoinQty;
							GameData.Singleton.MaterialPackage.CheckGoods(10003,qty,coin.Price + "钻石兑换"+qty + "金币");
							RefreshPlayerProperty();
							ShowToast("购买成功!\n金币x[ffff00]"+qty);
						}
					};
				}
			}
		});
	}

	public void ShowMainPurchaseDiamondDialog(){
		// A card purchase hands the diamond's PId to RMBPurchase; no in-game currency is charged
		// here.
		ShowDialog(KXDialog.Style.PURCHASE_DIAMOND,(KXDialog.State s,object d)=>{
			KXDialog dialog = (KXDialog)d;
			if(s == KXDialog.State.REFRESH_UI){
				KXDialogItemPurchase itemPurchase = dialog.CurrentChild.GetComponent<KXDialogItemPurchase>();
				if(itemPurchase != null){
					itemPurchase.SetItems(GameData.Singleton.DiamondList);
					itemPurchase.KXUIdelegate = (object o)=>{
						KXPurchaseCardItem card = (KXPurchaseCardItem)o;
						Diamond diamond = (Diamond)card.o;
						RMBPurchase(diamond.PId);
					};
				}
			}
		});
	}

	void RMBPurchase(int pId){
		// Only payResult 0 applies the bag and refreshes property and mission lists; any other
		// result shows nothing.
		Game.Singleton.RMBPay(pId,(int payResult,BigGiftBag b)=>{
			if(payResult == 0){
				b.Buy();
				ShowToast(b.BuySucString);
				RefreshPlayerProperty();
				((KXMissionPanel)MissionPanel).UpdateList();
			}
		});
	}

	#endregion

    public void DismissDialog(){
		if(LobbyDialog != null){
			LobbyDialog.DismissDialog();
		}
	}

	void DismissDialogCallback(object o){
		LocationName = locationPanelName;
	}

    public void ShowGift(PopupConfig p){
		if (p != null) {
			// Filter runs before Enabled is read, so it can turn the popup off; the location
			// becomes e.g. "28_2".
			p.Filter();
			if (p.Enabled) {
				LocationName = GIFI_PACKAGE + "_" + p.Id;
				KXDebug.Log("弹窗ID ： " + p.Id);

				GiftPackagePanel.SetParams(p);

				GiftPackagePanel.GiftShow();
			}
		}
	}

	public void CloseVip(){
		GiftPackagePanel.GiftClose();
	}

	public void ShowLevelUp(){
		// Each call makes a new instance under the UI root with a reset local transform; this
		// method does not destroy it.
		GameObject toast = Instantiate(LevelUpGo) as GameObject;
		if(toast != null){
			Transform tranToast = toast.transform;
			tranToast.parent = KXUIRoot.transform;
			tranToast.localPosition = Vector3.zero;
			tranToast.localRotation = Quaternion.identity;
			tranToast.localScale = Vector3.one;

			toast.SetActive(true);
		}
	}

	public void ShowToast(string text){
		// Each toast is a fresh instance; its text is set before it is activated.
		GameObject toast = Instantiate(ToastGo) as GameObject;
		if(toast != null){
			Transform tranToast = toast.transform;
			tranToast.parent = KXUIRoot.transform;
			tranToast.localPosition = Vector3.zero;
			tranToast.localRotation = Quaternion.identity;
			tranToast.localScale = Vector3.one;
			
			Toast t = toast.GetComponent<Toast>();
			if(t != null){
				t.ShowText(text);
			}
			
			toast.SetActive(true);
		}
	}

	#region 消费

	/// <summary>
	/// 消费(会自动判断虚拟币是否足够，足够直接消耗掉，否则会跳转到充值界面)
	/// </summary>
	/// <returns>是否成功充值(虚拟币是否足够)</returns>
	/// <param name="unit">Unit.</param>
	/// <param name="price">Price.</param>
	/// <param name="reason">Reason.</param>
	public bool Purchase(int unit,float price,string reason){
		// Unit 10003 is checked against TotalCoin and 10007 against TotalDiamond. The check uses
		// the float price but the charge truncates it, e.g. 10.7 passes only with 10.7 or more and
		// deducts 10. Shortfall opens a top-up dialog and returns false; an unknown unit logs an
		// error and returns false.
		bool flag = false;
		if(unit == 10003){
			if(PlayerInfo.Singleton.TotalCoin < price){
				ShowMainPurchaseCoinDialog();
			}else{
				PlayerInfo.Singleton.TotalCoin -= (int)price;
				DCCoin.lost(reason,"金币",(int)price,PlayerInfo.Singleton.TotalCoin);
				RefreshPlayerProperty();
				flag = true;
			}
		}else if(unit == 10007){
			if(PlayerInfo.Singleton.TotalDiamond < price){
				ShowToast("钻石不足");
				ShowMainPurchaseDiamondDialog();
			}else{
				PlayerInfo.Singleton.TotalDiamond -= (int)price;
				DCCoin.lost(reason,"钻石",(int)price,PlayerInfo.Singleton.TotalDiamond);
				RefreshPlayerProperty();
				flag = true;
			}
		}else{
			KXDebug.LogError("购买失败:没有该货币或者货币ID更改了但是客户端没有更新 : " + reason);
		}
		return flag;
	}

	#endregion

	public override GameState.States GetStateEnum(){
		return States.Lobby;
	}

	public override void Initialize(){
		// ArmorDemo is built before Init, then the first panel is chosen: UIID if set, else with
		// no battle result the sign panel when "isSign" is NONE or MAIN otherwise; after a battle
		// nothing is switched here.
		mArmorDemo = new ArmorDemo();
		mArmorDemo.Initialize(gameObject);
		Init();
		
		if(UIID != BACK_LOCKED){
			LobbySwitchUI(BuildNull(UIID,UICallbackStatus.SWITCH));
		}else if(GameData.Singleton.BattleResultModel.BattleStatus == EBattleResult.EBattleResult_None){
			int sign = PlayerPrefs.GetInt("isSign",DONE);
			if(sign == NONE){
				LobbySwitchUI(BuildNull(SIGN,UICallbackStatus.SWITCH));
			}else{
				LobbySwitchUI(BuildNull(MAIN,UICallbackStatus.SWITCH));
			}
		}

	}
	
	public override void PostInitialize(){
	}

	public override bool DoGameUpdate(){
		// Escape acts as Back unless the tutorial has an event running. The return value stays
		// true until Initialized sets mInitialized.
		if(Input.GetKeyDown(KeyCode.Escape) && !KXTutorial.Singleton.HasEvent){
			Back();
		}

		if(mArmorDemo != null){
			mArmorDemo.OnGameUpdate(GameScene.Singleton.TimeDelta);
		}
		return !mInitialized;
	}
	
	public override void Uninitialize(){
	}
	
	public override void PostUninitialize(){}
	
	void Initialized(){
		mInitialized = true;
	}
	
	public void UIInvoke(UIParams up){
		// BACK and CLOSE ignore the params and use BackId; other statuses do nothing.
		if(up.us == UICallbackStatus.SWITCH){
			LobbySwitchUI(up);
		}else if(up.us == UICallbackStatus.SHOW){
			LobbyShowUI(up);
		}else if(up.us == UICallbackStatus.HIDE){
			LobbyHideUI(up);
		}else if(up.us == UICallbackStatus.BACK){
			Back();
		}else if(up.us == UICallbackStatus.CLOSE){
			Close();
		}

	}
}
