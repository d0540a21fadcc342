/*
 * Drives the game's Android bridge from both ends. Each test boots to the menu and then reads the
 * JNI calls the game recorded in AndroidJNI.calls. It plays the Java side by sending named
 * messages, some with a Base64 payload, to the AndroidEventHandler object. Purchase, refund,
 * failure and purchase-details messages are checked against the shop's bought state and the calls
 * the game makes back. Cloud load and conflict messages are checked against the merged
 * achievements, and the app-of-the-day message against the icon and click logging. Calls keeps
 * everything recorded since boot, so expected counts include start-up calls.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

/// The Android bridge and the in-app purchases: the game's calls reach the Java stand-in, and a
/// test plays the Java side by sending what UnitySendMessage would send.
public class BridgeTests : GameTest
{
	/// <summary>
	/// Product identifier of the Vermont ship: the purchase request carries it, and the purchase-ok
	/// and refund messages send it back.
	/// </summary>
	const string Vermont = "com.renrivan.game.rfr.shipvermont";
	static ManagerInApp shop => ManagerInApp.instance;

	/// <summary>
	/// The two extra frames after the menu let the start-up calls (getDebug, loadFromCloud,
	/// loadProductDetails) be recorded before a test checks them.
	/// </summary>
	static void Boot()
	{
		BootToMenu();
		Loop.Step(2);
	}

	/// <summary>
	/// Delivers a message as UnitySendMessage would: the method name on AndroidEventHandler, with
	/// an empty string when Java sends no body.
	/// </summary>
	static void Java(string message, string payload = "") => GameObject.Find("AndroidEventHandler").SendMessage(message, payload);

	/// <summary>
	/// Each recorded call to the named method in its string form: class and method, JNI signature,
	/// then the arguments in brackets, e.g. up/Inapp.loadProductDetails()V ().
	/// </summary>
	static string[] Calls(string method) => AndroidJNI.calls.Where(c => c.methodName == method).Select(c => c.ToString()).ToArray();

	// A message body as the Java side writes it: little-endian ints, strings and byte arrays after their length.
	static string Payload(params object[] fields)
	{
		// BinaryWriter writes an int as four bytes and a bool as one, so Payload(1, "x") gives 4
		// bytes for 1, 4 bytes for the length 1, then one byte: 9 bytes before Base64.
		var w = new BinaryWriter(new MemoryStream());
		// A field of any other type matches no case and adds nothing.
		foreach (object f in fields)
			switch (f)
			{
				case bool b: w.Write(b); break;
				case int i: w.Write(i); break;
				case string s: byte[] u = Encoding.UTF8.GetBytes(s); w.Write(u.Length); w.Write(u); break;
				case byte[] a: w.Write(a.Length); w.Write(a); break;
			}
		// Takes the bytes from the underlying MemoryStream and Base64-encodes them, the form a
		// message body travels in.
		return Convert.ToBase64String(((MemoryStream)w.BaseStream).ToArray());
	}

	[Fact]
	public void TheBridgeStartsWithTheGameAndItsCallbacksReachIt()
	{
		Boot();
		// Boot makes exactly one getDebug call, one cloud load with argument 0 and one
		// product-details request.
		Assert.Single(Calls("getDebug"));
		Assert.Equal(new[] { "up/GameServices.loadFromCloud(I)V (0)" }, Calls("loadFromCloud"));
		Assert.Equal(new[] { "up/Inapp.loadProductDetails()V ()" }, Calls("loadProductDetails"));

		// A count of 1, then one identifier and its price text; the price lands on the matching
		// entry of PluginScript's listInApp.
		Java("Inapp_onProductDetails", Payload(1, "com.renrivan.game.rfr.everything", "4,99 €"));
		Assert.Equal("4,99 €", PluginScript.Instance.listInApp.Find(p => p.identifier.EndsWith("everything")).price);
		// The Android game-services button asks Java to sign in; the success message shows the
		// logged-in button and starts a second cloud load.
		ManagerMenus2.instance.buttonGameServicesAndroid.SendMessage("OnClick");
		Assert.Equal(new[] { "up/GameServices.signIn()V ()" }, Calls("signIn"));
		Java("GameServices_onSignInSucceeded");
		Assert.True(ManagerMenus2.instance.buttonGameServicesAndroidLogged.activeSelf);
		Assert.Equal(2, Calls("loadFromCloud").Length);
	}

	[Fact]
	public void APurchasePlayedByJavaGrantsItsItemAndNothingElseDoes()
	{
		Boot();
		Loop.RunSeconds(1f);
		// The Vermont tile, sold for real money, asks the store for its product.
		GameObject.Find("UI Root/PanelCircuits/shop").SendMessage("OnClick");
		GameObject.Find("UI Root/panelShop/SHIPS").SendMessage("OnClick");
		// The Vermont tile among the shop's tiles once the SHIPS category is open.
		ShopItemVisual tile = ManagerShop.instance.itemsVisual.First(t => t.ID == ShopItm.SHIP_VERMONT);
		tile.SendMessage("OnClick");
		// A real-money tile only requests the purchase: nothing is bought and kryp is not called
		// until Java answers.
		Assert.Equal(new[] { "up/Inapp.requestPurchase(Ljava/lang/String;)V (\"" + Vermont + "\")" }, Calls("requestPurchase"));
		Assert.False(shop.isBought(ShopItm.SHIP_VERMONT));
		Assert.Empty(Calls("kryp"));

		// Purchase-ok marks the item bought with real money, ticks the tile, calls kryp once with
		// removeads and unlocks achievement 30.
		Java("Inapp_onPurchaseOk", Vermont);
		Assert.True(shop.getShopItem(ShopItm.SHIP_VERMONT).boughtWithRealMoney);
		Assert.True(tile.bought.enabled);
		Assert.Equal(new[] { "up/Core.kryp(Ljava/lang/String;)Ljava/lang/String; (\"removeads\")" }, Calls("kryp"));
		Assert.Contains("up/GameServices.unlockAchievement(Ljava/lang/String;)V (\"30\")", Calls("unlockAchievement"));
		// The stand-in's Java gives no licence key, so ads stay.
		Assert.False(shop.removeAds());
	}

	[Fact]
	public void ARefundClearsThePaidStateAndTellsThePlayer()
	{
		Boot();
		// The refund follows a purchase so there is a paid state to clear; reading l with default
		// none proves the key was written as an empty string.
		Java("Inapp_onPurchaseOk", Vermont);
		Java("Inapp_onPurchaseRefunded", Vermont);
		Assert.True(ManagerMenus2.instance.popUp.activeSelf);
		Assert.Equal("", PlayerPrefs.GetString("l", "none"));
		// Only a paid game asks Java for the licence key.
		int asked = Calls("kryp").Length;
		// With no paid state left, setL makes no kryp call, so the count is unchanged.
		shop.setL();
		Assert.Equal(asked, Calls("kryp").Length);
	}

	[Fact]
	public void AFailedPurchaseShowsTheErrorAndGrantsNothing()
	{
		Boot();
		// An empty order shows no pop-up; only the NOK message shows one, and it grants nothing.
		Java("Inapp_onEmptyOrder");
		Assert.False(ManagerMenus2.instance.popUp.activeSelf);
		Java("Inapp_onPurchaseNOK", "com.renrivan.game.rfr.leiston");
		Assert.True(ManagerMenus2.instance.popUp.activeSelf);
		Assert.False(shop.isBought(ShopItm.SHIP_LEISTON));
		Assert.Empty(Calls("kryp"));
	}

	[Fact]
	public void PurchaseDetailsGrantVerifiedPurchasesAndConsumeConsumables()
	{
		Boot();
		// Marking bonus money consumable makes its purchase get consumed once granted.
		PluginScript.Instance.listInApp.Find(p => p.identifier.EndsWith("bonusmoney")).consumable = true;
		// Each purchase is a flag, a state string, an id and a token. Only the first, flag true
		// and state 1, is granted; the unflagged one and the one in state 2 are not, and only
		// token1 is consumed.
		Java("Inapp_onPurchaseDetails", Payload(3,
			true, "1", "com.renrivan.game.rfr.bonusmoney", "token1",
			false, "1", "com.renrivan.game.rfr.alltags", "token2",
			true, "2", "com.renrivan.game.rfr.leiston", "token3"));
		Assert.True(shop.isBought(ShopItm.BONUS_MONEYX2));
		Assert.False(shop.isBought(ShopItm.ALLTAG));
		Assert.False(shop.isBought(ShopItm.SHIP_LEISTON));
		Assert.Equal(new[] { "up/Inapp.consumePurchase(Ljava/lang/String;)V (\"token1\")" }, Calls("consumePurchase"));

		// "Everything" grants its items, and the purchase after it is handled too.
		Java("Inapp_onPurchaseDetails", Payload(2,
			true, "1", "com.renrivan.game.rfr.everything", "token4",
			true, "1", "com.renrivan.game.rfr.bonusmoney", "token5"));
		// Everything grants Leiston, all tags and track 5 at once, and handling continues to the
		// next purchase, whose token5 is consumed.
		Assert.True(shop.isBought(ShopItm.SHIP_LEISTON) && shop.isBought(ShopItm.ALLTAG) && shop.isBought(ShopItm.TRACK5));
		Assert.Contains("up/Inapp.consumePurchase(Ljava/lang/String;)V (\"token5\")", Calls("consumePurchase"));
	}

	// The cloud save with another achievements field (the fourth).
	static byte[] WithAchs(byte[] save, ulong achs)
	{
		// Splits the save text on '<', puts achs in decimal at index 3 and rejoins with the same
		// separator; the other fields are untouched.
		string[] parts = Encoding.UTF8.GetString(save).Split('<');
		parts[3] = achs.ToString();
		return Encoding.UTF8.GetBytes(string.Join("<", parts));
	}

	[Fact]
	public void TheCloudStateIsMergedAndAConflictResolvedWithItsOwnKey()
	{
		Boot();
		// The local save bytes; the cloud copy differs only by having achievement bit 9, so
		// loading it must add bit 9.
		byte[] local = shop.streamAllDatasToBytes();
		// State-loaded body: two ints (0, 0), then the save with its length.
		Java("GameServices_onStateLoaded", Payload(0, 0, WithAchs(local, 1UL << 9)));
		Assert.True(shop.bitNumber(shop.achs, 9));

		// Conflict body: 3, the string v9, then the local and the cloud saves, the cloud one
		// carrying only bit 7.
		Java("GameServices_onStateConflict", Payload(3, "v9", local, WithAchs(local, 1UL << 7)));
		// The game must answer with exactly one resolveState call whose first two arguments repeat
		// 3 and v9, followed by the merged save: the current bytes, holding bits 7 and 9.
		AndroidJNI.Call resolve = AndroidJNI.calls.Single(c => c.methodName == "resolveState");
		Assert.Equal(new object[] { 3, "v9" }, resolve.args.Take(2));
		Assert.Equal(shop.streamAllDatasToBytes(), (byte[])resolve.args[2]);
		Assert.True(shop.bitNumber(shop.achs, 7) && shop.bitNumber(shop.achs, 9));
	}

	[Fact]
	public void TheAppOfTheDayShowsTheIconJavaSendsAndLogsItsClick()
	{
		Boot();
		AppOfTheDay app = null;
		// Built after boot as a button named NGUIButtonAppOfTheDayAndroid with a UITexture icon;
		// within 1.5 s it has called sendAppOfTheDay.
		Loop.Build(() =>
		{
			app = new GameObject("NGUIButtonAppOfTheDayAndroid").AddComponent<AppOfTheDay>();
			app.spriteButton = new GameObject("icon").AddComponent<UITexture>();
		});
		Loop.RunSeconds(1.5f);
		Assert.NotEmpty(Calls("sendAppOfTheDay"));

		// A PNG's header is enough to give the icon's size.
		string icon = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
		// Only the PNG signature and header chunk are written; the test later checks the width the
		// game reads from them.
		File.WriteAllBytes(icon, new byte[] { 0x89, 0x50, 0x4E, 0x47, 13, 10, 26, 10, 0, 0, 0, 13, 0x49, 0x48, 0x44, 0x52, 0, 0, 0, 64, 0, 0, 0, 32, 8, 6, 0, 0, 0 });
		// Ready message fields, separated by §: a name, the icon's file URI, an id and the link
		// opened on click.
		Java("Zalrivia_AppOfTheDayReady", "app§" + new Uri(icon) + "§42§http://apps.example/42");
		Loop.Step(2);
		// Two frames after the message the icon is loaded, so the file can go.
		File.Delete(icon);
		Assert.Equal(64, app.spriteButton.mainTexture.width);
		app.SendMessage("OnClick");
		// The click logs the id 42 to Java and opens the link.
		Assert.Equal(new[] { "up/Zalrivia.logAppOfDayClick(Ljava/lang/String;)V (\"42\")" }, Calls("logAppOfDayClick"));
		Assert.Contains("http://apps.example/42", Application.openedUrls);
	}
}
