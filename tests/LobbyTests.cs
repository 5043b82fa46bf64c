/*
 * Each test opens a fresh lobby with LobbyScene.Open, sets only the balances its job needs, and
 * calls the handler a button would call. It then runs frames so that queued work and saves finish
 * before the checks. Scene loads are caught by replacing EngineLoop.SceneBuilder with a lambda
 * that records the name, so a switch to Battle can be seen without building it. Tests that change
 * shared game data put it back in finally blocks, because later tests in the process see the same
 * loaded data.
 */
using System;
using System.Collections;
using UnityEngine;
using Xunit;

/// <summary>
/// The lobby jobs, each started by its panel's own handler on the lobby scene as LobbyScene
/// builds it, checked in PlayerInfo, the save tables and the prefs; then the rules they rest on.
/// The shipped data is loaded once per process, so each test sets the balances it spends.
/// </summary>
public class LobbyTests
{
	static PlayerInfo P { get { return PlayerInfo.Singleton; } }

	/// <summary>
	/// Returns the current quantity of a material in the player's package, looked up by item id.
	/// </summary>
	static int Cards(int id) { return GameData.Singleton.MaterialPackage.GetQtyById(id); }

	[Fact]
	public void LobbyShowsTheBalancesAndFollowsStaminaChanges()
	{
		LobbyScene s = LobbyScene.Open();
		KXPlayerPropertyPanel bar = s.Panel<KXPlayerPropertyPanel>();
		Assert.Equal(P.TotalCoin.ToString(), bar.Coin.transform.Find("Num").GetComponent<UILabel>().text);
		Assert.Equal(P.TotalDiamond.ToString(), bar.Diamond.transform.Find("Num").GetComponent<UILabel>().text);

		P.CurStamina = PlayerInfo.DefaultStamina;
		// Spending 3 from full stamina leaves it below full, so the countdown label is expected to
		// show after the frames.
		GameData.Singleton.ConsumeStamina(3);
		s.Frames(12);
		Assert.Equal((PlayerInfo.DefaultStamina - 3).ToString(), bar.Stamina.transform.Find("Num").GetComponent<UILabel>().text);
		Assert.True(bar.TimeUILabel.gameObject.activeSelf);
	}

	[Fact]
	public void CheckInClaimsTheDaysGoodsAndMarksTheDaySigned()
	{
		DataLoading.EnsureGameData();
		// With a streak of 1, the claim is the first row of the sign table, which is read back
		// below as day1.
		P.ContinuousSign = 1;
		int coins = P.TotalCoin;
		LobbyScene s = LobbyScene.Open(true);
		KXSignPanel sign = s.Panel<KXSignPanel>();
		// Opening with a check-in owed brings the sign panel on screen first.
		Assert.Equal(KXUI.ShowV3X, (int)sign.transform.localPosition.x);

		sign.Taken();
		s.Frames(20);

		SignModel day1 = (SignModel)GameData.Singleton.SignContainer.SignList[0];
		Assert.Equal(coins + day1.qty, P.TotalCoin);
		Assert.Equal(P.TotalCoin.ToString(), LobbyScene.Saved("TotalCoin"));
		Assert.Equal(1, PlayerPrefs.GetInt("isSign"));
		// The default of 1 makes a missing key fail, so check-in must set the free-draw flag to 0.
		Assert.Equal(0, PlayerPrefs.GetInt("lucky_draw_one", 1));
		// Unity's == reports a destroyed object as null, so this checks that the sign panel was
		// destroyed after the claim.
		Assert.True(sign == null);
		Assert.Equal(KXUI.ShowV3X, (int)s.Panel<KXMainPanel>().transform.localPosition.x);
	}

	[Fact]
	public void StaminaBuyTurnsTenDiamondsIntoThirtyStamina()
	{
		LobbyScene s = LobbyScene.Open();
		P.TotalDiamond = 15;
		P.CurStamina = 2;
		s.Panel<KXPlayerPropertyPanel>().AddStamina();
		// Starting from 15 diamonds and 2 stamina, the purchase gives 15 − 10 = 5 diamonds and 2 +
		// 30 = 32 stamina, and the new stamina is saved.
		s.DialogItem<KXDialogItemFast>().OKClick();
		s.Frames(2);

		Assert.Equal(5, P.TotalDiamond);
		Assert.Equal(32, P.CurStamina);
		Assert.Equal("32", LobbyScene.Saved("CurStamina"));
	}

