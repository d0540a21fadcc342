/*
 * Serializable pairing of a shop category with the shop items listed under it.
 */
using System.Collections.Generic;
using UnityEngine;
[System.Serializable]
public class ListShopItems {
	public ShopCategorie categorie; 
	public List<ShopItem> items;
}
