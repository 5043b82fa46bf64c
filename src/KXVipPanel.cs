/*
 * VIP panel: VipShow shows it with the purchase button only for non-VIP players, and hiding it
 * calls KXUIdelegate with null.
 */
using UnityEngine;

/// <summary>
/// Vip界面
/// </summary>
public class KXVipPanel : KXPanel {
    public GameObject PurchaseGo;

    protected override void PanelHide() {
        if (KXUIdelegate != null) KXUIdelegate(null);
    }

    public void Purchase() {
    }

    public void VipClose() {
        Hide();
    }

    public void VipShow() {
        Show();
        PurchaseGo.SetActive(!PlayerInfo.Singleton.IsVip());
    }
}
