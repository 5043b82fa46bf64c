/*
 * Displays one stage marker on a chapter map. SetStageInfo keeps the StageInfo, builds the padded
 * stageString and the chapter-stage label, and works out whether the stage is open and how many
 * stars it earned. setStage then caches the animation components and paints the marker through
 * setStageStatus and the stars through setStar. OnClickListener forwards taps to the callback from
 * setOnClickListener only while the stage is open.
 */
using System;
using UnityEngine;

/// <summary>
/// 关卡项
/// </summary>
public class KXStageItem : KXUI
{

    public UISprite mStageStatus;// 通关状态星星
    public GameObject mStarGroup;
    public UISprite mStar1;
    public UISprite mStar2;
    public UISprite mStar3;
    public UILabel mNum;// 关卡数量显示
    public KXButton kxButton;
    
	public GameObject mAnimationGo; //显示在正在通关的关卡上面的动画

	public GameObject mBossEffect;

	private UISprite mAnimationSprite;
	private TweenScale mAnimationTs;
	private TweenAlpha mAnimationTa;

    /// <summary>
    /// Set by setStage and checked by OnClickListener, so locked stages ignore taps.
    /// </summary>
    private bool mStatus;// 关卡是否可以选择状态
	
    private Action<KXStageItem> mClickCallback; //回调
	
	[HideInInspector]
	public string stageString = string.Empty;
	
	private StageInfo stageInfo;
	public StageInfo StageInfo {
		get{return stageInfo;}
	}
	public void SetStageInfo(StageInfo si,int maxStage)
	{
		stageInfo = si;
		
		this.setStageId(si.StageID);

        if (mNum != null)
        {
            // Chapter 2, sub-stage 5 shows as 2-5.
            mNum.text = si.ChapterID + "-" + si.MinSID;
        }
        kxButton.buttonName = "关卡" + stageInfo.ChapterID + "-" + stageInfo.MinSID;
		bool status = false;
		int star = 0;
		// Only stages up to one past maxStage can be open. With maxStage 12, stage 13 may be open,
		// while stage 14 stays locked with no stars.
		if(stageInfo.StageID <= (maxStage + 1))
		{
			// A stored result supplies the best star count; availability still comes from
			// IsAvailable in both branches.
			if(si.Result != null)
			{
				
				status = true;
				status = stageInfo.IsAvailable;
				star = si.Result.StageBestStars;
				
			}else{
				status = stageInfo.IsAvailable;
			}
		}
		this.setStage(star,status,stageInfo.SDifficulty);
	}
	
	
	
    /// <summary>
    /// Pads the ID to three digits, so 7 becomes "007"; IDs of three or more digits stay as they
    /// are. Each call replaces the old text.
    /// </summary>
    private void setStageId(int stage)
    {
        stageString = string.Empty;
        int digitCount = stage.ToString().Length;
        if (digitCount < 3)
        {
            for (int i = 0; i < (3 - digitCount); i++)
            {
                stageString += "0";
            }
        }
        stageString += stage;
    }

	
	
	private void setStage(int star, bool status,StageDifficulty s)
	{
		this.mStatus = status;
		
		// The lookups on mAnimationGo must come before setStageStatus, because it writes to
		// mAnimationSprite.
		if(this.mAnimationTs == null)
		{
			this.mAnimationTs = this.mAnimationGo.GetComponent<TweenScale>();
		}
		
		if(this.mAnimationTa == null)
		{
			this.mAnimationTa = this.mAnimationGo.GetComponent<TweenAlpha>();
		}

		if(this.mAnimationSprite == null)
		{
			this.mAnimationSprite = this.mAnimationGo.GetComponent<UISprite>();
		}

        setStageStatus(status,s);
        setStar(star, status);

	}

    public void setOnClickListener(Action<KXStageItem> callback)
    {
        mClickCallback = callback;
    }

