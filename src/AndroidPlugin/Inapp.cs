using System;
using UnityEngine;

namespace AndroidPlugin{


	// Internal Unity wrapper for the Android In App Billing product + plugin.
	public class Inapp {

		// Testing purchases on Unity the list of Items.
		public class Testing{
			/// <summary>
			/// These reserved test product IDs let the purchase flow run without charging; each one
			/// returns a fixed result.
			/// </summary>
			public const string ITEM_PURCHASED = "android.test.purchased";
			public const string ITEM_CANCELED = "android.test.canceled";
			public const string ITEM_REFUNDED = "android.test.refunded";
			public const string ITEM_UNAVAILABLE = "android.test.item_unavailable";
		}

		// A product and its price, as the store gives them.
		public class ProductDetails{
			public string productId;
			public string price;
		}

		// A purchase: purchaseState is the store's state code, purchaseToken is needed to consume it.
		public class PurchaseDetails{
			public bool verified;
			public string purchaseState;
			public string productId;
			public string purchaseToken;
		}
		
		// Used by Unity for internal testing pourposes.
		public static void addFakeItem(string productId, string price) {
			AndroidJNI.AttachCurrentThread();
			IntPtr cls = AndroidJNI.FindClass("up/Inapp");
			IntPtr method = AndroidJNI.GetStaticMethodID(cls, "addFakeItem", "(Ljava/lang/String;Ljava/lang/String;)V");
			jvalue[] jArgs = new jvalue[2];
			jArgs[0].l = AndroidJNI.NewStringUTF(productId);
			jArgs[1].l = AndroidJNI.NewStringUTF(price);
			AndroidJNI.CallStaticVoidMethod(cls, method, jArgs);
		}
 
		// Request to Google Play if In-App Billing is supported; resulting event notifies.
		public static void requestBillingSupported() {
			AndroidJNI.AttachCurrentThread();
			IntPtr cls = AndroidJNI.FindClass("up/Inapp");
			IntPtr method = AndroidJNI.GetStaticMethodID(cls, "requestBillingSupported", "()V");
			jvalue[] jArgs = new jvalue[0];
			AndroidJNI.CallStaticVoidMethod(cls, method, jArgs);
		}

		// Request to Google Play an In-App Billing API transaction to purchase a product with itemId (i.e. RemoveAds).
		// Event will be launched to notify this process.
		public static void requestPurchase(string itemid) {
			AndroidJNI.AttachCurrentThread();
			IntPtr cls = AndroidJNI.FindClass("up/Inapp");
			IntPtr method = AndroidJNI.GetStaticMethodID(cls, "requestPurchase", "(Ljava/lang/String;)V");
			jvalue[] jArgs = new jvalue[1];
			jArgs[0].l = AndroidJNI.NewStringUTF(itemid);
			AndroidJNI.CallStaticVoidMethod(cls, method, jArgs);
		}

		// Request restore transactions.
		// Event will be launched to notify each item restored on this process.
		public static void requestRestoreTransactions() {
			AndroidJNI.AttachCurrentThread();
			IntPtr cls = AndroidJNI.FindClass("up/Inapp");
			IntPtr method = AndroidJNI.GetStaticMethodID(cls, "requestRestoreTransactions", "()V");
			jvalue[] jArgs = new jvalue[0];
			AndroidJNI.CallStaticVoidMethod(cls, method, jArgs);
		}

		// Request the details (price) of the products.
		// Event Inapp_onProductDetails will be launched with them.
		public static void loadProductDetails() {
			AndroidJNI.AttachCurrentThread();
			IntPtr cls = AndroidJNI.FindClass("up/Inapp");
			IntPtr method = AndroidJNI.GetStaticMethodID(cls, "loadProductDetails", "()V");
			jvalue[] jArgs = new jvalue[0];
			AndroidJNI.CallStaticVoidMethod(cls, method, jArgs);
		}

		// Consume a bought product by its purchase token, so it can be bought again.
		public static void consumePurchase(string purchaseToken) {
			AndroidJNI.AttachCurrentThread();
			IntPtr cls = AndroidJNI.FindClass("up/Inapp");
			IntPtr method = AndroidJNI.GetStaticMethodID(cls, "consumePurchase", "(Ljava/lang/String;)V");
			jvalue[] jArgs = new jvalue[1];
			jArgs[0].l = AndroidJNI.NewStringUTF(purchaseToken);
			AndroidJNI.CallStaticVoidMethod(cls, method, jArgs);
		}



	}//endof class
}//endof namespace
