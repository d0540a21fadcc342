using System;

/// <summary>
/// A paint for the ship; its shop item has the same ID.
/// </summary>
[Serializable]
public class ShopItemColor {
	public ShopItm ID;
}