	[Fact]
	public void StageStartSpendsStaminaAndSwitchesToBattle()
	{
		LobbyScene s = LobbyScene.Open();
		PlayerPrefs.SetInt(KXTutorial.TUTORIAL_FINISHED + 180, 1);
		P.CurStamina = 20;
		s.Panel<KXMainPanel>().Go2StoryMode();
		s.Frames(3);
		KXStageItem first = s.Panel<KXStageSelectPanel>().mScrollViews[0].GetComponentInChildren<KXStageItem>();
		string loaded = null;
		// Records the scene the lobby asks for instead of building it.
		EngineLoop.SceneBuilder = name => loaded = name;

		first.OnClickListener();
		// The detail dialog's button confirms the start. Stamina then drops by the stage's
		// RequiredStamina, and the first stage is expected to set level Ep001.
		s.Lobby.LobbyDialog.ButtonOnClick();
		s.Frames(20);

		Assert.Equal(20 - first.StageInfo.RequiredStamina, P.CurStamina);
		Assert.Equal("Battle", loaded);
		Assert.Same(first.StageInfo, GameData.Singleton.CurrentStage);
		Assert.Equal("Ep001", Battle.LevelName);
	}

	[Fact]
	public void CoinExchangeTurnsDiamondsIntoCoinsWithTheBonus()
	{
		LobbyScene s = LobbyScene.Open();
		P.TotalDiamond = 60;
		P.TotalCoin = 0;
		s.Panel<KXPlayerPropertyPanel>().AddCoin();
		// Uses the second exchange card: its Price comes off the diamonds, and its AddQty plus the
		// SubjoinQty bonus goes to coins.
		KXPurchaseCardItem card = s.DialogItem<KXDialogItemPurchase>().CardItems[1];
		Coin c = (Coin)card.o;

		card.Purchase();
		s.Frames(2);

		Assert.Equal(60 - c.Price, P.TotalDiamond);
		Assert.Equal(c.AddQty + c.SubjoinQty, P.TotalCoin);
		Assert.Equal((60 - c.Price).ToString(), LobbyScene.Saved("TotalDiamond"));
		Assert.Equal((c.AddQty + c.SubjoinQty).ToString(), LobbyScene.Saved("TotalCoin"));
	}

	[Fact]
	public void ArmorHangarUpgradesWithExpCardsAndBuysWithCoins()
	{
		DataLoading.EnsureGameData();
		Gang g = (Gang)GameData.Singleton.GangContainer.GangList[0];
		GameData.Singleton.GangContainer.SelectGang(g);
		LobbyScene s = LobbyScene.Open();
		// The armor starts at level 1 with no exp left and two 30301 cards. After two upgrades it
		// is at level 2 with no cards left, and column 2 of the gang's package row holds the
		// level.
		g.SetArmorLevel(1);
		g.UpdateExpLeft(0);
		GameData.Singleton.MaterialPackage.SetMaterialQty(30301, 2);
		KXArmorUpgradePanel armor = s.Open<KXArmorUpgradePanel>(Lobby.ARMOR_UPGRADE);

		armor.Upgrade();
		armor.Upgrade();
		s.Frames(2);
		Assert.Equal(2, g.ArmorM.Level);
		Assert.Equal(0, Cards(30301));
		Assert.Equal("2", LobbyScene.Saved(DbUtil.TABLE_PLAYER_PACKAGE_1, g.Id.ToString(), 2));

		// Moves the carousel to the second gang. Its price plus 7 coins leaves exactly 7 after
		// buying, and a package row must now exist for that gang.
		armor.ScrollViewUtil.OnRightClick();
		Gang next = (Gang)GameData.Singleton.GangContainer.GangList[1];
		P.TotalCoin = (int)next.Price + 7;
		armor.Buy();
		s.Frames(2);
		Assert.True(next.IsBuy);
		Assert.Equal(7, P.TotalCoin);
		Assert.NotNull(LobbyScene.Saved(DbUtil.TABLE_PLAYER_PACKAGE_1, next.Id.ToString(), 0));
	}

