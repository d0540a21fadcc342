/// <summary>
/// The sound effects; ManagerSound.sounds holds a clip for each, in this order.
/// </summary>
public enum SoundType {
	SFX_MENU_BUY,
	SFX_GOLD,
	SFX_GRABNITRO,
	PASSONBOOSTER,
	SFX_USEBOOST,
	SFX_PORTAL_OPENING,
	SFX_PORTAIL,
	SFX_FINALLAP,
	SFX_FROTTEMENT,
	SFX_WINDJUMP,
	SFX_RECEPTION
}
