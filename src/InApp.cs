using System;

/// <summary>
/// One product of the store. price stays empty until the store has told it.
/// </summary>
[Serializable]
public class InApp {
	public string identifier;
	public string price;
	// Bought again and again (consumed once delivered).
	public bool consumable;
	// The shop item it grants (ManagerInApp.OnInApp maps the identifier back to it).
	public ShopItm item;
}