	[Fact]
	public void SkillUpgradeSpendsDiamondsAndRaisesTheBombLevel()
	{
		DataLoading.EnsureGameData();
		Gang g = (Gang)GameData.Singleton.GangContainer.GangList[0];
		GameData.Singleton.GangContainer.SelectGang(g);
		LobbyScene s = LobbyScene.Open();
		g.SetSkillLevel(1);
		P.TotalDiamond = 12;
		KXArmorUpgradePanel armor = s.Open<KXArmorUpgradePanel>(Lobby.ARMOR_UPGRADE);

		// Raising the skill from level 1 to 2 costs 5 diamonds, leaving 12 − 5 = 7, and column 1
		// of the gang's row holds the skill level.
		armor.SkillOnClick();
		s.DialogItem<KXDialogItemUpgradeSkill>().Upgrade();
		s.Frames(2);

		Assert.Equal(2, g.SkillM.Level);
		Assert.Equal(12 - 5, P.TotalDiamond);
		Assert.Equal("2", LobbyScene.Saved(DbUtil.TABLE_PLAYER_PACKAGE_1, g.Id.ToString(), 1));
	}

	[Fact]
	public void PetIsBoughtPickedAndLevelledUp()
	{
		LobbyScene s = LobbyScene.Open();
		KXPetUpgradePanel pets = s.Open<KXPetUpgradePanel>(Lobby.PET_UPGRADE);
		// Picks the current pet, or the first pet when no pet is current (index −1).
		PetModel p = (PetModel)GameData.Singleton.GangContainer.PetList[GameData.Singleton.GangContainer.GetCurrentPetIndexById() == -1 ? 0 : GameData.Singleton.GangContainer.GetCurrentPetIndexById()];
		// Coins are set to exactly the price, so buying takes them to 0. The purchase is skipped
		// when the pet is already owned.
		P.TotalCoin = (int)p.Price;
		if (!p.IsBuy)
		{
			pets.Buy();
		}
		Assert.True(p.IsBuy);
		pets.CheckClick();
		Assert.Equal(p.Id, P.CurPetId);

		int level = p.Level;
		// Coins are set to exactly the upgrade price, so one upgrade leaves 0, and column 1 of the
		// pet row holds the new level.
		P.TotalCoin = p.UpgradePrice;
		pets.Upgrade();
		s.Frames(2);
		Assert.Equal(level + 1, p.Level);
		Assert.Equal(0, P.TotalCoin);
		Assert.Equal((level + 1).ToString(), LobbyScene.Saved(DbUtil.TABLE_PLAYER_PACKAGE_2, p.Id.ToString(), 1));
	}

	[Fact]
	public void LuckyDrawIsFreeOnceAfterCheckInThenCostsDiamondsAndTheBarShowsTheSavedBalances()
	{
		LobbyScene s = LobbyScene.Open();
		P.TotalDiamond = 108;
		int coins = P.TotalCoin;
		int cards = Cards(30301);
		KXLuckyDrawPanel draw = s.Open<KXLuckyDrawPanel>(Lobby.LUCKY_DRAW);
		KXPlayerPropertyPanel bar = s.Panel<KXPlayerPropertyPanel>();
		Action barShowsSaved = () =>
		{
			Assert.Equal(LobbyScene.Saved("TotalCoin"), bar.Coin.transform.Find("Num").GetComponent<UILabel>().text);
			Assert.Equal(LobbyScene.Saved("TotalDiamond"), bar.Diamond.transform.Find("Num").GetComponent<UILabel>().text);
		};

		// The free draw after check-in costs no diamonds and sets lucky_draw_one to 1.
		draw.OneStep2();
		s.Frames(20);
		Assert.Equal(108, P.TotalDiamond);
		Assert.Equal(1, PlayerPrefs.GetInt("lucky_draw_one"));
		// Each draw is expected to pay either coins in the thousands or one 30301 card. So the
		// coin gain divided by 1000 plus the card gain counts the draws: 1 here, and 2 after the
		// paid draw.
		Assert.Equal(1, (P.TotalCoin - coins) / 1000 + Cards(30301) - cards);
		barShowsSaved();

		draw.OneMore();
		s.Frames(20);
		// A paid single draw costs 108 − 98 = 10 diamonds.
		Assert.Equal(98, P.TotalDiamond);
		Assert.Equal(2, (P.TotalCoin - coins) / 1000 + Cards(30301) - cards);
		barShowsSaved();

		draw.TenMore();
		s.Frames(20);
		// For the ten-draw, only the bar is checked against the saved balances; its cost is not
		// asserted.
		barShowsSaved();
	}

