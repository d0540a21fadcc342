/*
 * Receives callbacks from the native AndroidPlugin layer by overriding its EventHandler methods,
 * and passes each one on to the game's managers. The app-of-the-day key goes to the AppOfTheDay
 * component on a named scene object. Sign-in results toggle the menu's game-services button, and a
 * success also starts cloud setup. Saved-state events move bytes through ManagerInApp and
 * PluginScript, and billing events become PluginScript.transaction calls. Most game-services and
 * billing-support handlers return at once when ManagerVars.isAmazon() is true. The UI calls sit in
 * try/catch, so a missing object or manager is logged instead of being thrown back into the
 * plugin.
 */
using UnityEngine;

using AndroidPlugin;
using System.Collections.Generic;

public class AndroidEventHandler : AndroidPlugin.EventHandler {
	
	/// <summary>
	/// The three rate-prompt callbacks are overridden with empty bodies, so these choices have no
	/// effect in the game.
	/// </summary>
	public override void  Zalrivia_onAsk4RateClickYes ()
	{
	}
			
	public override void  Zalrivia_onAsk4RateClickNeverAgain ()
	{
	}
			
	public override void  Zalrivia_onAsk4RateClickLater ()
	{
	}
	
	public override void Zalrivia_AppOfTheDayReady(string key){
		try{
		// GameObject.Find returns null when no object has this name, and the exception from the
		// next line is then caught and logged.
		GameObject appOfTheDayButton = GameObject.Find("NGUIButtonAppOfTheDayAndroid");
		appOfTheDayButton.GetComponent<AppOfTheDay>().AppOfTheDayReady(key);
		}catch(System.Exception e){Debug.LogError(e.ToString());}
	}
    public override void GameServices_onSignInFailed() {
        Debug.Log("log in failed");
		if(ManagerVars.isAmazon()) {
			return;
		}
		try{
        ManagerMenus2.instance.switchButtonGameServicesAndroid();
		}catch(System.Exception e){Debug.LogError(e.ToString());}
    }
 
    public override void GameServices_onSignInCanceled() {
        Debug.Log("log in canceled");
		if(ManagerVars.isAmazon()) {
			return;
		}
		try{
        ManagerMenus2.instance.switchButtonGameServicesAndroid();
			}catch(System.Exception e){Debug.LogError(e.ToString());}
    }
 
    public override void GameServices_onSignInSucceeded() {
        Debug.Log("log in succeeded");
		if(ManagerVars.isAmazon()) {
			return;
		}
		try{
        		// The button switch, initCloud and sign share one try block, so if the switch
        		// throws, cloud setup and sign are both skipped; initCloud always runs before
        		// sign.
        		ManagerMenus2.instance.switchButtonGameServicesAndroidToLogged();
			
        		PluginScript.Instance.initCloud();
        		PluginScript.Instance.sign();		
			}
			catch(System.Exception e){
				Debug.LogError(e.ToString());
			}
    }
		
			public override void GameServices_onStateConflict (int stateKey, string resolvedVersion, byte[] localData, byte[] serverData)
			{				
								if(ManagerVars.isAmazon()) {
			return;
		}
		// Server data is loaded into ManagerInApp first, then the state it now holds is serialized
		// and sent as the resolved version; localData is not read.
		ManagerInApp.instance.unstreamAndUpdateDatasByte(serverData);

		GameServices.resolveState(stateKey, resolvedVersion, ManagerInApp.instance.streamAllDatasToBytes(false));
			}
		
	public override void GameServices_onStateLoaded(int statusCode, int stateKey, byte[] data) {
		if(ManagerVars.isAmazon()) {
			return;
		}
		PluginScript.Instance.DataCloud(data);
	}
	public override void GameServices_onAchievementsLoaded (int statusCode, List<GameServices.Achievement> data)
	{
		if(ManagerVars.isAmazon()) {
			return;
		}
		foreach(AndroidPlugin.GameServices.Achievement item in data) {
			Debug.LogWarning(item.name);
		}
	}
	 /* Events - Inapp - All platforms */
    public override void Inapp_onBillingSupported(string yesNo) {      
		if(ManagerVars.isAmazon()) {
			return;
		}
		// yesNo is not inspected, so any billing-supported callback marks in-app as ready.
		ManagerInApp.instance.inAppReady=true;        
    }

	public override void Inapp_onEmptyOrder() {
		// An empty order is reported as a failed transaction with an empty product id.
		PluginScript.Instance.transaction(false, InAppType.InAppFailed, string.Empty);
	}

	public override void Inapp_onPurchaseOK(string itemId) {
		PluginScript.Instance.transaction(true, InAppType.InAppBuyed, itemId);
	}

	public override void Inapp_onPurchaseNOK(string itemId) {
		// A refused purchase keeps the InAppBuyed type and passes false as the success flag.
		PluginScript.Instance.transaction(false, InAppType.InAppBuyed, itemId);
	}

	public override void Inapp_onPurchaseRefunded(string itemId) {
		PluginScript.Instance.transaction(false, InAppType.InAppRefunded, itemId);
	}
 
    public override void Inapp_onProductDetails(List<Inapp.ProductDetails> data)    {
        Debug.Log("Inapp_onProductDetails");
        foreach(Inapp.ProductDetails d in data) {
			PluginScript.Instance.retrievePrice( d.productId,d.price);
        }
    }
 
	public override void Inapp_onPurchaseDetails(List<Inapp.PurchaseDetails> data) {
		// Each purchase in the list goes through Inapp_onPurchase in turn.
		data.ForEach(Inapp_onPurchase);
	}
    public override void Inapp_onPurchase(Inapp.PurchaseDetails data) {
    	Debug.Log("Inapp_onPurchase "+data.verified+" "+PluginScript.Instance.testInapp+" "+data.purchaseState+" "+data.productId);
		
		// The purchase is ignored when data.verified equals PluginScript.Instance.testInapp and is
		// applied only when the two differ.
		if(data.verified==PluginScript.Instance.testInapp)
		{
			return;
		}
		// purchaseState "0" maps to refunded, "2" to cancelled and any other value, such as "1",
		// to bought; only bought counts as a success.
		InAppType itype=(data.purchaseState=="0")?InAppType.InAppRefunded:(data.purchaseState=="2")?InAppType.InAppCanceled:InAppType.InAppBuyed;
		bool inappbuy=itype==InAppType.InAppBuyed;
          PluginScript.Instance.transaction(inappbuy,itype, data.productId);
		
		// Only a successful purchase whose product appears in listInApp with consumable set is
		// consumed, using its purchase token.
		foreach(InApp ap in PluginScript.Instance.listInApp)
		{
			if(inappbuy && ap.identifier==data.productId && ap.consumable) {
				AndroidPlugin.Inapp.consumePurchase(data.purchaseToken);
			}
		}
		
    }

}
