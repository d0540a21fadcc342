/// <summary>
/// Which pop-up the menu is showing.
/// </summary>
public enum PopUpMode {
	INAPPBUYERROR
}
