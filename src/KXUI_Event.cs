/// <summary>
/// Panel ids the panels pass to ShowUI/HideUI/SwitchUI and put in Lobby.BackId, by the names the
/// panels use for Lobby's own ids.
/// </summary>
public static class KXUI_Event {
	public const int TITLE = Lobby.TITLE;
	public const int STARS = Lobby.PLAYER_PROPERTY;
	public const int NULL = Lobby.BACK_LOCKED;
	public const int UINONE_PanelMain = Lobby.BACK_EXIT_GAME;
	public const int testUpgradePanel = Lobby.TEST_UPGRADE;
	public const int liangaStoryPanel = Lobby.STAGE_SELECT;
	public const int liangaBossChapterPanel = Lobby.BOSS_MODE;
	public const int GiftPackagePanel = Lobby.GIFI_PACKAGE;
	public const int luckyDrawPanel = Lobby.LUCKY_DRAW;
	public const int shopPanel = Lobby.SHOP;
	public const int upgradeArmorPanel = Lobby.ARMOR_UPGRADE;
	public const int upgradePetPanel = Lobby.PET_UPGRADE;
	public const int missionPanel = Lobby.MISSION;
	// Back from the card flip goes on to the battle result.
	public const int lotteryCardPanel = Lobby.BATTLE_RESULT;
}
