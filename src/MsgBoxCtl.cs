/*
 * An entry in Game.mbc_lst whose id is its index in that list. Its panel depth is id plus 20, and
 * removing it shifts each later entry down one id and renews its depth. The panel and label are
 * looked up on first use.
 */
using UnityEngine;

public class MsgBoxCtl : MonoBehaviour
{

    public int id;
    UILabel _lb;
    UIPanel _panel;

    public UIPanel panel
    {
        get
        {
            if (_panel == null)
            {
                _panel = transform.GetComponent<UIPanel>();
            }

            return _panel;
        }
    }

    public UILabel lb
    {
        get
        {
            if (_lb == null)
            {
                // Requires a child named Label with a UILabel.
                _lb = transform.Find("Label").GetComponent<UILabel>();
            }

            return _lb;
        }
    }

    public void SetLabelText(string text)
    {
        lb.text = text;
    }

    void Start()
    {

    }

    void Update()
    {

    }

    public void RenewDepth()
    {
        panel.depth = id + 20;
    }

    void WillDestroy()
    {
        // Removing by id relies on id matching the entry's index in the list.
        Game.mbc_lst.RemoveAt(id);
        for (int i = id; i < Game.mbc_lst.Count; i++)
        {
            Game.mbc_lst[i].id--;
            Game.mbc_lst[i].RenewDepth();
        }

        GameObject.Destroy(this.gameObject);
    }

}
