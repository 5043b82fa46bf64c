/*
 * Level editing panel: PanelShow copies the current gang's armor, superman, skill and left pet
 * levels into fields and labels. The L and R buttons step each field within 1 to 60. PanelHide
 * writes all of them back to the current gang and logs its value.
 */
using System;
using UnityEngine;

public class TestUpgrade : KXPanel {
    public UILabel mArmorLevel;
    public UILabel mSuperManLevel;
    public UILabel mSkillLevel;
    public UILabel mPetLevel;
    public UILabel mName;

    Gang gang;
    int aLevel;
    int sLevel;
    int skillLevel;
    int petLevel;

    protected override void PanelShow() {
        mLobby.BackId = Lobby.MAIN;
        ShowUI(Lobby.TITLE, new Title(true, Title.UPGRADE, false));
        gang = GameData.Singleton.CurrentGang;
        aLevel = gang.ArmorM.Level;
        sLevel = gang.SuperManM.Level;
        skillLevel = gang.SkillM.Level;
        // 0 stands for no left pet. It stays 0 until a pet button is pressed, which clamps it to
        // at least 1.
        petLevel = 0;
        if (gang.LeftPetM != null) {
            petLevel = gang.LeftPetM.Level;
        }
        if (mArmorLevel != null) {
            mArmorLevel.text = aLevel.ToString();
        }
        if (mSuperManLevel != null) {
            mSuperManLevel.text = sLevel.ToString();
        }
        if (mSkillLevel != null) {
            mSkillLevel.text = skillLevel.ToString();
        }
        if (mPetLevel != null) {
            if (petLevel == 0) {
                mPetLevel.text = "没有宠物";
            } else {
                mPetLevel.text = petLevel.ToString();
            }
        }
        if (mName != null) {
            mName.text = gang.SuperManM.Name;
        }
    }

    public override string GetBackgroundSpriteName() {
        return "Background2";
    }

    /// <summary>
    /// Each button changes only the local copy, and the gang is not touched until PanelHide. The
    /// labels here are updated without the null checks used in PanelShow.
    /// </summary>
    public void LArmor() {
        aLevel--;
        if (aLevel < 1) aLevel = 1;
        mArmorLevel.text = aLevel.ToString();
    }

    public void RArmor() {
        aLevel++;
        if (aLevel > 60) aLevel = 60;
        mArmorLevel.text = aLevel.ToString();
    }

    public void LSuperMan() {
        sLevel--;
        if (sLevel < 1) sLevel = 1;
        mSuperManLevel.text = sLevel.ToString();
    }

    public void RSuperMan() {
        sLevel++;
        if (sLevel > 60) sLevel = 60;
        mSuperManLevel.text = sLevel.ToString();
    }

    public void LSkill() {
        skillLevel--;
        if (skillLevel < 1) skillLevel = 1;
        mSkillLevel.text = skillLevel.ToString();
    }

    public void RSkill() {
        skillLevel++;
        if (skillLevel > 60) skillLevel = 60;
        mSkillLevel.text = skillLevel.ToString();
    }

    public void LLeftPet() {
        petLevel--;
        if (petLevel < 1) petLevel = 1;
        mPetLevel.text = petLevel.ToString();
    }

    public void RLeftPet() {
        petLevel++;
        if (petLevel > 60) petLevel = 60;
        mPetLevel.text = petLevel.ToString();
    }

    protected override void PanelHide() {
        // Written back on every hide, even when nothing changed; the single pet value goes to both
        // the left and the right pet.
        GameData.Singleton.CurrentGang.SetArmorLevel(aLevel);
        GameData.Singleton.CurrentGang.SetSuperManLevel(sLevel);
        GameData.Singleton.CurrentGang.SetSkillLevel(skillLevel);
        GameData.Singleton.CurrentGang.SetLeftPetLevel(petLevel);
        GameData.Singleton.CurrentGang.SetRightPetLevel(petLevel);
        // Count runs after the new levels are set and before GetValue is logged.
        GameData.Singleton.CurrentGang.Count();
        KXDebug.Log(GameData.Singleton.CurrentGang.GetValue());
    }
}
