/*
 * Makes a Spine object act as a button by scaling it. On start it records the skeleton's loop flag
 * and animation name, hooks press and click, prepares a scale tween and adds a widget. Pressing
 * tweens the object toward 0.8 of its size over 0.2 seconds, and releasing tweens it back to 1. A
 * click runs the registered onSpineClick delegates. playStandBy restores the recorded animation
 * while no press is held.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpineButton2 : MonoBehaviour
{
    UIEventListener m_UIEventListener;
    private SkeletonAnimation m_spine_anim;
    private GameObject m_spine_object;

    public float scale = 0.8f;
    public float duration = 0.2f;
    private Vector3 vOne = new Vector3(1f, 1f, 1f);
    
    [HideInInspector]
    public List<EventDelegate> onSpineClick = new List<EventDelegate>();

    bool isSyncPlay = false;
    bool isLoop = false;
    string animName = string.Empty;
    TweenScale mTweenScale;
    Transform thisTtransform;


    #region mono

    // Use this for initialization
    void Start()
    {
        thisTtransform = transform;
        m_spine_anim = GetComponent<SkeletonAnimation>();
        m_spine_object = m_spine_anim.gameObject;
        // Recorded at start so playStandBy can restore the starting animation and its looping.
        isLoop = m_spine_anim.loop;
        animName = m_spine_anim.AnimationName;
        m_UIEventListener = UIEventListener.Get(gameObject);
        m_UIEventListener.onPress = onPress;
        m_UIEventListener.onClick = onClick;
        mTweenScale = UITweener.Begin<TweenScale>(gameObject, duration);
        mTweenScale.from = thisTtransform.localScale;
        mTweenScale.to = thisTtransform.localScale;
        // The widget is added without checking for an existing one, unlike KXButton.
        gameObject.AddComponent<UIWidget>();
        // vTo uses scale as it was at Start; later changes to scale have no effect.
        vTo = new Vector3(this.scale, this.scale, this.scale);
    }
    #endregion

    void onPress(GameObject gameObject, bool isPressed)
    {
        if (isPressed)
        {
            isSyncPlay = true;
            playAnim(isPressed);
        }
        else
        {
            isSyncPlay = false;
            playAnim(isPressed);
        }
    }

    //如果A键的按压和释放动画都播放结束，但是玩家还没点，那么就会播放standby状态
    void playStandBy()
    {
        if (!isSyncPlay)
        {
            m_spine_anim.loop = isLoop;
            m_spine_anim.AnimationName = animName;
        }
    }

    Vector3 vTo;

    void onClick(GameObject gameObject)
    {
        EventDelegate.Execute(onSpineClick);
    }

    void playAnim(bool isPressed)
    {
        // Starting from the current scale keeps a quick release smooth when it interrupts the
        // press tween.
        mTweenScale.from = thisTtransform.localScale;
        if (isPressed)
        {
            mTweenScale.to = vTo;
        }
        else {
            mTweenScale.to = vOne;
        }

        mTweenScale.ResetToBeginning();
        mTweenScale.PlayForward();
    }
}
