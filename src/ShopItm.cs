/// <summary>
/// The id of each shop item. The names are saved in PlayerPrefs and in the cloud and parsed back,
/// so they must not change. TRACK1, the track every player has, is 0: reset() gives item 0 away.
/// </summary>
public enum ShopItm {
	TRACK1,
	TRACK2,
	TRACK3,
	TRACK4,
	TRACK5,
	TRACK1234,
	SHIP_BEAUMONT,
	SHIP_BRENTWOOD,
	SHIP_LEISTON,
	SHIP_VERMONT,
	SHIP_EDDIE,
	COLOR_MARINE,
	ALLCOLOR,
	TAG_NONE,
	ALLTAG,
	BONUS_PORTAL_ALWAYS,
	BONUS_MONEYX2,
	BONUS_POLEPOSITION,
	BONUS_BOOST_START,
	EVERYTHING,
	NONE
}
