/*
 * Drives one face-down lottery card. UIStart resets it and routes clicks to OnCardClick, while
 * SetVip and SetReward pick the normal or VIP sprites and fill the embedded reward. A click that
 * passes the VIP check reports state 0 through OnStateCallback and flips the card with rotation
 * tweens, and a refused click reports state 2. ShowRewardRect later reveals the reward, lights the
 * card and reports state 1. Every callback carries the card's index, which only SetVip sets.
 */
using UnityEngine;

/// <summary>
/// 抽奖卡
/// </summary>
public class KXLotteryCardItem : KXItemUI {

	/// <summary>
	/// 普通
	/// </summary>
	private const string BACK_CARD_NAME = "bonus_card_back";
	/// <summary>
	/// vip 
	/// </summary>
	private const string BACK_CARD_NAME_VIP = "bonus_card_back_G";
	private const string FRONT_CARD_NAME = "bonus_card_front";
	/// <summary>
	/// vip 
	/// </summary>
	private const string FRONT_CARD_NAME_VIP = "bonus_card_front_G";
	
	public GameObject IsVipGo;
	public UISprite BackCard;
	public UISprite FrontCard;
	public GameObject LightGo;// 卡牌选择光效
	public GameObject VipLightGo;// 卡牌选择光效
	public GameObject GetTipsGo;
	public KXRewardItem RewardItem;


	/// <summary>
	/// Set by an accepted click and cleared by Reset; ShowRewardRect passes it on to decide whether
	/// the glow and tip appear.
	/// </summary>
	[HideInInspector]
	public bool LightEffectEnable = false;

	/// <summary>
	/// 是否被打开过
	/// </summary>
	private bool isOpen=false;

	private bool isVipCard=false;

	private TweenRotation IsVipTr;
	private TweenRotation BackCardTr;
	private TweenRotation FrontCardTr;

	private UIEventListener mUIEventListener;


	/// <summary>
	/// Cleared by the first accepted click, so later clicks are ignored until Reset.
	/// </summary>
	public bool IsCanTouch{ set; get; }

	public delegate void StateCallback(int cardIndex, int state);
	public StateCallback OnStateCallback;

	protected override void UIStart() 
	{
		// Reset runs before the listener and tween lookups, so BackCard, FrontCard, the lights,
		// tip and reward item must already be assigned when the card starts.
		Reset();
		mUIEventListener = UIEventListener.Get(this.gameObject);
		mUIEventListener.onClick = OnCardClick;
		if(this.IsVipGo != null){
			this.IsVipTr = this.IsVipGo.gameObject.GetComponent<TweenRotation>();
		}
		if(this.BackCard != null){
			this.BackCardTr = this.BackCard.gameObject.GetComponent<TweenRotation>();
		}
		if(this.FrontCard != null){
			this.FrontCardTr = this.FrontCard.gameObject.GetComponent<TweenRotation>();
		}
	}

	/// <summary>
	/// Back face starts flat and front face edge-on at -90 degrees, so the open tweens can turn one
	/// away and the other into view. BackCard, FrontCard, LightGo, VipLightGo, GetTipsGo and
	/// RewardItem must all be assigned.
	/// </summary>
	public void Reset()
	{
		LightEffectEnable = false;
		IsCanTouch = true;
		isOpen = false;
		this.BackCard.transform.localRotation = Quaternion.Euler (new Vector3 (0, 0, 0));
		this.FrontCard.transform.localRotation = Quaternion.Euler (new Vector3 (0, -90, 0));
		this.LightGo.SetActive(false);
		this.VipLightGo.SetActive(false);
		this.GetTipsGo.SetActive(false);
		this.RewardItem.gameObject.SetActive(false);
	}
	/// <summary>
	/// 设置是否为vip
	/// </summary>
	/// <param name="isVip"></param>
	public void SetVip(bool isVip, int index)
	{
		isVipCard = isVip;
		this.index = index;
		SetCard ();
	}

	/// <summary>
	/// 抽奖卡点击
	/// </summary>
	/// <param name="go"></param>
	private void OnCardClick(GameObject go)
	{
		if(IsCanTouch == false)
		    return;
		bool canFree = false;
        // A VIP card opens only for a VIP player, while a normal card always opens.
        if (isVipCard)
        {
            canFree = PlayerInfo.Singleton.IsVip();
			KXDebug.Log("VIP卡");
			DCEvent.onEvent ("点击VIP卡按钮");
        }
        else
        {
			canFree = true;
			DCEvent.onEvent ("点击普通卡按钮");
        }
        if (canFree )
		{
			LightEffectEnable = true;
			IsCanTouch = false;
			if (OnStateCallback != null) 
			{
				this.OnStateCallback (index, 0);
			}
			OpenCard ();
		}
        else
        {
			if(this.OnStateCallback != null)
			{	
				this.OnStateCallback (index, 2);
			}
        }

	}

	public void OpenCard()
	{
		// isOpen makes the flip play once per Reset, even if OpenCard is also called from outside.
		if (isOpen) {
			return;
		}
		isOpen = true;
		//vip卡动画
		if (IsVipGo.activeSelf) {
			ResetTweenAnimAndPlay (IsVipTr);
		}
		ResetTweenAnimAndPlay (BackCardTr);
		ResetTweenAnimAndPlay (FrontCardTr);
	}

	private int index;//牌堆中的位置
	private RewardModel rewardModel;
	public void SetReward(RewardModel reward)
	{
		rewardModel = reward;
		this.RewardItem.SetReward (reward);
		SetCard ();
	}

	/// <summary>
	/// 设置卡片信息
	/// </summary>
	private void SetCard()
	{
		// Both SetVip and SetReward call this, so the sprites follow the current VIP flag
		// whichever of them runs last.
		this.IsVipGo.SetActive (isVipCard);
		if (isVipCard) {
			this.BackCard.spriteName = BACK_CARD_NAME_VIP;
			this.FrontCard.spriteName = FRONT_CARD_NAME_VIP;
			Game.Singleton.SetSpriteName (this.BackCard, BACK_CARD_NAME_VIP);
			Game.Singleton.SetSpriteName (this.FrontCard, FRONT_CARD_NAME_VIP);
		} else {
			Game.Singleton.SetSpriteName (this.BackCard, BACK_CARD_NAME);
			Game.Singleton.SetSpriteName (this.FrontCard, FRONT_CARD_NAME);
		}
	}

	public void ShowRewardRect()
	{
		SetCardState (LightEffectEnable);
		this.RewardItem.gameObject.SetActive(true);
		
		if (OnStateCallback != null) 
		{
			this.OnStateCallback (index, 1);
		}
	}

	/// <summary>
	/// True shows the tip plus the light for the card type, VipLightGo for VIP and LightGo
	/// otherwise; false hides the tip and both lights.
	/// </summary>
	public void SetCardState(bool state)
	{
		this.GetTipsGo.SetActive(state);
        if (state)
        {
			this.LightGo.SetActive(!isVipCard);
			this.VipLightGo.SetActive(isVipCard);
        }
        else
        {
            this.LightGo.SetActive(false);
            this.VipLightGo.SetActive(false);
        }
	}
}
