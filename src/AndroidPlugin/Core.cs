using System;
using UnityEngine;


namespace AndroidPlugin{

	/// <summary>
	/// Every method looks up the class and method ID again on each call and caches nothing between
	/// calls.
	/// </summary>
	public static class Core{

		public static bool DEBUG = false;

		//Initialize the plugin settings. Attach handler for callbacks.
		public static void Initialize(EventHandler handler){

			#region Debug settings
			// The debug flag is read from Java once during Initialize; calling getDebug later does
			// not update this field.
			DEBUG = getDebug();
			#endregion

			#region Attach PrivateHandler

			//Call method.
			PrivateHandler.handler = handler;

			//Instantiate AndroidEventHandler gameobject.
			CreateEventHandler();
			#endregion
		}

		//Creata a gameobject with PrivateHandler component or find it on scene.
		public static GameObject CreateEventHandler() {
			// Looks the object up by name so a repeated Initialize reuses it instead of creating a
			// duplicate.
			var go = GameObject.Find("AndroidEventHandler");
			if(go == null) {
				go = new GameObject("AndroidEventHandler");
				go.AddComponent<PrivateHandler>();
				// Keeping the object across scene loads keeps callbacks arriving after a scene
				// change.
				GameObject.DontDestroyOnLoad(go);
			}
			return go;
		}


		//Return TRUE if the Facebook App is installed and has app id configured; FALSE otherwise.
		public static bool HasFacebookApp(){
			AndroidJNI.AttachCurrentThread();
			IntPtr cls = AndroidJNI.FindClass("up/Core");
			IntPtr method = AndroidJNI.GetStaticMethodID(cls, "HasFacebookApp", "()Z");
			jvalue[] jArgs = new jvalue[0];
			return AndroidJNI.CallStaticBooleanMethod(cls, method, jArgs);
		}

		// Returns the current app package name.
		public static string getPackageName() {
			AndroidJNI.AttachCurrentThread();
			IntPtr cls = AndroidJNI.FindClass("up/Core");
			IntPtr method = AndroidJNI.GetStaticMethodID(cls, "getPackageName", "()Ljava/lang/String;");
			jvalue[] jArgs = new jvalue[0];
			return AndroidJNI.CallStaticStringMethod(cls, method, jArgs);
		}

		// Returns the library version.
		public static string getLibVersion() {
			AndroidJNI.AttachCurrentThread();
			IntPtr cls = AndroidJNI.FindClass("up/Core");
			IntPtr method = AndroidJNI.GetStaticMethodID(cls, "getLibVersion", "()Ljava/lang/String;");
			jvalue[] jArgs = new jvalue[0];
			return AndroidJNI.CallStaticStringMethod(cls, method, jArgs);
		}

		// Returns the screen density
		public static float getScreenDensity() {
			AndroidJNI.AttachCurrentThread();
			IntPtr cls = AndroidJNI.FindClass("up/Core");
			IntPtr method = AndroidJNI.GetStaticMethodID(cls, "getScreenDensity", "()F");
			jvalue[] jArgs = new jvalue[0];
			return AndroidJNI.CallStaticFloatMethod(cls, method, jArgs);
		}

		// Returns the debug setting.
		public static bool getDebug() {
			AndroidJNI.AttachCurrentThread();
			IntPtr cls = AndroidJNI.FindClass("up/Core");
			IntPtr method = AndroidJNI.GetStaticMethodID(cls, "getDebug", "()Z");
			jvalue[] jArgs = new jvalue[0];
			return AndroidJNI.CallStaticBooleanMethod(cls, method, jArgs);
		}

		// Returns the throw error setting.
		public static bool getThrowError() {
			AndroidJNI.AttachCurrentThread();
			IntPtr cls = AndroidJNI.FindClass("up/Core");
			IntPtr method = AndroidJNI.GetStaticMethodID(cls, "getThrowError", "()Z");
			jvalue[] jArgs = new jvalue[0];
			return AndroidJNI.CallStaticBooleanMethod(cls, method, jArgs);
		}

		// Translate pixel to display resolution dpi
		public static float dpi(float value) {
			AndroidJNI.AttachCurrentThread();
			IntPtr cls = AndroidJNI.FindClass("up/Core");
			// The Java method is named getDPI although the C# wrapper is named dpi.
			IntPtr method = AndroidJNI.GetStaticMethodID(cls, "getDPI", "(F)F");
			jvalue[] jArgs = new jvalue[1];
			jArgs[0].f = value;
			return AndroidJNI.CallStaticFloatMethod(cls, method, jArgs);
		}

