/*
 * Stage map screen inside the lobby: three tab handlers record the chosen difficulty in GameData
 * and swap which map container is moved into view. UIStart builds the map of each unlocked
 * difficulty, one stage item per StageInfo plus dotted connectors, then scrolls toward the current
 * stage. Tapping a stage opens a detail dialog whose callback checks stamina and compares combat
 * power with the stage's suggested value. It then opens the stamina purchase dialog, a gift offer,
 * a warning dialog, or the stamina animation that loads the Battle scene. mKXStageItem carries the
 * tapped item from the detail dialog to the gift purchase callback.
 */
using System;
using System.Collections;

using UnityEngine;

/// <summary>
/// Stage select screen: a difficulty tab chooses which of the three scroll views is shown, and each
/// difficulty's map is built only once the previous one passes IsStageAndStarOpen.
/// </summary>
public class KXStageSelectPanel : KXPanel {
    /// <summary>
    /// These values are stored in GameData.Singleton.StageIndex and also index mScrollViews,
    /// StageSprites, StageGos and both sprite name arrays, so all of those must follow the same
    /// order.
    /// </summary>
    public const int EASY = 0;
    public const int NORAML = 1;
    public const int HARD = 2;
    /// <summary>
    /// Tab sprite names for the unselected and the selected state, one per difficulty;
    /// SetStageSpriteState indexes them with the same i as StageSprites.
    /// </summary>
    private string[] normalSpriteNames = { "Diff_Normal_", "Diff_Elite_", "Diff_Master_" };
    private string[] selectSpriteNames = { "Diff_Normal_selected", "Diff_Elite_selected", "Diff_Master_selected" };

    public GameObject[] StageGos;
    public UIScrollView[] mScrollViews;
    public UISprite[] StageSprites;

    private KXStageItem mKXStageItem;

    /// <summary>
    /// Each tab handler only records the difficulty and refreshes the tabs; the maps themselves are
    /// built in UIStart.
    /// </summary>
    public void EasyClick() {
        GameData.Singleton.StageIndex = EASY;
        SetStageSpriteState();
    }

    public void NormalClick() {
        GameData.Singleton.StageIndex = NORAML;
        SetStageSpriteState();
    }

    public void HardClick() {
        GameData.Singleton.StageIndex = HARD;
        SetStageSpriteState();
    }

    /// <summary>
    /// Walks StageSprites by index, so StageGos and both name arrays need at least as many entries.
    /// The entry matching StageIndex gets the selected sprite and its container moved to the shown
    /// x position; every other entry gets the normal sprite and the hidden x position.
    /// </summary>
    private void SetStageSpriteState() {
        int length = StageSprites.Length;
        for (int i = 0; i < length; i++) {
            if (i == GameData.Singleton.StageIndex) {
                Game.Singleton.SetSpriteName(StageSprites[i], selectSpriteNames[i]);
                ShowGameObject(StageGos[i]);
            } else {
                Game.Singleton.SetSpriteName(StageSprites[i], normalSpriteNames[i]);
                HideGameObject(StageGos[i]);
            }
        }
    }

    protected override void UIStart() {
        // The tabs are refreshed before building, so the container for the stored StageIndex is
        // already in view.
        SetStageSpriteState();
        BuildStages();
        // The Normal tab only appears once the Easy container passes IsStageAndStarOpen, and Hard
        // likewise depends on Normal, matching the gating in BuildStages.
        StageSprites[NORAML].gameObject.SetActive(GameData.Singleton.EasyStageContainer.IsStageAndStarOpen());
        StageSprites[HARD].gameObject.SetActive(GameData.Singleton.NormalStageContainer.IsStageAndStarOpen());
    }

    protected override void PanelShow() {
        mLobby.RefreshPlayerProperty();
        mLobby.HideCombatPower();
        mLobby.SwitchArmorDemoEnum(ArmorDemo.DemoType.Null, 0, 0);
        mLobby.BackId = Lobby.MAIN;
        ShowUI(Lobby.PLAYER_PROPERTY, null);
        ShowUI(Lobby.TITLE, new Title(true, Title.STAGE_SELECT, false));
        if (KXTutorial.Singleton.IsEventFinished(HardcodeTutorialEventSelector.TUTORIAL_MAX_ID, true) && GameData.Singleton.PopContainer.CheckPopup5()) {
            mLobby.ShowGift(GameData.Singleton.PopContainer.GetPCById(5));
        }
    }

