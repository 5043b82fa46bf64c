/*
 * Revive popup that shows either the first-revive or the normal-revive view; Start writes the
 * diamond cost into the normal view's label.
 */
using UnityEngine;


public class Revive : MonoBehaviour {
    public GameObject FirstRevive;
    public GameObject NormalRevive;
    public GameObject SuperRevive;
    [Tooltip("复活需要的钻石数量")]
    public int ExpendDiamondCount = 10;

    UILabel mDiamondText;

    void Start() {
        var tf = NormalRevive.transform.Find("Icon_Diamond/Label");
        if (tf != null) {
            mDiamondText = tf.GetComponent<UILabel>();
            mDiamondText.text = "" + ExpendDiamondCount;
        } else {
            KXDebug.LogError("找不到Icon_Diamond对象");
        }
    }

    public void Show(bool isShow) {
        // Only the stored string "False" selects the normal view; any other value, including a
        // missing key, shows the first-revive view.
        if (PlayerPrefs.GetString(PlayerPrefsKeyUtil.IS_FIRST_REVIVE) == "False") {
            FirstRevive.SetActive(false);
            NormalRevive.SetActive(true);
        } else {
            FirstRevive.SetActive(true);
            NormalRevive.SetActive(false);
        }
        gameObject.SetActive(isShow);
    }
}
