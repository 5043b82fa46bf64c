/*
 * Drives a Spine skeleton as a button. Pressing plays the click animation once. Releasing plays
 * the release animation and, 0.2 seconds later, the looping standby animation, unless a new press
 * has come first. A click runs the registered onSpineClick delegates.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpineButton1 : MonoBehaviour
{
    UIEventListener m_UIEventListener;//组件管理器
    public SkeletonAnimation m_spine_anim;
    public string clickAnimName;
    public string releaseAnimName;
    public string standbyAnimName;
    bool isSyncPlay = false;//是否同步结束的标记

    [HideInInspector]
    public List<EventDelegate> onSpineClick = new List<EventDelegate>();

    #region mono

    // Use this for initialization
    void Start()
    {
        m_UIEventListener = UIEventListener.Get(gameObject);
        m_UIEventListener.onPress = onPress;
        m_UIEventListener.onClick = onClick;
    }
    #endregion

    void onPress(GameObject gameObject, bool isPressed)
    {
        if (isPressed)
        {
            // Marks a press in progress, which makes any pending playStandBy do nothing.
            isSyncPlay = true;
            playAnim(clickAnimName,false);
        }
        else
        {
            isSyncPlay = false;
            playAnim(releaseAnimName,false);
            Invoke("playStandBy", 0.2f);//动画时长暂时为0.33秒，这里预留0.2秒的时间，如果超过这个时间玩家都没点A，就会自动播放standby状态
        }
    }

    //如果A键的按压和释放动画都播放结束，但是玩家还没点，那么就会播放standby状态
    void playStandBy()
    {
        // isSyncPlay becomes true on the next press, which cancels the delayed standby.
        if (!isSyncPlay) playAnim(standbyAnimName,true);
    }

    //播放动画
    void playAnim(string animName,bool isLoop)
    {
        m_spine_anim.loop = isLoop;
        m_spine_anim.AnimationName = animName;
    }

    void onClick(GameObject gameObject)
    {
        EventDelegate.Execute(onSpineClick);
    }

    void playAnim(string animName, bool isLoop, System.Action callback)
    {
        if (m_spine_anim != null)
        {
            m_spine_anim.loop = isLoop;

            m_spine_anim.AnimationName = animName;
            if (callback != null)
            {
                // The callback runs on the End event of any track of the skeleton's animation
                // state.
                m_spine_anim.state.End += delegate(Spine.AnimationState state, int trackIndex)
                {
                    callback();
                };
            
            }
        }

    }
}
