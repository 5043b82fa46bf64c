/*
 * Shortage and quick-purchase dialog whose layout is driven by a KXDialog.Style. SetStyle stores
 * the style and calls Reset. Reset sets the title and description text and heights, and shows or
 * hides the title, description, battle-fail panel, OK button and checkbox. It also chooses the
 * PlayerPrefs key the checkbox writes to. The OK, upgrade-armor and upgrade-pet handlers each pass
 * their Click value to the dialog's delegate.
 */
using UnityEngine;


public class KXDialogItemFast : KXUI
{
    public const string TITLE_COIN = "金币不足";
    public const string TITLE_DIAMOND = "钻石不足，前往充值";
    public const string TITLE_STAMINA = "体力不足";
    public const string TITLE_MATERIAL = "材料不足！";

    public const string TITLE_BATTLE_FAIL = "你可以通过以下方式提升战力";

    public enum Click 
    { 
        OK, 
        ARMOR,
        PET
    };

    public UILabel TitleLabel;
    public UILabel DescLabel;
    public GameObject BattleFailInfo;
    public GameObject OkButton;
    public KXCheckbox Checkbox;

    /// <summary>
    /// Children of BattleFailInfo, looked up on the first upgrade-style Reset and then cached.
    /// </summary>
    private GameObject UpgradeArmorGO;
    private GameObject UpgradePetGo;

    [HideInInspector]
    public string CONTENT_STAMINA
    {
        // Display text only. The 10 diamonds to 30 stamina figures come from KXPrice.
        get
        {
            return "消耗[ffff00]" + KXPrice.FAST_PURCHASE_STAMINA_PRICE + "[ffffff]个钻石补充[ffff00]" + KXPrice.FAST_RESUME_STAMINA + "[ffffff]体力";
        }
    }

    [HideInInspector]
    public string CONTENT_COIN
    {
        get
        {
            return "消耗[ffff00]" + KXPrice.FAST_PURCHASE_COIN_PRICE + "[ffffff]个钻石兑换[ffff00]" + KXPrice.FAST_ADD_COIN + "[ffffff]金币";
        }
    }

    /// <summary>
    /// Local y positions: in the purchase styles the title sits at 103 above a description at 40;
    /// the MAIN_ styles hide the title and move the description to 75; the upgrade style puts the
    /// title at 73.
    /// </summary>
    private int TitleY1 = 73;
    private int TitleY2 = 103;

    private int DescY1 = 40;
    private int DescY2 = 75;

    /// <summary>
    /// Read by Reset, so SetUpgradePetActive must be called before SetStyle to take effect.
    /// </summary>
    private bool UpgradePetGoActive = true;

    private KXDialog.Style thisStyle { get; set; }
    private string prefsKey { get; set; }

    protected override void UIStart()
    {
        Checkbox.KXUIdelegate = CheckboxListener;
    }

    /// <summary>
    /// Stores the checkbox state as KX_TRUE or KX_FALSE under the current style's key; the MAIN_
    /// and upgrade styles set no key, so ticking the box there saves nothing.
    /// </summary>
    private void CheckboxListener(object o)
    {
        if (prefsKey != null)
        {
            bool b = (bool)o;
            PlayerPrefs.SetString(prefsKey, b ? PlayerPrefsKeyUtil.KX_TRUE : PlayerPrefsKeyUtil.KX_FALSE);
        }
    }

