/*
 * Marks one tab of a set as selected by NGUI depth. Each tab object has Normal and Select child
 * widgets. When selected, Select draws above Normal; otherwise Select sits one depth below Normal.
 * UIStart builds the widget pairs and applies the selected look to CurrentSelect and the normal
 * look to every other tab.
 */
using UnityEngine;

public class KXUITab : KXUI {

    public GameObject[] TabGoItems;

    public int NormalDepth = 3;
    public int SelectDepth = 4;

    [HideInInspector]
    public int CurrentSelect = 0;

    struct TabItem
    { 
        public UIWidget NormalUI;
        public UIWidget SelectUI;
    }

    TabItem[] TabItems;

    protected override void UIStart()
    {
        if (TabGoItems != null && TabGoItems.Length > 0)
        { 
            int len = TabGoItems.Length;
            TabItems = new TabItem[len];
            for (int i = 0; i < len; i++)
            {
                Transform mParent = TabGoItems[i].transform;
                TabItem mTabItem;
                // Each tab object needs children named Normal and Select that carry widgets.
                mTabItem.NormalUI = mParent.FindChild("Normal").GetComponent<UIWidget>();
                mTabItem.SelectUI = mParent.FindChild("Select").GetComponent<UIWidget>();
                if (i == CurrentSelect)
                {
                    Select(mTabItem);
                }
                else
                {
                    Normal(mTabItem);
                }
                TabItems[i] = mTabItem;
            }
        }
    }

    void AddClick(UIWidget ui)
    {
        UIEventListener mUIEventListener = UIEventListener.Get(ui.gameObject);
        mUIEventListener.onClick = ItemClick;
    }

    void ItemClick(GameObject gameObject)
    {
        // Resets the currently selected tab to its normal look; CurrentSelect itself is left
        // unchanged.
        Normal(TabItems[CurrentSelect]);
    }

    void Select(TabItem ti)
    {
        ti.NormalUI.depth = NormalDepth;
        // With the defaults, Normal is at depth 3 and Select at 4, in front.
        ti.SelectUI.depth = SelectDepth;
    }

    void Normal(TabItem ti)
    {
        ti.NormalUI.depth = NormalDepth;
        // With NormalDepth 3, Select drops to depth 2, behind Normal.
        ti.SelectUI.depth = NormalDepth - 1;
    }
}
