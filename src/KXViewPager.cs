/*
 * Lays out a list of GameObjects side by side as pages under a parent and moves between them by
 * dragging, by timer or through SetPosition. SetGameObjects must supply the list before UIStart
 * runs. UIStart clears the parent's existing children, reparents each page, takes the largest
 * sprite size as the page step and computes per-page positions. Dragging moves the parent
 * directly. On release, a drag of more than half a page, or a press shorter than half a second,
 * changes Position by one, and a tween slides the parent to that page. UIUpdate advances one page
 * every four seconds while updates are enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class KXViewPager : KXUI 
{
    public delegate void ViewPagerdelegate(int index, GameObject o);
    public ViewPagerdelegate KXViewPagerdelegate;

    const float ChangeTimeValue = 4f;

    #region GameObject
    public GameObject ItemsParentsGo;
    #endregion
    #region Transform
    Transform ItemsTransform;
    #endregion
    #region TweenPosition
    TweenPosition ItemsTp;
    #endregion
    #region List GameObject
    List<GameObject> GoList; 
    #endregion
    #region private property
    /// <summary>
    /// False while there are no items; the drag, press, click and update handlers then return
    /// early.
    /// </summary>
    bool IsCanHandler   = false;

    /// <summary>
    /// The largest sprite width and height among the pages; MaxX is also the horizontal step
    /// between pages. They only grow and are never reset.
    /// </summary>
    float MaxX          = 0;
    float MaxY          = 0;
    /// <summary>
    /// Horizontal drag added up since the last press.
    /// </summary>
    float OffsetX       = 0;
    int position        = 0;
    #endregion
    #region Pulbic property
    [HideInInspector]
    public bool MinTouchMode = false;
    float ChangeTime = ChangeTimeValue;
    float PressStartTime;
    float PressEndTime;

    /// <summary>
    /// A press shorter than this many seconds counts as a swipe, whatever its distance.
    /// </summary>
    float ValidTimeDiff = 0.5f;
    int itemCount = 0;
    #endregion

    #region get set
    /// <summary>
    /// 获取Item的数量
    /// </summary>
    int ItemCount { 
        get { return itemCount; }
        set {
            itemCount = value;
            if (value > 0)
            {
                IsCanHandler = true;
            }
            else 
            {
                IsCanHandler = false;
            }
        }
    }

    public int Position
    {
        get { return position; }
        set
        {
            // Wraps by a single step: with 3 items, -1 becomes 2 and 3 becomes 0, but 5 also
            // becomes 0.
            if (value < 0)
            {
                value = ItemCount - 1;
            }
            else if (value > ItemCount - 1)
            {
                value = 0;
            }
            position = value;
        }
    }
    #endregion

    #region K mono
    protected override void UIStart()
    {
        UIEventListener mUIEventListener = UIEventListener.Get(gameObject);
        mUIEventListener.onDrag     = KXonDrag;
        mUIEventListener.onPress    = KXonPress;
        mUIEventListener.onClick    = KXonClick;
        if (ItemsTransform == null)
        {
            ItemsTransform = ItemsParentsGo.transform;
        }
        if (ItemsTp == null)
        {
            ItemsTp = ItemsParentsGo.GetComponent<TweenPosition>();
        }
        // Iterating a Transform yields its child Transforms; their objects go at the end of the
        // frame, so the layout below takes the items from GoList, not from the children.
        foreach (Transform child in ItemsTransform)
        {
            Destroy(child.gameObject);
        }

        if (ItemsParentsGo != null)
        {
            foreach (GameObject go in GoList)
            {
                Transform t = go.transform;
                UISprite us = go.GetComponent<UISprite>();
                if (MaxX < us.width)
                {
                    MaxX = us.width;
                }
                if (MaxY < us.height)
                {
                    MaxY = us.height;
                }
                t.parent            = ItemsTransform;
                // Pages start at the parent's origin; InitPosition then spreads them out.
                t.localPosition     = Vector2.zero;
                t.localScale        = Vector3.one;
            }
        }

        // ItemCount is set before Position because the Position setter wraps against it.
        ItemCount = GoList.Count;
        Position = 0;
        InitPosition();

        SetUpdateEnable(false);
    }
    #endregion

    #region Remove Add item
    public void SetGameObjects(List<GameObject> oList)
    {
        this.GoList = oList;
    }

    /// <summary>
    /// Only removes and recounts; Position and the layout stay as they are until Reset.
    /// </summary>
    public void RemoveItem1(int index)
    {
        // Removes the child and the GoList entry at the same index, so the two orders must match.
        DestroyImmediate(ItemsTransform.GetChild(index).gameObject);
        this.GoList.RemoveAt(index);
        ItemCount = GoList.Count;
    }

    public void Reset()
    {
        ItemCount = GoList.Count;
        Position = 0;
        InitPosition();
    }
    #endregion

    #region remove item
    // 删除某一个
    public void RemoveItem(int index)
    {
        // Automatic paging is paused while a page is removed and the layout rebuilt, then switched
        // back on.
        this.SetUpdateEnable(false);

        DestroyImmediate(ItemsTransform.GetChild(index).gameObject);
        this.GoList.RemoveAt(index);
        ItemCount = GoList.Count;
        Position = 0;
        InitPosition();
        this.SetUpdateEnable(true);
    }
    #endregion

    #region UIEvent
    void KXonDrag(GameObject go, Vector2 delta)
    {
        if (!IsCanHandler)
        {
            return;
        }
        OffsetX += delta.x;

        // Drag beyond one page width from the press point is not applied, though OffsetX keeps
        // adding up.
        if (Mathf.Abs(OffsetX) <= MaxX)
        {
            // Clamps the parent between 0 (first page) and -MaxX * (ItemCount - 1) (last page);
            // with MaxX 300 and 4 items that is -900 to 0.
            float x = Mathf.Clamp(ItemsTransform.localPosition.x + delta.x, -MaxX * (ItemCount - 1), 0);
            float y = ItemsTransform.localPosition.y;
            float z = ItemsTransform.localPosition.z;
            ItemsTransform.localPosition = new Vector3(x, y, z);
        }
    }

    void KXonPress(GameObject go, bool state)
    {
        if (!IsCanHandler)
        {
            return;
        }
        if (state)
        {
            OffsetX = 0;
            PressStartTime = Time.time;
            SetUpdateEnable(false);
        }
        else 
        {
            PressEndTime = Time.time;
            // With MaxX 300, releasing after a 160 drag turns the page, as does any drag released
            // within 0.5 s. A rightward drag (positive) goes back one page and wraps from the
            // first page to the last.
            if (Mathf.Abs(OffsetX) > MaxX / 2 || CheckPressTimeDiff())
            {
                if (OffsetX > 0)
                {
                    Position--;
                }
                else if (OffsetX < 0)
                {
                    Position++;
                }
            }
            // The slide plays even when the page is unchanged, so the parent springs back to the
            // current page.
            UpdatePositionAnimation();
            ChangeTime = ChangeTimeValue;
            SetUpdateEnable(true);
        }
    }

    void KXonClick(GameObject go)
    {
        // The auto-advance countdown restarts on any click, even with no items.
        ChangeTime = ChangeTimeValue;
        if (!IsCanHandler)
        {
            return;
        }
        // In MinTouchMode taps are not reported, though ClickCallback can still be called
        // directly.
        if (!MinTouchMode)
        {
            ClickCallback();
        }
    }

    public void ClickCallback()
    {
        if (KXViewPagerdelegate != null)
        {
            KXViewPagerdelegate(Position, GoList[Position]);
        }
    }
    #endregion

    #region util
    bool CheckPressTimeDiff()
    {
        return PressEndTime - PressStartTime < ValidTimeDiff;
    }

    /// <summary>
    /// Set position 等同于 Position
    /// 提供多 
    /// </summary>
    /// <param name="p"></param>
    public void SetPosition(int p)
    {
        Position = p;
        UpdatePosition();
    }

    List<Vector3> v3List = new List<Vector3>();
    List<Vector3> updateV3List = new List<Vector3>();

    void InitPosition()
    {
        v3List.Clear();
        updateV3List.Clear();
        for (int i = 0, length = ItemCount; i < length; i++)
        {
            Transform t = GoList[i].transform;
            // Page i sits at x = i * MaxX and its parent target is the negative; with MaxX 300,
            // page 2 is at 600 and showing it moves the parent to -600.
            Vector3 v = new Vector3(i * MaxX, t.localPosition.y, t.localPosition.z);
            Vector3 v1 = new Vector3(i * -MaxX, ItemsTransform.localPosition.y, ItemsTransform.localPosition.z);
            t.localPosition = v;
            v3List.Add(v);
            updateV3List.Add(v1);
        }
    }

    void UpdatePosition()
    {
        // updateV3List holds the parent's target for each page, the mirror of the child offsets.
        ItemsTransform.localPosition = updateV3List[Position];
    }

    void UpdatePositionAnimation()
    {
        // The slide starts from wherever dragging left the parent.
        ItemsTp.from = ItemsTransform.localPosition;
        ItemsTp.to = updateV3List[Position];
        ResetTweenAnimAndPlay(ItemsTp);
    }

    #endregion

    protected override void UIUpdate()
    {
        if (!IsCanHandler)
        {
            return;
        }
        // While updates are disabled the countdown is held at its full value, so it starts fresh
        // once they are enabled.
        if (UpdateEnable)
        {
            ChangeTime -= Time.deltaTime;
            if (ChangeTime <= 0)
            {
                // After the last page this wraps to the first.
                Position++;
                UpdatePositionAnimation();
                ChangeTime = ChangeTimeValue;
            }
        }
        else 
        {
            ChangeTime = ChangeTimeValue;
        }
    }

    public void SetUpdateEnable(bool enable)
    {
        this.UpdateEnable = enable;
    }

    public void AutoPlayEnbale(bool enbale)
    {
        
    }
}
