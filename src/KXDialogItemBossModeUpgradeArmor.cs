/*
 * Shows the current and required power strings; the UpgradeArmor handler calls the dialog's
 * delegate with null when one is set.
 */
using UnityEngine;

public class KXDialogItemBossModeUpgradeArmor : KXUI {

    public UILabel CurrentPMLabel;
    public UILabel NeedPMLabel;

    public void SetValue(string cPM, string nPM)
    {
        CurrentPMLabel.text = cPM;
        NeedPMLabel.text = nPM;
    }

    public void UpgradeArmor()
    {
        if (KXUIdelegate != null)
        {
            KXUIdelegate(null);
        }
    }


}
