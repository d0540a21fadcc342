// The scenes Unity would load, as the host builds them: GameObjects with the game's components and
// the values their inspector would give. Art is left blank. The game's logic stays in its classes.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Adds the components in the order given, after the Transform every GameObject gets; SetParent
	/// with false keeps the default local position, rotation and scale under the parent.
	/// AddComponent sends Awake at once only to an object that is already awake and active, so
	/// inside Loop.Build every Awake waits until the builder returns.
	/// </summary>
	static GameObject Make(string name, Transform parent = null, params Type[] components)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent, false);
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	/// <summary>
	/// GetComponent returns the first component assignable to T, and the new object holds only its
	/// Transform and the added T, so for any T but Transform this is the component just added.
	/// </summary>
	static T Make<T>(string name, Transform parent = null) where T : Component => Make(name, parent, typeof(T)).GetComponent<T>();

	/// <summary>
	/// Only the message name is set here; callers that need a particular receiver assign target on
	/// the returned component, while the track and shop tiles leave it unset.
	/// </summary>
	static UIButtonMessage Button(GameObject go, string functionName)
	{
		var b = go.AddComponent<UIButtonMessage>();
		b.functionName = functionName;
		return b;
	}

	// The shop's catalogue and the track list, as the inspector of ManagerInApp holds them.
	static ShopItem Item(ShopItm id, ShopCategorie categorie, int price, bool inGameMoney, bool selectable) =>
		new ShopItem { ID = id, categorie = categorie, title = id.ToString(), titleVariable = "", price = price, buyableWithInGameMoney = inGameMoney, selectable = selectable };

	/// <summary>
	/// One ListShopItems per category, each item repeating its category; Item sets title to the
	/// enum member's name (SHIP_BEAUMONT gets the title SHIP_BEAUMONT) and leaves titleVariable
	/// empty. Ship prices step by 3000 from 0 to 9000, and SHIP_VERMONT is the only ship with
	/// buyableWithInGameMoney false.
	/// </summary>
	static List<ListShopItems> Catalogue() => new List<ListShopItems>
	{
		new ListShopItems { categorie = ShopCategorie.SHIPS, items = new List<ShopItem> {
			Item(ShopItm.SHIP_BEAUMONT, ShopCategorie.SHIPS, 0, true, true), Item(ShopItm.SHIP_BRENTWOOD, ShopCategorie.SHIPS, 3000, true, true),
			Item(ShopItm.SHIP_LEISTON, ShopCategorie.SHIPS, 6000, true, true), Item(ShopItm.SHIP_VERMONT, ShopCategorie.SHIPS, 9000, false, true) } },
		new ListShopItems { categorie = ShopCategorie.TRACK, items = new List<ShopItem> {
			Item(ShopItm.TRACK1, ShopCategorie.TRACK, 0, true, false), Item(ShopItm.TRACK2, ShopCategorie.TRACK, 1000, true, false),
			Item(ShopItm.TRACK3, ShopCategorie.TRACK, 2000, true, false), Item(ShopItm.TRACK4, ShopCategorie.TRACK, 3000, true, false),
			Item(ShopItm.TRACK5, ShopCategorie.TRACK, 5000, false, false), Item(ShopItm.TRACK1234, ShopCategorie.TRACK, 0, false, false) } },
		new ListShopItems { categorie = ShopCategorie.COLOR, items = new List<ShopItem> {
			Item(ShopItm.COLOR_MARINE, ShopCategorie.COLOR, 0, true, true), Item(ShopItm.ALLCOLOR, ShopCategorie.COLOR, 0, false, false) } },
		new ListShopItems { categorie = ShopCategorie.TAG, items = new List<ShopItem> {
			Item(ShopItm.TAG_NONE, ShopCategorie.TAG, 0, true, true), Item(ShopItm.ALLTAG, ShopCategorie.TAG, 0, false, false) } },
		new ListShopItems { categorie = ShopCategorie.BONUS, items = new List<ShopItem> {
			Item(ShopItm.BONUS_BOOST_START, ShopCategorie.BONUS, 500, true, false), Item(ShopItm.BONUS_PORTAL_ALWAYS, ShopCategorie.BONUS, 800, true, false),
			Item(ShopItm.BONUS_POLEPOSITION, ShopCategorie.BONUS, 600, true, false), Item(ShopItm.BONUS_MONEYX2, ShopCategorie.BONUS, 0, false, false),
			Item(ShopItm.EVERYTHING, ShopCategorie.BONUS, 0, false, false) } },
	};

	// Each of the five tracks is driven as a qualification then a race, in normal then reverse order;
	// position 1 is the first qualification, which a new save opens, and position 2 the first race.
	static List<TrackItem> TrackList()
	{
		// position is read from list.Count before each Add, so positions run 1 to 20 without gaps;
		// with track outermost, then order, then mode, track 1 fills 1 to 4 (normal qualification,
		// normal race, reverse qualification, reverse race) and track 2 starts at 5.
		var list = new List<TrackItem>();
		for (int track = 1; track <= 5; track++)
			foreach (Order order in new[] { Order.NORMAL, Order.REVERSE })
				foreach (Mode mode in new[] { Mode.QUALIF, Mode.RACE })
					list.Add(new TrackItem { position = list.Count + 1, track = track, mode = mode, order = order });
		return list;
	}

	/// The boot scene: the objects kept across scenes, then the loading screen.
	public static void Loading()
	{
		// Loop.Build wakes new root objects in creation order, so under a build SaveManager's
		// Awake runs before those of the managers made after it.
		Make("SaveManager", null, typeof(SaveManager));
		var inApp = Make<ManagerInApp>("ManagerInApp");
		// Inside Loop.Build these fields are filled before ManagerInApp's Awake runs; outside a
		// build, Awake would already have run with them unset.
		inApp.items = Catalogue();
		inApp.itemsColor = new List<ShopItemColor> { new ShopItemColor { ID = ShopItm.COLOR_MARINE } };
		inApp.itemsTag = new List<ShopItemTag> { new ShopItemTag { ID = ShopItm.TAG_NONE } };
		inApp.trackItems = TrackList();
		Make("PluginScript", null, typeof(PluginScript));
		Make("ManagerSound", null, typeof(ManagerSound));
		Make("ManagerAch", null, typeof(ManagerAch));
		Make("ManagerVars", null, typeof(ManagerVars));
		var screen = Make("Loading", null, typeof(Loading));
		screen.tag = "loadingToDestroy";
		screen.GetComponent<Loading>().help = Make<UILabel>("help", screen.transform);
	}

	/// The menu: the track list, the shop and the pop-up.
	public static void Menu2()
	{
		// Everything below hangs under UI Root, the scene's only root object, so a Loop.Build
		// wakes the whole menu from it once the builder returns.
		var root = Make("UI Root", null, typeof(UIRoot));
		var menus = Make<ManagerMenus2>("ManagerMenus2", root.transform);
		var shop = Make<ManagerShop>("ManagerShop", root.transform);
		menus.panelCircuits = Make("PanelCircuits", root.transform);
		menus.panelShop = Make("panelShop", root.transform);
		// The panel is switched off before its children are made, and activateTree skips inactive
		// objects, so under a build the shop's subtree gets no Awake until the panel is shown; the
		// pop-up below is handled the same way.
		menus.panelShop.SetActive(false);
		menus.actualPanel = menus.panelCircuits;
		menus.money = Make<UILabel>("money", root.transform);
		menus.popUp = Make("popUp", root.transform);
		menus.popUpText = Make<UILabel>("popUpText", menus.popUp.transform);
		menus.popUpCancel = Make("popUpCancel", menus.popUp.transform);
		Button(Make("popUpOk", menus.popUp.transform), "hidePopUp").target = menus.gameObject;
		menus.popUp.SetActive(false);
		menus.buttonGameServicesAndroid = Make("buttonGameServicesAndroid", root.transform);
		// This builder relies on PluginScript.Instance already being set when it runs.
		Button(menus.buttonGameServicesAndroid, "sign").target = PluginScript.Instance.gameObject;
		menus.buttonGameServicesAndroidLogged = Make("buttonGameServicesAndroidLogged", root.transform);
		Button(Make("play", menus.panelCircuits.transform), "play").target = menus.gameObject;
		Button(Make("shop", menus.panelCircuits.transform), "showShop").target = menus.gameObject;
		Button(Make("back", menus.panelShop.transform), "showCircuits").target = menus.gameObject;

		var tiles = new List<TrackItemVisual>();
		// Twenty tiles, one per TrackList entry (5 tracks × 2 orders × 2 modes).
		for (int i = 0; i < 20; i++)
		{
			var tile = Make<TrackItemVisual>("track" + i, menus.panelCircuits.transform);
			Button(tile.gameObject, "clickTrack");
			tile.bg = Make<UISprite>("bg", tile.transform);
			tile.fg = Make<UISprite>("fg", tile.transform);
			tile.nameTrack = Make<UISprite>("nameTrack", tile.transform);
			tile.orderr = Make<UISprite>("orderr", tile.transform);
			tile.reward = Make<UISprite>("reward", tile.transform);
			tile.order = Make<UILabel>("order", tile.transform);
			tile.mode = Make<UILabel>("mode", tile.transform);
			tile.locker = Make("locker", tile.transform);
			tiles.Add(tile);
		}
		menus.trackItemsVisual = tiles.ToArray();

		// One button per ShopCategorie value, named by ToString, each sending clickCategorie to
		// the shop.
		foreach (ShopCategorie c in Enum.GetValues(typeof(ShopCategorie)))
			Button(Make(c.ToString(), menus.panelShop.transform), "clickCategorie").target = shop.gameObject;
		var items = new List<ShopItemVisual>();
		// Six item tiles, while the categories hold two to six items (SHIPS four, TRACK six, BONUS
		// five).
		for (int i = 0; i < 6; i++)
		{
			var tile = Make<ShopItemVisual>("item" + i, menus.panelShop.transform);
			Button(tile.gameObject, "clickItem");
			tile.icon = Make<UISprite>("icon", tile.transform);
			tile.btnBuyMagma = Make("btnBuyMagma", tile.transform);
			tile.btnBuyReal = Make("btnBuyReal", tile.transform);
			tile.btnselect = Make("btnselect", tile.transform);
			Button(tile.btnselect, "clickItem");
			tile.title = Make<UILabel>("title", tile.transform);
			tile.selected = Make<UISprite>("selected", tile.transform);
			tile.bought = Make<UISprite>("bought", tile.transform);
			tile.bg = Make<UISprite>("bg", tile.transform);
			items.Add(tile);
		}
		shop.itemsVisual = items.ToArray();
		shop.actualCategorie = ShopCategorie.SHIPS;
	}
}
