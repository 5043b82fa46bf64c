/*
 * A checkbox that flips its state on each click, shows the mark sprite only while checked and
 * passes the new state to KXUIdelegate; SetCheckState changes the display without notifying.
 */
using UnityEngine;

public class KXCheckbox : KXUI
{
    public UISprite MarkSprite;
    bool CheckState = false;

    public void CheckOnClick()
    {
        CheckState = !CheckState;
        SetGOActive(MarkSprite.gameObject, CheckState);
        if (KXUIdelegate != null)
        {
            KXUIdelegate(CheckState);
        }
    }

    public void SetCheckState(bool state)
    {
        CheckState = state;
        SetGOActive(MarkSprite.gameObject, CheckState);
    }
}
