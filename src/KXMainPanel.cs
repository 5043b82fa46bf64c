/*
 * Drives the lobby's main screen. Each time it is shown, it decides whether the timed extreme
 * offer and its countdown appear, raises mission notifications, draws the hero and pet portraits,
 * refreshes the VIP days and may pop a gift. Its public methods are button handlers that switch
 * panels, toggle sound and the option tween, and open the settings and redeem-code overlays. These
 * overlays set mLobby.BackId so that the lobby's back target follows what is visible. Redeeming
 * sends the code to a server in a coroutine, parses the JSON reply and turns its status into a
 * toast.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class KXMainPanel : KXPanel {
	[Tooltip("任务红点")]
	public GameObject MissionNotification;
	public GameObject MissionAnimationGo;
    public GameObject VipGroup;
    public UILabel VipLabel;
    public GameObject VipName;
    
    /// <summary>
    /// 玩家人物立绘
    /// </summary>
    public UISprite SuperManSprite;
    /// <summary>
    /// 宠物立绘
    /// </summary>
    public UISprite PetSprite;
    /// <summary>
    /// 音樂
    /// </summary>
    public UISprite SoundSprite;
    /// <summary>
    /// 關於
    /// </summary>
    public UISprite AboutSprite;
    /// <summary>
    /// 更多
    /// </summary>
    public UISprite MoreSprite;
    /// <summary>
    /// 退出
    /// </summary>
    public UISprite ExitSprite;
    public TweenPosition OptionTp;
	public UISprite EndlessSprite;
	public UISprite BossSprite;

    private bool optionState = false;
    /// <summary>
    /// Targets for OptionTp; optionState starts false, so the first tap tweens from (0,360) to
    /// (0,0).
    /// </summary>
    private Vector2 vOFF = new Vector2(0,360);
    private Vector2 vON = new Vector2(0,0);

    public GameObject ExtremeGo;
    public UILabel ExtremeTime;

    public GameObject SettingGO;
    public GameObject RedeemCodeGO;
    public UILabel RedeemCodeLabel;

    protected override void UIStart()
    {
        SetGOActive(AboutSprite.gameObject, Game.Singleton.IsDianxin());
        SetGOActive(MoreSprite.gameObject, Game.Singleton.IsDianxin());
        SetSoundState(AudioListener.pause);
        // Game pushes countdown text through this callback; a null string hides the extreme offer.
        Game.Singleton.ExtremeTimeCallback = ExtremeTimeCallback;
    }

    private void ExtremeTimeCallback(string time){
        if (time != null)
        {
            ExtremeTime.text = time;
        }
        else
        {
            SetGOActive(ExtremeGo,false);
        }
    }

    public void PurchaseExtremeGift(){
        // Registered before ShowGift so the gift panel reports the purchase result here; success
        // hides the offer and failure unregisters the callback.
        mLobby.GiftPackagePanel.PurchaseStateCallback = ExtremeConfigCallback;
        mLobby.ShowGift(GameData.Singleton.PopContainer.ExtremeConfig);
    }

    private void ExtremeConfigCallback(bool f){
        if (f)
        {
            SetGOActive(ExtremeGo, false);
        }
        else
        {
            mLobby.GiftPackagePanel.PurchaseStateCallback = null;
        }
    }

    protected override void PanelShow()
    {
        // The extreme offer runs only after the last tutorial event and only while the gang with
        // ID 1005 is not owned; in every other case the countdown is stopped.
        if (KXTutorial.Singleton.IsEventFinished(HardcodeTutorialEventSelector.TUTORIAL_MAX_ID) && !GameData.Singleton.GangContainer.IsByGangById(1005))
        {
            Game.Singleton.StartCountDownExtremeTime();
            SetGOActive(ExtremeGo, true);
        }
        else
        {
            Game.Singleton.StopCountDownExtremeTime();
            SetGOActive(ExtremeGo, false);
        }

        mLobby.BackId = KXUI_Event.UINONE_PanelMain;
        HideUI(KXUI_Event.TITLE);
        ShowUI(KXUI_Event.STARS);
		
		
		// One check drives the toast and both the notification dot and its animation.
		bool f = GameData.Singleton.MissionContainer.CheckNotication();
        if (KXTutorial.Singleton.IsEventFinished(HardcodeTutorialEventSelector.TUTORIAL_MAX_ID) && f)
        {
            ShowToast("[ffff00]你有新的任务奖励可领取！");
        }
		MissionNotification.SetActive(f);
	    MissionAnimationGo.SetActive(f);
		SetGOActive(mLobby.MissionPanel.gameObject, true);
        Game.Singleton.SetSpriteName(SuperManSprite, ResourceNameUtil.BuildResourceName(GameData.Singleton.CurrentGang.SuperManId, ResourceCatelog.SUPERMAN, ResourceDetail.FRONT));
        
        // Without a current pet, the portrait is hidden and the armor demo gets pet ID 0.
        if(GameData.Singleton.CurrentPetModel != null){
            PetSprite.gameObject.SetActive(true);
            Game.Singleton.SetSpriteName(PetSprite, ResourceNameUtil.BuildResourceName(GameData.Singleton.CurrentPetModel.Id, ResourceCatelog.PET, ResourceDetail.FRONT));
            mLobby.SwitchArmorDemoEnum(ArmorDemo.DemoType.SuperManNPet,GameData.Singleton.CurrentGang.ArmorM.Id,GameData.Singleton.CurrentPetModel.Id);
        }else{
            PetSprite.gameObject.SetActive(false);
            mLobby.SwitchArmorDemoEnum(ArmorDemo.DemoType.SuperManNPet,GameData.Singleton.CurrentGang.ArmorM.Id,0);
        }
        mLobby.HideCombatPower();
        RefreshVipInfo();
        mLobby.RefreshPlayerProperty();
        if (KXTutorial.Singleton.IsEventFinished(HardcodeTutorialEventSelector.TUTORIAL_MAX_ID) && GameData.Singleton.PopContainer.CheckPopup1())
        {
            mLobby.ShowGift(GameData.Singleton.PopContainer.GetPCById(PopContainer.POPUP_1));
		}
		RefreshMode();
		KXDebug.Log("新手引导是否结束 : "+KXTutorial.Singleton.IsEventFinished(HardcodeTutorialEventSelector.TUTORIAL_MAX_ID));
		// The boss button shows the locked sprite until the tutorial is finished.
		Game.Singleton.SetSpriteName(BossSprite,KXTutorial.Singleton.IsEventFinished(HardcodeTutorialEventSelector.TUTORIAL_MAX_ID)?"btn_BossRush":"btn_BossRush_locked");
    }

    public void RefreshVipInfo(){
        if (PlayerInfo.Singleton.IsVip())
        {
            SetGOActive(VipName, false);
            SetGOActive(VipLabel.gameObject, true);
            // VipDueDate is shown between the words for "remaining" and "days".
            VipLabel.text = "剩余 [ffff00]"+PlayerInfo.Singleton.VipDueDate+" [ffffff]天";
        }
        else
        {
            SetGOActive(VipName, true);
            SetGOActive(VipLabel.gameObject, false);
        }
    }
	
    public override string GetBackgroundSpriteName()
	{
		return "Background4";
	}
    /// <summary>
    /// 切换场景到故事模式
    /// </summary>
    public void Go2StoryMode()
    {
        Game._GameMode = Game.GameMode.Story;
        // On the first story entry the story panel is skipped: a fixed StageInfo for chapter 0 is
        // built and the Battle scene is loaded straight away.
        if (!KXTutorial.Singleton.IsEventFinished(HardcodeTutorialEventSelector.TUTORIAL_STORY))
        {
            Lobby.LocationName = string.Empty;
            StageInfo si = new StageInfo();
            si.ChapterID = 0;
            si.StageBg = "Scene_OuterSpace";
            si.StageDiffLv = 1;
            si.SuggestCf = 325;
            Battle.SetLevelName("Ep000");
            GameData.Singleton.CurrentStage = si;
            // The current scene is uninitialized before the asynchronous switch, which waits on
            // GameScene's ResetSignal and SignalCheck.
            GameScene.Singleton.OnGameUninitialize();
            Game.Singleton.SwitchSceneAsyncWaitSignal("Battle", GameScene.Singleton.ResetSignal, GameScene.Singleton.SignalCheck);
        }else{
            SwitchUI(KXUI_Event.liangaStoryPanel);
        }
    }
	
	public void Go2EndlessMode(){
		mLobby.ShowToast("敬请期待...");
	}
	
    public void Go2BossMode(){
        Game._GameMode = Game.GameMode.BossMode;
        // _GameMode is set to BossMode before the tutorial check, so it changes even when the
        // panel switch does not happen.
        if (KXTutorial.Singleton.IsEventFinished(HardcodeTutorialEventSelector.TUTORIAL_MAX_ID))
        {
            SwitchUI(KXUI_Event.liangaBossChapterPanel);
		}
    }
	
	public void Go2GifiPackage(){
		SwitchUI(KXUI_Event.GiftPackagePanel);
	}
	
    public void Go2LuckyDraw(){
        SwitchUI(KXUI_Event.luckyDrawPanel);
    }
	
    public void Go2Shop(){
        SwitchUI(KXUI_Event.shopPanel);
    }
	
    public void Go2UpgradeArmor(){
        SwitchUI(KXUI_Event.upgradeArmorPanel);
    }
    public void Go2UpgradePet(){
        SwitchUI(KXUI_Event.upgradePetPanel);
    }
    public void GO2Mission()
	{
		SwitchUI(KXUI_Event.missionPanel);
	}

    public void ShowTestUpgrade()
    {
        SwitchUI(KXUI_Event.testUpgradePanel);
    }
    /// <summary>
    /// 跳轉到VIP買月卡
    /// </summary>
    public void ShowVip()
    {
        if(PlayerInfo.Singleton.IsVip())
        {
            ShowToast("[ffff00]你已经是月卡用户了");
        }else{
            mLobby.ShowGift(GameData.Singleton.PopContainer.MainVipConfig);
        }
    }
    /// <summary>
    /// 顯示关于菜单
    /// </summary>
    public void About()
    {
        mLobby.ShowDialog(KXDialog.Style.ABOUT, null);
    }
    /// <summary>
    ///  更多游戏
    /// </summary>
    public void More()
    {
        Game.Singleton.MoreGame();
    }

    /// <summary>
    /// 切换音樂状态
    /// </summary>
    public void ChangeAudio()
    {
        SetSoundState(Game.Singleton.ChangeAudio());
    }
    /// <summary>
    /// 設置BGM 開/關按鈕
    /// </summary>
    /// <param name="state">If set to <c>true</c> state.</param>
    private void SetSoundState(bool state)
    {
        // true comes from AudioListener.pause or from Game.ChangeAudio and selects the
        // "Subtn_Sound_Off" sprite.
        string resName = state?"Subtn_Sound_Off":"Subtn_Sound_On";
        Game.Singleton.SetSpriteName(SoundSprite, resName);
    }
    /// <summary>
    /// 退出
    /// </summary>
    public void Exit()
    {
        Game.Singleton.ExitGame();
    }
    /// <summary>
    /// 展開關閉OPTION按鈕
    /// </summary>
    public void Option()
    {
        // Each tap flips the direction, so the tween always runs between the same two points.
        optionState = !optionState;
        if (optionState)
        {
            OptionTp.from = vOFF;
            OptionTp.to = vON;
        }
        else
        {
            OptionTp.from = vON;
            OptionTp.to = vOFF;
        }
        ResetTweenAnimAndPlay(OptionTp);
    }

    public void RefreshMode()
    {
    }

    public void ShowSetting()
    {
        // The back target is cleared while the settings overlay is open and restored by
        // HideSetting.
        mLobby.BackId = KXUI_Event.NULL;
        SetGOActive(SettingGO, true);
    }

    public void HideSetting()
    {
        mLobby.BackId = KXUI_Event.UINONE_PanelMain;
        SetGOActive(SettingGO, false);
    }


    public void ShowRedeemCode(){
        // HideSetting restores the main back target, so it must run before BackId is cleared again
        // for the redeem overlay.
        HideSetting();
        mLobby.BackId = KXUI_Event.NULL;
        if (RedeemCodeLabel != null)
        {
            RedeemCodeLabel.text = string.Empty;
        }
        SetGOActive(RedeemCodeGO, true);
    }

    public void HideRedeemCode(){
        SetGOActive(RedeemCodeGO, false);
        // Closing the redeem overlay returns to settings rather than to the main screen.
        ShowSetting();
    }

    public void doExchangeGift(){
        // The checks run in order: network, then the label, then a non-empty code; only if all
        // pass does the request start.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            if (RedeemCodeLabel != null)
            {
                if (!StringUtil.IsNull(RedeemCodeLabel.text))
                {
                    StartCoroutine(ExchangeGift(RedeemCodeLabel.text));
                }
                else
                {
                    ShowToast("[ff0000]兑换码不能为空!");
                }
            }
            else
            {
                ShowToast("[ff0000]兑换失败,客户端异常!");
            }
        }
        else
        {
            ShowToast("[ff0000]兑换失败,网络异常!");
        }
    }

    IEnumerator ExchangeGift(string giftCode)
    {
        mLobby.ShowLoading();
        string url = "http://redeem.example/RedeemServer/plane.do?action=A21037&cdk="+WWW.EscapeURL(giftCode)+"&androidId="+WWW.EscapeURL(DCAgent.getUID());
        WWW www = new WWW(url);
        yield return www;
        string resultTips = null;
        // The reply is parsed only when the request finished without an error; otherwise the
        // network failure message is used.
        if (StringUtil.IsNull(www.error) && www.isDone)
        {
            JsonData giftData = JsonMapper.ToObject(www.text);
            string cdk = (string)giftData["cdk"];
            int giftId = (int)giftData["giftId"];
            string mark = (string)giftData["mark"];
            //0 错误,1发放,2重复领取,3已被领取
            int status = (int)giftData["status"];
            // A status of 1 grants the gift only if its giftId exists locally, and then the tip
            // comes from GcContainer.RewardTips. Statuses 0 and any unknown value mean a wrong
            // code, 2 means the code was already redeemed by this user, and 3 means it was used by
            // someone else.
            if (status == 1)
            {
                if(GameData.Singleton.GcContainer.IsExist(giftId)){
                    resultTips = GameData.Singleton.GcContainer.RewardTips;
                    mLobby.RefreshPlayerProperty();
                }else{
                    resultTips = "[ff0000]该兑换码错误!";
                }
            }
            else if (status == 0)
            {
                resultTips = "[ff0000]该兑换码错误!";
            }
            else if (status == 2)
            {
                resultTips = "[ff0000]该兑换码不可重复使用!";
            }
            else if (status == 3)
            { 
                resultTips = "[ff0000]该兑换码已经被使用!";
            }
            else
            {
                resultTips = "[ff0000]该兑换码错误!";
            }
        }else{
            resultTips = "[ff0000]兑换失败,网络异常！";
        }
        // A 0.5 s pause comes before the toast and before loading is hidden, on every path.
        yield return new WaitForSeconds(0.5f);
        ShowToast(resultTips);
        mLobby.HideLoading();
    }
}