		// Redirects to the game's Google Play page.
		public static void showGooglePlayGamePage() {
			AndroidJNI.AttachCurrentThread();
			IntPtr cls = AndroidJNI.FindClass("up/Core");
			IntPtr method = AndroidJNI.GetStaticMethodID(cls, "showGooglePlayGamePage", "()V");
			jvalue[] jArgs = new jvalue[0];
			AndroidJNI.CallStaticVoidMethod(cls, method, jArgs);
		}
		
		// Show a http page on an android web view or the android browser.
		public static void showBrowser(string url) {
			AndroidJNI.AttachCurrentThread();
			IntPtr cls = AndroidJNI.FindClass("up/Core");
			IntPtr method = AndroidJNI.GetStaticMethodID(cls, "showBrowser", "(Ljava/lang/String;)V");
			jvalue[] jArgs = new jvalue[1];
			jArgs[0].l = AndroidJNI.NewStringUTF(url);
			AndroidJNI.CallStaticVoidMethod(cls, method, jArgs);
		}

		// Share something with the world or private network using the message and subject.
		public static void share(string msg, string subject, string title) {
			AndroidJNI.AttachCurrentThread();
			IntPtr cls = AndroidJNI.FindClass("up/Core");
			IntPtr method = AndroidJNI.GetStaticMethodID(cls, "share", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)V");
			jvalue[] jArgs = new jvalue[3];
			jArgs[0].l = AndroidJNI.NewStringUTF(msg);
			jArgs[1].l = AndroidJNI.NewStringUTF(subject);
			jArgs[2].l = AndroidJNI.NewStringUTF(title);
			AndroidJNI.CallStaticVoidMethod(cls, method, jArgs);
		}

		// Returns the java library first build date.
		public static int getLibBuildDate() {
			AndroidJNI.AttachCurrentThread();
			IntPtr cls = AndroidJNI.FindClass("up/Core");
			IntPtr method = AndroidJNI.GetStaticMethodID(cls, "getLibBuildDate", "()I");
			jvalue[] jArgs = new jvalue[0];
			return AndroidJNI.CallStaticIntMethod(cls, method, jArgs);
		}

		// Returns the programmer verbose setting.
		public static bool getVerbose() {
			AndroidJNI.AttachCurrentThread();
			IntPtr cls = AndroidJNI.FindClass("up/Core");
			IntPtr method = AndroidJNI.GetStaticMethodID(cls, "getVerbose", "()Z");
			jvalue[] jArgs = new jvalue[0];
			return AndroidJNI.CallStaticBooleanMethod(cls, method, jArgs);
		}

		// Returns the android operational system version code. 
		public static int getAndroidSDKVersion() {
			AndroidJNI.AttachCurrentThread();
			IntPtr cls = AndroidJNI.FindClass("up/Core");
			IntPtr method = AndroidJNI.GetStaticMethodID(cls, "getAndroidSDKVersion", "()I");
			jvalue[] jArgs = new jvalue[0];
			return AndroidJNI.CallStaticIntMethod(cls, method, jArgs);
		}

		// Returns the application version name from the manifest.
		public static string getAppVersionName() {
			AndroidJNI.AttachCurrentThread();
			IntPtr cls = AndroidJNI.FindClass("up/Core");
			IntPtr method = AndroidJNI.GetStaticMethodID(cls, "getAppVersionName", "()Ljava/lang/String;");
			jvalue[] jArgs = new jvalue[0];
			return AndroidJNI.CallStaticStringMethod(cls, method, jArgs);
		}

		// Returns the application version code from the manifest.
		public static int getAppVersionCode() {
			AndroidJNI.AttachCurrentThread();
			IntPtr cls = AndroidJNI.FindClass("up/Core");
			IntPtr method = AndroidJNI.GetStaticMethodID(cls, "getAppVersionCode", "()I");
			jvalue[] jArgs = new jvalue[0];
			return AndroidJNI.CallStaticIntMethod(cls, method, jArgs);
		}

		// Returns a unique device identifier.
		public static string getUniqueID() {
			AndroidJNI.AttachCurrentThread();
			IntPtr cls = AndroidJNI.FindClass("up/Core");
			IntPtr method = AndroidJNI.GetStaticMethodID(cls, "getUniqueID", "()Ljava/lang/String;");
			jvalue[] jArgs = new jvalue[0];
			return AndroidJNI.CallStaticStringMethod(cls, method, jArgs);
		}

