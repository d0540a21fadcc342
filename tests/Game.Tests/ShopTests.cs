/*
 * Checks the menu's track tiles, buying and selecting in the shop, and the save across reloads,
 * through the cloud and in the cloud merge, on the Loading and Menu2 scenes. Boot saves
 * PlayerPrefs and resets the loop first, so a second Boot reloads everything from the stored save.
 * Tiles are looked up through ManagerMenus2 and ManagerShop after the clicks that show them.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// The menu's track list, the shop and the save with its cloud merge, on the scenes the example builds.
public class ShopTests : GameTest
{
	static ManagerInApp InApp => ManagerInApp.instance;

	// Boots Loading then Menu2 as the program does; the save is read again from the save folder.
	static void Boot()
	{
		// Saving before the reset lets the next boot read what the test changed; trackItem is
		// cleared so no earlier selection carries over.
		PlayerPrefs.Save();
		Loop.Reset();
		ManagerVars.trackItem = null;
		BootToMenu();
		Loop.Step(2);
	}

	/// <summary>
	/// DontRequireReceiver lets a click reach objects with no OnClick handler without an error.
	/// </summary>
	static void Click(GameObject go) => go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);

	static ShopItemVisual ShopTile(ShopCategorie categorie, ShopItm id)
	{
		var menus = ManagerMenus2.instance;
		// Shows the shop panel, clicks the category button named after the enum value, then
		// returns the active tile with that id.
		menus.showPanel(menus.panelShop, false, false, true);
		Click(GameObject.Find("UI Root/panelShop/" + categorie));
		return ManagerShop.instance.itemsVisual.First(t => t.gameObject.activeSelf && t.ID == id);
	}

	/// <summary>
	/// Track tiles are matched by position, not by the item object.
	/// </summary>
	static TrackItemVisual TrackTile(TrackItem item) => ManagerMenus2.instance.trackItemsVisual.First(t => t.position == item.position);

	/// <summary>
	/// A tile counts as selected when its background sprite name contains _on.
	/// </summary>
	static bool Selected(TrackItemVisual t) => t.bg.spriteName.Contains("_on");

	[Fact]
	public void MenuTilesShowTheSaveAndAClickSelectsAnOpenTrack()
	{
		Boot();
		TrackItem last = InApp.getTrackItem(InApp.getLastTrackItem());
		// Gold on the last track's third race; 1500 less the Track 2 price leaves 500, as the
		// money label shows after the reload.
		last.raceRewards[2] = Reward.GOLD;
		InApp.addMoney(1500);
		InApp.buy(ShopItm.TRACK2);
		Boot();

		TrackItem last2 = InApp.getTrackItem(InApp.getLastTrackItem()), track2 = InApp.getFirstTrackItem(ShopItm.TRACK2);
		Assert.Equal("500", ManagerMenus2.instance.money.text);
		Assert.True(TrackTile(last2).reward.enabled);
		Assert.StartsWith("end_position_icon_gold", TrackTile(last2).reward.spriteName);
		Assert.True(Selected(TrackTile(last2)));
		Assert.False(TrackTile(track2).locker.activeSelf);
		Assert.False(TrackTile(track2).reward.enabled);
		// After Track 2 is bought, 18 tiles are still locked.
		Assert.Equal(18, ManagerMenus2.instance.trackItemsVisual.Count(t => t.locker.activeSelf));

		TrackItem locked = InApp.trackItems.First(t => !t.available);
		// A click on a locked tile keeps the selection; on an open tile it moves the selection and
		// the highlight.
		Click(TrackTile(locked).gameObject);
		Assert.Same(last2, ManagerVars.trackItem);
		Click(TrackTile(track2).gameObject);
		Assert.Same(track2, ManagerVars.trackItem);
		Assert.True(Selected(TrackTile(track2)));
		Assert.False(Selected(TrackTile(last2)));
	}

	[Fact]
	public void ShopBuysWithEnoughMoneyAndRefusesOtherwise()
	{
		Boot();
		var menus = ManagerMenus2.instance;
		Click(GameObject.Find("UI Root/PanelCircuits/shop"));
		Assert.True(menus.panelShop.activeSelf && !menus.panelCircuits.activeSelf);
		// 4000 less the Brentwood price leaves 1000; Leiston costs more than 1000, so it is
		// refused.
		InApp.addMoney(4000);
		Click(ShopTile(ShopCategorie.SHIPS, ShopItm.SHIP_BRENTWOOD).gameObject);
		Assert.Equal(1000, InApp.getMoney());
		Assert.Equal("1000", ManagerMenus2.instance.money.text);
		Assert.True(InApp.getShopItem(ShopItm.SHIP_BRENTWOOD).boughWithInGameMoney);
		Assert.True(ShopTile(ShopCategorie.SHIPS, ShopItm.SHIP_BRENTWOOD).bought.enabled);

		// Too dear: refused, the money kept.
		Click(ShopTile(ShopCategorie.SHIPS, ShopItm.SHIP_LEISTON).gameObject);
		Assert.Equal(1000, InApp.getMoney());
		Assert.False(InApp.isBought(ShopItm.SHIP_LEISTON));

		Click(GameObject.Find("UI Root/panelShop/back"));
		Assert.True(menus.panelCircuits.activeSelf && !menus.panelShop.activeSelf);
	}

	[Fact]
	public void CanBuyNeedsAtLeastThePrice()
	{
		Boot();
		ShopItem leiston = InApp.getShopItem(ShopItm.SHIP_LEISTON);
		// One below the price is refused, exactly the price allowed.
		InApp.addMoney(leiston.price - 1);
		Assert.False(InApp.canBuy(leiston));
		InApp.addMoney(1);
		Assert.True(InApp.canBuy(leiston));
	}

	[Fact]
	public void ClickingAnOwnedShipSelectsItAndLeavesColourAndTag()
	{
		Boot();
		InApp.addMoney(3000);
		// The first click buys Brentwood while Beaumont stays selected; only the second click
		// selects it, and colour and tag keep their defaults.
		Click(ShopTile(ShopCategorie.SHIPS, ShopItm.SHIP_BRENTWOOD).gameObject);
		Assert.Equal(ShopItm.SHIP_BEAUMONT, InApp.getSelectedShip().ID);
		Click(ShopTile(ShopCategorie.SHIPS, ShopItm.SHIP_BRENTWOOD).gameObject);
		Assert.Equal(ShopItm.SHIP_BRENTWOOD, InApp.getSelectedShip().ID);
		Assert.True(ShopTile(ShopCategorie.SHIPS, ShopItm.SHIP_BRENTWOOD).selected.enabled);
		Assert.False(ShopTile(ShopCategorie.SHIPS, ShopItm.SHIP_BEAUMONT).selected.enabled);
		Assert.Equal(ShopItm.COLOR_MARINE, InApp.getSelectedColor().ID);
		Assert.Equal(ShopItm.TAG_NONE, InApp.getSelectedTag().ID);
	}

	[Fact]
	public void ProgressSurvivesAReloadAndReachesAFreshDeviceThroughTheCloud()
	{
		Boot();
		InApp.addMoney(3000);
		InApp.buy(ShopItm.SHIP_BRENTWOOD);
		InApp.select(ShopItm.SHIP_BRENTWOOD, ShopCategorie.SHIPS);
		TrackItem track2 = InApp.getFirstTrackItem(ShopItm.TRACK2);
		InApp.addMoney(1000);
		InApp.buy(ShopItm.TRACK2);
		track2.raceRewards[1] = Reward.SILVER;
		track2.bestLap = 42.5f;
		InApp.setLastTrackItem(track2.position);
		Boot();

		// track2 is looked up again after the boot, from the reloaded data.
		track2 = InApp.getFirstTrackItem(ShopItm.TRACK2);
		Assert.Equal(ShopItm.SHIP_BRENTWOOD, InApp.getSelectedShip().ID);
		Assert.Equal(Reward.SILVER, track2.raceRewards[1]);
		Assert.Equal(42.5f, track2.bestLap);
		Assert.Equal(track2.position, InApp.getLastTrackItem());
		Assert.True(Selected(TrackTile(track2)));

		// The save as bytes, as sent to the cloud; a new save folder and cleared PlayerPrefs make
		// the next boot a fresh device that owns nothing until DataCloud merges them.
		byte[] cloud = InApp.streamAllDatasToBytes();
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		PlayerPrefs.Reset();
		Boot();
		Assert.False(InApp.isBought(ShopItm.SHIP_BRENTWOOD));
		PluginScript.Instance.DataCloud(cloud);
		track2 = InApp.getFirstTrackItem(ShopItm.TRACK2);
		Assert.True(InApp.isBought(ShopItm.SHIP_BRENTWOOD) && InApp.isBought(ShopItm.TRACK2));
		Assert.True(track2.available);
		Assert.Equal(Reward.SILVER, track2.raceRewards[1]);
		Assert.Equal(42.5f, track2.bestLap);
		Assert.Equal(track2.position, InApp.getLastTrackItem());
		Assert.False(TrackTile(track2).locker.activeSelf);
	}

	[Fact]
	public void CloudMergeKeepsTheBetterRewardAndBestLap()
	{
		Boot();
		// Cloud copy: a has silver and gold with lap 50, b has no lap (-1), c has lap 45; the
		// local state is then set to differ.
		TrackItem a = InApp.trackItems[3], b = InApp.trackItems[5], c = InApp.trackItems[7];
		a.raceRewards = new[] { Reward.SILVER, Reward.GOLD, Reward.NONE, Reward.NONE };
		a.bestLap = 50f;
		b.bestLap = -1;
		c.bestLap = 45f;
		byte[] cloud = InApp.streamAllDatasToBytes();

		a.raceRewards = new[] { Reward.GOLD, Reward.BRONZE, Reward.NONE, Reward.NONE };
		a.bestLap = 60f;
		b.bestLap = 40f;
		c.bestLap = -1;
		Assert.True(InApp.unstreamAndUpdateDatasByte(cloud));
		// Rewards merge race by race to the better one: gold over silver, gold over bronze. Laps
		// keep the lower, with -1 meaning none: 50 over 60, 40 over -1, 45 over -1.
		Assert.Equal(new[] { Reward.GOLD, Reward.GOLD, Reward.NONE, Reward.NONE }, a.raceRewards);
		Assert.Equal(50f, a.bestLap);
		Assert.Equal(40f, b.bestLap);
		Assert.Equal(45f, c.bestLap);
		// Merging a save equal to the current state returns false.
		Assert.False(InApp.unstreamAndUpdateDatasByte(InApp.streamAllDatasToBytes()));
	}

	[Fact]
	public void FirstLaunchResetsTheSaveOnce()
	{
		Boot();
		// After the first launch the flag is stored as 0, Beaumont is selected, Track 1 owned and
		// only position 1 available.
		Assert.Equal(0, PlayerPrefs.GetInt("FIRSTOPENGAME", 1));
		Assert.Equal(ShopItm.SHIP_BEAUMONT, InApp.getSelectedShip().ID);
		Assert.True(InApp.isBought(ShopItm.TRACK1));
		Assert.Equal(new[] { 1 }, InApp.trackItems.Where(t => t.available).Select(t => t.position));
		InApp.addMoney(700);
		InApp.getTrackItem(1).bestLap = 33f;
		// saveValues, then Boot: the flag is already 0, so the reset does not run again and the
		// money and the lap survive.
		InApp.saveValues();
		Boot();
		Assert.Equal(700, InApp.getMoney());
		Assert.Equal(33f, InApp.getTrackItem(1).bestLap);
	}
}