    private void setStar(int star, bool status)
    {
        if (mStarGroup != null)
        {
            //打开时
            mStarGroup.SetActive(status);
			//设置动画和星星 
			//修改星星状态
            if (status == true)
            { 
				// Star counts outside 0 to 3 are treated as 0.
				if(star < 0 || star > 3)
				{
					star = 0;
				}
                // An open stage with no stars plays the scale and alpha animation in place of the
                // star row; 1 to 3 stars fill that many slots and leave the rest empty.
                if (star == 0)
                {
                    mAnimationGo.SetActive(true);
					ResetTweenAnimAndPlay(mAnimationTs);
					ResetTweenAnimAndPlay(mAnimationTa);
                    //设置animation并且播放
					mStarGroup.SetActive(false);
                }
                else
                {
					mAnimationGo.SetActive(false);
                    if (star == 1)
                    {
						Game.Singleton.SetSpriteName(mStar1,"result_star_");
						Game.Singleton.SetSpriteName(mStar2,"result_star_empty");
						Game.Singleton.SetSpriteName(mStar3,"result_star_empty");
                    }
                    else if (star == 2)
                    {
						Game.Singleton.SetSpriteName(mStar1,"result_star_");
						Game.Singleton.SetSpriteName(mStar2,"result_star_");
						Game.Singleton.SetSpriteName(mStar3,"result_star_empty");
                    }
                    else if (star == 3)
                    {
						Game.Singleton.SetSpriteName(mStar1,"result_star_");
						Game.Singleton.SetSpriteName(mStar2,"result_star_");
						Game.Singleton.SetSpriteName(mStar3,"result_star_");
                    }
                }
            }
            else
            {
                //关闭时
				mAnimationGo.SetActive(false);
            }
        }
		
    }

    private void setStageStatus(bool status,StageDifficulty s)
    {
        // Nothing changes, mNum included, when mStageStatus is unassigned.
        if (mStageStatus != null)
        {
            if (status == true)
            {
                mNum.gameObject.SetActive(true);
				// A positive PortraitID takes the boss sprite and boss effect, whatever the
				// difficulty.
				if(this.stageInfo.PortraitID > 0)
				{
					Game.Singleton.SetSpriteName(mStageStatus,"LevelMark_BOSS_active");
					Game.Singleton.SetSpriteName(mAnimationSprite,"LevelMark_BOSS_active");
					this.SetGOActive(this.mBossEffect, true);
				}
				else
				{
					this.SetGOActive(this.mBossEffect, false);
					// EASY maps to the Normal sprite, NORMAL to Elite and HARD to Master; any
					// other difficulty leaves the previous sprites in place.
					if (s == StageDifficulty.EASY)
					{
						Game.Singleton.SetSpriteName(mStageStatus,"LevelMark_Normal_active");
						Game.Singleton.SetSpriteName(mAnimationSprite,"LevelMark_Normal_active");
					}
					else if (s == StageDifficulty.NORMAL)
					{
						Game.Singleton.SetSpriteName(mStageStatus,"LevelMark_Elite_active");
						Game.Singleton.SetSpriteName(mAnimationSprite,"LevelMark_Elite_active");
					}
					else if (s == StageDifficulty.HARD)
					{
						Game.Singleton.SetSpriteName(mStageStatus,"LevelMark_Master_active");
						Game.Singleton.SetSpriteName(mAnimationSprite,"LevelMark_Master_active");
					}
				}
            }
            else
            {
				// A locked stage hides its number and boss effect and shows a locked sprite, the
				// boss one when PortraitID is positive.
				this.SetGOActive(this.mBossEffect, false);
                mNum.gameObject.SetActive(false);
				if(this.stageInfo.PortraitID > 0)
				{
					Game.Singleton.SetSpriteName(mStageStatus,"BOSSLevelMark_locked");
				}
				else
				{
					Game.Singleton.SetSpriteName(mStageStatus,"LevelMark_locked");
				}
            }
        }
    }
	
	public void  OnClickListener() {
        if (mStatus && mClickCallback != null)
        {
            mClickCallback(this);
        }
	}
}