    public override string GetBackgroundSpriteName() {
        return "Background2";
    }

    /// <summary>
    /// Nothing is built until GameData reports IsLoad. Each container is filled by its own
    /// coroutine, and a locked difficulty keeps an empty scroll view.
    /// </summary>
    private void BuildStages() {
        if (GameData.Singleton.IsLoad) {
            StartCoroutine(CreateStageByCsvData(GameData.Singleton.EasyStageContainer, mScrollViews[EASY]));
            if (GameData.Singleton.EasyStageContainer.IsStageAndStarOpen()) {
                StartCoroutine(CreateStageByCsvData(GameData.Singleton.NormalStageContainer, mScrollViews[NORAML]));
            }
            if (GameData.Singleton.NormalStageContainer.IsStageAndStarOpen()) {
                StartCoroutine(CreateStageByCsvData(GameData.Singleton.HardStageContainer, mScrollViews[HARD]));
            }
        }
    }

    /// <summary>
    /// Needs at least one stage, because the scroll step reads StageList[count - 1]. The body's
    /// only yield is at its end, so StartCoroutine runs the whole build within the call.
    /// </summary>
    private IEnumerator CreateStageByCsvData(StageContainer stageContainer, UIScrollView ScrollView) {
        int count = stageContainer.StageList.Count;
        // This value is only read from the second item on; the i > 0 check skips the first item,
        // so the starting value is never used.
        Vector3 lastIndexV3 = Vector3.one;
        for (int i = 0; i < count; i++) {
            // 1.通过关卡列表中数据拿到单个数据类
            var stageInfo = stageContainer.StageList[i] as StageInfo;
            // 2.通过关卡数据类构建UI对象（此时实例化的是item）
            GameObject _gObject = KXUI.BuildUIPrefab(KXItemUIStruct.PREFAB_UI_ITEM_STAGE);
            Vector3 _vector = new Vector3(stageInfo.PosX, stageInfo.PosY);
            // 3.向滚动视图中添加已构建完成的UI对象，并且赋值坐标属性
            KXUI.AddChild(ScrollView.gameObject, _gObject);
            _gObject.transform.localPosition = _vector;
            // 4.给item赋值并且绑定点击事件
            KXStageItem stageItem = _gObject.GetComponent<KXStageItem>();
            // 为当前stageItem绑定点击事件
            stageItem.SetStageInfo(stageInfo, stageContainer.MaxStage);
            stageItem.setOnClickListener(Fight);
            // 5.构建黄色星星点UI对象（第一个跳过）
            Vector3 itemPosition = _gObject.transform.localPosition;
            // Connectors join each item to the previous one. For example, a previous item at (0,0)
            // and this one at (80,160) give a gap of (80,160), and BuildYellowPoint places dots at
            // (30,60), (40,80) and (50,100).
            if (i > 0) {
                BuildYellowPoint(itemPosition - lastIndexV3, lastIndexV3, ScrollView);
            }
            lastIndexV3 = itemPosition;
        }
        // 如果当前关卡大于第5个关卡 就将视图移动到当前关卡的位置
        int locationStageIndex = stageContainer.MaxStage;
        float offsetY = 0;
        if (GameData.Singleton.CurrentStage != null) {
            locationStageIndex = GameData.Singleton.CurrentStage.StageID;
        }
        StageInfo lastStage = stageContainer.StageList[count - 1] as StageInfo;
        // Targets of 5 or less keep the default scroll position. For larger targets, an ID within
        // 3 of the last stage's ID snaps to the last stage; otherwise the target is used as an
        // index into StageList.
        if (locationStageIndex > 5) {
            StageInfo lastActiveStage = null;
            if (locationStageIndex < lastStage.StageID - 3) {
                lastActiveStage = stageContainer.StageList[locationStageIndex] as StageInfo;
            } else {
                lastActiveStage = lastStage;
            }
            StageInfo firstStage = stageContainer.StageList[0] as StageInfo;
            // The drag amount is one minus the target's vertical share of the whole map, clamped
            // to 0..1. With first PosY 0, last PosY 1000 and target PosY 250, the amount is 1 -
            // 0.25 = 0.75.
            float y = lastActiveStage.PosY - firstStage.PosY;
            offsetY = Mathf.Clamp(1 - y / (lastStage.PosY - firstStage.PosY), 0f, 1f);
            // 计算出位移的位置流
            ScrollView.SetDragAmount(0, offsetY, false);
        }
        yield return 0;
    }