	[Fact]
	public void MissionRewardIsClaimedOnce()
	{
		LobbyScene s = LobbyScene.Open();
		MissionModel mm = (MissionModel)GameData.Singleton.MissionContainer.getMissionList(MissionContainer.MAIN_MISSION)[0];
		mm.Complete();
		int diamonds = P.TotalDiamond;
		KXMissionPanel missions = s.Open<KXMissionPanel>(Lobby.MISSION);
		KXMissionItem item = missions.MainMC.Grid.GetComponentInChildren<KXMissionItem>();
		Assert.Same(mm, item.MissionModel);
		Assert.True(item.TakenGameObject.activeSelf);

		// Claiming twice pays mm.Qty diamonds only once, and column 2 of the mission row is saved
		// as 1.
		item.Taken();
		item.Taken();
		s.Frames(2);
		Assert.Equal(diamonds + mm.Qty, P.TotalDiamond);
		Assert.True(mm.IsGetReward);
		Assert.Equal("1", LobbyScene.Saved(DbUtil.TABLE_MISSION, mm.MissionId.ToString(), 2));
	}

	[Fact]
	public void BossChallengeSpendsItsCostAndSwitchesToBattle()
	{
		Assert.Equal("Battle", FightFirstBoss(3));

		// FightFirstBoss funds exactly the coin cost, so 0 coins left shows the cost was charged
		// once.
		Assert.Equal(0, P.TotalCoin);
		Assert.Same(FirstBoss, GameData.Singleton.CurrentBC);
		Assert.Equal(Game.GameMode.BossMode, Game._GameMode);
	}

	static BossConfig FirstBoss { get { return GameData.Singleton.BcContainer.ConfigList[0].DiffList[0]; } }

