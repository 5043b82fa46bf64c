/*
 * Animator of a boss made of several Spine skeletons (hull, cabin, turrets): every
 * SkeletonAnimation under the boss plays the animation of the state together.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps every Spine skeleton found under the boss on the same state: loop, animation name and time
/// scale are written to each one in turn, so hull, cabin and turrets start and stop together.
/// </summary>
public class BossAnimator : ActorAnimator
{
    private List<SkeletonAnimation> mSpineAnims = new List<SkeletonAnimation>();
    /// <summary>
    /// The getter returns the last value set here, not a value read back from the skeletons.
    /// </summary>
    private bool mBossLoop;

    public List<SkeletonAnimation> SpineAnims { get { return mSpineAnims; } }

    public override bool loop
    {
        get { return mBossLoop; }
        set
        {
            mBossLoop = value;
            for (int i = 0; i < mSpineAnims.Count; i++)
                mSpineAnims[i].loop = value;
        }
    }

    public override void Initialize(GameObject chrObj)
    {
        base.Initialize(chrObj);
        // Clearing first keeps a second Initialize from listing the same skeletons twice.
        mSpineAnims.Clear();
        // Passing true includes inactive children, so skeletons that are hidden now still follow
        // later state changes.
        mSpineAnims.AddRange(chrObj.GetComponentsInChildren<SkeletonAnimation>(true));
    }

    public override void SwitchAnimation(int st, float playbackSpeed = 1f)
    {
        mCurrentState = st;
        // Kept so SyncGameSceneTimeScale can rebuild the time scale when the scene's scale
        // changes.
        mPlaybackSpeed = playbackSpeed;
        string name = GetAnimNameByState(st);
        for (int i = 0; i < mSpineAnims.Count; i++)
        {
            // For example, a playback speed of 1.5 with a game time scale of 0.5 gives each
            // skeleton 0.75.
            mSpineAnims[i].timeScale = playbackSpeed * GameScene.Singleton.GameTimeScale;
            mSpineAnims[i].AnimationName = name;
        }
    }

    public override void SyncGameSceneTimeScale()
    {
        for (int i = 0; i < mSpineAnims.Count; i++)
            mSpineAnims[i].timeScale = mPlaybackSpeed * GameScene.Singleton.GameTimeScale;
    }

    public override string GetAnimNameByState(int st)
    {
        switch (st)
        {
            case ACTOR_ANIMATION.IDLE:
                return "idle";
            case ACTOR_ANIMATION.TRANSFORM:
                return "transform";
            // Every state other than IDLE and TRANSFORM plays the same attack animation.
            default:
                return "attack";
        }
    }
}
