using System;
using UnityEngine;

namespace AndroidPlugin{


	// Native text rendering helpers.
	public class Font {

		// Makes a text Texture2D. 
		public static byte[] makeTexture(string text, float size, int color, int borders) {
			AndroidJNI.AttachCurrentThread();
			IntPtr cls = AndroidJNI.FindClass("up/Font");
			IntPtr method = AndroidJNI.GetStaticMethodID(cls, "makeTexture", "(Ljava/lang/String;FII)[B");
			jvalue[] jArgs = new jvalue[4];
			jArgs[0].l = AndroidJNI.NewStringUTF(text);
			jArgs[1].f = size;
			jArgs[2].i = color;
			jArgs[3].i = borders;
			IntPtr arr = AndroidJNI.CallStaticObjectMethod(cls, method, jArgs);
			// FromByteArray copies the Java array into a managed byte[].
			return AndroidJNI.FromByteArray(arr);
		}

		// Gets the width of the last created texture.
		public static int getLastTextureWidth() {
			AndroidJNI.AttachCurrentThread();
			IntPtr cls = AndroidJNI.FindClass("up/Font");
			IntPtr method = AndroidJNI.GetStaticMethodID(cls, "getLastTextureWidth", "()I");
			jvalue[] jArgs = new jvalue[0];
			return AndroidJNI.CallStaticIntMethod(cls, method, jArgs);
		}

		// Gets the height of the last created texture.
		public static int getLastTextureHeight() {
			AndroidJNI.AttachCurrentThread();
			IntPtr cls = AndroidJNI.FindClass("up/Font");
			IntPtr method = AndroidJNI.GetStaticMethodID(cls, "getLastTextureHeight", "()I");
			jvalue[] jArgs = new jvalue[0];
			return AndroidJNI.CallStaticIntMethod(cls, method, jArgs);
		}
	}//endof class
}//endof namespace