    private void BuildYellowPoint(Vector3 gapV3, Vector3 baseV3, UIScrollView ScrollView) {
        // Places three dots at 3/8, 4/8 and 5/8 of the way from baseV3 along gapV3, so no dot sits
        // on either end point; z stays zero.
        for (int i = 3; i <= 5; i++) {
            var go = KXUI.BuildAndAddChild(ScrollView.gameObject, KXItemUIStruct.PREFAB_UI_ITEM_STAGE_POINT);
            go.transform.localPosition = (baseV3 + new Vector3(gapV3.x * i / 8, gapV3.y * i / 8));
        }
    }
    
    /// <summary>
    /// 开始战斗，打开关卡详情页
    /// </summary>
    /// <param name="si">KXStageItem</param>
    private void Fight(KXStageItem si) {
        // The level name is set here and cleared again when the dialog reports Hide.
        Battle.SetLevelName("Ep" + si.stageString);
        // One callback serves every dialog state. The tapped item travels as the dialog's Params
        // and is read back on each call.
        mLobby.ShowDialog(KXDialog.Style.LEVEL_DETAIL, si, delegate(KXDialog.State s, object d) {
            KXDialog dialog = (KXDialog)d;
            KXStageItem stageItem = (KXStageItem)dialog.Params;
            // Stored so GiftPurchaseCallback can still reach the item after this dialog has been
            // dismissed for the gift offer.
            mKXStageItem = stageItem;
            if (s == KXDialog.State.REFRESH_UI) {
                KXDialogItemLevelDetail od = dialog.CurrentChild.GetComponent<KXDialogItemLevelDetail>();
                if (od != null) {
                    string s1;
                    // The third detail argument is a text. It is a fixed message when no pet is
                    // equipped, otherwise the pet's skill description, or another fixed message
                    // when that description is null or empty.
                    if (GameData.Singleton.CurrentPetModel == null) {
                        s1 = "未装备宠物";
                    } else {
                        s1 = GameData.Singleton.CurrentPetModel.GetSkillDesc();
                        if (string.IsNullOrEmpty(s1)) {
                            s1 = "当前宠物没有技能";
                        }
                    }
                    od.SetStage(stageItem.StageInfo, GetCombatPower(), s1);
                }
            } else if (s == KXDialog.State.Hide) {
                Battle.SetLevelName(null);
                mKXStageItem = null;
            } else if (s == KXDialog.State.CLICK_BTN) {
                // Stamina is checked first; too little opens the purchase dialog, and nothing else
                // happens on this click.
                if (PlayerInfo.Singleton.CurStamina < stageItem.StageInfo.RequiredStamina) {
                    mLobby.ShowPurchaseStaminaDialog();
                } else {
                    mLobby.RefreshPlayerProperty(); 
                    // Below the suggested combat power, stages with a positive PortraitID go
                    // through the gift offer before the warning, and other stages show the warning
                    // directly. Enough power starts the stamina animation.
                    if (GetCombatPower() < stageItem.StageInfo.SuggestCf) {
                        if (stageItem.StageInfo.PortraitID > 0) {
                            mLobby.DismissDialog(); // 把当前关卡详情的弹出框隐藏
                            // Registered before ShowGift so the purchase outcome reaches
                            // GiftPurchaseCallback.
                            mLobby.GiftPackagePanel.PurchaseStateCallback = GiftPurchaseCallback; // 设置礼包购买回调
                            mLobby.ShowGift(GameData.Singleton.PopContainer.GodLikeConfig);
                        } else {
                            SuggestCFDialog(stageItem);
                        }
                    } else {
                        FightAnimation(stageItem);
                    }
                }
            }
        });
    }