		//Basic kryptography for shared objects.
		public static string kryp(string text) {
			AndroidJNI.AttachCurrentThread();
			IntPtr cls = AndroidJNI.FindClass("up/Core");
			IntPtr method = AndroidJNI.GetStaticMethodID(cls, "kryp", "(Ljava/lang/String;)Ljava/lang/String;");
			jvalue[] jArgs = new jvalue[1];
			jArgs[0].l = AndroidJNI.NewStringUTF(text);
			return AndroidJNI.CallStaticStringMethod(cls, method, jArgs);
		}
		public static string dkryp(string text) {
			AndroidJNI.AttachCurrentThread();
			IntPtr cls = AndroidJNI.FindClass("up/Core");
			IntPtr method = AndroidJNI.GetStaticMethodID(cls, "dkryp", "(Ljava/lang/String;)Ljava/lang/String;");
			jvalue[] jArgs = new jvalue[1];
			jArgs[0].l = AndroidJNI.NewStringUTF(text);
			return AndroidJNI.CallStaticStringMethod(cls, method, jArgs);
		}

		// Get the current marketplace.
		public static int getMarketPlace() {
			AndroidJNI.AttachCurrentThread();
			IntPtr cls = AndroidJNI.FindClass("up/Core");
			IntPtr method = AndroidJNI.GetStaticMethodID(cls, "getMarketPlace", "()I");
			jvalue[] jArgs = new jvalue[0];
			return AndroidJNI.CallStaticIntMethod(cls, method, jArgs);
		}

		// Set the current marketplace. (do that before posting any delayed notification).
		public static void setMarketPlace(int value) {
			AndroidJNI.AttachCurrentThread();
			IntPtr cls = AndroidJNI.FindClass("up/Core");
			IntPtr method = AndroidJNI.GetStaticMethodID(cls, "setMarketPlace", "(I)V");
			jvalue[] jArgs = new jvalue[1];
			jArgs[0].i = value;
			AndroidJNI.CallStaticVoidMethod(cls, method, jArgs);
		}

		// Returns TRUE if the app runs from the Amazon store.
		public static bool IsAmazon() {
			AndroidJNI.AttachCurrentThread();
			IntPtr cls = AndroidJNI.FindClass("up/Core");
			IntPtr method = AndroidJNI.GetStaticMethodID(cls, "IsAmazon", "()Z");
			jvalue[] jArgs = new jvalue[0];
			return AndroidJNI.CallStaticBooleanMethod(cls, method, jArgs);
		}

		// Returns the device's country code.
		public static string getCountry() {
			AndroidJNI.AttachCurrentThread();
			IntPtr cls = AndroidJNI.FindClass("up/Core");
			IntPtr method = AndroidJNI.GetStaticMethodID(cls, "getCountry", "()Ljava/lang/String;");
			jvalue[] jArgs = new jvalue[0];
			return AndroidJNI.CallStaticStringMethod(cls, method, jArgs);
		}


	}//end class

	// Evento ICwall para ser derivado na classe que atende aos eventos que 
	// carregam resposta do servidor.
	public abstract class EventHandler{
		
		public abstract void Zalrivia_onAsk4RateClickYes();
		public abstract void Zalrivia_onAsk4RateClickNeverAgain();
		public abstract void Zalrivia_onAsk4RateClickLater();
		public abstract void Zalrivia_AppOfTheDayReady(string key);
		
		//Evento para informar se o jogador deu Sign in.
		public abstract void GameServices_onSignInFailed();
		public abstract void GameServices_onSignInCanceled();
		public abstract void GameServices_onSignInSucceeded();
		/// <summary>
		/// A conflict gives both the local and the server bytes; pass the merged bytes to
		/// GameServices.resolveState with the same stateKey and resolvedVersion.
		/// </summary>
		public abstract void GameServices_onStateConflict(int stateKey, string resolvedVersion, byte[] localData, byte[] serverData);
		public abstract void GameServices_onStateLoaded(int statusCode, int stateKey, byte[] /*localData*/ data);
		public abstract void GameServices_onAchievementsLoaded(int statusCode, System.Collections.Generic.List<GameServices.Achievement> data);
		
		//Inapp_onBillingSupported is called with the result of the billing support request.
		public abstract void Inapp_onBillingSupported(string yesNo);
		
		//Inapp_onEmptyOrder is called when there is no order to be processed.
		public abstract void Inapp_onEmptyOrder();
		
		//Inapp_On*Purchase* is called when a purchase service is called or restored.
		public abstract void Inapp_onPurchaseOK(string itemId);
		public abstract void Inapp_onPurchaseNOK(string itemId);
		public abstract void Inapp_onPurchaseRefunded(string itemId);

		//Inapp_onProductDetails is called with the products and their prices asked by loadProductDetails.
		public abstract void Inapp_onProductDetails(System.Collections.Generic.List<Inapp.ProductDetails> data);

		//Inapp_onPurchaseDetails is called with the purchases (bought or restored), Inapp_onPurchase with one.
		public abstract void Inapp_onPurchaseDetails(System.Collections.Generic.List<Inapp.PurchaseDetails> data);
		public abstract void Inapp_onPurchase(Inapp.PurchaseDetails data);

	}

}//end namespace
