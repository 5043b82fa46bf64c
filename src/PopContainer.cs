/// <summary>
/// Ids of the pop-up configs (PopupConfig.Id) the panels open by name.
/// </summary>
public static class PopContainer {
	public const int POPUP_1 = 1;
	public const int POPUP_3 = 3;
}
