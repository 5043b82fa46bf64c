/*
 * A Spine-driven effect: Initialize gathers every SkeletonAnimation under this transform, Replay
 * resets them and recomputes the duration before the base replay runs, and Destroy forgets them.
 * Size changes are ignored.
 */
using System.Collections.Generic;

public class SpineEffect : SpecialEffect
{
    private List<SkeletonAnimation> mSkeletonAnimations = new List<SkeletonAnimation>();

    public override EffectType GetActorType()
    {
        return EffectType.SpineAnimation;
    }

    public List<SkeletonAnimation> SkeletonAnimations
    {
        get
        {
            return mSkeletonAnimations;
        }
    }

    public override void Initialize()
    {
        AddAllChilds<SkeletonAnimation>(mSkeletonAnimations, this.transform);
        base.Initialize();
    }
    public override void Replay()
    {
        foreach (var skAni in mSkeletonAnimations)
        {
            skAni.Reset();
        }
        ComputeMaxDuration();
        base.Replay();
    }

    public override void SetSize(float size)
    {
    }
    public override void Destroy()
    {
        mSkeletonAnimations.Clear();
        base.Destroy();
    }

    /// <summary>
    /// A looping animation sets mDuration to -1, whatever follows it. Each non-looping one reads the
    /// animation on track 0 and raises mDuration if it is longer, so 1.2 s and 2.5 s give 2.5 when
    /// starting from a smaller value.
    /// </summary>
    private void ComputeMaxDuration()
    {
        foreach (var skAni in mSkeletonAnimations)
        {
            if (skAni.loop)
            {
                mDuration = -1;
                break;
            }
            else
            {
                float duration = skAni.state.GetCurrent(0).Animation.Duration;
                if (duration > mDuration)
                {
                    mDuration = duration;
                }
            }
        }
    }
}
