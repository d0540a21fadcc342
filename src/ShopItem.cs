using System;

/// <summary>
/// One item of the shop with the player's state of it (not to be confused with the id enum ShopItm).
/// </summary>
[Serializable]
public class ShopItem {
	public ShopItm ID;
	public ShopCategorie categorie;
	// Text keys; "%1s" in the title is replaced with the text of titleVariable.
	public string title;
	public string titleVariable;
	public int price;
	public bool buyableWithInGameMoney;
	// Ships, colours and tags are selected once owned; tracks and bonuses are not.
	public bool selectable;

	public bool boughtWithRealMoney;
	public bool boughWithInGameMoney;
	public bool selected;
}
