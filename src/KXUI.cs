/*
 * Base MonoBehaviour for the UI scripts. Unity's Awake, Start and Update are forwarded to virtual
 * UIAwake, UIStart and UIUpdate hooks, and pending Show or Hide requests set through ShowEnable
 * and HideEnable run on the next Update. Static helpers load UI prefabs through AssetsManager and
 * parent them. ShowGameObject and HideGameObject move an object horizontally between x 0 and x
 * 3000 instead of toggling it active.
 */
using UnityEngine;

/// <summary>
/// 被继承的各种UI的基类
/// </summary>
public class KXUI : MonoBehaviour {

    /// <summary>
    /// Callback for subclasses to invoke with an object argument; it may stay null, so callers
    /// check it first.
    /// </summary>
    public KXUI.UIdelegate KXUIdelegate = null;

    public static int ShowV3X = 0;
    public static int HideV3X = 3000;

    public bool ShowEnable {
        get;
        set;
    }

    public bool HideEnable {
        get;
        set;
    }

    protected Transform thisTransform;
    protected bool UpdateEnable = true;

    /// <summary>
    /// The flags are cleared before UIAwake, so a subclass may still set them there.
    /// </summary>
    void Awake() {
        thisTransform = transform;
        ShowEnable = false;
        HideEnable = false;
        UIAwake();
    }

    void Start() {
        UIStart();
    }

    /// <summary>
    /// At most one action runs per frame. A show request wins over a hide request, which is then
    /// handled the following frame. UIUpdate is skipped in any frame that handles a request, and
    /// whenever UpdateEnable is false.
    /// </summary>
    void Update() {
        if (ShowEnable) {
            Show();
            ShowEnable = false;
        } else if (HideEnable) {
            Hide();
            HideEnable = false;
        } else if (UpdateEnable) {
            UIUpdate();
        }
    }

    protected virtual void UIAwake() { }
    protected virtual void UIStart() { }
    protected virtual void UIUpdate() { }

    protected virtual void Show() { }
    protected virtual void Hide() { }

    protected void ResetTweenAnimAndPlay(UITweener ut) {
        if (ut != null) {
            ut.ResetToBeginning();
            ut.PlayForward();
        }
    }

    /// <summary>
    /// A null object is ignored, and SetActive is called only when the state actually changes.
    /// </summary>
    protected void SetGOActive(GameObject go, bool active) {
        if (go != null) {
            if (go.activeSelf != active) {
                go.SetActive(active);
            }
        }
    }

    /// <summary>
    /// 构建一个UI预制对象，并且添加到父级对象下
    /// </summary>
    /// <param name="parent">父级对象</param>
    /// <param name="prefabName">预制对象名称</param>
    /// <returns>返回新构建的UI对象</returns>
    public static GameObject BuildAndAddChild(GameObject parent, string prefabName) {
        GameObject go = BuildUIPrefab(prefabName);
        return AddChild(parent, go);
    }

    /// <summary>
    /// Parenting resets local position, rotation and scale, so callers must set any position
    /// afterwards. A null child or parent is returned unchanged without parenting.
    /// </summary>
    public static GameObject AddChild(GameObject parent, GameObject go) {
        if (go != null && parent != null) {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
        }

        return go;
    }

    /// <summary>
    /// 从资源中获取对象
    /// </summary>
    /// <param name="prefabName">资源名称</param>
    /// <returns></returns>
    public static GameObject BuildUIPrefab(string prefabName, bool instantiate = true) {
        return BuildPrefab(prefabName, AssetsManager.ResType.UIObject, instantiate);
    }

    /// <summary>
    /// 从资源中获取对象
    /// </summary>
    /// <param name="prefabName">资源名称</param>
    /// <param name="type">资源类型</param>
    /// <returns></returns>
    public static GameObject BuildPrefab(string prefabName, AssetsManager.ResType type, bool instantiate = true) {
        return AssetsManager.Singleton.LoadObjectFromPath(prefabName, type, instantiate);
    }

    /// <summary>
    /// 展示物体
    /// </summary>
    /// <param name="go">物体对象</param>
    public void ShowGameObject(GameObject go) {
        // Only x changes, but building a new Vector3 from x and y also sets z to 0.
        Transform t = go.transform;
        if (t.localPosition.x != ShowV3X)
            t.localPosition = new Vector3(ShowV3X, t.localPosition.y);
    }

    /// <summary>
    /// 隐藏物体
    /// </summary>
    /// <param name="go">物体对象</param>
    public void HideGameObject(GameObject go) {
        Transform t = go.transform;
        if (t.localPosition.x != HideV3X)
            t.localPosition = new Vector3(HideV3X, t.localPosition.y);
    }

    public delegate void UIdelegate(object o);
}
