/// <summary>
/// What Lobby.UIInvoke does with a panel id: switch to it, show or hide it as an overlay, go back
/// to it, or close.
/// </summary>
public enum UICallbackStatus {
	SWITCH,
	SHOW,
	HIDE,
	BACK,
	CLOSE,
}
