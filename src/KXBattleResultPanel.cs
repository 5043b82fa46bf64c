/*
 * Shows the end-of-battle screen and turns the round's result into saved progress. On display it
 * reads the battle result from GameData and, on a win, fills the story or boss win group, which
 * both queue widgets in GoList through GroupReset and fade them in with the PlayAnim coroutine; on
 * a loss it opens an upgrade dialog instead. A story win folds the round into the stage's running
 * record, and the profile, coin, experience and lottery rewards are applied only when the player
 * presses a button, through SaveData, which switches screens after a two-second loading delay. A
 * boss win updates the boss config's bests, grants its reward item and lowers the challenge count
 * right away. Shared state (the result, Star, isBestScore, switchID, GoList) ties these steps
 * together, so they must run in the order shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Random = UnityEngine.Random;
using UnityEngine;


public class KXBattleResultPanel : KXPanel
{

    /// <summary>
    /// Root objects of the story win, boss win and fail groups; PanelShow and FailClose turn them
    /// on and off so that at most one win group is active.
    /// </summary>
    public GameObject mStoryWinCount;
    public GameObject mBossWinCount;
    public GameObject mFail;

    /// <summary>
    /// Set in PanelShow from GameData before any win or fail handling; every later step reads it.
    /// </summary>
    private BattleResultModel currentBattleResult = null;
    /// <summary>
    /// Stars earned this round, set in CountAndSaveResult; it sets how many star slots are queued
    /// and which queued items get the slower tween and star reveal.
    /// </summary>
    private int Star;
    /// <summary>
    /// Starts true and is cleared only by CountAndSaveResult when the stored best beats this round;
    /// when false, just the first child of the Score group is queued for display.
    /// </summary>
    private bool isBestScore = true;
    private float animiationDelay = 0.5f;
    /// <summary>
    /// Rows of ArmorUpgRequirement.csv indexed by armor level, loaded in StoryModeWin and read by
    /// CountExp and ResumeExpToUpgradeGang.
    /// </summary>
    private ArrayList ExpRequirementList;
    /// <summary>
    /// Screen HideLoading switches to once the SaveData delay ends; BackHome and ContinueLevel set
    /// it before saving.
    /// </summary>
    private int switchID;

    /// <summary>
    /// Ordered reveal queue: items are appended in the order groups are reset, and PlayAnim shows
    /// them in exactly that order.
    /// </summary>
    private List<GameObject> GoList = new List<GameObject>();

    /// <summary>
    /// Sets alpha to zero on every child that has a UIWidget, then queues only the first Condition
    /// children; the default of -1 means all of them. For example, a Star group with five slots and
    /// Condition 2 hides all five but queues slots 0 and 1, so the other three stay invisible.
    /// </summary>
    void GroupReset(Transform Group, int Condition = -1)
    {
        if (Condition == -1)
        {
            Condition = Group.childCount;
        }
        for (int i=0; i < Group.childCount; i++)
        {
            GameObject go = Group.GetChild(i).gameObject;
            UIWidget uiw = go.GetComponent<UIWidget>();
            if (uiw != null)
            {
                uiw.alpha = 0f;
            }
            if (i <= Condition - 1)
            {
                GoList.Add(go);
            }
        }
    }
    /// <summary>
    /// Walks GoList and restarts each active item's alpha and scale tweens. With s true, items
    /// whose queue index is below Star take 0.3 s and, after a 0.2 s wait, switch on their "star"
    /// child, while the rest take 0.1 s. Because the Star group is reset first, those indexes are
    /// the earned star slots. For example, with Star = 2 items 0 and 1 play slowly and light their
    /// stars, and every later item plays at 0.1 s.
    /// </summary>
    IEnumerator PlayAnim(bool s=true)
    {
        int i = 0;
        int count = GoList.Count;
        while (i < count)
        {
            GameObject go = GoList[i];
            // Inactive items are skipped with no wait, so hidden objects add no delay.
            if (go.activeSelf)
            {
                TweenAlpha ta = go.GetComponent<TweenAlpha>();
                TweenScale ts = go.GetComponent<TweenScale>();
                if (s)
                {
                    float _duration = 0.1f;
                    if (i < Star)
                    {
                        _duration = 0.3f;
                    }

                    if (ta != null)
                    {
                        ta.duration = _duration;
                    }
                    if (ts != null)
                    {
                        ts.duration = _duration;
                    }
                }
                // Called even when s is false; the tweens then keep the durations already set on
                // their components.
                ResetTweenAnimAndPlay(ta);
                ResetTweenAnimAndPlay(ts);
                if (s)
                {
                    if (i < Star)
                    {
                        GameObject starGo = go.transform.FindChild("star").gameObject;
                        if (starGo != null)
                        {
                            yield return new WaitForSeconds(0.2f);
                            starGo.SetActive(true);
                        }
                    }
                    
                }
                // A short pause between items staggers the reveal instead of showing everything in
                // one frame.
                yield return new WaitForSeconds(0.01f);
            }
            i++;
        }

    }
    /// <summary>
    /// Runs the reveal as a coroutine so the panel code returns at once; boss mode passes false
    /// because it queues no star slots.
    /// </summary>
    void Play(bool s = true)
    {
        StartCoroutine(PlayAnim(s));
    }


    public void SkipAnimation()
    {
    }
    public override string GetBackgroundSpriteName()
    {
        return "Background2";
    }

    void StoryModeWin()
    {
        // Loaded here because the experience step that runs later from SaveData indexes this list
        // by armor level.
        ExpRequirementList = CsvHelper.CsvMgr.GetInstance().CsvParserCollection["ArmorUpgRequirement.csv"] as ArrayList;
        
        
        // Must run before the Star group is reset: it sets the Star field used as that group's
        // count and the isBestScore flag checked just below.
        CountAndSaveResult();
        Transform TF = mStoryWinCount.transform;

        GameObject Star = TF.FindChild("Star").gameObject;
        GameObject Result = TF.FindChild("Result").gameObject;
        GameObject Score = TF.FindChild("Score").gameObject;
        GameObject Coin = TF.FindChild("Coin").gameObject;
        GameObject Buttons = TF.FindChild("Buttons").gameObject;

        // Cleared so items from an earlier showing of the panel are not animated again.
        GoList.Clear();
        // this.Star is needed because the local GameObject named Star hides the field.
        GroupReset(Star.transform, this.Star);
        GroupReset(Result.transform);
        if (!isBestScore)
        {
            GroupReset(Score.transform, 1);
        } else
        {
            GroupReset(Score.transform);
        }
        GroupReset(Coin.transform);
        GroupReset(Buttons.transform);
        if (Score != null)
        {
            UILabel ScoreText = Score.transform.FindChild("Group/ScoreText").GetComponent<UILabel>();
            if (currentBattleResult != null)
            {
                
                ScoreText.text = currentBattleResult.RoundTotalScore.ToString();
            }
        }
        if (Result != null)
        {
            Transform _TF = Result.transform;
            UILabel TimeText = _TF.Find("CompleteTime/TimeText").GetComponent<UILabel>();
            UILabel KillText = _TF.Find("KillEnemy/KillText").GetComponent<UILabel>();
            UILabel ScoreAdditionNum = _TF.Find("ScoreAddition/Num").GetComponent<UILabel>();
            UILabel CoinText = _TF.Find("CoinIcon/CoinText").GetComponent<UILabel>();
            UILabel CoinAdditionNum = _TF.Find("CoinAddition/Num").GetComponent<UILabel>();

            UILabel UpperCoin = Coin.transform.Find("Group/Text").GetComponent<UILabel>();;

            if (currentBattleResult != null)
            {
                // Time is rounded up to whole seconds before formatting, so 61.2 s is shown as 62.
                TimeText.text = DateUtil.SecondConvertString1((int)Math.Ceiling(currentBattleResult.RoundTime));
                KillText.text = currentBattleResult.RoundKill.ToString();
                ScoreAdditionNum.text = currentBattleResult.RoundPetScore.ToString();
                CoinText.text = currentBattleResult.RoundCoin.ToString();
                CoinAdditionNum.text = currentBattleResult.RoundPetCoin.ToString();

                UpperCoin.text = currentBattleResult.RoundTotalCoin.ToString();
            }
        }
       
        // Started only after every label holds its value, so nothing fades in with stale text.
        Play();
    }

    /// <summary>
    /// Lowers the daily boss challenge count, raises the boss config's stored score and time when
    /// this round exceeds them, and reports the config when either changed. It then grants the
    /// reward item, fills the boss labels and reveals them with uniform tweens.
    /// </summary>
    void BossModeWin()
    {
        GameData.Singleton.BossChallengeCount--;
        bool isSuccess = false;
        BossConfig b = GameData.Singleton.CurrentBC;
        int score = currentBattleResult.RoundTotalScore;
        if (b.BestScore < score)
        {
            isBestScore = true;
            b.BestScore = score;
            isSuccess = true;
        }
        if (b.BestTime < currentBattleResult.RoundTime)
        {
            b.BestTime = currentBattleResult.RoundTime;
            isSuccess = true;
        }
        if (isSuccess)
        {
            GameData.Singleton.BcContainer.ChallengeBossSuccess(b);
        }
        // Reward quantity is doubled for VIP players, for example a RewardQty of 5 grants 10.
        GameData.Singleton.MaterialPackage.CheckGoods(b.RewardItem, PlayerInfo.Singleton.IsVip() ? b.RewardQty * 2 : b.RewardQty, "Boss模式战斗奖励");

        Transform TF = mBossWinCount.transform;

        GameObject Result = TF.FindChild("Result").gameObject;
        GameObject Score = TF.FindChild("Score").gameObject;
        GameObject Buttons = TF.FindChild("Buttons").gameObject;

        GameObject ChallengeSuccessVip = TF.Find("ChallengeSuccess/Vip").gameObject;
        // The VIP badge in the success group is shown only to VIP players.
        SetGOActive(ChallengeSuccessVip, PlayerInfo.Singleton.IsVip());

        GoList.Clear();
        GroupReset(Result.transform);
        if (!isBestScore)
        {
            GroupReset(Score.transform, 1);
        }
        else
        {
            GroupReset(Score.transform);
        }
        GroupReset(Buttons.transform);
        if (Score != null)
        {
            UILabel ScoreText = Score.transform.FindChild("Group/ScoreText").GetComponent<UILabel>();
            if (currentBattleResult != null)
            {
                ScoreText.text = currentBattleResult.RoundTotalScore.ToString();
            }
        }
        if (Result != null)
        {
            Transform _TF = Result.transform;
            UILabel TimeText = _TF.Find("CompleteTime/TimeText").GetComponent<UILabel>();
            UILabel ScoreText = _TF.Find("BaseScore/Text").GetComponent<UILabel>();
            UILabel ScoreAdditionNum = _TF.Find("ScoreAddition/Num").GetComponent<UILabel>();
            if (currentBattleResult != null)
            {
                TimeText.text = DateUtil.SecondConvertString1((int)Math.Ceiling(currentBattleResult.RoundTime));
                ScoreText.text = currentBattleResult.RoundScore.ToString();
                ScoreAdditionNum.text = currentBattleResult.RoundPetScore.ToString();
            }
        }


        if (Buttons != null)
        {
            Transform _TF = Buttons.transform;
            UISprite ri = _TF.FindChild("RewardIcon").GetComponent<UISprite>();
            UILabel RN = _TF.FindChild("RewardIcon/RewardName").GetComponent<UILabel>();
            UILabel RQ = _TF.FindChild("RewardIcon/RewardQty").GetComponent<UILabel>();

            Game.Singleton.SetSpriteName(ri, ResourceNameUtil.BuildResourceName(GameData.Singleton.CurrentBC.RewardItem, ResourceDetail.ICON));
            RN.text = KXMaterial.GetName(GameData.Singleton.CurrentBC.RewardItem);
            // The label shows the base quantity; for VIP players the doubling is shown separately
            // by DoubleReward.
            RQ.text = "+" + GameData.Singleton.CurrentBC.RewardQty;
        }
        
        Play(false);
        if (PlayerInfo.Singleton.IsVip())
        {
            // Called by name after 0.2 s, so the DoubleReward method must keep that exact name.
            Invoke("DoubleReward", 0.2f);
        }
    }
    void DoubleReward()
    {
        GameObject d = mBossWinCount.transform.FindChild("Double").gameObject;
        SetGOActive(d, true);
    }
    public void DoubleAnimationEnd()
    {
    }

    /// <summary>
    /// Locks the back action so the player can leave only through this panel's buttons, stores the
    /// battle result and chooses the win group by game mode. On failure it goes straight to the
    /// upgrade dialog, and any other status leaves the panel unchanged.
    /// </summary>
    protected override void PanelShow()
    {
        //打开结算面板的时候隐藏战力显示面板
        mLobby.HideCombatPower();
        mLobby.SwitchArmorDemoEnum(ArmorDemo.DemoType.Null, 0, 0);
        mLobby.BackId = Lobby.BACK_LOCKED;
        BattleResultModel bInfo = GameData.Singleton.BattleResultModel;
        BattleResultModel.Status _bs = bInfo.BattleStatus;
        currentBattleResult = bInfo;

        if (_bs == BattleResultModel.Status.Success)
        {
            ShowUI(Lobby.TITLE, new Title(false, "title_GameResult"));
            ShowUI(Lobby.PLAYER_PROPERTY);
            if (Game._GameMode == Game.GameMode.StoryMode)
            {
                mStoryWinCount.SetActive(true);
                mBossWinCount.SetActive(false);
                StoryModeWin();
            }
            else if (Game._GameMode == Game.GameMode.BossMode)
            {
                mStoryWinCount.SetActive(false);
                mBossWinCount.SetActive(true);
                BossModeWin();
            }
            mFail.SetActive(false);
        }
        else if (_bs == BattleResultModel.Status.Fail)
        {
            FailClose();
        }
    }
    /// <summary>
    /// The dialog passes its click as a boxed int that is cast to the enum. Only the armor and pet
    /// choices switch screens and close the dialog; any other value is ignored.
    /// </summary>
    void FailListener(object o)
    {
        KXDialogItemFast.Click c = (KXDialogItemFast.Click)(int)o;
        if (c == KXDialogItemFast.Click.ARMOR)
        {
            SwitchUI(Lobby.ARMOR_UPGRADE);
            mLobby.DismissDialog();
        }
        else if (c == KXDialogItemFast.Click.PET)
        {
            SwitchUI(Lobby.PET_UPGRADE);
            mLobby.DismissDialog();
        }
    }
    /// <summary>
    /// Builds a new stage record from this round and merges it with the stored one: totals add up
    /// and bests take the larger value. For example, a stored best score of 900 against a round
    /// score of 800 keeps 900 and clears isBestScore, and a stored replay count of 3 becomes 4. An
    /// equal score leaves isBestScore true.
    /// </summary>
    void CountAndSaveResult()
    {
        StageResult lastStageResult = GameData.Singleton.CurrentStage.Result;
        StageResult newStageResult = new StageResult();
        Star = currentBattleResult.RoundStars;
        newStageResult.StageID = GameData.Singleton.CurrentStage.StageID;
        newStageResult.StageTotalCoin = currentBattleResult.RoundCoin;
        newStageResult.StageTotalDistance = currentBattleResult.RoundDistance;
        newStageResult.StageTotalTime = currentBattleResult.RoundTime;
        newStageResult.StageTotalKill = currentBattleResult.RoundKill;
        newStageResult.StageTotalResurrect = currentBattleResult.RoundResurrect;
        newStageResult.StageTotalRescue = currentBattleResult.RoundRescue;
        newStageResult.StageTotalShieldConsumed = currentBattleResult.RoundShieldConsumed;
        newStageResult.StageTotalBombConsumed = currentBattleResult.RoundBombConsumed;
        newStageResult.StageTotalBerserk = currentBattleResult.RoundBerserkCount;
        newStageResult.StageTotalHit = currentBattleResult.RoundHitCount;
        // This round counts as one play; the earlier count is added below.
        newStageResult.StageReplayed = 1;
        newStageResult.StageBestScore = currentBattleResult.RoundTotalScore;
        newStageResult.StageBestTime = currentBattleResult.RoundTime;
        newStageResult.StageBestMaxCombo = currentBattleResult.RoundMaxCombo;
        newStageResult.StageBestStars = currentBattleResult.RoundStars;
        isBestScore = true;

        if (lastStageResult != null)
        {
            newStageResult.StageTotalCoin += lastStageResult.StageTotalCoin;
            newStageResult.StageTotalDistance += lastStageResult.StageTotalDistance;
            newStageResult.StageTotalTime += lastStageResult.StageTotalTime;
            newStageResult.StageTotalKill += lastStageResult.StageTotalKill;
            newStageResult.StageTotalResurrect += lastStageResult.StageTotalResurrect;
            newStageResult.StageTotalRescue += lastStageResult.StageTotalRescue;
            newStageResult.StageTotalShieldConsumed += lastStageResult.StageTotalShieldConsumed;
            newStageResult.StageTotalBombConsumed += lastStageResult.StageTotalBombConsumed;
            newStageResult.StageTotalBerserk += lastStageResult.StageTotalBerserk;
            newStageResult.StageTotalHit += lastStageResult.StageTotalHit;
            newStageResult.StageReplayed += lastStageResult.StageReplayed;
            if (lastStageResult.StageBestScore > newStageResult.StageBestScore)
            {
                isBestScore = false;
                newStageResult.StageBestScore = lastStageResult.StageBestScore;
            }
            if (lastStageResult.StageBestTime > newStageResult.StageBestTime)
            {
                newStageResult.StageBestTime = lastStageResult.StageBestTime;
            }
            if (lastStageResult.StageBestMaxCombo > newStageResult.StageBestMaxCombo)
            {
                newStageResult.StageBestMaxCombo = lastStageResult.StageBestMaxCombo;
            }
            if (lastStageResult.StageBestStars > currentBattleResult.RoundStars)
            {
                newStageResult.StageBestStars = lastStageResult.StageBestStars;
            }
            
        }
        // The merged record replaces the stage's result object, so the next run merges against
        // this one.
        GameData.Singleton.CurrentStage.Result = newStageResult;

    }
    /// <summary>
    /// On a win, grants the round's coins, adds the round's stats to the profile totals, keeps the
    /// larger max combo and, for stages whose ChapterID is not 0, applies experience and marks the
    /// stage passed. The mission and stage panels are reactivated whatever the status.
    /// </summary>
    void SaveBattleResult()
    {
        if (currentBattleResult.BattleStatus == BattleResultModel.Status.Success)
        {

            GameData.Singleton.MaterialPackage.CheckGoods(KXMaterial.COIN_ID, currentBattleResult.RoundCoin, "故事模式战斗奖励");
            PlayerInfo.Singleton.TotalScore += currentBattleResult.RoundScore;
            PlayerInfo.Singleton.TotalDistance += currentBattleResult.RoundDistance;
            PlayerInfo.Singleton.TotalTime += currentBattleResult.RoundTime;
            PlayerInfo.Singleton.TotalKill += currentBattleResult.RoundKill;
            PlayerInfo.Singleton.TotalDeath += currentBattleResult.RoundDeath;
            PlayerInfo.Singleton.TotalResurrect += currentBattleResult.RoundResurrect;
            PlayerInfo.Singleton.TotalRescue += currentBattleResult.RoundRescue;

            if (PlayerInfo.Singleton.BestMaxCombo <= currentBattleResult.RoundMaxCombo)
            {
                PlayerInfo.Singleton.BestMaxCombo = currentBattleResult.RoundMaxCombo;
            }

            if (currentBattleResult.RoundBossDeath > 0)
            {
                PlayerInfo.Singleton.TotalKillBoss += currentBattleResult.RoundBossDeath;
            }
            
            if (GameData.Singleton.CurrentStage.ChapterID != 0)
            {
                // Relies on ExpRequirementList having been loaded by StoryModeWin before this
                // save.
                CountExp(GameData.Singleton.CurrentStage.ExpAccquired);
                GameData.Singleton.PassStage(GameData.Singleton.CurrentStage);
            }
            GameData.Singleton.MissionContainer.CheckBattleResultMission(GameData.Singleton.CurrentStage);
        }
        SetGOActive(mLobby.MissionPanel.gameObject, true);
        SetGOActive(mLobby.StagePanel.gameObject, true);
    }

    /// <summary>
    /// Works only below the armor's max level. If the leftover experience plus this stage's gain
    /// reaches the current level's requirement, it shows the level-up and spends the total through
    /// ResumeExpToUpgradeGang before calling g.Count(); otherwise it stores the sum as the new
    /// leftover.
    /// </summary>
    private void CountExp(float stageExpAccquired)
    {
        Gang g = GameData.Singleton.CurrentGang;
        if (g.ArmorM.Level < g.ArmorM.MaxLevel)
        {
            ArmorUpgRequirement requirement = ExpRequirementList[g.ArmorM.Level] as ArmorUpgRequirement;
            float oldExp = g.ExpLeft;
            float requiredExp = requirement.ExpRequired;
            if (oldExp + stageExpAccquired >= requiredExp)
            {
                mLobby.ShowLevelUp();
                ResumeExpToUpgradeGang(g, oldExp + stageExpAccquired);
                g.Count();
            }
            else
            {
                g.UpdateExpLeft(oldExp + stageExpAccquired);
            }
        }
    }

    /// <summary>
    /// Each recursive step reads the requirement of the current level, upgrades once and subtracts
    /// it, until the rest falls short and is stored as the leftover. For example, with 100 needed
    /// at level 3, 150 at level 4 and a total of 280, the armor reaches level 5 with 30 left over.
    /// </summary>
    private void ResumeExpToUpgradeGang(Gang g, float totalExp)
    {
        ArmorUpgRequirement requirement = ExpRequirementList[g.ArmorM.Level] as ArmorUpgRequirement;
        float requiredExp = requirement.ExpRequired;
        if (totalExp >= requiredExp)
        {
            g.UpgradeArmorLevel();
            totalExp -= requiredExp;
            ResumeExpToUpgradeGang(g, totalExp);
        }
        else
        {
            g.UpdateExpLeft(totalExp);
        }
    }

    //按钮事件

    public void BackHome()
    {

        // Story mode saves first and switches after the loading delay, while boss mode switches at
        // once because its rewards were already granted in BossModeWin.
        switchID = Lobby.MAIN;
        if (Game._GameMode == Game.GameMode.StoryMode)
        {
            SaveData();
        }
        else if (Game._GameMode == Game.GameMode.BossMode)
        {
            SwitchUI(switchID);
        }
    }
    /// <summary>
    /// Story mode returns to stage select through the save path, and boss mode goes straight back
    /// to the boss mode screen.
    /// </summary>
    public void ContinueLevel()
    {
        if (Game._GameMode == Game.GameMode.StoryMode)
        {
            switchID = Lobby.STAGE_SELECT;
            SaveData();
        }
        else if (Game._GameMode == Game.GameMode.BossMode)
        {
            switchID = Lobby.BOSS_MODE;
            SwitchUI(switchID);
        }
    }

    /// <summary>
    /// Hides all three groups and opens the armor and pet upgrade dialog. When the dialog
    /// refreshes, it routes clicks to FailListener and offers the pet option only in story mode.
    /// When it initializes, it shows the fail group unless the gang check passes, in which case it
    /// continues at once.
    /// </summary>
    public void FailClose()
    {
        mStoryWinCount.SetActive(false);
        mBossWinCount.SetActive(false);
        mFail.SetActive(false);
        mLobby.ShowDialog(KXDialog.Style.UPGRADE_ARMOR_PET, (s, d) =>
        {
            KXDialog kd = (KXDialog)d;
            if (s == KXDialog.State.REFRESH_UI)
            {
                KXDialogItemFast kdi = kd.CurrentChild.GetComponent<KXDialogItemFast>();
                if (kdi != null)
                {
                    kdi.KXUIdelegate = FailListener;
                }
                if (Game._GameMode == Game.GameMode.StoryMode)
                {
                    kdi.SetUpgradePetActive(true);
                }
                else if (Game._GameMode == Game.GameMode.BossMode)
                {
                    kdi.SetUpgradePetActive(false);
                }
            }
            else if (s == KXDialog.State.INIT)
            {
                if (!GameData.Singleton.GangContainer.IsByGangById(1005))
                {
                    mFail.SetActive(true);
                }
                else
                {
                    ContinueLevel();
                }
            }
        });
    }

    /// <summary>
    /// Shows the loading screen and schedules HideLoading in two seconds to switch to switchID,
    /// then saves the result right away. The lottery card rewards are granted in a job queued on
    /// the main thread.
    /// </summary>
    void SaveData()
    {
        mLobby.ShowLoading();

        Invoke("HideLoading", 2f);
        SaveBattleResult();

        Game.Singleton.QueueOnMainThread(() =>
        {

            foreach (RewardModel model in GameData.Singleton.LotteryCard.LotteryList)
            {
                KXDebug.Log(model.Name + "==" + model.Qty);
                GameData.Singleton.MaterialPackage.CheckGoods(model, "翻牌奖励");
            }
            // Emptied after granting so the same cards are not paid out again on a later save.
            GameData.Singleton.LotteryCard.LotteryList.Clear();
        });
    }
    /// <summary>
    /// Reached only through the Invoke in SaveData, so switchID must already hold the target
    /// screen.
    /// </summary>
    void HideLoading()
    {
            mLobby.HideLoading();
        SwitchUI(switchID);
    }

    /// <summary>
    /// Starts a payment and, only when the callback reports 0, applies the gift, refreshes the
    /// player's properties, shows the success text and continues as ContinueLevel does; any other
    /// result does nothing.
    /// </summary>
    public void BuyFailGift()
    {
        Game.Singleton.RMBPay(13, new Game.RMBResponse(delegate (int payResult, BigGiftBag b)
        {
            if (payResult == 0)
            {
                b.Buy();
                mLobby.RefreshPlayerProperty();
                ShowToast(b.BuySucString);
                ContinueLevel();
            }
        }));
    }
}
