/*
 * Forwards a double-tap as a DoubleClickEvent to the current game state unless the tutorial blocks
 * input.
 */
using UnityEngine;

public class DoubleClick : MonoBehaviour
{
    public void OnDoubleClick()
    {
        if (KXTutorial.Singleton.IsInputBlocked)
        {
            return;
        }

        DoubleClickEvent i_ev = new DoubleClickEvent();
        Game.Singleton.CurrentState.EventProc.SendEvent(i_ev, null, 0);
    }

}
