/*
 * Skill upgrade panel for a Gang. SetGang stores it, and RefreshParmas shows the skill icon, name,
 * current and next level, current and next bomb damage and the upgrade price. It then switches
 * between the max-level panel and the upgrade panel.
 */
using UnityEngine;

public class KXDialogItemUpgradeSkill : KXUI {

    public UISprite SkillIconSpirte;
    public UILabel SkillNameLabel;
    public UILabel SKillCurrentLevelLabel;
    public UILabel SKillNextLevelLabel;
    public UILabel SKillCurrentValue;
    public UILabel SkillNextValue;
    public UILabel UpgradeMaterialNumLabel;
    public GameObject MaxLevelGo;
    public GameObject UpgradeGo;

    private Gang thisGang;

    public void SetGang(Gang gang)
    {
        thisGang = gang;
        RefreshParmas();
    }

    private void RefreshParmas()
    {
        Game.Singleton.SetSpriteName(SkillIconSpirte, ResourceNameUtil.BuildResourceName(thisGang.SkillId, ResourceDetail.MICON));
        SkillNameLabel.text = thisGang.SkillM.Name;
        SKillCurrentLevelLabel.text  = thisGang.SkillM.Level.ToString();
        // The next level is always shown as current plus one, even at max level, where the upgrade
        // panel is hidden.
        SKillNextLevelLabel.text = (thisGang.SkillM.Level+1).ToString();
        SKillCurrentValue.text = ((int)thisGang.BombDamage).ToString();
        SkillNextValue.text = ((int)thisGang.NextBombDamage).ToString();
        UpgradeMaterialNumLabel.text = thisGang.UpgradeSkillPrice.ToString();

        CheckMaxLevel();
    }

    /// <summary>
    /// The delegate receives null; the refresh that follows re-reads thisGang, so any change the
    /// delegate made to that object shows at once.
    /// </summary>
    public void Upgrade()
    {
        if (thisGang != null)
        {
            if (KXUIdelegate != null)
            {
                KXUIdelegate(null);
            }
            RefreshParmas();
        }
    }

    private void CheckMaxLevel()
    {
        if (thisGang != null)
        {
            // At Level >= MaxLevel only the max-level panel is shown.
            if (thisGang.SkillM.Level >= thisGang.SkillM.MaxLevel)
            {
                MaxLevelGo.SetActive(true);
                UpgradeGo.SetActive(false);
            }
            else 
            {
                MaxLevelGo.SetActive(false);
                UpgradeGo.SetActive(true);
            }
        }
        else 
        {
            KXDebug.LogError("没有设置thisGang");
        }
    }
}
