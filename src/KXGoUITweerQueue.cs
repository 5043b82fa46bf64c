/*
 * Plays a queue of NGUI tweens one after another and then runs a callback. Build picks a
 * GameObject queue, which GoPlay plays, or a tweener queue, which UtPlay plays. Each step dequeues
 * one item, sets its finish handler to the same play method and starts it, so each finished tween
 * starts the next step. When the queue is empty, or an item is null or has no tween, the callback
 * runs and the chain stops, even if items remain.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//callback动画播放（单个）队列
// 动画类型 NGUI提供的UITweener， 分别是
// 透明TweenAlpha
// 位置TweenPosition
// 缩放TweenScale
// 旋转TweenRotation
public class KXGoUITweerQueue 
{
    private KXGoUITweerQueue(Queue<GameObject> GoQueue, Action Callback)
    {
        this.GoQueue = GoQueue;
        this.Callback = Callback;
    }

    private KXGoUITweerQueue(Queue<UITweener> UtQueue, Action Callback)
    {
        this.UtQueue = UtQueue;
        this.Callback = Callback;
    }

    public static KXGoUITweerQueue Build(Queue<GameObject> GoQueue, Action Callback)
    {
        return new KXGoUITweerQueue(GoQueue, Callback);
    }

    public static KXGoUITweerQueue Build(Queue<UITweener> UtQueue, Action Callback)
    {
        return new KXGoUITweerQueue(UtQueue, Callback);
    }

    private Queue<UITweener> UtQueue { get; set; }

    private Queue<GameObject> GoQueue { get; set; }

    private Action Callback { get; set; }

    public void GoPlay()
    {
        // An instance built from a tweener queue has GoQueue null, so calling GoPlay on it only
        // runs the callback.
        if (GoQueue != null && GoQueue.Count > 0)
        {
            GameObject go = GoQueue.Dequeue();
            if (go != null)
            {
                KXDebug.Log(go.name);
                bool isHasTween = false;
                TweenAlpha tv       = go.GetComponent<TweenAlpha>();
                TweenScale ts       = go.GetComponent<TweenScale>();
                TweenPosition tp    = go.GetComponent<TweenPosition>();
                TweenRotation tr    = go.GetComponent<TweenRotation>();

                // Only the first tween found, in the order alpha, scale, position, rotation, gets
                // the finish handler. Every tween present is reset and played, so the next item
                // starts when that first tween ends.
                if (tv != null)
                {
                    isHasTween = true;
                    tv.SetOnFinished(GoPlay);
                }
                else if (ts != null)
                {
                    isHasTween = true;
                    ts.SetOnFinished(GoPlay);
                }
                else if (tp != null)
                {
                    isHasTween = true;
                    tp.SetOnFinished(GoPlay);
                }
                else if (tr != null)
                {
                    isHasTween = true;
                    tr.SetOnFinished(GoPlay);
                }

                if (isHasTween)
                {
                    ResetTweenAnimAndPlay(tv);
                    ResetTweenAnimAndPlay(ts);
                    ResetTweenAnimAndPlay(tp);
                    ResetTweenAnimAndPlay(tr);
                }
                else
                {
                    EventCallback();
                }
            }
            else
            {
                EventCallback();
            }
        }
        else
        {
            EventCallback();
        }
    }

    private void EventCallback()
    {
        if (Callback != null)
        {
            Callback();
        }
    }

    protected void ResetTweenAnim(UITweener ut)
    {
        if (ut != null)
        {
            ut.ResetToBeginning();
        }
    }
    /** 播放 ut */
    protected void PlayTweenAnim(UITweener ut)
    {
        if (ut != null)
        {
            ut.PlayForward();
        }
    }
    /** 重置并且播放 ut */
    protected void ResetTweenAnimAndPlay(UITweener ut)
    {
        if (ut != null)
        {
            ut.ResetToBeginning();
            ut.PlayForward();
        }
    }

    /// <summary>
    /// Finishing a tweener continues with UtPlay, which plays the next tweener in UtQueue.
    /// </summary>
    public void UtPlay()
    {
        // UtPlay is the UtQueue counterpart of GoPlay: it ends the chain on an empty queue or a
        // null entry.
        if (UtQueue != null && UtQueue.Count > 0)
        {
            UITweener ut = UtQueue.Dequeue();
            if (ut != null)
            {
                // The finish handler is set before the tween restarts, so the end of this run
                // calls back into UtPlay.
                ut.SetOnFinished(UtPlay);
                ResetTweenAnimAndPlay(ut);
            }
            else
            {
                Callback();
            }
        }
        else
        {
            Callback();
        }
    }
}
