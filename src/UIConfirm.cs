/*
 * Shows one confirmation dialog built from a prefab loaded from Resources, placed under the UI
 * camera, and reports the button that closed it. Show keeps a single instance in a static field
 * and gives it the text and callback. Each click handler passes its ConfirmID to the callback,
 * then calls Close, which hides the box, shrinks the dialog and destroys it.
 */
using System;
using UnityEngine;

public class UIConfirm : MonoBehaviour
{
    public enum ConfirmID
    {
        Ok,
        Cancel,
        Close,
    }
    public delegate void ConfirmEvent(ConfirmID id);

    public UILabel lab;
    public GameObject box;

    static private Transform _mUIRoot;
    static private Transform mUIRoot
    {
        get
        {
            // The object is looked up by path once, and the result is cached for every later
            // dialog.
            if (_mUIRoot == null)
                _mUIRoot = GameObject.Find("UI Root/Camera").transform;
            
            return _mUIRoot;
        }
    }

    static private UnityEngine.Object m_Prefab;
    static private GameObject m_ConfirmInstance;

    private ConfirmEvent m_Confirm;

    void OnCloseClicked(GameObject sender)
    {
        if (m_Confirm != null)
        {
            m_Confirm(ConfirmID.Close);
        }

        Close();
    }

    void Start()
    {
        // After Show has put the dialog at the world origin, this pulls it back to a local z of
        // -10.
        transform.localPosition = new Vector3(0,0,-10f);
    }

    void Close()
    {
        box.SetActive(false);

        TweenScale ts = gameObject.AddComponent<TweenScale>();
        ts.from = Vector3.one;
        ts.to = Vector3.one*0.1f;
        // The dialog shrinks from full size to a tenth of its size over 0.2 seconds and is
        // destroyed when the tween finishes.
        ts.duration = 0.2f;
        ts.AddOnFinished(()=>
        {
            Destroy(gameObject);
            // Clearing the static slot lets Show know that no dialog is left to remove.
            m_ConfirmInstance = null;
        });
    }

    static public void Show(string text, ConfirmEvent func)
    {
        if (m_ConfirmInstance != null)
        {
            // An earlier dialog still on screen goes before the new one is shown.
            Destroy(m_ConfirmInstance);
            m_ConfirmInstance = null;
        }

        if (m_Prefab == null)
        {
            m_Prefab = Resources.Load("Prefabs/New_UI/Confirm");
        }
        m_ConfirmInstance = Instantiate(m_Prefab) as GameObject;
        m_ConfirmInstance.transform.parent = mUIRoot;
        m_ConfirmInstance.transform.position = Vector3.zero;
        UIConfirm confirm = m_ConfirmInstance.GetComponent<UIConfirm>();
        // The callback may be null, so each click handler checks it before calling it.
        confirm.m_Confirm = func;
        confirm.lab.text = text;
    }

    void OnOkClicked(GameObject sender)
    {
        if (m_Confirm != null)
        {
            m_Confirm(ConfirmID.Ok);
        }

        Close();
    }

    void OnCancelClicked(GameObject sender)
    {
        if (m_Confirm != null)
        {
            m_Confirm(ConfirmID.Cancel);
        }
        
        Close();
    }
}
