/*
 * Builds an upgrade screen for the gangs in GameData's GangContainer, one at a time. On awake it
 * makes one scroll item per available gang, loads the armor upgrade requirement table and builds
 * the three Exp card kinds. CurrentIndex, a position in GangList, is the state every handler
 * reads: the scroll callback changes it, and SetGangParams redraws labels, bars, purchase and
 * upgrade widgets for that gang. Button handlers (buy, exp upgrade, one-click max, skill upgrade,
 * card choice, strike) change the gang's data through its own methods, then refresh only the parts
 * they touched. UIAwake must run before PanelShow, which indexes GangList with CurrentIndex.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class KXArmorUpgradePanel : KXPanel {

    /************************** 生命值 **************************/
    public const float MaxHPBaseValue = 99999f;

    /************************** 攻击力 **************************/
    public const float MaxAtkBaseValue = 10000f;

    /************************** 主角色的防御值 **************************/

    public const float MaxDefBaseValue = 1000f;

    public UILabel ArmorCombatPower;

    public GameObject ItemParent;
    public KXScrollViewUtil ScrollViewUtil;

    public UILabel SkillNameLabel1;
    public UILabel SkillLevelLabel;
    public UISprite SkillIconSprite;
    public GameObject SkillGo;

    public UISprite FightStrikeSprite;
    public UILabel ArmorNameLabel;
    public UILabel ArmorLevelLabel;
    public UILabel CurrentHpLabel;
    public UILabel NextHpLabel;
    public UILabel CurrentAtkLabel;
    public UILabel NextAtkLabel;
    public UILabel CurrentDefLabel;
    public UILabel NextDefLabel;

    public KXProgressBar HpProgressBar;
    public KXProgressBar AtkProgressBar;
    public KXProgressBar DefProgressBar;

    public GameObject Arrmows;
    public GameObject Maxs;
    public GameObject Nexts;

    public UILabel SkillNameLabel2;
    public UILabel SkillValueLabel ;
  

    public UISprite ExpCardSprite;
    public UILabel ExpCardQty;
    public UILabel ExpValueLabel;
    public KXProgressBar ExpProgressBar;
    public GameObject Purchase;
    /// <summary>
    /// Found in UIAwake under Purchase's children named Unit, PriceText and RMB; SetGangParams
    /// picks which of them is visible.
    /// </summary>
    private UISprite mPurchaseUnit;
    private UILabel mPriceText;
    private UISprite mPurchaseRMB;
    public GameObject UpgradePanel;
    public GameObject UpgradeEventGo;
    public GameObject UpgradeMaxLevelGo;


    /// <summary>
    /// Card shown in the exp slot and spent by Upgrade; null when no card kind has Qty above zero,
    /// which makes Upgrade and ChoiceExp open the purchase dialog instead.
    /// </summary>
    private Exp CurrentExp;
    /// <summary>
    /// Kept in SMALL, MEDIUM, LARGE order, so RefreshExpSelect prefers the smallest kind in stock.
    /// </summary>
    private List<Exp> ExpList = new List<Exp>();
    /// <summary>
    /// Position in GangList, not a scroll item number; -1 until UIAwake sets it.
    /// </summary>
    private int CurrentIndex = -1;
    /// <summary>
    /// Maps scroll item number to GangList position. With four gangs, current index 2 and gang 3
    /// unavailable, the loop visits 2, 3, 0, 1 and this list becomes 2, 0, 1.
    /// </summary>
    private List<int> ItemIndexList = new List<int>();
    /// <summary>
    /// Row at armor level L gives the exp needed to leave level L, so every lookup indexes it by
    /// ArmorM.Level.
    /// </summary>
    private ArrayList ExpRequirementList;

    /// <summary>
    /// Name of the last presence sound started, kept so it can be ended before the next one or when
    /// the panel hides.
    /// </summary>
    private string soundName;

    /// <summary>
    /// Mirrors the strike sprite; SetFightStatus is the only writer, and SetGangParams sets it true
    /// only for CurrentGang.
    /// </summary>
    private bool FightStrikeStatus;

    protected override void UIAwake()
    {
        base.UIAwake();
        
        // The three child lookups run once here; SetGangParams and Buy later use the cached
        // components.
        if (Purchase != null)
        {
            Transform tr = Purchase.transform;
            mPurchaseUnit = tr.FindChild("Unit").GetComponent<UISprite>();
            mPriceText = tr.FindChild("PriceText").GetComponent<UILabel>();
            mPurchaseRMB = tr.FindChild("RMB").GetComponent<UISprite>();
        }

        int currentIndex = GameData.Singleton.GangContainer.GetCurrentGangIndexById();
        int size = GameData.Singleton.GangContainer.GangList.Count;

        int index = 0;
        // Walks the whole gang list once, starting at the current gang and wrapping with i % size,
        // so the current gang's item is built first and named "0". Gangs that are not available
        // get no item, so item names count only available gangs; ItemIndexList maps each item to
        // its gang's list position.
        for (int i = currentIndex; i < (size + currentIndex); i++)
        {
            Gang g = GameData.Singleton.GangContainer.GangList[i % size] as Gang;
            if (g.IsAvailability)
            {
                GameObject gObj = KXUI.BuildAndAddChild(ItemParent, KXItemUIStruct.PREFAB_UI_ITEM_UPGRADE);
                gObj.name = index.ToString();
                KXUpgradeItem item = gObj.GetComponent<KXUpgradeItem>();
                item.SetData(g.SuperManM);
                ItemIndexList.Add(i % size);
                index++;
            }
        }

        // CurrentIndex keeps the list position of the current gang, while the scroll view counts
        // items and opens on item 0, the current gang's.
        CurrentIndex = currentIndex;
        ScrollViewUtil.Reset(0);
        ScrollViewUtil.mOnIndexChangeCallback = OnIndexChangeCallback;

        // The requirement table is read from the CSV collection already parsed by CsvMgr, keyed by
        // file name.
        ExpRequirementList = CsvHelper.CsvMgr.GetInstance().CsvParserCollection["ArmorUpgRequirement.csv"] as ArrayList;
        ExpList.Add(Exp.Build(Exp.Type.SMALL));
        ExpList.Add(Exp.Build(Exp.Type.MEDIUM));
        ExpList.Add(Exp.Build(Exp.Type.LARGE));

        // Picks the first card kind in stock before the panel first shows.
        RefreshExpSelect();
    }

    protected override void PanelShow()
    {
        mLobby.BackId = Lobby.MAIN;

        ShowUI(Lobby.PLAYER_PROPERTY);
        ShowUI(Lobby.TITLE, new Title(true, "title_ArmorInfo"));

        RefreshCombatPower();
        // Reads card quantities again on each show, since they are not cached between shows.
        RefreshExpSelect();
        mLobby.ShowCombatPower();
        // CurrentIndex survives hide and show, so the panel reopens on the gang last scrolled to.
        Gang g = GameData.Singleton.GangContainer.GangList[CurrentIndex] as Gang;
        mLobby.SwitchArmorDemoEnum(ArmorDemo.DemoType.SuperMan, g.ArmorM.Id, 0);
        SetGangParams(g, true);

        // The gift popup is offered only once the tutorial's last event is finished and the popup
        // container's check passes.
        if (KXTutorial.Singleton.IsEventFinished(HardcodeTutorialEventSelector.TUTORIAL_MAX_ID) && GameData.Singleton.PopContainer.CheckPopup6())
        {
            mLobby.ShowGift(GameData.Singleton.PopContainer.GetPCById(6));
        }
    }

    /// <summary>
    /// 刷新经验卡,找到第一个有的卡片
    /// </summary>
    private void RefreshExpSelect()
    {
        // Scans in ExpList order: with SMALL at 0 and MEDIUM at 3, MEDIUM is chosen; with all at
        // 0, null hides the card sprite and count.
        int index = -1;
        for (int i = 0; i < ExpList.Count; i++)
        {
            if (ExpList[i].Qty > 0)
            {
                index = i;
                break;
            }
        }

        if (index != -1)
        {
            RefreshExpCard(ExpList[index]);
        }
        else
        {
            RefreshExpCard(null);
        }
    }

    private void RefreshExpCard(Exp exp)
    {
        CurrentExp = exp;

        if (exp == null)
        {
            ExpCardSprite.gameObject.SetActive(false);
            ExpCardQty.gameObject.SetActive(false);
        }
        else
        {
            ExpCardSprite.gameObject.SetActive(true);
            ExpCardQty.gameObject.SetActive(true);
            Game.Singleton.SetSpriteName(ExpCardSprite, ResourceNameUtil.BuildResourceName(exp.Id, ResourceDetail.ICON));

            ExpCardQty.text = exp.Qty.ToString();
        }
    }

    private void RefreshExpProgress(Gang g)
    {
        // Uses the row for the current level; an ExpLeft of 30 against an ExpRequired of 120 shows
        // "30/120" and fills the bar to 0.25.
        ArmorUpgRequirement aur = ExpRequirementList[g.ArmorM.Level ] as ArmorUpgRequirement;
        float totalExp = aur.ExpRequired;
        float currentExp = g.ExpLeft;

        ExpValueLabel.text = currentExp + "/" + totalExp;
        ExpProgressBar.SetEnergyProgress(currentExp / totalExp);
    }

    /// <summary>
    /// 战力,总属性
    /// </summary>
    private void RefreshCombatPower()
    {
        mLobby.RefreshCombatPower();
    }

    /// <summary>
    /// 出击
    /// </summary>
    public void CheckClick()
    {
        // SetGangParams keeps FightStrikeStatus true exactly when this gang is CurrentGang, so
        // only two of the four branches are reachable; tapping the current gang keeps it selected,
        // because one gang must always stay on standby.
        Gang g = GameData.Singleton.GangContainer.GangList[CurrentIndex] as Gang;
        if (g.Id == GameData.Singleton.CurrentGang.Id)
        {
            if (FightStrikeStatus)//如果是出击,说明只有一个出击按钮,就不能取消
            {
                mLobby.ShowToast("必须有一架战机处于备战中...");
                SetFightStatus(true);
            }
            else
            {
                KXDebug.LogError("逻辑错误，不应该出现1");
            }
        }
        else
        {
            if (!FightStrikeStatus)
            {
                GameData.Singleton.GangContainer.SelectGang(g);
                mLobby.ShowToast("选中了[ffff00]" + g.ArmorM.Name);
                SetFightStatus(true);
                DCEvent.onEvent("点击已出击按钮,选中" + g.ArmorM.Name);
            }
            else
            {
                KXDebug.LogError("逻辑错误，不应该出现2");
            }
        }
        // Combat power is refreshed after every tap, whichever branch ran.
        RefreshCombatPower();
    }

    /**
     * 改变战机后数据的变化
     * */
    private void OnIndexChangeCallback(int index)
    {
        // Re-selecting the item already shown does nothing, so the presence sound does not
        // restart.
        if (CurrentIndex != ItemIndexList[index])
        {
            CurrentIndex = ItemIndexList[index];
            SetGangParams(GameData.Singleton.GangContainer.GangList[CurrentIndex] as Gang, true);
        }
    }


    // 战机的信息
    private void SetGangParams(Gang gang, bool isPlaySound = false)
    {
        ArmorCombatPower.text = ((int)gang.CombatPower).ToString();

        /************************* 突袭 *************************/
        SkillNameLabel1.text = gang.SkillM.Name;
        SkillLevelLabel.text = "Lv." + gang.SkillM.Level;
        Game.Singleton.SetSpriteName(SkillIconSprite, ResourceNameUtil.BuildResourceName(gang.SkillId, ResourceDetail.ICON));

        // The strike button exists only for bought gangs.
        FightStrikeSprite.gameObject.SetActive(gang.IsBuy);

        if (gang.Id == GameData.Singleton.CurrentGang.Id)
        {
            SetFightStatus(true);
        }
        else
        {
            SetFightStatus(false);
        }



        /************************* 生命值 ************************/
        ArmorNameLabel.text = gang.ArmorM.Name;
        ArmorLevelLabel.text = gang.ArmorM.Level.ToString();

        CurrentHpLabel.text = ((int)gang.FinalHp).ToString();
        NextHpLabel.text = ((int)gang.ArmorM.NextFinalHp).ToString();
        CurrentAtkLabel.text = ((int)gang.FinalAtk).ToString();
        NextAtkLabel.text = ((int)gang.ArmorM.NextFinalAtk).ToString();
        CurrentDefLabel.text = ((int)gang.FinalDef).ToString();
        NextDefLabel.text = ((int)gang.ArmorM.NextFinalDef).ToString();

        // At max level the upgrade controls, arrows and next-level values are hidden and the max
        // markers shown; below it, the reverse.
        if (gang.ArmorM.Level >= gang.ArmorM.MaxLevel)
        {
            UpgradeEventGo.SetActive(false);
            UpgradeMaxLevelGo.SetActive(true);

            Arrmows.SetActive(false);
            Maxs.SetActive(true);
            Nexts.SetActive(false);
        }
        else
        {
            UpgradeEventGo.SetActive(true);
            UpgradeMaxLevelGo.SetActive(false);
            
            Arrmows.SetActive(true);
            Maxs.SetActive(false);
            Nexts.SetActive(true);
        }


        /************************* 生命值 - 进度条 ************************/
        HpProgressBar.SetBgProgress(gang.ArmorM.MaxFinalHp / MaxHPBaseValue);
        // Background shows the armor's cap against the fixed base; the energy part shows current
        // over that cap, so a FinalHp of 5000 with a MaxFinalHp of 20000 fills 0.25.
        HpProgressBar.SetEnergyProgress(gang.ArmorM.FinalHp / gang.ArmorM.MaxFinalHp);

        /************************* 攻击力 - 进度条 ************************/
        AtkProgressBar.SetBgProgress(gang.ArmorM.MaxFinalAtk / MaxAtkBaseValue);
        AtkProgressBar.SetEnergyProgress(gang.ArmorM.FinalAtk / gang.ArmorM.MaxFinalAtk);

        /************************* 防御力 - 进度条 ************************/
        DefProgressBar.SetBgProgress(gang.ArmorM.MaxFinalDef / MaxDefBaseValue);
        DefProgressBar.SetEnergyProgress(gang.ArmorM.FinalDef / gang.ArmorM.MaxFinalDef);

        /************************* 主炮 ************************/
        SkillNameLabel2.text = gang.SkillM.Name;
        SkillValueLabel.text = ((int)gang.BombDamage).ToString();

        bool isRMB = false;
        // The gang with Id 1005 is bought through RMBPay in Buy, so its unit icon and price text
        // are swapped for the RMB sprite.
        if(gang.Id == 1005)
        {
            isRMB = true;
        }

        Game.Singleton.SetSpriteName(mPurchaseUnit, ResourceNameUtil.BuildPurchaseID(gang.PurchaseUnitId));
        mPriceText.text = gang.Price.ToString();

        // Upgrade widgets and skill button appear only for bought gangs, the purchase block only
        // for unbought ones.
        UpgradePanel.SetActive(gang.IsBuy);
        SetGOActive(mPurchaseUnit.gameObject, !isRMB);
        SetGOActive(mPriceText.gameObject, !isRMB);
        SetGOActive(mPurchaseRMB.gameObject, isRMB);


        Purchase.SetActive(!gang.IsBuy);
        /* 如果买了就开放这个按钮，如果没买就关闭这个按钮 */
        SkillGo.SetActive(gang.IsBuy);


        RefreshExpProgress(gang);

        mLobby.SwitchArmorDemoEnum(ArmorDemo.DemoType.SuperMan, gang.ArmorM.Id, 0);


        /* 播放音效 */
        if (isPlaySound)
        {
            // Ending the previous sound first keeps at most one presence sound, named
            // "SE_Presence_" plus the armor Id, playing from this panel.
            if (soundName != null)
            {
                SoundEffectManager.Singleton.EndSoundEffect(soundName);
            }
            soundName = "SE_Presence_" + gang.ArmorM.Id;
            SoundEffectManager.Singleton.PlaySoundEffect(soundName);
        }
    }

    protected override void PanelHide()
    {
        // Stops any presence sound still playing when the panel is hidden.
        if (soundName != null)
        {
            SoundEffectManager.Singleton.EndSoundEffect(soundName);
        }
    }

    /// <summary>
    /// 购买战机
    /// </summary>
    public void Buy()
    {
        // Refreshes the same widgets SetGangParams would for a bought gang, reading g.IsBuy after
        // the purchase call. SetFightStatus(false) follows because buying does not make the gang
        // current.
        Gang g = GameData.Singleton.GangContainer.GangList[CurrentIndex] as Gang;

        if (g.Id == 1005)
        {
            // A payResult of 0 is the only case the callback acts on; any other result leaves the
            // panel unchanged.
            Game.Singleton.RMBPay(8, (int payResult, BigGiftBag b) =>
            {
                if (payResult == 0)
                {
                    b.Buy();
                    UpgradePanel.SetActive(g.IsBuy);
                    Purchase.SetActive(!g.IsBuy);
                    FightStrikeSprite.gameObject.SetActive(g.IsBuy);
                    SetFightStatus(false);
                    SkillGo.SetActive(g.IsBuy);
                    RefreshExpProgress(g);
                    ShowToast(b.BuySucString);
                }
            });
            // Returns before the currency path so the Id 1005 gang is never charged through
            // mLobby.Purchase.
            return;
        }
        else
        {
            // PurchaseGang runs only when mLobby.Purchase returns true for this unit and price.
            if (mLobby.Purchase(g.PurchaseUnitId, g.Price, "购买战机 : " + g.Id))
            {
                GameData.Singleton.GangContainer.PurchaseGang(g);
                UpgradePanel.SetActive(g.IsBuy);
                Purchase.SetActive(!g.IsBuy);
                FightStrikeSprite.gameObject.SetActive(g.IsBuy);
                SetFightStatus(false);
                /* 如果买了就开放这个按钮，如果没买就关闭这个按钮 */
                SkillGo.SetActive(g.IsBuy);
                RefreshExpProgress(g);
            }
        }
    }

    /// <summary>
    /// 加经验到自己,有可能会有升级
    /// </summary>
    /// <param name="g"></param>
    /// <param name="totalExp"></param>
    private void ResumeExpToUpgradeGang(Gang g, float totalExp)
    {
        // Spends exp level by level. At level 3 needing 100 and level 4 needing 150, a total of
        // 280 becomes 180 after one level-up and 30 after a second, then 30 is stored as ExpLeft
        // if level 5 needs more.
        ArmorUpgRequirement aur = ExpRequirementList[g.ArmorM.Level] as ArmorUpgRequirement;
        float expRequire = aur.ExpRequired;

        /* 剩余经验值增加到吃掉的经验卡里面,如果超过了需要升级 */
        if (totalExp >= expRequire)
        {
            g.UpgradeArmorLevel();
            PlayerInfo.Singleton.QtyUpgradeArmor++;
            totalExp = totalExp - expRequire;
            ResumeExpToUpgradeGang(g, totalExp);
        }
        /* 升级后剩余的经验变成经验条显示 */
        else
        {
            g.UpdateExpLeft(totalExp);
        }
    }

    /* 升级战机中面板 */
    public void Upgrade()
    {
        // A card is spent only while below max level and with a current card in stock; otherwise a
        // toast and the exp purchase dialog show.
        Gang g = GameData.Singleton.GangContainer.GangList[CurrentIndex] as Gang;

        DCEvent.onEvent("点击升级" + g.ArmorM.Name + "按钮");
        if (g.ArmorM.Level < g.ArmorM.MaxLevel)
        {
            if (CurrentExp != null && CurrentExp.Qty > 0)
            {
                UpgradeArmror(g, CurrentExp);
            }
            else
            {
                mLobby.ShowToast("经验卡不足");
                ShowPurchaseExpDialog();
            }
        }
        else
        {
            mLobby.ShowToast("你已经满级了~");
        }
    }

    //一键满级
    public void UpgradeMax()
    {
        Gang g = GameData.Singleton.GangContainer.GangList[CurrentIndex] as Gang;
        DCEvent.onEvent("点击一键满级" + g.ArmorM.Name + "按钮");
        if (g.ArmorM.Level < g.ArmorM.MaxLevel)
        {
            // On a payResult of 0, the armor is set straight to MaxLevel and SetGangParams redraws
            // without sound; the SetActive calls that follow repeat the max-level state it already
            // sets.
            Game.Singleton.RMBPay(7, (int payResult, BigGiftBag b) =>
            {
                if (payResult == 0)
                {
                    g.SetArmorLevel(g.ArmorM.MaxLevel);
                    g.Count();
                    SetGangParams(g);
                    UpgradeEventGo.SetActive(false);
                    UpgradeMaxLevelGo.SetActive(true);
                    Arrmows.SetActive(false);
                    Maxs.SetActive(true);
                    Nexts.SetActive(false);
                    RefreshCombatPower();
                    ShowToast(b.BuySucString);
                }
            });
        }
        else
        {
            mLobby.ShowToast("你已经满级了~");
        }
    }

    // 升级技能对话框
    public void SkillOnClick()
    {
        DCEvent.onEvent("点击弹出战机技能升级对话框按钮");

        // The dialog gets the gang as Params for display, and UpgradeSkill as the button delegate.
        mLobby.ShowDialog(KXDialog.Style.UPGRADE_SKILL, GameData.Singleton.GangContainer.GangList[CurrentIndex],
          (KXDialog.State s, object d) =>
          {
              KXDialog dialog = (KXDialog)d;

              if (s == KXDialog.State.REFRESH_UI)
              {
                  KXDialogItemUpgradeSkill dItem = dialog.CurrentChild.GetComponent<KXDialogItemUpgradeSkill>();
                  if (dItem != null)
                  {
                      dItem.SetGang((Gang)dialog.Params);
                      dItem.KXUIdelegate = UpgradeSkill;
                  }
              }
          });
    }

    private void UpgradeSkill(System.Object o)
    {
        // Reads the gang from CurrentIndex, not from the dialog; the cost is charged through
        // mLobby.Purchase only while below MaxLevel.
        Gang g = GameData.Singleton.GangContainer.GangList[CurrentIndex] as Gang;
        if (g.SkillM.Level >= g.SkillM.MaxLevel)
        {
            g.SetSkillLevel(g.SkillM.MaxLevel);
            KXDebug.LogError("技能满级了,理论上不会进入这里");
        }
        else
        {
            if (mLobby.Purchase(g.UpgradeSkillUnit, g.UpgradeSkillPrice, "升级技能 : " + g.Id))
            {
                UpgradeSkillSaveToDb(g);
            }
        }
    }




    public void ChoiceExp()
    {
        // With no card in stock the chooser is skipped and the purchase dialog opens directly.
        if (CurrentExp != null)
        {
            mLobby.ShowDialog(KXDialog.Style.CHOICE_EXP, (KXDialog.State s, object d) =>
            {
                KXDialog dialog = (KXDialog)d;

                if (s == KXDialog.State.REFRESH_UI)
                {
                    KXDialogItemExpCardSelect dItem = dialog.CurrentChild.GetComponent<KXDialogItemExpCardSelect>();
                    if (dItem != null)
                    {
                        dItem.SetExpCardList(ExpList);
                        dItem.UpdateState(CurrentExp);
                        dItem.KXUIdelegate = ChoiceExpDelegate;
                    }
                }
            });
        }
        else
        {
            ShowPurchaseExpDialog();
        }
    }

    private void ChoiceExpDelegate(System.Object o)
    {
        // A null choice means the picked card kind has none left; a non-null one becomes
        // CurrentExp and the dialog closes.
        if (o == null)
        {
            mLobby.ShowToast("经验卡数量不足");
            ShowPurchaseExpDialog();
        }
        else
        {
            Exp exp = (Exp)o;
            mLobby.ShowToast("选择" + exp.Name);
            RefreshExpCard(exp);
            mLobby.DismissDialog();
        }
    }

    /// <summary>
    /// 技能升级成功后保存到数据库
    /// @param g
    /// */
    private void UpgradeSkillSaveToDb(Gang g)
    {
        // Counts the upgrade for the player, raises the skill level, then Count and the refreshes
        // redraw the panel with the new values.
        PlayerInfo.Singleton.QtyUpgradeBomb++;
        g.UpgradeSkillLevel();
        g.Count();
        RefreshCombatPower();
        SetGangParams(g);
        mLobby.ShowToast("技能升级成功");
    }

    /// <summary>
    /// 三种经验卡吃经验
    /// @param g 升级的战机
    /// @param exp 经验卡
    /// */
    private void UpgradeArmror(Gang g, Exp exp)
    {
        // The card is consumed before the threshold check, so it is spent on both paths. With
        // ExpLeft 80, card value 50 and 100 required, 130 goes to ResumeExpToUpgradeGang; with
        // ExpLeft 40, 90 is only stored.
        exp.Qty--;
        DCItem.consume(exp.Name, "道具", 1, "升级战机消耗经验卡");

        ArmorUpgRequirement aur = ExpRequirementList[g.ArmorM.Level] as ArmorUpgRequirement;
        float gangExp = g.ExpLeft;
        float expRequired = aur.ExpRequired;

        
        if (gangExp + exp.ExpValue >= expRequired)
        {
            mLobby.ShowLevelUp();
            ResumeExpToUpgradeGang(g, gangExp + exp.ExpValue);
            // Count runs once after all level-ups in the recursion, not once per level.
            g.Count();

            // Mission progress is checked only on the path where a level was gained.
            GameData.Singleton.MissionContainer.CheckUpgradeArmor();

            SetGangParams(g);
            
            if (g.ArmorM.Level >= g.ArmorM.MaxLevel)
            {
                UpgradeEventGo.SetActive(false);
                UpgradeMaxLevelGo.SetActive(true);

                Arrmows.SetActive(false);
                Maxs.SetActive(true);
                Nexts.SetActive(false);
            }

            RefreshCombatPower();
        }
        else /* 还没有升级变成经验 */
        {
            g.UpdateExpLeft(gangExp + exp.ExpValue);
        }


        RefreshExpProgress(g);
        // Redraws the count for the card just used; if it reached zero, the next kind in stock is
        // picked, or the slot is hidden.
        RefreshExpCard(exp);

        if (exp.Qty <= 0)
        {
            RefreshExpSelect();
        }
    }

    private void ShowPurchaseExpDialog()
    {
        // Offers a jump to the lucky draw screen; MID switches there, any other button value is
        // logged and shown as an error toast.
        mLobby.ShowDialog(KXDialog.Style.BUTTON_TIPS, (KXDialog.State s, object d) =>
        {
            KXDialog dialog = (KXDialog)d;

            if (s == KXDialog.State.REFRESH_UI)
            {
                KXDialogItemButtonTips dItem = dialog.CurrentChild.GetComponent<KXDialogItemButtonTips>();
                if (dItem != null)
                {
                    dItem.SetStyle(KXDialogItemButtonTips.Style.LUCKY_DRAW);
                    dItem.KXUIdelegate = (System.Object o) =>
                    {
                        mLobby.DismissDialog();
                        int what = (int)o;
                        if (what == KXDialogItemButtonTips.MID)
                        {
                            SwitchUI(Lobby.LUCKY_DRAW);
                        }
                        else
                        {
                            KXDebug.LogError("战机升级界面去寻宝弹出框,逻辑错误 : " + what);
                            mLobby.ShowToast("出错啦~");
                        }
                    };
                }
            }
        });
    }

    private void SetFightStatus(bool s)
    {
        // Flag and sprite change together, so the checked sprite always matches FightStrikeStatus.
        FightStrikeStatus = s;
        if (s)
        {
            Game.Singleton.SetSpriteName(FightStrikeSprite, "btn_Strike_checked");
        }
        else
        {
            Game.Singleton.SetSpriteName(FightStrikeSprite, "btn_Strike_");
        }
    }

    public override string GetBackgroundSpriteName()
    {
        // Background sprite this panel asks for from its base class.
        return "Background4";
    }
}
