/*
 * A reusable pop-up dialog that caches one content prefab instance per prefab name and lays out
 * its frame around whichever one is current. SetStyle sets the window size and the title, title
 * line, close and bottom-button flags, then calls GetItem to build or reuse the content and mark
 * it current. ShowDialog calls Reset to apply those fields to the scene objects, moves the current
 * child to KXUI.ShowV3X and every other cached child to HideV3X, and shows the panel. Callers
 * follow along through KXDialogdelegate. While the dialog is visible, the lobby's back id is set
 * to BACK_DIALOG and the saved id comes back on hide. Style or size changes therefore need to
 * happen before ShowDialog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 弹出对话框
/// </summary>
public class KXDialog : KXPanel
{	
	//所有的子类名字
	public const string BUTTON_I_KNOW               = "btn_IKnow"; //知道了
	/// <summary>
	/// These two button and three title names are sprite names, passed to
	/// Game.Singleton.SetSpriteName by SetBottomButtonName and SetTitleName in SetStyle.
	/// </summary>
	public const string BUTTON_FIGHT                = "btn_Fight_"; //出立战斗
	public const string TITLE_BBS                   = "title_Billboard"; //布告栏
	public const string TITLE_LEVEL_DETAIL          = "title_LevelDetails"; //关卡详细
	public const string TITLE_BOSS_INFO             = "title_ChallengeDetails"; // boss信息 原来的boss挑战
	/// <summary>
	/// Each PREFAB_ name is the prefab that KXUI.BuildAndAddChild loads and also the key under
	/// which GetItem caches that instance.
	/// </summary>
	public const string PREFAB_DIALOG_ITEM_LEVEL_DETAIL = "KXDialogItemLevelDetail"; //关卡细节//
	public const string PREFAB_DIALOG_ITEM_BBS      = "KXDialogItemBBS";
	public const string PREFAB_DIALOG_ITEM_FAST     = "KXDialogItemFast";
	public const string PREFAB_DIALOG_ITEM_UPGRADE_SKILL = "KXDialogItemUpgradeSkill";
	public const string PREFAB_DIALOG_ITEM_CHOICE_EXP = "KXDialogItemExpCardSelect";
	public const string PREFAB_DIALOG_ITEM_PURCHASE = "KXDialogItemPurchase";
	public const string PREFAB_DIALOG_ITEM_BUTTON_TIPS = "KXDialogItemButtonTips";
	public const string PREFAB_DIALOG_ITEM_ABOUT    = "KXDialogItemAbout";
	public const string PREFAB_DIALOG_ITEM_BOSS_INFO= "KXDialogItemBossInfo";  // boss信息 原来的boss挑战
	public const string PREFAB_DIALOG_ITEM_UPGRADE_ARMOR = "KXDialogItemBossModeUpgradeArmor";

	/// <summary>
	/// Every call in this class passes the dialog itself as o: REFRESH_UI from GetItem, INIT from
	/// ShowDialog, CLOSE from Close and CLICK_BTN from ButtonOnClick.
	/// </summary>
	public delegate void Dialogdelegate(State s, object o = null);

	/// <summary>
	/// When this is set, a bottom-button click goes only to the delegate and the dialog does not
	/// hide itself, so the handler decides whether to hide.
	/// </summary>
	public Dialogdelegate KXDialogdelegate;
	
	//若有需要，可以指定大小
	static public Vector2 V2_BBS                    = new Vector2(558,743);
	/// <summary>
	/// These sizes are static and public, so assigning one changes it for every dialog.
	/// V2_FAST_PURCHASE is shared by the quick-purchase styles and BUTTON_TIPS, and V2_LEVEL_DETAIL
	/// by LEVEL_DETAIL and BOSS_INFO.
	/// </summary>
	static public Vector2 V2_LEVEL_DETAIL           = new Vector2(558,648);
	static public Vector2 V2_FAST_PURCHASE          = new Vector2(598,321);
	static public Vector2 V2_UPGRADE_ARMOR          = new Vector2(598,391);
	static public Vector2 V2_CHOICE_EXP             = new Vector2(598,401);
	static public Vector2 V2_SKILL_UPGRADE          = new Vector2(478,401);
	static public Vector2 V2_PURCHASE               = new Vector2(598,484);
	static public Vector2 V2_ABOUT                  = new Vector2(598,491);

	/// <summary>
	/// Prefab name of the child that GetItem last returned; ShowDialog moves only this entry to the
	/// visible x position.
	/// </summary>
	string ShowKey
	{
		get;set;
	}

	//界面加载
	protected override void UIStart(){
		//重设界面
		Reset();
	}


	public object Params
	{
		get;set;
	}

	/// <summary>
	/// The cached instance for ShowKey, set together with it in GetItem.
	/// </summary>
	public GameObject CurrentChild
	{
		get;set;
	}

	[Tooltip("背景")]
	public UISprite DialogBackground = null;

	[Tooltip("背景宽度")]
	public float DialogWidth = 0; 

	[Tooltip("背景高度")]
	public float DialogHeight = 0; 

	/// <summary>
	/// Chooses which close object Reset activates when CloseEnable is true: true shows
	/// CloseCloneGo, false shows CloseGo.
	/// </summary>
	private bool closeMode = true;

	public void SetCloseMode(bool b)
	{
		closeMode = b;
	}

	/// <summary>
	/// Inset of CloseGo from the top-right corner; CloseCloneGo uses a fixed 20 instead. For a 598
	/// x 321 window, CloseGo lands at (296, 157.5).
	/// </summary>
	private float CloseOffset = 3; 

	private float TitleOffsetY = 3.8f; 

	/// <summary>
	/// The title line sits 29.8 below the top edge and is 52 narrower than the window. With V2_BBS
	/// it is 506 wide at y = 341.7.
	/// </summary>
	private float TitleLineOffsetY = 29.8f; 
	private float TitleLineOffsetWidth = 52;

	/// <summary>
	/// Places the bottom button 59.5 below the lower edge. For V2_LEVEL_DETAIL its y is -59.5 - 324
	/// = -383.5.
	/// </summary>
	private float BottomButtonOffsetY = -59.5f; 

	public GameObject CloseCloneGo = null; 

	[Tooltip("关闭按钮")]
	public GameObject CloseGo = null; 

	public enum Style{
		BBS,
		DIAMOND,
		MAIN_PURCHASE_COIN,
		PURCHASE_COIN,
		MAIN_PURCHASE_STAMINA,
		PURCHASE_STAMINA,
		PURCHASE_MATERIAL,
		PURCHASE_GOODS,
		UPGRADE_ARMOR_PET,
		UPGRADE_BOSSMODE_ARMOR,
		UPGRADE_SKILL,
		LEVEL_DETAIL,
		CHOICE_EXP,
		PURCHASE_EXP,
		PURCHASE_DIAMOND,
		EXCHANGE_COIN,
		BUTTON_TIPS,
		ABOUT,
		BOSS_INFO // boss信息 原来的boss挑战
	}

	/// <summary>
	/// These enable flags, like DialogWidth and DialogHeight, reach the scene objects only inside
	/// Reset. Changes made after ShowDialog stay invisible until the next Reset.
	/// </summary>
	[Tooltip("关闭按钮开关")]
	public bool     CloseEnable     = true;

	[Tooltip("标题栏背景")]
	public GameObject   TitleBgGo       = null;

	[Tooltip("标题")]
	public UISprite TitleUISprite = null;

	[Tooltip("标题线")]
	public UISprite TitleLineUISprite = null;

	[Tooltip("标题开关")]
	public bool     TitleEnable     = false;

	[Tooltip("标题开关")]
	public bool     TitleLineEnable = false;

	[Tooltip("底部通用按钮")]
	public UISprite BottomButtonUISprite = null;

	[Tooltip("底部按钮开关")]
	public bool     BottomButtonEnable  = false;

	public UISprite BottomButtonAnimationSprite = null;

	/// <summary>
	/// Holds one instance per prefab name, built on the first GetItem for that name. It is kept,
	/// offscreen when not current, until RemoveChild destroys it.
	/// </summary>
	private Dictionary<string,GameObject> ChildDict = new Dictionary<string, GameObject>();

	public enum State{
		CLOSE,
		CLICK_BTN,
		REFRESH_UI,
		INIT,
		Hide,
	}

	#region 初始化

	//设置大小
	public void SetWindowsSize(float w,float h)
	{
		DialogWidth = w;
		DialogHeight = h;
	}

	/// <summary>
	/// Back id that PanelShow saves and PanelHide restores; it stays BACK_LOCKED until PanelShow
	/// first saves a value.
	/// </summary>
	private int cacheId = Lobby.BACK_LOCKED;

	//设置大小
	public void SetWindowsSize(Vector2 v)
	{
		DialogWidth = v.x;
		DialogHeight = v.y;
	}

	//底部按钮名称
	public void SetBottomButtonName(string spriteName)
	{
		// Nothing changes, not even the animation sprite, while BottomButtonUISprite is unset.
		if(BottomButtonUISprite != null)
		{
			BottomButtonUISprite.spriteName = spriteName;
			// The animation sprite may be unset even when the bottom button sprite is.
			if(BottomButtonAnimationSprite != null)
			{
				BottomButtonAnimationSprite.spriteName = spriteName;
			}
			Game.Singleton.SetSpriteName(BottomButtonUISprite,spriteName);
			Game.Singleton.SetSpriteName(BottomButtonAnimationSprite,spriteName);
		}
	}

	//标题名称
	public void SetTitleName(string spriteName)
	{
		if(TitleUISprite != null)
		{
			Game.Singleton.SetSpriteName(TitleUISprite,spriteName);
		}
	}


	//根据风格类型
	public void SetStyle(Style style)
	{
		
		// Each case only sets fields and fetches content through GetItem, which raises REFRESH_UI
		// immediately; no layout happens until Reset runs.
		switch(style){
		case Style.BBS:
			SetWindowsSize(V2_BBS);
			SetBottomButtonName(BUTTON_I_KNOW);
			SetTitleName(TITLE_BBS);
			CloseEnable = false;
			BottomButtonEnable = true;
			TitleEnable = true;
			TitleLineEnable = true;
			GetItem(PREFAB_DIALOG_ITEM_BBS);
			break;
		// The six quick-purchase styles share one prefab, and its own SetStyle receives the style
		// so it can pick its content.
		case Style.UPGRADE_ARMOR_PET:
		case Style.PURCHASE_MATERIAL:
		case Style.PURCHASE_STAMINA:
		case Style.MAIN_PURCHASE_STAMINA:
		case Style.PURCHASE_COIN:
		case Style.MAIN_PURCHASE_COIN:
			SetWindowsSize(V2_FAST_PURCHASE);
			CloseEnable = true;
			BottomButtonEnable = false;
			TitleEnable = false;
			TitleLineEnable = false;
			var iFast = GetItem(PREFAB_DIALOG_ITEM_FAST);
			KXDialogItemFast iKXDialogItemFast = iFast.GetComponent<KXDialogItemFast>();
			if(iKXDialogItemFast != null)
			{
				iKXDialogItemFast.SetStyle(style);
			}
			break;
		case Style.UPGRADE_BOSSMODE_ARMOR:
			SetWindowsSize(V2_UPGRADE_ARMOR);
			CloseEnable = true;
			BottomButtonEnable = false;
			TitleEnable = false;
			TitleLineEnable = false;
			GetItem(PREFAB_DIALOG_ITEM_UPGRADE_ARMOR);
			break;
		case Style.PURCHASE_GOODS:
			break;

		case Style.UPGRADE_SKILL:
			SetWindowsSize(V2_SKILL_UPGRADE);
			CloseEnable = true;
			BottomButtonEnable = false;
			TitleEnable = false;
			TitleLineEnable = false;
			GetItem(PREFAB_DIALOG_ITEM_UPGRADE_SKILL);
			break;
		case Style.LEVEL_DETAIL:
			SetWindowsSize(V2_LEVEL_DETAIL);
			SetBottomButtonName(BUTTON_FIGHT);
			SetTitleName(TITLE_LEVEL_DETAIL);
			CloseEnable = true;
			BottomButtonEnable = true;
			TitleEnable = true;
			TitleLineEnable = false;
			GetItem(PREFAB_DIALOG_ITEM_LEVEL_DETAIL);
			break;
		case Style.CHOICE_EXP:
			SetWindowsSize(V2_CHOICE_EXP);
			CloseEnable = true;
			BottomButtonEnable = false;
			TitleEnable = false;
			TitleLineEnable = false;
			GetItem(PREFAB_DIALOG_ITEM_CHOICE_EXP);
			break;
		case Style.PURCHASE_EXP:
		case Style.PURCHASE_DIAMOND:
		case Style.EXCHANGE_COIN:
			SetWindowsSize(V2_PURCHASE);
			CloseEnable = true;
			BottomButtonEnable = false;
			TitleEnable = false;
			TitleLineEnable = false;
			GetItem(PREFAB_DIALOG_ITEM_PURCHASE);
			break;

		case Style.BUTTON_TIPS:
			SetWindowsSize(V2_FAST_PURCHASE);
			CloseEnable = true;
			BottomButtonEnable = false;
			TitleEnable = false;
			TitleLineEnable = false;
			GetItem(PREFAB_DIALOG_ITEM_BUTTON_TIPS);
			break;
		case Style.ABOUT:
			SetWindowsSize(V2_ABOUT);
			CloseEnable = true;
			BottomButtonEnable = false;
			TitleEnable = false;
			TitleLineEnable = false;
			GetItem(PREFAB_DIALOG_ITEM_ABOUT);
			break;

			// boss信息 原来的boss挑战
		case Style.BOSS_INFO:
			SetWindowsSize(V2_LEVEL_DETAIL);
			SetBottomButtonName(BUTTON_FIGHT);
			SetTitleName(TITLE_BOSS_INFO);
			CloseEnable = true;
			BottomButtonEnable = true;
			TitleEnable = true;
			TitleLineEnable = false;
			GetItem(PREFAB_DIALOG_ITEM_BOSS_INFO);
			break;
		default:
			break;
		}
		
	}
	#endregion

	//重设ui
	private void Reset()
	{
		// Every decoration is positioned from the dialog's centre using half the width or height
		// minus a fixed offset, so it follows whatever size was set before this call. Sizes are
		// truncated to int for the sprites.
		if (DialogBackground != null)
		{
			DialogBackground.width = (int)DialogWidth;
			DialogBackground.height = (int)DialogHeight;
		}
		
		if(CloseGo != null)
		{
			CloseGo.transform.localPosition = new Vector3(DialogWidth / 2 - CloseOffset,DialogHeight / 2 - CloseOffset,0);
			
		}

		if(CloseCloneGo != null)
		{
			CloseCloneGo.transform.localPosition = new Vector3(DialogWidth / 2 - 20,DialogHeight / 2 - 20,0);
		}
		

		// With CloseEnable, exactly one of the two close objects is active, chosen by closeMode;
		// without it, both are off.
		if(CloseEnable) {
			SetGOActive(CloseCloneGo,closeMode);
			SetGOActive(CloseGo,!closeMode);
		}
		else {
			SetGOActive(CloseCloneGo,false);
			SetGOActive(CloseGo,false);
		}



		if(TitleBgGo != null)
		{
			TitleBgGo.SetActive(TitleEnable);
			TitleBgGo.transform.localPosition = new Vector3(0,DialogHeight / 2 - TitleOffsetY,0);
		}

		if(TitleLineUISprite != null)
		{
			TitleLineUISprite.gameObject.SetActive(TitleLineEnable);
			TitleLineUISprite.width = (int)(DialogWidth - TitleLineOffsetWidth);
			TitleLineUISprite.transform.localPosition = new Vector3(0,DialogHeight / 2 - TitleLineOffsetY,0);
		}

		if(BottomButtonUISprite != null)
		{
			BottomButtonUISprite.gameObject.SetActive(BottomButtonEnable);
			BottomButtonUISprite.transform.localPosition = new Vector3(0,BottomButtonOffsetY - DialogHeight / 2,0);
		}
		
	}


	//添加item
	public GameObject GetItem(string prefabName)
	{
		// Repeated calls with the same name reuse the cached instance instead of building another.
		// REFRESH_UI fires on every call, before ShowDialog has positioned anything.
		if(!ChildDict.ContainsKey(prefabName))
		{
			ChildDict[prefabName] = KXUI.BuildAndAddChild(this.gameObject,prefabName);
		}
		ShowKey = prefabName;
		CurrentChild = ChildDict[prefabName];
		if(KXDialogdelegate != null)
			KXDialogdelegate(State.REFRESH_UI, this);
		return CurrentChild;
	}

	//显示
	public void ShowDialog(){
		Reset();
		// Children are hidden by moving them off along x rather than being deactivated. They keep
		// their y, and their z becomes 0.
		foreach(string key in ChildDict.Keys)
		{ 
			if(key.Equals(ShowKey))
			{
				ChildDict[key].transform.localPosition = new Vector3(KXUI.ShowV3X, ChildDict[key].transform.localPosition.y);
			}else{
				ChildDict[key].transform.localPosition = new Vector3(KXUI.HideV3X, ChildDict[key].transform.localPosition.y);
			}
		}
		// INIT is raised after Show, so the handler sees the dialog visible with the current child
		// in place.
		Show();
		if(KXDialogdelegate != null)
			KXDialogdelegate(State.INIT, this);
	}

	//删除指定id
	public void RemoveChild(string prefabName){
		// ShowKey and CurrentChild are left unchanged here, even if they named the destroyed
		// instance.
		if(ChildDict.ContainsKey(prefabName)){
			GameObject child = ChildDict[prefabName];
			ChildDict.Remove(prefabName);
			Destroy(child);
		}
	}

	//界面隐藏
	public void DismissDialog()
	{
		// Hides the dialog like Close does, but without raising CLOSE.
		Hide();

		if(BottomButtonAnimationSprite != null)
		{
			BottomButtonAnimationSprite.gameObject.SetActive(false);
		}
	}

	//关闭按钮点击事件
	public void Close()
	{
		// CLOSE is raised before Hide, so the handler runs while the dialog is still shown. Hide
		// follows whatever the handler does.
		if(KXDialogdelegate != null)
			KXDialogdelegate(State.CLOSE,this);
		Hide();

		if(BottomButtonAnimationSprite != null)
		{
			BottomButtonAnimationSprite.gameObject.SetActive(false);
		}
	}

	//底部按钮点击事件
	public void ButtonOnClick()
	{
		// Clicks are ignored while BottomButtonEnable is false.
		if(this.BottomButtonEnable)
		{
			if(KXDialogdelegate != null)
				KXDialogdelegate(State.CLICK_BTN,this);
			else{
				Hide();

				if(BottomButtonAnimationSprite != null)
				{
					BottomButtonAnimationSprite.gameObject.SetActive(false);
				}
			}
		}
	}

	protected override void PanelShow()
	{ 
		// The check stops a repeated PanelShow, made while BackId is already BACK_DIALOG, from
		// overwriting the saved id with BACK_DIALOG itself.
		if(mLobby.BackId != Lobby.BACK_DIALOG)
		{
			cacheId = mLobby.BackId;
			mLobby.BackId = Lobby.BACK_DIALOG;
		}
	}

	/// <summary>
	/// Notifies KXUIdelegate with null, turns off the button animation and restores the back id
	/// saved by PanelShow.
	/// </summary>
	protected override void PanelHide()
	{
		if (KXUIdelegate != null)
		{
			KXUIdelegate(null);
		}

		if(BottomButtonAnimationSprite != null)
		{
			BottomButtonAnimationSprite.gameObject.SetActive(false);
		}

		mLobby.BackId = cacheId;
	}

	/// <summary>
	/// Only switches the animation on; DismissDialog, Close, ButtonOnClick without a delegate, and
	/// PanelHide all switch it off again.
	/// </summary>
	public void PlayButtonAnimation()
	{
		if(BottomButtonAnimationSprite != null)
		{
			BottomButtonAnimationSprite.gameObject.SetActive(true);
		}
	}
}
