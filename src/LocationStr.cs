/// <summary>
/// Location of the second gift pop-up: the main panel, which Lobby.Back checks after returning to
/// it.
/// </summary>
public enum LocationStr {
	PACKAGE_SHOP_ID = Lobby.MAIN,
}
