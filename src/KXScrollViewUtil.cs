/*
 * Tracks the current item index of an NGUI wrapping scroll view and can advance it automatically.
 * Left and right calls drag the view to one end, fire their delegate lists, step the index with
 * wraparound over the child count and report it through mOnIndexChangeCallback. Centering on a
 * child sets the index from the child's number plus IndexOffset. While AutoSwitch is on, each
 * UIUpdate counts down and steps right every four seconds. Pressing the view pauses this, and
 * releasing restarts the countdown. Clicks report the current index through mOnIndexClickCallback.
 */
using UnityEngine;
using System.Collections.Generic;

public class KXScrollViewUtil : KXUI 
{
    public delegate void OnIndexChangeCallback(int index);
    public delegate void OnIndexClickCallback(int index);

    /// <summary>
    /// Seconds between automatic steps to the right.
    /// </summary>
    const float ChangeTimeValue = 4f;
    const int LEFT = 0;
    const int RIGHT = 1;

    public UIScrollView ScrollView;
    public UICenterOnChild mUICenterOnChild;
    public UIWrapContent mUIWrapContent;
    UIDragScrollView mUIDragScrollView;
    bool autoSwitch = false;
    int ItemCount;

    #region delegate
    public int IndexOffset;

    [HideInInspector]
    int index = 0;
    float ChangeTime = ChangeTimeValue;
    public OnIndexChangeCallback mOnIndexChangeCallback;
    public OnIndexClickCallback mOnIndexClickCallback;

    [HideInInspector]
    public List<EventDelegate> onLeftClick = new List<EventDelegate>();
    [HideInInspector]
    public List<EventDelegate> onRightClick = new List<EventDelegate>();
    #endregion

    #region property
    int offset = 530;
    #endregion

    #region mono
    protected override void UIAwake()
    {
        mUIDragScrollView = thisTransform.GetComponent<UIDragScrollView>();
        // ItemCount is read from the wrap content's children here; Reset reads it again after
        // children change.
        ItemCount = mUIWrapContent.transform.childCount;
        mUICenterOnChild.onCenter1 = OnCenterCallback;
        mUIDragScrollView.mOnClickListener = OnIndexClick;
        mUIDragScrollView.mOnPressListener = OnPressCallback;
        SetUpdateEnable(false);
    }
    #endregion

    #region util
    void OnPressCallback(bool p)
    {
        if (p)
        {
            AutoSwitch = false;
        }
        else 
        {
            AutoSwitch = true;
            ChangeTime = ChangeTimeValue;
        }
    }

    void OnIndexClick()
    {
        if (mOnIndexClickCallback != null)
        {
            mOnIndexClickCallback(index);
        }
    }

    public void OnLeftClick()
    {
        OnMoveLeft();
        EventDelegate.Execute(onLeftClick);
        // With 5 items, stepping left from index 0 gives 4, and OnRightClick from 4 gives 0.
        int tempIndex = index - 1;
        if (tempIndex < 0)
        {
            index = ItemCount - 1;
        }
        else 
        {
            index = tempIndex;
        }
        MoveCallback();
    }

    void OnCenterCallback(GameObject o, int i)
    {
        // With IndexOffset 2 and 5 items, centering child 4 gives (4 + 2) % 5 = 1. An ItemCount of
        // 0 makes the modulo throw DivideByZeroException.
        Index = (i + IndexOffset) % ItemCount;
        MoveCallback();
    }

    public void OnRightClick()
    {
        OnMoveRight();
        EventDelegate.Execute(onRightClick);
        int tempIndex = index + 1;
        if (tempIndex > ItemCount - 1)
        {
            index = 0;
        }
        else 
        {
            index = tempIndex;
        }
        MoveCallback();
    }

    void MoveCallback()
    {
        if (mOnIndexChangeCallback != null)
        {
            mOnIndexChangeCallback(index);
        }
    }

    /// <summary>
    /// 0 left, 1 right
    /// </summary>
    /// <param name="move"></param>
    public void OnMove(int move)
    {
        if (ScrollView != null)
        {
            // The direction becomes the horizontal drag amount: 0 moves to the left end and 1 to
            // the right.
            ScrollView.SetDragAmount(move, 0f);
        }
    }

    public void OnMoveLeft()
    {
        OnMove(LEFT);
    }

    public void OnMoveRight()
    {
        OnMove(RIGHT);
    }
    #endregion

    public void Reset(int position)
    {
        IndexOffset = position;
        ItemCount = mUIWrapContent.transform.childCount;
        mUIWrapContent.ReSet();
    }

    public void Remove(int position)
    {
        // DestroyImmediate removes the child at once, so the childCount read by Reset(0) no longer
        // includes the removed item.
        DestroyImmediate(this.mUIWrapContent.transform.GetChild(position).gameObject);
        // Reset(0) also sets IndexOffset back to 0.
        Reset(0);
    }

    public void Remove(int[] ps)
    {

    }

    /// <summary>
    /// Enabling touch also turns auto switching on, and disabling touch turns it off.
    /// </summary>
    public void SetTouchEnabled(bool t)
    {
        mUIDragScrollView.mTouchEnabled = t;
        AutoSwitch = t;
    }

    /// <summary>
    /// auto 自动开关
    /// </summary>
    public bool AutoSwitch 
    {
        get { return autoSwitch; }
        set { autoSwitch = value; }
    }

    [HideInInspector]
    public int Index 
    {
        get { return index; }
        set { index = value; }
    }

    protected override void UIUpdate()
    {
        if (autoSwitch)
        {
            // Time.deltaTime is subtracted each update, so the step comes after about four seconds
            // of real frames.
            ChangeTime -= Time.deltaTime;
            if (ChangeTime <= 0)
            {
                OnRightClick();
                // The timer restarts after each automatic step.
                ChangeTime = ChangeTimeValue;
            }
        }
    }

    public void SetUpdateEnable(bool enable)
    {
        UpdateEnable = enable;
    }
}