    public void Reset()
    {
        if (thisStyle == KXDialog.Style.PURCHASE_COIN)
        {
            SetTitleContent(TITLE_COIN);
            SetTitlePosition(TitleY2);
            SetDescPosition(DescY1);
            SetDescContent(CONTENT_COIN);
            SetState(true, true, false, true, true);
            prefsKey = PlayerPrefsKeyUtil.FAST_PURCHASE_COIN_ENABLE;
        }
        else if (thisStyle == KXDialog.Style.MAIN_PURCHASE_COIN)
        {
            SetDescPosition(DescY2);
            SetDescContent(CONTENT_COIN);
            // Argument order is title, description, battle-fail panel, OK button, checkbox.
            SetState(false, true, false, true, false);
            prefsKey = null;
        }
        else if (thisStyle == KXDialog.Style.PURCHASE_STAMINA)
        {
            SetTitleContent(TITLE_STAMINA);
            SetTitlePosition(TitleY2);
            SetDescPosition(DescY1);
            SetDescContent(CONTENT_STAMINA);
            SetState(true, true, false, true, true);
            prefsKey = PlayerPrefsKeyUtil.FAST_PURCHASE_STAMINA_ENABLE;
        }
        else if (thisStyle == KXDialog.Style.MAIN_PURCHASE_STAMINA)
        {
            SetDescPosition(DescY2);
            SetDescContent(CONTENT_STAMINA);
            SetState(false, true, false, true, false);
            prefsKey = null;
        }
        else if (thisStyle == KXDialog.Style.UPGRADE_ARMOR_PET)
        {
            SetTitleContent(TITLE_BATTLE_FAIL);
            SetTitlePosition(TitleY1);
            SetState(true, false, true, false, false);
            prefsKey = null;
            if (UpgradeArmorGO == null)
            {
                UpgradeArmorGO = BattleFailInfo.transform.FindChild("UpgradeArmor").gameObject;
            }
            if (UpgradePetGo == null)
            {
                UpgradePetGo = BattleFailInfo.transform.FindChild("UpgradePet").gameObject;
            }
            SetGOActive(UpgradePetGo, UpgradePetGoActive);
            // With the pet entry hidden the armor entry is centred at x 0; otherwise it sits at x
            // -123 beside the pet entry.
            if (!UpgradePetGoActive)
            {
                UpgradeArmorGO.transform.localPosition = new Vector3(0, 0);
            }
            else 
            {
                UpgradeArmorGO.transform.localPosition = new Vector3(-123, 0);
            }
        }
        
        // Each Reset of a style with a key writes KX_TRUE, overwriting whatever the checkbox saved
        // before; a style not handled above keeps the key left by the previous style.
        if (prefsKey != null)
        {
            PlayerPrefs.SetString(prefsKey, PlayerPrefsKeyUtil.KX_TRUE);
        }
    }

    private void SetState(bool titleActive, bool descActive, bool battleFailInfoActive, bool okButtonActive, bool checkboxActive)
    {
        SetGOActive(TitleLabel.gameObject, titleActive);
        SetGOActive(DescLabel.gameObject, descActive);
        SetGOActive(BattleFailInfo, battleFailInfoActive);
        SetGOActive(OkButton, okButtonActive);
        SetGOActive(Checkbox.gameObject, checkboxActive);
    }

    public void SetUpgradePetActive(bool a)
    {
        this.UpgradePetGoActive = a;
    }

    public void SetStyle(KXDialog.Style style)
    {
        this.thisStyle = style;
        Reset();
    }

    private void SetTitlePosition(int y)
    {
        // The two-argument Vector3 constructor sets z to 0; only x is kept from the old position.
        TitleLabel.transform.localPosition = new Vector3(TitleLabel.transform.localPosition.x, y);
    }

    private void SetTitleContent(string text)
    {
        TitleLabel.text = text;
    }

    private void SetDescPosition(int y)
    {
        DescLabel.transform.localPosition = new Vector3(DescLabel.transform.localPosition.x, y);
    }

    private void SetDescContent(string text)
    {
        DescLabel.text = text;
    }

    public void OKClick()
    {
        if (KXUIdelegate != null)
        {
            KXUIdelegate(Click.OK);
        }
    }

    public void UpgradeArmor()
    {
        if (KXUIdelegate != null)
        {
            KXUIdelegate(Click.ARMOR);
        }
    }

    public void UpgradePet()
    {
        if (KXUIdelegate != null) {
            KXUIdelegate(Click.PET);
        }
    }
}
