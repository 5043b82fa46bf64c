/*
 * Makes a GameObject act as an animated NGUI button. UIStart hooks press and click, creates a
 * scale tween and makes sure the object has a widget. Pressing plays a click sound and tweens the
 * scale up to 1.2. Releasing tweens it back to 1. A click runs the registered onSpineClick
 * delegates and, when buttonName is set, sends an event text built around that name through
 * DCEvent. Both handlers act only while the global Lobby.KXButtonEnable flag is true.
 */
using UnityEngine;
using System.Collections.Generic;

public class KXButton : KXUI
{
    UIEventListener mUIEventListener;
    TweenScale mTweenScale;
    public int depth = 1;
    public string buttonName = string.Empty;
    [HideInInspector]
    public List<EventDelegate> onSpineClick = new List<EventDelegate>();
    Vector3 vOne = new Vector3(1f, 1f, 1f);
    float scale = 1.2f;
    float duration = 0.2f;
    Vector3 vTo;

    protected override void UIStart()
    {
        mUIEventListener = UIEventListener.Get(gameObject);
        mUIEventListener.onPress = onPress;
        mUIEventListener.onClick = onClick;
        // The tween starts with from and to both set to the current scale, so creating it changes
        // nothing visible until playAnim sets a target.
        mTweenScale = UITweener.Begin<TweenScale>(gameObject, duration);
        mTweenScale.from = thisTransform.localScale;
        mTweenScale.to = thisTransform.localScale;
        UIWidget uiw = gameObject.GetComponent<UIWidget>();
        // depth is applied only to a widget added here; an existing widget keeps its own depth.
        if (uiw == null)
        {
            uiw = gameObject.AddComponent<UIWidget>();
            uiw.depth = depth;
        }
        vTo = new Vector3(this.scale, this.scale, this.scale);
    }

    void onPress(GameObject gameObject, bool isPressed)
    {
        if (Lobby.KXButtonEnable)
        {
            playAnim(isPressed);
        }
    }

    void onClick(GameObject gameObject)
    {
        if (Lobby.KXButtonEnable)
        {
            EventDelegate.Execute(onSpineClick);
            if (!StringUtil.IsNull(buttonName))
            {
                DCEvent.onEvent("点击" + buttonName + "按钮");
            }
        }
    }

    void playAnim(bool isPressed)
    {
        // Starting from the current scale lets a release in the middle of the press tween shrink
        // from where the object stopped rather than jumping.
        mTweenScale.from = thisTransform.localScale;     
        if (isPressed)
        {
            SoundEffectManager.Singleton.PlaySoundEffect("SE_Button_Click");
            mTweenScale.to = vTo;
        }
        else
        {
            mTweenScale.to = vOne;
        }
        mTweenScale.ResetToBeginning();
        mTweenScale.PlayForward();
    }
}
