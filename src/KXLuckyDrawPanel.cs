/*
 * Runs a three-step treasure draw shown through mStep1, mStep2 and mStep3: choose one or ten
 * draws, play a chest-opening Spine animation, then reveal the rewards. OneStep2, TenStep2,
 * OneMore and TenMore each pay first through LuckDrawPurchase and go on only if it returns true,
 * storing the draw size in mCurrentAction. Step3, ResetStep3 and SaveLuckDrawResult all read
 * mCurrentAction. Step3 builds the reward items the first time they are needed, and Play fills
 * them from GameData.Singleton.LuckDraw, records each reward and starts PlayAnim. PlayAnim fades
 * the items in one by one and ends with ShowClose, which reveals the follow-up buttons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Spine;

public class KXLuckyDrawPanel : KXPanel
{
    public GameObject mScrollArrow;
    public GameObject mStep1;
    public GameObject mStep2;
    public GameObject mStep3;
    public UILabel OneLuckDrawPriceLabel;
    public UILabel TenLuckDrawPriceLabel;
    public float mScrollSpeed = 0.2f;
    public float boundary = 656;
    private Transform mTop;
    private Transform mBottom;
    private Vector2 mTopStartPosition;
    private Vector2 mBottomStartPosition;
    private SkeletonAnimation mTreasureBoxSpine;
    private GameObject mStep3Btns;
    private GameObject mStep3One;
    private GameObject mStep3Ten;
    /// <summary>
    /// Holds ONE or TEN; it is set after a successful purchase and before Step3 runs.
    /// </summary>
    private int mCurrentAction;

    /// <summary>
    /// These values serve both as action identifiers and as draw counts.
    /// </summary>
    private int ONE = 1;
    private int TEN = 10;
    private Vector3 OneBtnPosition = new Vector3(0, -212);
    private Vector3 TenBtnPosition = new Vector3(0, -387);
    private Vector3 OneItemPosition = new Vector3(0,67);
    /// <summary>
    /// Set false when a purchase is attempted, and true again on an invalid action, in Reset and in
    /// ShowClose.
    /// </summary>
    private bool isCanHander = true;
    List<GameObject> GoList = new List<GameObject>();
    /// <summary>
    /// Ten slots: two rows of four, then a centred row of two; Step3 indexes it from 0 to 9.
    /// </summary>
    Vector3[] TenitemPositions = new Vector3[]{new Vector3(-225, 194), new Vector3(-75, 194), new Vector3(75, 194), new Vector3(225, 194),
                                               new Vector3(-225, -15), new Vector3(-75, -15), new Vector3(75, -15), new Vector3(225, -15),
                                               new Vector3(-75, -223), new Vector3(75, -223)
                                                                      };
    protected override void UIStart()
    {
        // The scroll arrow is optional, and its Top and Bottom start positions are recorded only
        // when it is assigned.
        if(mScrollArrow != null){

            Transform t = mScrollArrow.transform;
            mTop = t.FindChild("Top");
            mBottom = t.FindChild("Bottom");
            mTopStartPosition = mTop.localPosition;
            mBottomStartPosition = mBottom.localPosition;
        }
        // UpdateEnable stays off until PanelShow and is turned off again in PanelHide.
        UpdateEnable = false;
        OneLuckDrawPriceLabel.text = KXPrice.LUCKY_DRAW_ONE.ToString();
        TenLuckDrawPriceLabel.text = KXPrice.LUCKY_DRAW_TEN.ToString();
    }
    protected override void PanelShow()
    {
        mLobby.HideCombatPower();
        mLobby.SwitchArmorDemoEnum(ArmorDemo.DemoType.Null,0,0);
        mLobby.BackId = Lobby.MAIN;
        ShowUI(KXUI_Event.STARS);
        ShowUI(KXUI_Event.TITLE, new Title(true,"title_DrawTreasures",false));
        UpdateEnable = true;
        Reset();
    }
    protected override void PanelHide()
    {
        UpdateEnable = false;
    }
    void Reset()
    {
       // Returns the panel to step 1 with every step-3 group hidden.
       isCanHander = true;
       SetGOActive(mStep1, true);
       SetGOActive(mStep2, false);
       SetGOActive(mStep3, false);
       SetGOActive(mStep3One, false);
       SetGOActive(mStep3Ten, false);
       SetGOActive(mStep3Btns, false);
    }
    protected override void UIUpdate()
    {

    }

    public void OneStep2()
    {
        if (LuckDrawPurchase(ONE))
        {
            this.mCurrentAction = ONE;
            Step2();
        }
    }
    public void TenStep2(){
        if (LuckDrawPurchase(TEN))
        {
            this.mCurrentAction = TEN;
            Step2();
        }
    }    
    
    void Step2()
    {
        // The lobby back target is cleared while the chest animation plays; Step3 restores it to
        // Lobby.MAIN.
        mLobby.BackId = KXUI_Event.NULL;
        HideUI(KXUI_Event.TITLE);
        SetGOActive(mStep1, false);
        if (mStep2 != null)
        {
            mStep2.SetActive(true);
            // The Spine component is looked up only once and then reused on later draws.
            if (mTreasureBoxSpine == null)
            {
                Transform t = mStep2.transform;
                mTreasureBoxSpine = t.FindChild("TreasureBoxAnim").GetComponent<SkeletonAnimation>();
            }
        }
        if (mTreasureBoxSpine != null)
        {
            mTreasureBoxSpine.gameObject.SetActive(true);
            mTreasureBoxSpine.Reset();
            // Step3 runs when the Spine state raises its End event after chest_open is set as the
            // animation.
            mTreasureBoxSpine.state.End += delegate (Spine.AnimationState s, int t) {
                Step3(); 
            };
            mTreasureBoxSpine.AnimationName = "chest_open";
        }
    }
    void Step3()
    {
        mLobby.BackId = Lobby.MAIN;
        if (mStep3 != null)
        {
            mStep3.SetActive(true);
            Transform t = mStep3.transform;
            if (mStep3Btns == null)
            {
                mStep3Btns = t.Find("Btns").gameObject;
            }
            if (mCurrentAction == ONE)
            {
                // The single-reward item is built once under "One", and later draws reuse it.
                if (mStep3One == null)
                {
                    mStep3One = t.Find("One").gameObject;
                    GameObject go = BuildAndAddChild(mStep3One, KXItemUIStruct.PREFAB_UI_ITEM_REWARD);
                    go.transform.localPosition = OneItemPosition;
                }
                Play(mStep3One.transform);
                mStep3Btns.transform.localPosition = OneBtnPosition;
            }
            else if (mCurrentAction == TEN)
            {
                if (mStep3Ten == null)
                {
                    mStep3Ten = t.Find("Ten").gameObject;
                    // The Ten container gets one reward item for each TenitemPositions entry, but
                    // only the first time.
                    for (int i = 0; i < 10; i++){
						GameObject go = BuildAndAddChild(mStep3Ten, KXItemUIStruct.PREFAB_UI_ITEM_REWARD);
                        go.transform.localPosition = TenitemPositions[i];
                    }
                }
                Play(mStep3Ten.transform);
                mStep3Btns.transform.localPosition = TenBtnPosition;
            }
        }
        // The player's properties are refreshed once the reward view is set up.
        mLobby.RefreshPlayerProperty();
    }

    IEnumerator PlayAnim()
    {
        mLobby.HideLoading();
        for (int i = 0, count = GoList.Count; i < count; i++)
        {
            yield return new WaitForSeconds(0.2f);
            GameObject go = GoList[i];
            TweenAlpha ta = go.GetComponent<TweenAlpha>();
            TweenScale ts = go.GetComponent<TweenScale>();
            ResetTweenAnimAndPlay(ta);
            ResetTweenAnimAndPlay(ts);
        }
        ShowClose();
    }

    private void SaveLuckDrawResult(ArrayList list)
    {
        // Each reward is logged against the price of its draw size and passed to CheckGoods
        // through Game's main-thread queue.
        Game.Singleton.QueueOnMainThread(() => {
            for (int i = 0, count = list.Count; i < count; i++)
            {
                RewardModel reward = (RewardModel)list[i];
                if (mCurrentAction == ONE)
                {
                    DCItem.buy(reward.Name, "道具", reward.Qty, KXPrice.LUCKY_DRAW_ONE, "钻石", "寻宝一次");
                }
                else if (mCurrentAction == TEN)
                {
                    DCItem.buy(reward.Name, "道具", reward.Qty, KXPrice.LUCKY_DRAW_TEN, "钻石", "寻宝十次");
                }
                GameData.Singleton.MaterialPackage.CheckGoods(reward);
            }
        });
        
    }

    void Play(Transform tf)
    {
        // Order matters: the items are filled with the new draw first, then shown, recorded and
        // animated.
        ArrayList list = ResetAnimation(tf);
        tf.gameObject.SetActive(true);
        SaveLuckDrawResult(list);
        StartCoroutine(PlayAnim());
    }
    /// <summary>
    /// 重置动画
    /// </summary>
    ArrayList ResetAnimation(Transform tf)
    {
        GoList.Clear();
        int Childcount = tf.childCount;
        // Requests one draw per child of the container, and list[i] is cast to a RewardModel for
        // each child.
        ArrayList list = GameData.Singleton.LuckDraw.LuckDraw(Childcount);
        for (int i = 0; i < Childcount; i++)
        {
            Transform t = tf.GetChild(i);
            KXRewardItem ki = t.GetComponent<KXRewardItem>();
            if (ki != null)
            {
                ki.ResetAlpha();
                RewardModel rm = (RewardModel)list[i];
                ki.SetReward(rm);
            }
            GoList.Add(t.gameObject);
        }
        return list;
    }
    /// <summary>
    /// 闪光动画播放完毕之后 显示"再寻一次\寻更多" 按钮
    /// </summary>
    public void ShowClose()
    {
        ShowUI(KXUI_Event.TITLE, new Title(false,"title_DTResult_",true));
        SetGOActive(mStep3Btns, true);
        isCanHander = true;
    }
    /// <summary>
    /// 界面动画播放完毕 控制器的回掉函数 关闭自己
    /// </summary>
    public void Close()
    {
        gameObject.SetActive(false);
        Reset();
    }
    /// <summary>
    /// 重置第三步画面
    /// </summary>
    void ResetStep3()
    {
        // The loading indicator shown here is hidden when PlayAnim starts.
        mLobby.ShowLoading();
        HideUI(KXUI_Event.TITLE);
        if (mCurrentAction == ONE)
        {
            SetGOActive(mStep3One, false);
        }
        else if (mCurrentAction == TEN)
        {
            SetGOActive(mStep3Ten, false);
        }
        SetGOActive(mStep3Btns, false);
    }
    /// <summary>
    /// 再抽一次
    /// </summary>
    public void OneMore()
    {
        if (LuckDrawPurchase(ONE))
        {
            ResetStep3();
            mCurrentAction = ONE;
            // mCurrentAction is set before the 0.3 s delayed Step3, so the right container is
            // filled.
            Invoke("Step3",0.3f);
        }
    }
    /// <summary>
    /// 寻更多
    /// </summary>
    public void TenMore()
    {
        if (LuckDrawPurchase(TEN))
        {
            ResetStep3();
            mCurrentAction = TEN;
            Invoke("Step3",0.3f);
        }
    }
    /// <summary>
    /// 寻宝
    /// </summary>
    /// <returns><c>true</c>, if draw purchase was luckyed, <c>false</c> otherwise.</returns>
    /// <param name="action">Action.</param>
    private bool LuckDrawPurchase(int action)
    {
        // An action other than ONE or TEN returns false without calling mLobby.Purchase; otherwise
        // the result is whatever mLobby.Purchase returns.
        isCanHander = false;
        bool isPurchaseReady = false;
        int price = 0;
        if (action == ONE)
        {
            price = KXPrice.LUCKY_DRAW_ONE;
            isPurchaseReady = true;
        }
        else if (action == TEN)
        {
            price = 98;
            isPurchaseReady = true;
        }
        else
        {
            isPurchaseReady = false;
            KXDebug.LogError("只有抽一次和抽十次");
        }

        if (isPurchaseReady)
        {
            isPurchaseReady = mLobby.Purchase(10007, price, "寻宝");
            if (isPurchaseReady && action == ONE)
            {
                // After a successful single draw, PlayerPrefs "lucky_draw_one" is set to 1 and the
                // single-draw price label is refreshed.
                PlayerPrefs.SetInt("lucky_draw_one", 1);
                OneLuckDrawPriceLabel.text = KXPrice.LUCKY_DRAW_ONE.ToString();
            }
        }
        else
        {
            isCanHander = true;
        }
        return isPurchaseReady;
    }
	
	public override string GetBackgroundSpriteName ()
	{
		return "Background2";
	}
}
