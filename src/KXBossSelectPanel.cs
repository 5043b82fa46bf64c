/*
 * Lists the bosses and their difficulty tiers and starts a boss battle. On awake it builds one
 * thumbnail per boss config and hooks the scroll view so that moving to another boss refreshes the
 * difficulty items. A tier is marked challengeable when its suggested combat power is below the
 * current gang's. Clicking a challengeable tier opens the boss info dialog, whose button leads to
 * BossFight, while any other tier opens an upgrade dialog that sends the player to armor upgrade.
 * CurrentIndex is shared by the scroll callback and PanelShow.
 */
using System;
using CProcess;
using UnityEngine;


public class KXBossSelectPanel : KXPanel{

    public GameObject ItemParent;

    public KXScrollViewUtil ScrollViewUtil;
    public UILabel ChallengeCountLabel;
    public UISprite BossNameSprite;
    public GameObject NetStatusGo;
    
    /// <summary>
    /// Must have as many entries as each boss's DiffList; on a mismatch nothing is filled and an
    /// error is logged.
    /// </summary>
    public KXBossChallengeItem[] ChallengeItems;

    /// <summary>
    /// Index into ConfigList of the boss in view, updated by the scroll callback and read when the
    /// panel is shown.
    /// </summary>
    private int CurrentIndex = 0;

    protected override void UIAwake()
    {
        base.UIAwake();
        // The loop visits every config once, starting at start and wrapping with i % len: with
        // four configs and start 2 it would use configs 2, 3, 0, 1. Children are named by visit
        // order, not by config index.
        int start = 0;
        int len = GameData.Singleton.BcContainer.ConfigList.Count;
        if (start < 0 || start > len - 1)
        {
            start = 0;
        }
        int count = 0;
        for(int i = start; i < len + start; i++)
        {
            BossConfig b = GameData.Singleton.BcContainer.ConfigList[i % len];
            GameObject go = KXUI.BuildAndAddChild(ItemParent, "BossItemTexture");
            go.name = count + "";
            UITexture texture = go.transform.FindChild("Texture").GetComponent<UITexture>();
            if (texture != null)
            {
                Texture t = (Texture)Resources.Load("Boss/Boss_thumb_" + b.SpriteNameEnd, typeof(Texture));
                texture.mainTexture = t;
                texture.width = t.width;
                texture.height = t.height;
            }
            count++;
        }
        CurrentIndex = start;
        ScrollViewUtil.Reset(start);
        ScrollViewUtil.mOnIndexChangeCallback = OnIndexChangeCallback;
        // A null server time shows the network status marker, and the same check decides the flag
        // passed to each difficulty item.
        if (GameData.Singleton.STime == null)
        {
            SetGOActive(NetStatusGo, true);
        } else
        {
            SetGOActive(NetStatusGo, false);
        }
    }

    protected override void PanelShow()
    {
        mLobby.RefreshPlayerProperty();
        mLobby.HideCombatPower();
        SetDiffChallenge(GameData.Singleton.BcContainer.ConfigList[CurrentIndex]);
        mLobby.SwitchArmorDemoEnum(ArmorDemo.DemoType.Null, 0, 0);
        mLobby.BackId = Lobby.MAIN;
        ShowUI(Lobby.PLAYER_PROPERTY);
        ShowUI(Lobby.TITLE, new Title(true, "title_ChallengeDetails"));
        // Shows the remaining challenges over a fixed total of 3.
        ChallengeCountLabel.text = "今日剩余挑战次数：[ffff00]" + GameData.Singleton.BossChallengeCount + "/3";
    }

    public float GetCombatPower()
    {
        return GameData.Singleton.CurrentGang.CombatPower;
    }
    /// <summary>
    /// Marks each tier of the given boss as challengeable or not, binds its click handler and fills
    /// its item, then sets the boss name sprite.
    /// </summary>
    private void SetDiffChallenge(BossConfig b)
    {
        if (ChallengeItems != null)
        {
            if (ChallengeItems.Length == b.DiffList.Count)
            {
                for (int i = 0; i < b.DiffList.Count; i++)
                {
                    KXDebug.Log(i);
                    ChallengeItems[i].KXUIdelegate = ChallengeOnClick;
                    // Strictly less than: a tier whose suggested power equals the gang's power
                    // stays locked.
                    if (b.DiffList[i].SuggestCF < GetCombatPower())
                    {
                        b.DiffList[i].ChallengeState = true;
                    }
                    else
                    {
                        b.DiffList[i].ChallengeState = false;
                    }
                    ChallengeItems[i].SetContent(b.DiffList[i], GameData.Singleton.STime == null ? false : true);
                }
                Game.Singleton.SetSpriteName(BossNameSprite, "BossName_" + b.SpriteNameEnd);
            }
            else
            {
                KXDebug.LogError("boss界面三个难度挑战个数跟数据不匹配 : " + ChallengeItems.Length + "-" + b.DiffList.Count);
            }
        }
    }

