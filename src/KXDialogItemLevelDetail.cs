/*
 * Fills the stage detail dialog from a StageInfo, the player's combat power and the pet skill
 * text. The power number turns red when it is below the stage's suggestion, and a boss marker
 * appears for stages with a portrait id.
 */
using UnityEngine;

public class KXDialogItemLevelDetail : KXUI {

	public UILabel TotalCFLabel;//战力
    public GameObject CFGO;//超出战力框
    public UILabel PetSkillLabel;//宠物技能
    public UILabel ChapterLabel;//关卡id
    public UILabel LevelNameLabel;//关卡名称
    public UILabel SuggestCFNumLabel;//建议战力
    public UILabel RequiredStaminaNumLabel;//所需体力
    public UILabel StoryDescLabel;//简介
	public UILabel ExpLabel; //关卡经验获得数值
    public GameObject BossLabelGo;

    public void SetStage(StageInfo si, float combatpower, string petSkillInfo) {
        
        TotalCFLabel.text = ((int)combatpower).ToString();
        PetSkillLabel.text = petSkillInfo;
        // Chapter and sub-stage are joined by a dash, e.g. ChapterID 3 and MinSID 5 give "3-5".
        ChapterLabel.text = si.ChapterID+"-"+si.MinSID;
        LevelNameLabel.text = si.StageName;

        string cfColor = "[ffffff]";
        // Power equal to the suggestion counts as enough; only a lower value turns the number red
        // and shows CFGO.
        if (combatpower < si.SuggestCf) {
            cfColor = "[ff0000]";
            SetGOActive(CFGO, true);
        } else {
            SetGOActive(CFGO, false);
        }
        
        SuggestCFNumLabel.text = cfColor + si.SuggestCf.ToString();
        RequiredStaminaNumLabel.text = si.RequiredStamina.ToString();
        StoryDescLabel.text = si.Brief;

        SetBossId(si.PortraitID);

        ExpLabel.text = si.ExpAccquired.ToString();
    }

    public void SetBossId(int id) {
        if (id > 0) {
            SetGOActive(BossLabelGo.gameObject, true);
        } else {
            SetGOActive(BossLabelGo.gameObject, false);
        }
    }

	
}
