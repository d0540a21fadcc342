// The start: the host's part that Unity plays. It registers the scenes, loads "Loading" and steps
// frames, feeding clicks and keys as the device would, then prints what the game shows and stores.
using System;
using System.Linq;
using UnityEngine;

static class Program
{
	static int Main(string[] args)
	{
		Loop.RegisterScene("Loading", Scenes.Loading);
		Loop.RegisterScene("Menu2", Scenes.Menu2);
		Loop.RegisterScene("game", Scenes.Game);
		Loop.LoadScene("Loading");
		if (!Loop.RunUntil(() => Loop.loadedScene == "Menu2", 30f)) return Fail("the menu never loaded");
		Loop.Step(2);
		if (args.Length >= 2 && args[0] == "game") return Race(int.Parse(args[1]));
		PrintMenu();
		return 0;
	}

	static int Fail(string why)
	{
		Console.Error.WriteLine("example: " + why);
		return 1;
	}

	// A click, as NGUI's camera sends it to the widget under the finger.
	static void Click(string path) => GameObject.Find(path).SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);

	static void PrintMenu()
	{
		var menus = ManagerMenus2.instance;
		Console.WriteLine("money: " + menus.money.text);
		Console.WriteLine("tracks:");
		foreach (TrackItemVisual t in menus.trackItemsVisual)
			Console.WriteLine(string.Format("  {0,2} {1,-7} {2,-8} {3,-24} {4,-7} {5}{6}", t.position, t.mode.text, t.order.text, t.nameTrack.spriteName,
				t.locker.activeSelf ? "locked" : "open", t.reward.enabled ? t.reward.spriteName.Split('.')[0] : "no medal",
				t.bg.spriteName.Contains("_on") ? "  <- selected" : ""));
		menus.showPanel(menus.panelShop, true, true, true);
		foreach (ShopCategorie c in Enum.GetValues(typeof(ShopCategorie)))
		{
			Click("UI Root/panelShop/" + c);
			Console.WriteLine("shop " + c + ":");
			foreach (ShopItemVisual s in ManagerShop.instance.itemsVisual.Where(s => s.gameObject.activeSelf))
				Console.WriteLine(string.Format("  {0,-20} {1,-28} {2}{3}", s.ID, s.title.text, s.bought.enabled ? "bought" : "not bought", s.selected.enabled ? ", selected" : ""));
		}
	}

	static int Race(int item) => Fail("no race yet");
}
