/*
 * Upgrade screen for the available gangs: UIStart collects those with IsAvailability into
 * GangList, and index points at the gang on display. Left and Right step index with wrap-around
 * and slide two superman sprites past each other. When that slide finishes, the item slots,
 * background and combat power are redrawn for the new gang. Unbought gangs show a price instead of
 * the slots, while bought ones can upgrade whichever slot the selection rectangle marks.
 * IsAnimation blocks further switching until the slide ends, and ShowStatus records which of the
 * two sprites is in front.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// 战机升级界面
/// </summary>
public class KXUpgradePanel : KXPanel {
    /// <summary>
    /// Slot numbers index ItemRects and are the values kept in Current_Select.
    /// </summary>
    public const int SUPERMAN_SELECT = 0;
    public const int ARMOR_SELECT = 1;
    public const int SKILL_SELECT = 2;
    public const int PET_SELECT = 3;

    public UILabel CombatPowerLabel;

    public UISprite SuperManBg;
    // 动画的上下UI的图片
    public UISprite SuperManUISprite1;
    public UISprite SuperManUISprite2;

    public KXRewardItem[] ItemRects;
    public GameObject ItemRectsGo;
    public Transform SelectRectTf;

    public GameObject PurchaseGo;
    public GameObject UpgradeActionGo;

    /// <summary>
    /// 动画的2D效果
    /// </summary>
    private TweenPosition SuperManTp1, SuperManTp2;
    /// <summary>
    /// Looked up in UIStart from the two sprites; PlaySwitchAnimation needs both sprites to carry a
    /// TweenPosition and a TweenAlpha.
    /// </summary>
    private TweenAlpha SuperManTa1, SuperManTa2;
    private UISprite mPurchaseUnit;
    private UILabel mPriceText;

    private int count;
    /// <summary>
    /// Starts at SUPERMAN_SELECT, so UpdateSelectRectPosition(SUPERMAN_SELECT) returns without
    /// moving the rectangle until another slot has been chosen.
    /// </summary>
    private int Current_Select = 0;
    private bool IsAnimation = false;
    /// <summary>
    /// True while SuperManUISprite1 is the sprite at v0; AnimationFinished flips it after each
    /// slide.
    /// </summary>
    private bool ShowStatus = true;
    private int index = 1;

    private ArrayList GangList = new ArrayList();

    /// <summary>
    /// Length in seconds of every position and alpha tween in a slide.
    /// </summary>
    private float AnimationDuration = 0.2f;
    /// <summary>
    /// v0 is the centre spot; v1 and v2 lie 434 units to its right and left at the same height.
    /// </summary>
    private Vector3 v0 = new Vector3(0, -4, 0);
    private Vector3 v1 = new Vector3(434, -4, 0);
    private Vector3 v2 = new Vector3(-434, -4, 0);

    protected override void UIStart() {
        // Only gangs with IsAvailability enter GangList, so index and count refer to this filtered
        // list, not to GangContainer.GangList.
        foreach (Gang gg in GameData.Singleton.GangContainer.GangList) {
            if (gg.IsAvailability) {
                GangList.Add(gg);
            }
        }
        count = GangList.Count;
        ShowStatus = true;
        if (SuperManUISprite1 != null) {
            SuperManTp1 = SuperManUISprite1.gameObject.GetComponent<TweenPosition>();
            SuperManTa1 = SuperManUISprite1.gameObject.GetComponent<TweenAlpha>();
        }
        if (SuperManUISprite2 != null) {
            SuperManTp2 = SuperManUISprite2.gameObject.GetComponent<TweenPosition>();
            SuperManTa2 = SuperManUISprite2.gameObject.GetComponent<TweenAlpha>();
        }
        if (PurchaseGo != null) {
            Transform pt = PurchaseGo.transform;
            // PurchaseGo needs children named Unit and PriceText that carry these components.
            mPurchaseUnit = pt.FindChild("Unit").GetComponent<UISprite>();
            mPriceText = pt.FindChild("PriceText").GetComponent<UILabel>();
        }
    }

    protected override void PanelShow() {
        // 初始化标题信息
        ShowUI(Lobby.TITLE, new Title(true, Title.UPGRADE, false));
        if (PanelParams != null) {
            // PanelParams, when given, must be a boxed int; it becomes the lobby's back target.
            mLobby.BackId = (int)PanelParams;
        }
        ShowStatus = true;

        // The current gang's position in the filtered GangList.
        index = GangList.IndexOf(GameData.Singleton.CurrentGang);

        Game.Singleton.SetSpriteName(SuperManBg, ResourceNameUtil.BuildResourceName(GameData.Singleton.CurrentGang.ArmorM.Id, ResourceCatelog.ARMOR, ResourceDetail.BACK));
        // Sprite 1 is placed in front at v0 and sprite 2 waits at v1, matching ShowStatus = true.
        SuperManUISprite1.alpha = 1;
        SuperManUISprite1.transform.localPosition = v0;
        SuperManUISprite2.alpha = 1;
        SuperManUISprite2.transform.localPosition = v1;

        var spName = ResourceNameUtil.BuildResourceName(GameData.Singleton.CurrentGang.SuperManId, ResourceCatelog.SUPERMAN, ResourceDetail.FRONT);
        Game.Singleton.SetSpriteName(SuperManUISprite1, spName);

        UpdateItems();
        UpdateSelectRectPosition(SUPERMAN_SELECT);
    }

    public override string GetBackgroundSpriteName() {
        return "Background2";
    }

    protected override void PanelHide() {
    }

    private IEnumerator UpdateDataFormDb() {
        GameData.Singleton.GangContainer.UpdateData();
        yield return 0;
    }

    /// <summary>
    /// toRight true means moving right: the visible sprite leaves toward v2 and the incoming one enters
    /// from v1. False is the mirror case.
    /// </summary>
    private void PlaySwitchAnimation(bool toRight) {
        // The new gang's sprite goes on whichever sprite is not in front: sprite 2 while
        // ShowStatus is true, sprite 1 otherwise.
        Gang gang = GangList[index] as Gang;
        string nextSpriteName = ResourceNameUtil.BuildResourceName(gang.SuperManM.Id, ResourceCatelog.SUPERMAN, ResourceDetail.FRONT);
        if (ShowStatus) {
            Game.Singleton.SetSpriteName(SuperManUISprite2, nextSpriteName);
        } else {
            Game.Singleton.SetSpriteName(SuperManUISprite1, nextSpriteName);
        }
        // Handlers from the previous slide are removed so AnimationFinished is registered only
        // once.
        SuperManTp1.RemoveAllOnFinished();
        SuperManTp2.RemoveAllOnFinished();
        Vector3 from;
        Vector3 to;
        // With toRight, the front sprite leaves for v2 while the other enters from v1; otherwise
        // it leaves for v1 and the other enters from v2.
        if (toRight) {
            from = v2;
            to = v1;
        } else {
            from = v1;
            to = v2;
        }
        if (ShowStatus) {
            SuperManTp1.from = v0;
            SuperManTp1.to = from;
            SuperManTp1.duration = AnimationDuration;
            SuperManTp2.from = to;
            SuperManTp2.to = v0;
            SuperManTp2.duration = AnimationDuration;
            // Both branches register the finish handler on SuperManTp2, which moves in either
            // case. All four tweens share AnimationDuration, so they end together.
            SuperManTp2.SetOnFinished(AnimationFinished);

            SuperManTa1.from = 1;
            SuperManTa1.to = 0;
            SuperManTa1.duration = AnimationDuration;
            SuperManTa2.from = 0;
            SuperManTa2.to = 1;
            SuperManTa2.duration = AnimationDuration;
        } else {
            SuperManTp2.from = v0;
            SuperManTp2.to = from;
            SuperManTp2.duration = AnimationDuration;
            SuperManTp1.from = to;
            SuperManTp1.to = v0;
            SuperManTp1.duration = AnimationDuration;
            SuperManTp2.SetOnFinished(AnimationFinished);

            SuperManTa1.from = 0;
            SuperManTa1.to = 1;
            SuperManTa1.duration = AnimationDuration;
            SuperManTa2.from = 1;
            SuperManTa2.to = 0;
            SuperManTa2.duration = AnimationDuration;
        }

        ResetTweenAnimAndPlay(SuperManTp1);
        ResetTweenAnimAndPlay(SuperManTp2);
        ResetTweenAnimAndPlay(SuperManTa1);
        ResetTweenAnimAndPlay(SuperManTa2);
    }

    private void AnimationFinished() {
        UpdateItems();
        UpdateSelectRectPosition(SUPERMAN_SELECT);
        // Both alphas go back to 1. The sprite that left stays out at v1 or v2 and becomes the
        // incoming sprite on the next slide.
        SuperManUISprite1.alpha = 1;
        SuperManUISprite2.alpha = 1;

        // Flipping ShowStatus and clearing IsAnimation lets the next Left or Right run.
        ShowStatus = !ShowStatus;
        IsAnimation = false;
    }

    private void UpdateItems() {
        Gang g = GangList[index] as Gang;
        string spriteName = ResourceNameUtil.BuildResourceName(g.ArmorM.Id, ResourceCatelog.ARMOR, ResourceDetail.BACK);
        Game.Singleton.SetSpriteName(SuperManBg, spriteName);

        // IsBuy decides the layout. Bought gangs show the upgrade button, item slots, selection
        // rectangle and combat power; unbought ones show only the purchase block.
        UpgradeActionGo.SetActive(g.IsBuy);
        ItemRectsGo.SetActive(g.IsBuy);
        SelectRectTf.gameObject.SetActive(g.IsBuy);
        CombatPowerLabel.gameObject.SetActive(g.IsBuy);
        PurchaseGo.SetActive(!g.IsBuy);

        if (!g.IsBuy) {
            Game.Singleton.SetSpriteName(mPurchaseUnit, ResourceNameUtil.BuildResourceName(g.PurchaseUnitId, ResourceCatelog.ITEM, ResourceDetail.ICON));
            mPriceText.text = g.Price.ToString();
        } else {
            // Combat power is shown rounded down, for example 1234.9 as 1234.
            CombatPowerLabel.text = System.Math.Floor(g.CombatPower).ToString();

            ItemRects[SUPERMAN_SELECT].SetText(g.SuperManM.Name);
            ItemRects[SUPERMAN_SELECT].SetItemContent(ResourceNameUtil.BuildResourceName(g.SuperManM.Id, ResourceCatelog.SUPERMAN, ResourceDetail.ICON));
            ItemRects[SUPERMAN_SELECT].SetLevel("Lv. " + g.SuperManM.Level);

            ItemRects[ARMOR_SELECT].SetText(g.ArmorM.Name);
            ItemRects[ARMOR_SELECT].SetItemContent(ResourceNameUtil.BuildResourceName(g.ArmorM.Id, ResourceCatelog.ARMOR, ResourceDetail.ICON));
            ItemRects[ARMOR_SELECT].SetLevel("Lv. " + g.ArmorM.Level);

            ItemRects[SKILL_SELECT].SetText(g.SkillM.Name);
            ItemRects[SKILL_SELECT].SetItemContent(ResourceNameUtil.BuildResourceName(g.SkillM.Id, ResourceCatelog.SKILL, ResourceDetail.ICON));
            ItemRects[SKILL_SELECT].SetLevel("Lv. " + g.SkillM.Level);

            // Without a left pet, the pet slot is left untouched and keeps whatever it showed
            // before.
            if (g.LeftPetM != null) {
                ItemRects[PET_SELECT].SetText(g.LeftPetM.Name);
                ItemRects[PET_SELECT].SetItemContent(ResourceNameUtil.BuildResourceName(g.LeftPetM.Id, ResourceCatelog.PET, ResourceDetail.ICON));
                ItemRects[PET_SELECT].SetLevel("Lv. " + g.LeftPetM.Level);
            }
        }
    }

    /// <summary>
    /// 向左切换战机
    /// </summary>
    public void Left() {
        // Taps that arrive during a slide are dropped.
        if (IsAnimation) return;
        IsAnimation = true;
        // Index wraps around: with three gangs, Left from 0 goes to 2 and Right from 2 goes back
        // to 0.
        if ((index -= 1) < 0) {
            index = count - 1;
        }

        PlaySwitchAnimation(false);
    }

    /// <summary>
    /// 向右切换战机
    /// </summary>
    public void Right() {
        if (IsAnimation) return;
        IsAnimation = true;
        if ((index += 1) > count - 1) {
            index = 0;
        }

        PlaySwitchAnimation(true);
    }

    /// <summary>
    /// 点击超人
    /// </summary>
    public void SuperManSelect() {
        UpdateSelectRectPosition(SUPERMAN_SELECT);
    }

    /// <summary>
    /// 点击装甲
    /// </summary>
    public void ArmorSelect() {
        UpdateSelectRectPosition(ARMOR_SELECT);
    }

    /// <summary>
    /// 点击技能
    /// </summary>
    public void SkillSelect() {
        UpdateSelectRectPosition(SKILL_SELECT);
    }

    /// <summary>
    /// 点击宠物
    /// </summary>
    public void PetSelect() {
        UpdateSelectRectPosition(PET_SELECT);
    }

    /// <summary>
    /// 根据i值参数更新鼠标点击时底部选择矩形相应的位置信息
    /// 点击SuperMan按钮时，更新Select前往SUPERMAN_SELECT位置
    /// 点击Armor按钮时，更新Select前往ARMOR_SELECT位置
    /// 点击Skill按钮时，更新Select前往SKILL_SELECT位置
    /// 点击Pet按钮时，更新Select前往PET_SELECT位置
    /// </summary>
    /// <param name="i">(超人)0/(装甲)1/(技能)2/(宠物)3</param>
    private void UpdateSelectRectPosition(int i) {
        // Repeated taps on the selected slot do nothing; otherwise the rectangle takes that slot's
        // local position.
        if (Current_Select == i)
            return;
        Current_Select = i;
        SelectRectTf.localPosition = ItemRects[i].transform.localPosition;
    }

    /// <summary>
    /// 升级当前选择的战机
    /// </summary>
    public void Upgrade() {
        // Upgrades only the slot in Current_Select for the gang on display. The pet slot upgrades
        // both the left and right pet but shows the left pet's level.
        Gang g = GangList[index] as Gang;
        if (Current_Select == SUPERMAN_SELECT) {
            g.UpgradeSuperManLevel();
            ItemRects[SUPERMAN_SELECT].SetLevel("Lv. " + g.SuperManM.Level);
        } else if (Current_Select == ARMOR_SELECT) {
            g.UpgradeArmorLevel();
            ItemRects[ARMOR_SELECT].SetLevel("Lv. " + g.ArmorM.Level);
        } else if (Current_Select == SKILL_SELECT) {
            g.UpgradeSkillLevel();
            ItemRects[SKILL_SELECT].SetLevel("Lv. " + g.SkillM.Level);
        } else if (Current_Select == PET_SELECT) {
            g.UpgradeLeftPetLevel();
            g.UpgradeRightPetLevel();
            if (g.LeftPetM != null) {
                ItemRects[PET_SELECT].SetLevel("Lv. " + g.LeftPetM.Level);
            }
        }
        // Count runs before CombatPower is read for the label.
        g.Count();
        CombatPowerLabel.text = System.Math.Floor(g.CombatPower).ToString();
    }
}
