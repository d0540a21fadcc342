using System;
using UnityEngine;

namespace AndroidPlugin{
	//Statistics calsss
	public class Analytics {

		// Notify "tracking/GA" to keep track of which screens the user has visited.
		public static bool track(string page) {
			// The returned bool is passed straight back from the Java method.
			AndroidJNI.AttachCurrentThread();
			IntPtr cls = AndroidJNI.FindClass("up/Analytics");
			IntPtr method = AndroidJNI.GetStaticMethodID(cls, "track", "(Ljava/lang/String;)Z");
			jvalue[] jArgs = new jvalue[1];
			jArgs[0].l = AndroidJNI.NewStringUTF(page);
			return AndroidJNI.CallStaticBooleanMethod(cls, method, jArgs);
		}

		// Notify "tracking/GA" to keep track of which screens the user has visited and dispatch it if the counter is reached
		public static bool trackAndDispatch(string page) {
			AndroidJNI.AttachCurrentThread();
			IntPtr cls = AndroidJNI.FindClass("up/Analytics");
			IntPtr method = AndroidJNI.GetStaticMethodID(cls, "trackAndDispatch", "(Ljava/lang/String;)Z");
			jvalue[] jArgs = new jvalue[1];
			jArgs[0].l = AndroidJNI.NewStringUTF(page);
			return AndroidJNI.CallStaticBooleanMethod(cls, method, jArgs);
		}

		
	}//endof class
}//endof namespace
