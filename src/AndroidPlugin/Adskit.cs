/*
 * Static wrappers that forward ad-view calls over JNI to static methods of the Java class
 * up/Adskit. Every method follows the same steps: attach the thread, find the class, look up a
 * static method by name and JNI signature, fill a jvalue array in signature order, then call it.
 * No state is kept on the C# side. Ads are addressed by an int index in the show, hide, move and
 * requery calls, and addAdView returns nothing.
 */
using System;
using UnityEngine;

namespace AndroidPlugin{
	//Adskit calsss
	public class Adskit {

		//AdPos API.
		public enum AdPos{
			/// <summary>
			/// Each position is a single bit, so positions can be OR'ed into one int. For example,
			/// TOP|CENTER_HORIZONTAL = 0x2|0x20 = 0x22, and the int cast passes that combined value
			/// unchanged.
			/// </summary>
			LEFT = 0x1,
			TOP = 0x2,
			RIGHT = 0x4,
			BOTTOM = 0x8,
			CENTER_VERTICAL = 0x10,
			CENTER_HORIZONTAL = 0x20,
			CENTER = 0x40
		}

		//AdType API.
		public enum AdType{
			/// <summary>
			/// The int value is what crosses to Java; the trailing comments give the size of each
			/// format.
			/// </summary>
			BANNER = 1, //320x50
			SQUARE = 2, //300x250
			LEADERBOARD = 3, //728x90
			LARGEBANNER = 4 //320x100
		}

		public static void addAdView(string id, Adskit.AdType type, Adskit.AdPos align){
			// Every wrapper attaches the calling thread to the JVM before any JNI lookup or call.
			AndroidJNI.AttachCurrentThread();
			IntPtr cls = AndroidJNI.FindClass("up/Adskit");
			// The signature must match the jArgs order: a String id, an int type, then an int
			// align. Changing one side without the other breaks the method lookup.
			IntPtr method = AndroidJNI.GetStaticMethodID(cls, "addAdView", "(Ljava/lang/String;II)V");
			jvalue[] jArgs = new jvalue[3];
			jArgs[0].l = AndroidJNI.NewStringUTF(id);
			jArgs[1].i = (int) type;
			jArgs[2].i = (int) align;
			AndroidJNI.CallStaticVoidMethod(cls, method, jArgs);
		}
		/// <summary>
		/// This overload places the view by raw x and y instead of an AdPos, which is why its
		/// signature has a third I.
		/// </summary>
		public static void addAdView(string id, Adskit.AdType type, int x , int y){
			AndroidJNI.AttachCurrentThread();
			IntPtr cls = AndroidJNI.FindClass("up/Adskit");
			IntPtr method = AndroidJNI.GetStaticMethodID(cls, "addAdView", "(Ljava/lang/String;III)V");
			jvalue[] jArgs = new jvalue[4];
			jArgs[0].l = AndroidJNI.NewStringUTF(id);
			jArgs[1].i = (int) type;
			jArgs[2].i = x;
			jArgs[3].i = y;
			AndroidJNI.CallStaticVoidMethod(cls, method, jArgs);
		}
			
		// Displays the configured ad.
		public static void showAds(int index) {
			AndroidJNI.AttachCurrentThread();
			IntPtr cls = AndroidJNI.FindClass("up/Adskit");
			IntPtr method = AndroidJNI.GetStaticMethodID(cls, "showAds", "(I)V");
			jvalue[] jArgs = new jvalue[1];
			jArgs[0].i = index;
			AndroidJNI.CallStaticVoidMethod(cls, method, jArgs);
		}

		// Hide the ads (but don't destroy). Use showAds to show them again.
		public static void hideAds(int index) {
			AndroidJNI.AttachCurrentThread();
			IntPtr cls = AndroidJNI.FindClass("up/Adskit");
			IntPtr method = AndroidJNI.GetStaticMethodID(cls, "hideAds", "(I)V");
			jvalue[] jArgs = new jvalue[1];
			jArgs[0].i = index;
			AndroidJNI.CallStaticVoidMethod(cls, method, jArgs);
		}

		// Move the ads to the provided position.
		public static void moveAds(int index, Adskit.AdPos align) {
			AndroidJNI.AttachCurrentThread();
			IntPtr cls = AndroidJNI.FindClass("up/Adskit");
			IntPtr method = AndroidJNI.GetStaticMethodID(cls, "moveAds", "(II)V");
			jvalue[] jArgs = new jvalue[2];
			jArgs[0].i = index;
			// Only an alignment can be passed here; there is no x/y variant of moveAds.
			jArgs[1].i = (int) align;
			AndroidJNI.CallStaticVoidMethod(cls, method, jArgs);
		}
		
		// Requery interval based ads.
		public static void requeryAds(int index) {
			AndroidJNI.AttachCurrentThread();
			IntPtr cls = AndroidJNI.FindClass("up/Adskit");
			IntPtr method = AndroidJNI.GetStaticMethodID(cls, "requeryAds", "(I)V");
			jvalue[] jArgs = new jvalue[1];
			jArgs[0].i = index;
			AndroidJNI.CallStaticVoidMethod(cls, method, jArgs);
		}

		
	}//endof class
}//endof namespace
