/// <summary>
/// The lobby location (panel id) at which each first-visit pop-up of PopConfigContainer is
/// checked: CheckPopup1 on the main panel, 3 on the card flip, 4 in the shop, 5 on stage select,
/// 6 in the armor hangar.
/// </summary>
public enum LocationID {
	CREATE_PLAYER_ID = Lobby.MAIN,
	VIP_SHOP_ID = Lobby.ROUND_REWARD,
	SIGN_ID = Lobby.SHOP,
	NOTICE_ID = Lobby.STAGE_SELECT,
	DIAMOND_INFO_ID = Lobby.ARMOR_UPGRADE,
}
