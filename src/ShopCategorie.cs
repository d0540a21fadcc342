/// <summary>
/// The shop's categories; each holds one ListShopItems of ManagerInApp.
/// </summary>
public enum ShopCategorie {
	SHIPS,
	TRACK,
	COLOR,
	TAG,
	BONUS
}
