using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The shop panel: the tiles of the actual category, buying with in-game money and selecting a
/// ship, colour or tag. The tiles and the category buttons send their clicks here (UIButtonMessage).
/// </summary>
public class ManagerShop : MonoBehaviour {

	public static ManagerShop instance;

	public ShopCategorie actualCategorie;
	// Filled in order with the items of the actual category; the tiles left over are hidden.
	public ShopItemVisual[] itemsVisual;

	void Awake() {
		instance = this;
	}

	public string getIconName(ShopCategorie categorie) {
		return "shop_icon_" + categorie.ToString().ToLower();
	}

	public void showCategorie(ShopCategorie categorie) {
		actualCategorie = categorie;
		reloadListAfterBuy(false);
	}

	// A category button, named after its ShopCategorie, was clicked.
	void clickCategorie(GameObject button) {
		showCategorie((ShopCategorie)Enum.Parse(typeof(ShopCategorie), button.name));
	}

	/// <summary>
	/// Fills the tiles again from the save; reloadTrackItems also refills the menu's track tiles.
	/// </summary>
	public void reloadListAfterBuy(bool reloadTrackItems) {
		List<ShopItem> list = ManagerInApp.instance.getItemsOfCategorie(actualCategorie);
		for (int i = 0; i < itemsVisual.Length; i++) {
			if (i < list.Count) {
				itemsVisual[i].gameObject.SetActive(true);
				itemsVisual[i].set(list[i]);
			} else {
				itemsVisual[i].gameObject.SetActive(false);
			}
		}
		if (reloadTrackItems) {
			ManagerMenus2.instance.loadTrackItems();
		}
	}

	/// <summary>
	/// A tile was clicked: an owned item is selected (if it can be), another one is bought with
	/// in-game money when there is enough, or asked of the store when it is sold for real money.
	/// </summary>
	void clickItem(GameObject tile) {
		ShopItem item = ManagerInApp.instance.getShopItem(tile.GetComponent<ShopItemVisual>().ID);
		if (ManagerInApp.instance.isBought(item.ID)) {
			if (item.selectable) {
				ManagerInApp.instance.select(item.ID, item.categorie);
				reloadListAfterBuy(false);
			}
			return;
		}
		if (!item.buyableWithInGameMoney) {
			PluginScript.Instance.requestPurchase(item.ID);
			return;
		}
		if (!ManagerInApp.instance.canBuy(item)) {
			Debug.Log("SHOP: cannot buy " + item.ID);
			return;
		}
		bool needToReloadTrackItem = ManagerInApp.instance.buy(item.ID);
		ManagerSound.instance.playSound(SoundType.SFX_MENU_BUY);
		ManagerMenus2.instance.money.text = "" + ManagerInApp.instance.getMoney();
		reloadListAfterBuy(needToReloadTrackItem);
	}
}