    private void GiftPurchaseCallback(bool f) {
        // Cleared first so the callback fires only once per offer. The purchase result f is not
        // read, so the warning dialog opens either way.
        mLobby.GiftPackagePanel.PurchaseStateCallback = null;
        SuggestCFDialog(mKXStageItem);
    }

    /// <summary>
    /// 推荐战力提示弹出框
    /// </summary>
    /// <param name="_si">KXStageItem</param>
    private void SuggestCFDialog(KXStageItem _si) {
        // Button index 0 continues into battle, index 2 switches to the armor upgrade screen, and
        // any other index logs an error and shows a toast.
        mLobby.ShowDialog(KXDialog.Style.BUTTON_TIPS, delegate (KXDialog.State s, object d) {
            KXDialog dialog = (KXDialog)d;
            if (s == KXDialog.State.REFRESH_UI) {
                KXDialogItemButtonTips od = dialog.CurrentChild.GetComponent<KXDialogItemButtonTips>();
                if (od != null) {
                    od.SetStyle(KXDialogItemButtonTips.Style.SUGGEST_CF);
                    od.KXUIdelegate = delegate (object o) {
                        mLobby.DismissDialog();
                        int index = (int)o;
                        if (index == 0) { // 显示为继续战斗的时候
                            // CurrentStage is set before ConsumeStamina because the amount is read
                            // from it; FightAnimation repeats the same sequence.
                            GameData.Singleton.CurrentStage = _si.StageInfo;
                            GameScene.Singleton.OnGameUninitialize();
                            GameData.Singleton.ConsumeStamina(GameData.Singleton.CurrentStage.RequiredStamina);
                            Game.Singleton.SwitchSceneAsyncWaitSignal("Battle", GameScene.Singleton.ResetSignal, GameScene.Singleton.SignalCheck, true);
                        } else if (index == 2) {// 显示为突进的时候
                            SwitchUI(Lobby.ARMOR_UPGRADE, null);
                        } else {
                            KXDebug.LogError("战机升级界面去寻宝弹出框,逻辑错误 : " + index);
                            mLobby.ShowToast("出错啦~");
                        }
                    };
                }
            }
        });
    }

    /// <summary>
    /// 播放战列体力动画
    /// </summary>
    /// <param name="_si">KXStageItem</param>
    private void FightAnimation(KXStageItem _si) {
        // Back navigation is locked while the stamina animation plays.
        mLobby.BackId = Lobby.BACK_LOCKED;
        mLobby.mStaminaEneryCost.StartAniamtion(delegate(String state) {
            // A null state marks the end of the animation and starts the battle, "energy_state3"
            // plays the dialog button animation, and other states are ignored.
            if(state == null) {
                mLobby.DismissDialog();
                GameData.Singleton.CurrentStage = _si.StageInfo;
                GameScene.Singleton.OnGameUninitialize();
                GameData.Singleton.ConsumeStamina(GameData.Singleton.CurrentStage.RequiredStamina);
                Game.Singleton.SwitchSceneAsyncWaitSignal("Battle", GameScene.Singleton.ResetSignal, GameScene.Singleton.SignalCheck, true);
            } else if (state == "energy_state3") {
                mLobby.LobbyDialog.PlayButtonAnimation();
            }
        });
    }

    /// <summary>
    /// Sums the current gang's power and the equipped pet's power, using 0 when there is no pet.
    /// For example, gang 1200 and pet 300 give 1500, which Fight compares against SuggestCf.
    /// </summary>
    private float GetCombatPower() {
        float petPower = 0;
        if (GameData.Singleton.CurrentPetModel != null) {
            petPower = GameData.Singleton.CurrentPetModel.CombatPower;
        }

        return GameData.Singleton.CurrentGang.CombatPower + petPower;
    }
}
