/*
 * A MonoBehaviour that keeps a list of child transforms and receives drag and press messages, with
 * separate branches for press and release.
 */
using UnityEngine;
using System.Collections.Generic;

public class KXAbsListView : MonoBehaviour {

    List<Transform> ChildList = new List<Transform>();

    void Start () {
        
    }

    void Update () {
        
    }


    #region ABSListView event
    void OnDrag(Vector2 delta)
    {

    }

    void OnPress(bool isPressed)
    {
        if (isPressed)
        {

        }
        else
        {

        }
    }

    #endregion
}
