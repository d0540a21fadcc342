using UnityEngine;
using System;
using System.Collections.Generic;
using AndroidPlugin;

/// <summary>
/// The game's door to the Android plug-in: ads, analytics, achievements, cloud save and in-app
/// purchases go through the bridge in AndroidPlugin/, and its callbacks come back here as events.
/// </summary>
public class PluginScript : MonoBehaviour
{
	// The game keeps its save in cloud state slot 0.
	const int cloudStateKey = 0;

	// The game's products on the store.
	public List<InApp> listInApp = new List<InApp> {
		new InApp { identifier = "com.renrivan.game.rfr.track1234", item = ShopItm.TRACK1234 },
		new InApp { identifier = "com.renrivan.game.rfr.shipvermont", item = ShopItm.SHIP_VERMONT },
		new InApp { identifier = "com.renrivan.game.rfr.brentwood", item = ShopItm.SHIP_BRENTWOOD },
		new InApp { identifier = "com.renrivan.game.rfr.leiston", item = ShopItm.SHIP_LEISTON },
		new InApp { identifier = "com.renrivan.game.rfr.allcolors", item = ShopItm.ALLCOLOR },
		new InApp { identifier = "com.renrivan.game.rfr.alltags", item = ShopItm.ALLTAG },
		new InApp { identifier = "com.renrivan.game.rfr.bonusmoney", item = ShopItm.BONUS_MONEYX2 },
		new InApp { identifier = "com.renrivan.game.rfr.everything", item = ShopItm.EVERYTHING }
	};
	// A purchase whose verified flag equals testInapp is left out (AndroidEventHandler).
	public bool testInapp = false;

	public event Action<bool, InAppType, string> InAppTransaction;
	public event Action<string, string> InAppPrice;
	public event Action<byte[]> CloudData;

	private static PluginScript _instance;
	public static PluginScript Instance
	{
		get { return _instance; }
	}

	void Awake()
	{
		if (_instance != null && _instance != this)
		{
			Destroy(this);
			Destroy(gameObject);
			return;
		}
		_instance = this;
		DontDestroyOnLoad(this);

		Core.Initialize(new AndroidEventHandler());
	}

	#region cloud
	// Asks Game Services for the saved state; it comes back through DataCloud.
	public void initCloud()
	{
		GameServices.loadFromCloud(cloudStateKey);
	}

	public void saveDataForCloud(byte[] data, int length)
	{
		byte[] bytes = new byte[length];
		Array.Copy(data, bytes, length);
		GameServices.saveToCloud(cloudStateKey, bytes);
	}

	public void DataCloud(byte[] data)
	{
		if (CloudData != null)
		{
			CloudData(data);
		}
	}

	// Starts the sign-in flow when the player is not signed in yet.
	public void sign()
	{
		if (!GameServices.isSignedIn())
		{
			GameServices.signIn();
		}
	}
	#endregion

	#region ads and analytics
	public void showPub()
	{
		Adskit.showAds(0);
	}

	public void hidePub()
	{
		Adskit.hideAds(0);
	}

	public void track(string page)
	{
		Analytics.track(page);
	}

	// Game Services unlocks an achievement whole, so it is sent once complete.
	public void submitAchievement(int id, int percent)
	{
		if (percent >= 100)
		{
			GameServices.unlockAchievement(id.ToString());
		}
	}
	#endregion

	#region in-app
	public void retrievePrice(string productId, string price)
	{
		if (InAppPrice != null)
		{
			InAppPrice(productId, price);
		}
	}

	// Asks the store for the product of a shop item; the purchase comes back through transaction.
	public void requestPurchase(ShopItm item)
	{
		InApp product = listInApp.Find(a => a.item == item);
		if (product == null)
		{
			Debug.Log("INAPP: no product for " + item);
			return;
		}
		Inapp.requestPurchase(product.identifier);
	}

	public void transaction(bool buy, InAppType type, string productId)
	{
		if (InAppTransaction != null)
		{
			InAppTransaction(buy, type, productId);
		}
	}

	// The key functions of the Java side.
	public string getK(string text)
	{
		return Core.kryp(text);
	}

	public string getDK(string text)
	{
		return Core.dkryp(text);
	}

	public string getPName()
	{
		return Core.getPackageName();
	}
	#endregion
}
