/*
 * Builds a grid of six lottery cards, deals the drawn rewards onto them when the player picks one,
 * and lets the player claim every card. UIStart creates the cards once and points each card's
 * state callback at OnTouchCallback. PanelShow then resets the cards and midIndex and calls
 * GameData.Singleton.Lottery() for a new draw, which is read through mLotteryContainer. In
 * OnTouchCallback, state 0 deals rewards through SetCardData, state 1 opens every card, and state
 * 2 shows the VIP gift or a toast. Purchase leads to GetAll, which caches the whole container and
 * marks cards as claimed.
 */
using UnityEngine;
using System.Collections.Generic;

public class KXLotteryCardPanel : KXPanel
{
    public GameObject GoItems;
    public GameObject Btns;
    public UILabel PurchaseLabel1;
    public UILabel PurchaseLabel2;
    /// <summary>
    /// Indexes follow ItemPositions, and index 5 (the last slot) is the VIP card, which SetCardData
    /// hard-codes.
    /// </summary>
    private List<KXLotteryCardItem> LotteryCardItems = new List<KXLotteryCardItem>();
    private LotteryContainer mLotteryContainer;
    /// <summary>
    /// Cursor into mLotteryContainer.MidlotteryRewardResut, advanced once for each card that takes
    /// a middle reward during one deal; PanelShow resets it to 0.
    /// </summary>
    private int midIndex = 0;
    /// <summary>
    /// Two rows of three slots, 191 apart across and 277 apart down; the array length sets how many
    /// cards UIStart builds.
    /// </summary>
    Vector3[] ItemPositions = new Vector3[]{ new Vector3(-191, 0), new Vector3(0, 0), new Vector3(191, 0),
                                             new Vector3(-191, -277), new Vector3(0, -277),new Vector3(191, -277)};
    protected override void UIStart()
    {
        // Which purchase label shows depends only on whether the TUTORIAL_FANPAI tutorial event is
        // finished.
        if (KXTutorial.Singleton.IsEventFinished(HardcodeTutorialEventSelector.TUTORIAL_FANPAI))
        {
			SetGOActive(PurchaseLabel1.gameObject, true);
			SetGOActive(PurchaseLabel2.gameObject, false);
        }
        else
        {
			SetGOActive(PurchaseLabel2.gameObject, true);
			SetGOActive(PurchaseLabel1.gameObject, false);
        }
        mLotteryContainer = GameData.Singleton.LotteryCard;
        // Cleared first so that a second UIStart does not leave stale entries ahead of the new
        // cards.
        LotteryCardItems.Clear();
        int len = ItemPositions.Length;
        for (int i = 0; i < len; i++)
        {
            GameObject go = BuildAndAddChild(GoItems, KXItemUIStruct.PREFAB_UI_ITEM_LOTTERY_CARD);
            go.transform.localPosition = ItemPositions[i];
            KXLotteryCardItem ki = go.GetComponent<KXLotteryCardItem>();
            if (ki != null)
            {
                bool b = false;
                // With six slots, i runs from 0 to 5 and only i == 5 gets SetVip(true, 5).
                if (i == len - 1)
                {
                    b = true;
                }
                ki.SetVip(b,i);
                ki.OnStateCallback = OnTouchCallback;
                LotteryCardItems.Add(ki);
            }
        }
    }
    protected override void PanelShow()
    {
        ShowUI(KXUI_Event.TITLE, new Title(false,"title_LVCReward",false));
        mLobby.HideCombatPower();
        mLobby.SwitchArmorDemoEnum(ArmorDemo.DemoType.Null,0,0);
        Btns.SetActive(false);
        mLobby.BackId = KXUI_Event.lotteryCardPanel;
        ShowUI(KXUI_Event.STARS);
        // Reset before the new draw so that middle rewards are handed out from the first entry
        // again.
        midIndex = 0;
        GameData.Singleton.Lottery();
        for (int i = 0,icount = LotteryCardItems.Count;i<icount;i++){
            LotteryCardItems[i].Reset();
        }
        if (KXTutorial.Singleton.IsEventFinished(HardcodeTutorialEventSelector.TUTORIAL_MAX_ID) && GameData.Singleton.PopContainer.CheckPopup3())
        {
            mLobby.ShowGift(GameData.Singleton.PopContainer.GetPCById(PopContainer.POPUP_3));
        }
    }
    public void OnTouchCallback(int cardIndex, int state)
    {
        // A card was picked: every card is locked, then all six get a reward in index order, so
        // midIndex advances in the same order on every deal.
        if (state == 0)
        {
            for(int i =0,count = LotteryCardItems.Count;i<count;i++){
                LotteryCardItems[i].IsCanTouch = false;
                SetCardData(i, cardIndex);
            }
        }
        else if(state == 1){
            for (int i = 0,count = LotteryCardItems.Count;i<count;i++){
                LotteryCardItems[i].OpenCard();
                // Once Btns is active, later iterations skip this block; for an odd stage ID (for
                // example 3) Btns stays hidden, so the title is shown again on each pass, while
                // for stage 4 the buttons appear.
                if (!Btns.activeSelf)
                {
                    if(GameData.Singleton.CurrentStage != null && GameData.Singleton.CurrentStage.StageID%2 == 0){
                        Btns.SetActive(true);
                    }
                    ShowUI(KXUI_Event.TITLE, new Title(false, "title_LVCReward", true));
                }
            }
        }
        else if (state == 2) {
            if (GameData.Singleton.PopContainer.VipConfig == null || !GameData.Singleton.PopContainer.VipConfig.Enabled)
            {
                ShowToast("你还不是月卡用户，请去商店购买月卡礼包。");
            }
            else
            {
                mLobby.ShowGift(GameData.Singleton.PopContainer.VipConfig);
            }
        }
    }
	
