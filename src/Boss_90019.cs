/*
 * A boss that sets up its animator and a behavior state machine from BossBehaviors_90019 at
 * initialization. At game start it finds the cabin skeleton among the Spine animations. Each
 * frame, while the behavior index is at or above Attack1, it turns that cabin toward the player
 * character. Attack-state changes raise the turn speed.
 */
using UnityEngine;


/// <summary>
/// 终极BOSS
/// </summary>
public class Boss_90019 : Boss
{
    /// <summary>
    /// 转速
    /// </summary>
    private float mTurnSpeed = 1.0f;

	private SkeletonAnimation mSkeletonAnimation;

    public override void OnGameInitialize()
    {
        mAnimator = new BossAnimator();
        mAnimator.Initialize(gameObject);
        mBehaviorFSM = new ActorBehaviorFSM(this);
        mBehaviorProvider = new BossBehaviors_90019();
        mBehaviorProvider.InitializeFSM(mBehaviorFSM);
        mBehaviorFSM.Start((int)BossBehaviors_90019.BehaviorIndex.Refresh);
    }

    public override void OnGameStart()
    {
        base.OnGameStart();

        BossAnimator ba = mAnimator as BossAnimator;
        for(var i = 0 ; i < ba.SpineAnims.Count ; ++i )
        {

                    // The cabin is matched by its skeleton data asset name and the first match
                    // wins. If nothing matches, mSkeletonAnimation stays null and the code only
                    // logs an error.
                    if (ba.SpineAnims[i].skeletonDataAsset.name == "Boss_TANKCabin SkeletonData")
                    {
                        mSkeletonAnimation = ba.SpineAnims[i];
                        break;
                    }

        }

        if (mSkeletonAnimation == null)
        {
			  KXDebug.LogError("找不到Boss_TANKCabin body!");
        }
        // Subscribing here means that every later attack-state change updates mTurnSpeed.
        mAttackStateArgs += AttackStateChange;
    }
    
    public override void OnGameUpdate(float dt)
    {
        base.OnGameUpdate(dt);
        if (BehaviorFSM.CurrentBehavior >= (int)BossBehaviors_90019.BehaviorIndex.Attack1 && GameScene.Singleton.mSuperMan != null)
        {
            Vector3 dir = mSkeletonAnimation.transform.position - GameScene.Singleton.mSuperMan.transform.position;
            Quaternion look = Quaternion.LookRotation(dir.normalized, Vector3.up);
            // dir points from the player character toward the cabin. Only the yaw of that look
            // rotation is kept, and the X angle is pinned at 90 degrees.
            Quaternion Rotation = Quaternion.Euler(new Vector3(90f, look.eulerAngles.y, 0f));
            // Lerp eases toward the target each frame. At speed 1 and dt 0.016, it closes about
            // 1.6% of the remaining gap.
            mSkeletonAnimation.transform.rotation = Quaternion.Lerp(mSkeletonAnimation.transform.rotation, Rotation, mTurnSpeed * dt);
        }
       
    }

    void AttackStateChange(Boss boss,int index)
    {
        // Index 0 gives speed 1, index 1 gives 3 and index 2 gives 5.
        mTurnSpeed = 1 + index * 2;
    }
}
