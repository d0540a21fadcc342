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
		Click("UI Root/PanelCircuits/shop");
		foreach (ShopCategorie c in Enum.GetValues(typeof(ShopCategorie)))
		{
			Click("UI Root/panelShop/" + c);
			Console.WriteLine("shop " + c + ":");
			foreach (ShopItemVisual s in ManagerShop.instance.itemsVisual.Where(s => s.gameObject.activeSelf))
				Console.WriteLine(string.Format("  {0,-20} {1,-28} {2}{3}", s.ID, s.title.text, s.bought.enabled ? "bought" : "not bought", s.selected.enabled ? ", selected" : ""));
		}
	}

	// The track tile of item n, then play; Loading loads the game. Keys are held as a player would
	// until the race is over (the qualification result panel, or the race terminated).
	static int Race(int n)
	{
		TrackItemVisual tile = ManagerMenus2.instance.trackItemsVisual.FirstOrDefault(t => t.position == n);
		if (tile == null) return Fail("no track item " + n);
		tile.SendMessage("OnClick");
		if (ManagerVars.trackItem == null || ManagerVars.trackItem.position != n)
		{
			Console.WriteLine("track item " + n + " is locked: the menu refuses it");
			return 0;
		}
		Click("UI Root/PanelCircuits/play");
		if (!Loop.RunUntil(() => Loop.loadedScene == "game", 30f)) return Fail("the race never loaded");
		Loop.Step(1);
		TrackItem item = ManagerVars.trackItem;
		Console.WriteLine("track item " + n + ": " + item.mode + " of track " + item.track + ", " + item.order + ", " + RaceManager.instance.numberOfLaps + " lap(s)");
		bool ended = Loop.RunUntil(() => { Player.Steer(); return World.instance.raceTerminated || ManagerUI.instance.panelOQualif.activeSelf; }, 300f);
		Loop.RunSeconds(2f);
		if (!ended) return Fail("the race never ended");

		foreach (Ship s in World.instance.ships)
			Console.WriteLine(string.Format("  {0,-6}{1,-7} lap {2} place {3} final {4} best lap {5} coins {6}+{7}", s.name, s.isPlayer ? " (you)" : "",
				s.getNavigationSystem().lapNumber, s.getNavigationSystem().position, s.finalPosition, s.lapBestTime, s.coinsFound, s.coinsPosition));
		Ship p = World.instance.player;
		Console.WriteLine("race time " + p.raceTime + ", autopilot " + p.isAutoPilote + "; HUD lap " + ManagerHUD.instance.lap.text + ", place " + ManagerHUD.instance.position.text + ", lap time " + ManagerHUD.instance.lapTime.text);
		ManagerUI ui = ManagerUI.instance;
		if (ui.panelOQualif.activeSelf)
			Console.WriteLine("qualification panel: rank " + ui.rankLabel.text + ", coins " + ui.coinsPositionLabel.text + " + " + ui.coinsFoundLabel.text + " = " + ui.coinsTotalLabel.text + ", lap " + ui.lapTimeLabel.text + ", best " + ui.bestLapLabel.text);
		var inApp = ManagerInApp.instance;
		Console.WriteLine("stored: reward " + item.raceRewards[p.SHIP_ASSOCIATED] + ", best lap " + item.bestLap + ", money " + inApp.getMoney() + " (saved " + PlayerPrefs.GetInt("money", 0) + ")");
		Console.WriteLine("last track item reached: " + inApp.getLastTrackItem() + (inApp.getTrackItem(n + 1)?.available == true ? ", item " + (n + 1) + " is open" : ""));
		Console.WriteLine("achievements: " + string.Join(", ", Enum.GetValues(typeof(ACH)).Cast<ACH>().Where(a => inApp.bitNumber(inApp.achs, (int)a))));
		PlayerPrefs.Save(); // as Unity does when the application quits
		return 0;
	}
}