	/// <summary>
	/// If the pick is card 0 to 4, it gets LowReward, card 5 gets VipReward and the rest take
	/// middle rewards in order. If the pick is card 5, card 0 gets LowReward and cards 1 to 4 take
	/// middle rewards. For example, picking 2 gives cards 0, 1, 3 and 4 the middle entries 0 to 3,
	/// so either way four middle entries are used.
	/// </summary>
	private void SetCardData(int i, int cardIndex)
    {
        if (cardIndex != 5)
        {
            if (i == cardIndex)
            {
                LotteryCardItems[i].SetReward(mLotteryContainer.LowReward);
                KXDebug.Log("翻牌 :" + mLotteryContainer.LowReward.Name + "===" + mLotteryContainer.LowReward.Qty);
                // VIP players also see card 5 opened with its light effect, and both the VIP and
                // low rewards are cached.
                if (PlayerInfo.Singleton.IsVip())
                {
                    LotteryCardItems[5].LightEffectEnable = true;
                    LotteryCardItems[5].OpenCard();
                    mLotteryContainer.CacheVipAndLow();
                    mLobby.ShowToast("[00c6ff]普通奖励 [ffffff]" + mLotteryContainer.LowReward.Name + " x[ffff00]" + mLotteryContainer.LowReward.Qty + "\n[ffde00]月卡专属奖励 [ffffff]" + mLotteryContainer.VipReward.Name + " x[ffff00]" + mLotteryContainer.VipReward.Qty);
                }
                else
                {
                    // Non-VIP players only get the low reward cached.
                    mLotteryContainer.CacheLow();
                    mLobby.ShowToast("[00c6ff]普通奖励 [ffffff]" + mLotteryContainer.LowReward.Name + " x[ffff00]" + mLotteryContainer.LowReward.Qty);
                }
            }
            else if(i == 5)
            {
                LotteryCardItems[i].SetReward(mLotteryContainer.VipReward);
            }
            else
            {
                LotteryCardItems[i].SetReward(mLotteryContainer.MidlotteryRewardResut[midIndex] as RewardModel);
                midIndex++;
            }
        }
        else
        {
            if (i == cardIndex)
            {
                mLotteryContainer.CacheVip();
                LotteryCardItems[i].SetReward(mLotteryContainer.VipReward);
                KXDebug.Log("翻牌 :" + mLotteryContainer.VipReward.Name + "===" + mLotteryContainer.VipReward.Qty);
                mLobby.ShowToast("\n[ffde00]月卡专属奖励 [ffffff]" + mLotteryContainer.VipReward.Name + " x[ffff00]" + mLotteryContainer.VipReward.Qty);
            }
            else if (i == 0)
            {
                LotteryCardItems[i].SetReward(mLotteryContainer.LowReward);
            }
            else
            {
                LotteryCardItems[i].SetReward(mLotteryContainer.MidlotteryRewardResut[midIndex++] as RewardModel);
            }
        }
    }
	
    public void Purchase()
    {
        // Before tutorial event 201 is finished the claim is free; after that, GetAll runs only
        // when RMBPay reports a payResult of 0.
        if (KXTutorial.Singleton.IsEventFinished(201))
        {
            Game.Singleton.RMBPay(6,(payResult,b) =>{
                if (payResult == 0){
                    GetAll();
                }
            });
        }
        else
        {
            GetAll();
        }
    }
	
    /// <summary>
    /// Hides the buttons, caches every reward and then marks the cards claimed. Non-VIP players
    /// skip the last card: with six cards, count becomes 5, so card 5 is left as it is.
    /// </summary>
    private void GetAll(){
        Btns.SetActive(false);
        mLotteryContainer.CacheAll();
        mLobby.ShowToast(mLotteryContainer.GetString());
        KXDebug.Log(mLotteryContainer.GetString());
        int count = LotteryCardItems.Count;
        if (!PlayerInfo.Singleton.IsVip())
        {
            count = count - 1;
        }
        for (int i = 0; i < count;i++)
        {
            KXLotteryCardItem item = LotteryCardItems[i];
            item.SetCardState(true);
        }
    }
	
	public override string GetBackgroundSpriteName ()
	{
		return "Background2";
	}
}
