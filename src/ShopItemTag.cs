using System;

/// <summary>
/// A decoration for the ship; its shop item has the same ID.
/// </summary>
[Serializable]
public class ShopItemTag {
	public ShopItm ID;
}