    /// <summary>
    /// The click carries the tier's config; its ChallengeState, set in SetDiffChallenge, decides
    /// between the fight dialog and the upgrade dialog.
    /// </summary>
    void ChallengeOnClick(object o)
    {
        BossConfig bc = o as BossConfig;
        if (bc.ChallengeState)
        {
            DCEvent.onEvent("点击挑战BOSS: " + bc.BossId + "按钮");
            ShowBossInfo(bc);
        }
        else
        {
            ShowUpgrade(bc);
        }
    }

    void OnIndexChangeCallback(int index)
    {
        // Acts only on a real change, so repeated callbacks for the same index do not rebuild the
        // tiers.
        if (CurrentIndex != index)
        {
            CurrentIndex = index;
            SetDiffChallenge(GameData.Singleton.BcContainer.ConfigList[index]);
        }
    }

    /// <summary>
    /// The config travels as the dialog's Params and is read back in every state. Initialization
    /// clears the level name, and the dialog's button starts the fight.
    /// </summary>
    void ShowBossInfo(BossConfig bc)
    {
        mLobby.ShowDialog(KXDialog.Style.BOSS_INFO, bc, (s, d) =>
        {
            KXDialog kd = (KXDialog)d;
            BossConfig _bc = (BossConfig)kd.Params;
            if (s == KXDialog.State.REFRESH_UI)
            {
                KXDialogItemBossInfo kdi = kd.CurrentChild.GetComponent<KXDialogItemBossInfo>();
                if (kdi != null)
                {
                        kdi.SetBossInfo(_bc, GameData.Singleton.CurrentGang.ArmorM.Name, ((int)GetCombatPower()).ToString());
                }
            }
            else if (s == KXDialog.State.INIT)
            {
                Battle.SetLevelName(null);
            }
            else if (s == KXDialog.State.CLICK_BTN)
            {
                    BossFight(_bc);
            }
        });
    }

    /// <summary>
    /// The challenge count is checked before the cost is charged. The count itself is decreased
    /// only on the result screen after a win.
    /// </summary>
    private void BossFight(BossConfig bc)
    {
        if (bc != null)
        {
            if (GameData.Singleton.BossChallengeCount > 0)
            {
                // If Purchase returns false, nothing else happens here.
                if (mLobby.Purchase(bc.ExpenseType, bc.ExpenseCost, "打boss消耗 : " + bc.BossId))
                {
                    // The mode and config are set before the scene switch because the result
                    // screen reads both to pick and fill the boss win group.
                    GameData.Singleton.CurrentBC = bc;
                    Game._GameMode = Game.GameMode.BossMode;
                    GameScene.Singleton.OnGameUninitialize();
                    Game.Singleton.SwitchSceneAsyncWaitSignal("Battle", GameScene.Singleton.ResetSignal, GameScene.Singleton.SignalCheck, true);
                }
            }
            else
            {
                ShowToast("今日挑战次数已用完!");
            }
        }
        else
        {
            KXDebug.LogError("boss挑战数据异常");
        }
    }

    /// <summary>
    /// Shows the current and suggested combat power, and any click in that dialog goes to armor
    /// upgrade.
    /// </summary>
    void ShowUpgrade(BossConfig bc)
    {
        mLobby.ShowDialog(KXDialog.Style.UPGRADE_BOSSMODE_ARMOR, bc, (s, d) =>
        {
            KXDialog kd = (KXDialog)d;
            BossConfig _bc = (BossConfig)kd.Params;
            if (s == KXDialog.State.REFRESH_UI)
            {
                KXDialogItemBossModeUpgradeArmor kdi = kd.CurrentChild.GetComponent<KXDialogItemBossModeUpgradeArmor>();
                if (kdi != null)
                {
                    kdi.SetValue(((int)GetCombatPower()).ToString(), _bc.SuggestCF.ToString());
                    kdi.KXUIdelegate = UpgradeListener;
                }
            }
        });
    }

    /// <summary>
    /// The click value is ignored; every click leads to the armor upgrade screen and closes the
    /// dialog.
    /// </summary>
    private void UpgradeListener(object o)
    {
        SwitchUI(Lobby.ARMOR_UPGRADE);
        mLobby.DismissDialog();
    }
}
