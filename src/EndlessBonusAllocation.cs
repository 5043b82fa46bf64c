/*
 * Waits a fixed time after each Reset, then activates and launches every bonus gem the given
 * BonusGemManager holds, and reports itself finished. The constructor calls Reset so the wait
 * starts from zero.
 */
using Core.Data;
using UnityEngine;

/// <summary>
/// 无限模式奖励分配
/// </summary>
public class EndlessBonusAllocation
{
    public enum BonusType
    {
        Gem,
    }

    public BonusType award;
    private float mTimeDt = 0;
    private int mItemIndex = 0;
    private BonusGemManager mBonusGemManager;

    public bool Finish = false;

    private float mWaitTime = 5.0f;
    private int mItemCount = 4;
    public EndlessBonusAllocation(BonusGemManager bonusGemManager)
    {
        mBonusGemManager = bonusGemManager;
        Reset();
    }

    /// <summary>
    /// 逐帧更新
    /// </summary>
    public bool Update(float dt)
    {
        mTimeDt += dt;
        // With mWaitTime 5, the gems appear on the first update after more than 5 seconds have
        // built up. Each later call creates them again until Reset clears mTimeDt.
        if (mTimeDt > mWaitTime)
        {
            CreateItem();
            
            Finish = true;
        }
        return Finish;
    }
    /// <summary>
    /// 重复使用的条件
    /// </summary>
    public void Reset()
    {
        Finish = false;
        mTimeDt = 0;
        mItemIndex = 0;
    }

    public void CreateItem()
    {
        
        for (int i = 0; i < mBonusGemManager.BonusGems.Count; ++i)
        {
            mBonusGemManager.BonusGems[i].gameObject.SetActive(true);
            mBonusGemManager.BonusGems[i].DropInitialVeloc = 15f;
            mBonusGemManager.BonusGems[i].Initialize();
        }
    }
}