	/// <summary>
	/// Boss mode with the armor at its top level and the given challenges left: pays exactly the
	/// first boss's coin cost and fights it; returns the scene the lobby asked for (null: none).
	/// </summary>
	static string FightFirstBoss(int challenges)
	{
		DataLoading.EnsureGameData();
		Gang g = GameData.Singleton.CurrentGang;
		g.SetArmorLevel(g.ArmorM.MaxLevel);
		g.Count();
		LobbyScene s = LobbyScene.Open();
		// Open sets STime to its argument, null here, so server time is supplied afterwards. Boss
		// mode then opens with the chosen number of challenges left.
		GameData.Singleton.STime = new ServerTime(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
		GameData.Singleton.BossChallengeCount = challenges;
		KXBossSelectPanel boss = s.Open<KXBossSelectPanel>(Lobby.BOSS_MODE);
		P.TotalCoin = FirstBoss.ExpenseCost;
		string loaded = null;
		EngineLoop.SceneBuilder = name => loaded = name;

		boss.ChallengeItems[0].BtnClick();
		s.Lobby.LobbyDialog.ButtonOnClick();
		s.Frames(3);
		return loaded;
	}

	[Fact]
	public void SettingsToggleTheMusicShowAboutAndEscapeOnTheMainPanelQuits()
	{
		LobbyScene s = LobbyScene.Open();
		KXMainPanel main = s.Panel<KXMainPanel>();
		main.ChangeAudio();
		// Toggling the audio pauses AudioListener and switches the sound sprite to its off image.
		Assert.True(AudioListener.pause);
		Assert.Equal("Subtn_Sound_Off", main.SoundSprite.spriteName);

		main.About();
		s.Frames(2);
		Assert.EndsWith(Game.Singleton.GetVersionName(), s.DialogItem<KXDialogItemAbout>().gameVersionLabel.text);
		s.Lobby.LobbyDialog.Close();
		s.Frames(2);

		// Escape on the main panel, with the dialog closed, asks the engine loop to quit.
		Input.PressKey(KeyCode.Escape);
		s.Frames(2);
		Assert.True(EngineLoop.QuitRequested);
	}

	// ---- the rules the jobs rest on ----

	[Fact]
	public void PurchaseShortOfCoinsOrDiamondsChargesNothingAndOffersTheExchange()
	{
		LobbyScene s = LobbyScene.Open();
		P.TotalCoin = 9;
		P.TotalDiamond = 9;
		// With 9 of each currency, item 10003 falls back to the coin exchange dialog and 10007 to
		// the diamond purchase dialog, and neither balance moves. A price of exactly 9 then
		// succeeds.
		Assert.False(s.Lobby.Purchase(10003, 10, "test"));
		Assert.Equal(Lobby.DIALOG + KXDialog.Style.EXCHANGE_COIN.ToString(), Lobby.LocationName);
		Assert.False(s.Lobby.Purchase(10007, 10, "test"));
		Assert.Equal(Lobby.DIALOG + KXDialog.Style.PURCHASE_DIAMOND.ToString(), Lobby.LocationName);
		Assert.Equal(9, P.TotalCoin);
		Assert.Equal(9, P.TotalDiamond);
		Assert.True(s.Lobby.Purchase(10003, 9, "test"));
		Assert.Equal(0, P.TotalCoin);
	}

	[Fact]
	public void StageShortOfStaminaOffersStaminaAndLockedStagesIgnoreClicks()
	{
		LobbyScene s = LobbyScene.Open();
		PlayerPrefs.SetInt(KXTutorial.TUTORIAL_FINISHED + 180, 1);
		s.Panel<KXMainPanel>().Go2StoryMode();
		s.Frames(3);
		KXStageItem[] items = s.Panel<KXStageSelectPanel>().mScrollViews[0].GetComponentsInChildren<KXStageItem>();
		string loaded = null;
		EngineLoop.SceneBuilder = name => loaded = name;

		// The last stage is still locked, so clicking it leaves the lobby at STAGE_SELECT.
		items[items.Length - 1].OnClickListener();
		Assert.Equal(Lobby.STAGE_SELECT.ToString(), Lobby.LocationName);

		// With stamina one short, the purchase-stamina dialog opens, nothing is spent or loaded,
		// and fast purchase is switched on.
		P.CurStamina = items[0].StageInfo.RequiredStamina - 1;
		items[0].OnClickListener();
		s.Lobby.LobbyDialog.ButtonOnClick();
		s.Frames(20);
		Assert.Equal(Lobby.DIALOG + KXDialog.Style.PURCHASE_STAMINA.ToString(), Lobby.LocationName);
		Assert.Equal(items[0].StageInfo.RequiredStamina - 1, P.CurStamina);
		Assert.Null(loaded);
		Assert.Equal(PlayerPrefsKeyUtil.KX_TRUE, PlayerPrefs.GetString(PlayerPrefsKeyUtil.FAST_PURCHASE_STAMINA_ENABLE));

		// With fast purchase on, the next shortfall charges at once.
		P.TotalDiamond = 10;
		s.Lobby.ShowPurchaseStaminaDialog();
		// With fast purchase on, the dialog is skipped and 10 diamonds are traded for
		// FAST_RESUME_STAMINA at once.
		Assert.Equal(0, P.TotalDiamond);
		Assert.Equal(items[0].StageInfo.RequiredStamina - 1 + KXPrice.FAST_RESUME_STAMINA, P.CurStamina);
	}

	[Fact]
	public void StageBelowItsSuggestedCombatPowerOpensTheSuggestionInsteadOfTheBattle()
	{
		DataLoading.EnsureGameData();
		Gang g = GameData.Singleton.CurrentGang;
		g.SetArmorLevel(1);
		g.Count();
		LobbyScene s = LobbyScene.Open();
		PlayerPrefs.SetInt(KXTutorial.TUTORIAL_FINISHED + 180, 1);
		int cleared = P.StageClearedEasy;
		// Five easy stages are marked cleared so the sixth can be clicked; the old value is put
		// back before the asserts.
		P.StageClearedEasy = 5;
		P.CurStamina = 20;
		s.Panel<KXMainPanel>().Go2StoryMode();
		s.Frames(3);
		KXStageItem sixth = s.Panel<KXStageSelectPanel>().mScrollViews[0].GetComponentsInChildren<KXStageItem>()[5];
		string loaded = null;
		EngineLoop.SceneBuilder = name => loaded = name;

		sixth.OnClickListener();
		s.Lobby.LobbyDialog.ButtonOnClick();
		s.Frames(20);
		P.StageClearedEasy = cleared;

		// The level-1 armor leaves combat power under SuggestCf, so the lobby shows the
		// button-tips suggestion and keeps the stamina.
		Assert.True(g.CombatPower < sixth.StageInfo.SuggestCf);
		Assert.Equal(Lobby.DIALOG + KXDialog.Style.BUTTON_TIPS.ToString(), Lobby.LocationName);
		Assert.NotNull(s.DialogItem<KXDialogItemButtonTips>());
		Assert.Equal(20, P.CurStamina);
		Assert.Null(loaded);
	}

	[Fact]
	public void BossChallengeWithNoChallengesLeftChargesNothing()
	{
		// With no challenges left, nothing loads, and the coins set to the cost stay untouched.
		Assert.Null(FightFirstBoss(0));

		Assert.Equal(FirstBoss.ExpenseCost, P.TotalCoin);
	}

	[Fact]
	public void CheckInCalendarActivatesTheStreaksDayAndVipClaimsDailyDiamonds()
	{
		DataLoading.EnsureGameData();
		P.ContinuousSign = 9;
		LobbyScene s = LobbyScene.Open(true);
		KXSignItem[] days = s.Panel<KXSignPanel>().ItemTotal.GetComponentsInChildren<KXSignItem>();
		// A streak of 9 is expected to show the first box taken, the second active and the third
		// locked.
		Assert.Equal("box_taken", days[0].BoxSprite.spriteName);
		Assert.Equal("box_active", days[1].BoxSprite.spriteName);
		Assert.Equal("box_locked", days[2].BoxSprite.spriteName);

		P.VipDueDate = 2;
		P.TotalDiamond = 0;
		// A VIP due count of 2 pays the daily diamonds and drops to 1; at 0 the claim is refused.
		Assert.True(P.GetVipReward());
		Assert.Equal(KXPrice.VIP_EVERYDAY_ADD_DIAMOND, P.TotalDiamond);
		Assert.Equal(1, P.VipDueDate);
		P.VipDueDate = 0;
		Assert.False(P.GetVipReward());
	}

	// ---- the carousels, rows and dialogs show what the player picked ----

	[Fact]
	public void UpgradeCarouselsActOnTheGangOrPetOfTheItemInViewWhenTheCurrentOneIsNotFirstOrSomeAreHidden()
	{
		DataLoading.EnsureGameData();
		GangContainer gc = GameData.Singleton.GangContainer;
		Gang first = (Gang)gc.GangList[0], current = (Gang)gc.GangList[2], hidden = (Gang)gc.GangList[3];
		PetModel pet = (PetModel)gc.PetList[3], hiddenPet = (PetModel)gc.PetList[4];
		Gang was = GameData.Singleton.CurrentGang;
		gc.SelectGang(current);
		gc.SelectPet(pet);
		// Gang 3 and pet 4 are hidden while gang 2 and pet 3 are current, so carousel positions
		// differ from list indexes.
		hidden.IsAvailability = hiddenPet.IsAvailability = false;
		try
		{
			LobbyScene s = LobbyScene.Open();
			first.SetArmorLevel(1);
			first.UpdateExpLeft(0);
			GameData.Singleton.MaterialPackage.SetMaterialQty(30301, 2);
			KXArmorUpgradePanel armor = s.Open<KXArmorUpgradePanel>(Lobby.ARMOR_UPGRADE);
			Assert.Equal(current.ArmorM.Name, armor.ArmorNameLabel.text);
			armor.ScrollViewUtil.OnRightClick();	// items: current, 1005, 1001, 1002
			Assert.Equal(((Gang)gc.GangList[4]).ArmorM.Name, armor.ArmorNameLabel.text);
			// Recentring on the item already in view keeps gang 4's name.
			armor.ScrollViewUtil.mUICenterOnChild.onCenter1(null, 1);
			Assert.Equal(((Gang)gc.GangList[4]).ArmorM.Name, armor.ArmorNameLabel.text);
			// The next carousel item is the first gang, so the two upgrades raise its armor and
			// not the current gang's.
			armor.ScrollViewUtil.OnRightClick();
			armor.Upgrade();
			armor.Upgrade();
			Assert.Equal(2, first.ArmorM.Level);

			KXPetUpgradePanel pets = s.Open<KXPetUpgradePanel>(Lobby.PET_UPGRADE);
			Assert.Equal(pet.Name, pets.PetNameLabel.text);
			pets.ScrollViewUtil.OnRightClick();	// items: pet 3, 5, 6, 0, 1, 2
			Assert.Equal(((PetModel)gc.PetList[5]).Name, pets.PetNameLabel.text);
			// Carousel position 3 holds pet 0.
			pets.ScrollViewUtil.mUICenterOnChild.onCenter1(null, 3);
			Assert.Equal(((PetModel)gc.PetList[0]).Name, pets.PetNameLabel.text);
		}
		finally
		{
			// Undoes the hiding and the selection even when an assert fails.
			hidden.IsAvailability = hiddenPet.IsAvailability = true;
			gc.SelectGang(was);
			gc.SelectPet(null);
		}
	}

	[Fact]
	public void MissionRowsKeepTheirMissionsWhenTheListHoldsOnesClaimedBefore()
	{
		DataLoading.EnsureGameData();
		ArrayList daily = GameData.Singleton.MissionContainer.getMissionList(MissionContainer.DAILY_MISSION);
		MissionModel claimed = (MissionModel)daily[0];
		bool was = claimed.IsGetReward;
		claimed.IsGetReward = true;	// claimed earlier today: the list keeps it, the rows skip it
		try
		{
			LobbyScene s = LobbyScene.Open(false, new ServerTime(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()));
			KXMissionPanel missions = s.Open<KXMissionPanel>(Lobby.MISSION);
			KXMissionItem[] rows = missions.DailyMC.Grid.GetComponentsInChildren<KXMissionItem>();
			Assert.NotEmpty(rows);
			foreach (KXMissionItem row in rows)
			{
				Assert.NotSame(claimed, row.MissionModel);
			}
		}
		finally
		{
			claimed.IsGetReward = was;
		}
	}

	[Fact]
	public void StageDetailDialogOpensWithoutABottomButtonAnimationSprite()
	{
		LobbyScene s = LobbyScene.Open();
		PlayerPrefs.SetInt(KXTutorial.TUTORIAL_FINISHED + 180, 1);
		// Even without a bottom button animation sprite, the detail dialog opens with its title
		// and item.
		s.Lobby.LobbyDialog.BottomButtonAnimationSprite = null;
		s.Panel<KXMainPanel>().Go2StoryMode();
		s.Frames(3);

		s.Panel<KXStageSelectPanel>().mScrollViews[0].GetComponentInChildren<KXStageItem>().OnClickListener();
		Assert.Equal(KXDialog.TITLE_LEVEL_DETAIL, s.Lobby.LobbyDialog.TitleUISprite.spriteName);
		Assert.NotNull(s.DialogItem<KXDialogItemLevelDetail>());
	}

	[Fact]
	public void LobbyDemoShowsAHeroWithoutEmitterNames()
	{
		LobbyScene s = LobbyScene.Open();
		// Builds hero 50006 with a hero bullet for the armor demo; after 25 frames its SuperMan
		// must have a PowerMax_Effect.
		CombatPrefabs.Hero(50006, "ZZ", CombatPrefabs.Bullet("Armor", "Bullet_Hero"));
		s.Lobby.SwitchArmorDemoEnum(ArmorDemo.DemoType.SuperMan, 50006);
		s.Frames(25);
		Assert.True(UnityEngine.Object.FindObjectOfType<SuperMan>().PowerMax_Effect != null);
	}
}
