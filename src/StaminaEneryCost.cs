/*
 * Plays a three-stage Spine sequence. The first animation plays, then the second together with a
 * position tween, and the third starts once the tween ends. After the third, the end callback gets
 * null and buttons are enabled again. Lobby.KXButtonEnable is cleared for the run, and isPlay
 * blocks a second start, though a repeat call still replaces the callback. The callback also
 * receives each stage's animation name as that stage starts.
 */
using UnityEngine;


using System;

public class StaminaEneryCost : MonoBehaviour
{
    public const string STATE_1 = "energy_state1";
    public const string STATE_2 = "energy_state2";
    public const string STATE_3 = "energy_state3";
    public SkeletonAnimation mSkeletonAnimation;
    public TweenPosition mTweenPosition;
    private Action<string> mAnimationEndCallback;
    bool isPlay;

    public void SetAnimationEndCallback(Action<string> action)
    {
        mAnimationEndCallback = action;
    }

    public void StartAniamtion(Action<string> action)
    {
        SetAnimationEndCallback(action);
        if (isPlay)
        {
            // A start during a run still disables buttons and swaps the callback, so the final
            // null goes to the newer action.
            Lobby.KXButtonEnable = false;
            return;
        }
        isPlay = true;
        Lobby.KXButtonEnable = false;
        PlaySkeletonAnimation(false, STATE_1, State1EndCallback);
    }

    void State1EndCallback()
    {
        // Stage three waits on the tween rather than on the second animation, which is given no
        // callback.
        mTweenPosition.SetOnFinished(State2EndCallback);
        ResetTweenAnimAndPlay(mTweenPosition);
        PlaySkeletonAnimation(false, STATE_2);

    }

    void State2EndCallback()
    {
        PlaySkeletonAnimation(false, STATE_3, State3EndCallback);
    }

    void State3EndCallback()
    {
        if (mAnimationEndCallback != null)
        {
            mAnimationEndCallback(null);
        }
        else {
            KXDebug.LogError("动画结束但是没有设置回调 : SetAnimationEndCallback");
        }
        isPlay = false;
        Lobby.KXButtonEnable = true;
    }


    protected void ResetTweenAnimAndPlay(UITweener ut)
    {
        if (ut != null)
        {
            ut.ResetToBeginning();
            ut.PlayForward();
        }
    }

    void PlaySkeletonAnimation(bool loop, string animationName , System.Action callback = null)
    {
        // This is how the callback receives each stage name before the final null.
        if (mAnimationEndCallback != null)
        {
            mAnimationEndCallback(animationName);
        }
        mSkeletonAnimation.Reset();
        mSkeletonAnimation.loop = loop;
        mSkeletonAnimation.AnimationName = animationName;
        // The callback runs on the End event of any track of the skeleton's animation state.
        mSkeletonAnimation.state.End += delegate(Spine.AnimationState state, int trackIndex)
        {
            if (callback != null)
            {
                callback();
            }
        };
    }
}
