/*
 * Static wrappers that forward game-service calls (sign-in, achievements, leaderboards and cloud
 * state) over JNI to static methods of the Java class up/GameServices. Each call attaches the
 * thread, finds the class, resolves the method by signature, packs jvalue arguments in order and
 * invokes it. Only isSignedIn returns a value here; the load, save and resolve calls are void. The
 * EventHandler in Core.cs declares the callbacks where results are expected:
 * GameServices_onStateLoaded, GameServices_onStateConflict and GameServices_onAchievementsLoaded,
 * the last of which carries a List of the Achievement type below.
 */
using System;
using UnityEngine;

namespace AndroidPlugin{
	//GameServices calsss
	public class GameServices {

		//Achievement class
		public class Achievement
		{
			/// <summary>
			/// Plain data holder filled outside this class and delivered in
			/// GameServices_onAchievementsLoaded lists; its fields are public and unchecked.
			/// </summary>
			public string id;
			public string name;
			public string description;
			/// <summary>
			/// The enum values are the ints 0 and 1, so a raw type code maps directly onto this
			/// enum by cast.
			/// </summary>
			public enum Type
			{
				TYPE_STANDARD = 0,
				TYPE_INCREMENTAL = 1
			};
			/// <summary>
			/// Values 0 to 2; a raw state code maps to State by cast.
			/// </summary>
			public enum State
			{
				STATE_UNLOCKED = 0,
				STATE_REVEALED = 1,
				STATE_HIDDEN = 2
			};
			public Type type;
			public State state;
			/// <summary>
			/// These counts apply to TYPE_INCREMENTAL achievements. For example, totalSteps 10 with
			/// currentSteps 3 leaves 7, which could be sent with incrementAchievement(id, 7).
			/// </summary>
			public int totalSteps;
			public int currentSteps;
		};

		// Check if the user is signed in.
		public static bool isSignedIn() {
			// This is the only wrapper in the class that returns a result synchronously.
			AndroidJNI.AttachCurrentThread();
			IntPtr cls = AndroidJNI.FindClass("up/GameServices");
			IntPtr method = AndroidJNI.GetStaticMethodID(cls, "isSignedIn", "()Z");
			jvalue[] jArgs = new jvalue[0];
			return AndroidJNI.CallStaticBooleanMethod(cls, method, jArgs);
		}

		// Start sign-in flow.
		public static void signIn() {
			AndroidJNI.AttachCurrentThread();
			IntPtr cls = AndroidJNI.FindClass("up/GameServices");
			IntPtr method = AndroidJNI.GetStaticMethodID(cls, "signIn", "()V");
			jvalue[] jArgs = new jvalue[0];
			AndroidJNI.CallStaticVoidMethod(cls, method, jArgs);
		}

		// Start sign-out flow.
		public static void signOut() {
			AndroidJNI.AttachCurrentThread();
			IntPtr cls = AndroidJNI.FindClass("up/GameServices");
			IntPtr method = AndroidJNI.GetStaticMethodID(cls, "signOut", "()V");
			jvalue[] jArgs = new jvalue[0];
			AndroidJNI.CallStaticVoidMethod(cls, method, jArgs);
		}

		// Unlock (that is, mark as fully unlocked) the given achievement.
		public static void unlockAchievement(string itemid) {
			AndroidJNI.AttachCurrentThread();
			IntPtr cls = AndroidJNI.FindClass("up/GameServices");
			IntPtr method = AndroidJNI.GetStaticMethodID(cls, "unlockAchievement", "(Ljava/lang/String;)V");
			jvalue[] jArgs = new jvalue[1];
			jArgs[0].l = AndroidJNI.NewStringUTF(itemid);
			AndroidJNI.CallStaticVoidMethod(cls, method, jArgs);
		}

		// Increment an incremental achievement by the given number of steps.
		public static void incrementAchievement(string itemid, int numSteps) {
			AndroidJNI.AttachCurrentThread();
			IntPtr cls = AndroidJNI.FindClass("up/GameServices");
			// The signature is String then int, matching jArgs[0].l for the id and jArgs[1].i for
			// the step count.
			IntPtr method = AndroidJNI.GetStaticMethodID(cls, "incrementAchievement", "(Ljava/lang/String;I)V");
			jvalue[] jArgs = new jvalue[2];
			jArgs[0].l = AndroidJNI.NewStringUTF(itemid);
			jArgs[1].i = numSteps;
			AndroidJNI.CallStaticVoidMethod(cls, method, jArgs);
		}

		// Submit the given score to the given leaderboard.
		public static void submitScore(string itemid, long score) {
			AndroidJNI.AttachCurrentThread();
			IntPtr cls = AndroidJNI.FindClass("up/GameServices");
			// J is the JNI code for a 64-bit long, so the score goes into the .j field. The .i
			// field would keep only 32 bits.
			IntPtr method = AndroidJNI.GetStaticMethodID(cls, "submitScore", "(Ljava/lang/String;J)V");
			jvalue[] jArgs = new jvalue[2];
			jArgs[0].l = AndroidJNI.NewStringUTF(itemid);
			jArgs[1].j = score;
			AndroidJNI.CallStaticVoidMethod(cls, method, jArgs);
		}

		// Flag to load the state.
		// Listen to {@code #GameServices_onStateLoaded(int)} event.
		// If successful, the event will be fired. 
		public static void loadFromCloud(int stateid) {
			AndroidJNI.AttachCurrentThread();
			IntPtr cls = AndroidJNI.FindClass("up/GameServices");
			IntPtr method = AndroidJNI.GetStaticMethodID(cls, "loadFromCloud", "(I)V");
			jvalue[] jArgs = new jvalue[1];
			// The same stateid is expected back as stateKey in GameServices_onStateLoaded.
			jArgs[0].i = stateid;
			AndroidJNI.CallStaticVoidMethod(cls, method, jArgs);
		}

		// Flag to save the state.
		public static void saveToCloud(int stateid, byte[] data) {
			AndroidJNI.AttachCurrentThread();
			IntPtr cls = AndroidJNI.FindClass("up/GameServices");
			// [B is a Java byte array, so the managed byte[] is converted with ToByteArray and
			// placed in the object slot .l.
			IntPtr method = AndroidJNI.GetStaticMethodID(cls, "saveToCloud", "(I[B)V");
			jvalue[] jArgs = new jvalue[2];
			jArgs[0].i = stateid;
			jArgs[1].l = AndroidJNI.ToByteArray(data);
			
			AndroidJNI.CallStaticVoidMethod(cls, method, jArgs);
		}

		// Starts activity to show all leaderboards.
		public static void showLeaderboards() {
			AndroidJNI.AttachCurrentThread();
			IntPtr cls = AndroidJNI.FindClass("up/GameServices");
			IntPtr method = AndroidJNI.GetStaticMethodID(cls, "showLeaderboards", "()V");
			jvalue[] jArgs = new jvalue[0];
			AndroidJNI.CallStaticVoidMethod(cls, method, jArgs);
		}
		
		// Starts activity to show the leaderboard with the given leaderboardId.
		public static void showLeaderboard(string leaderboardId) {
			AndroidJNI.AttachCurrentThread();
			IntPtr cls = AndroidJNI.FindClass("up/GameServices");
			IntPtr method = AndroidJNI.GetStaticMethodID(cls, "showLeaderboard", "(Ljava/lang/String;)V");
			jvalue[] jArgs = new jvalue[1];
			jArgs[0].l = AndroidJNI.NewStringUTF(leaderboardId);
			AndroidJNI.CallStaticVoidMethod(cls, method, jArgs);
		}

		// Starts activity to show all achievements.
		public static void showAchievements() {
			AndroidJNI.AttachCurrentThread();
			IntPtr cls = AndroidJNI.FindClass("up/GameServices");
			IntPtr method = AndroidJNI.GetStaticMethodID(cls, "showAchievements", "()V");
			jvalue[] jArgs = new jvalue[0];
			AndroidJNI.CallStaticVoidMethod(cls, method, jArgs);
		}

		// Resolves the state conflict by using the provided data. 
		public static void resolveState(int stateKey, string resolvedVersion, byte[] mergedData) {
			AndroidJNI.AttachCurrentThread();
			IntPtr cls = AndroidJNI.FindClass("up/GameServices");
			// The argument order is int, String, byte[]. stateKey and resolvedVersion correspond
			// to the same-named parameters of GameServices_onStateConflict, and mergedData is the
			// data chosen or merged from its localData and serverData.
			IntPtr method = AndroidJNI.GetStaticMethodID(cls, "resolveState", "(ILjava/lang/String;[B)V");
			jvalue[] jArgs = new jvalue[3];
			jArgs[0].i = stateKey;
			jArgs[1].l = AndroidJNI.NewStringUTF(resolvedVersion);
			jArgs[2].l = AndroidJNI.ToByteArray(mergedData);
			AndroidJNI.CallStaticVoidMethod(cls, method, jArgs);
		}

		// Load achievements data.
		public static void loadAchievements() {
			AndroidJNI.AttachCurrentThread();
			IntPtr cls = AndroidJNI.FindClass("up/GameServices");
			// The call returns nothing; the achievement list is expected through
			// GameServices_onAchievementsLoaded along with a status code.
			IntPtr method = AndroidJNI.GetStaticMethodID(cls, "loadAchievements", "()V");
			jvalue[] jArgs = new jvalue[0];
			AndroidJNI.CallStaticVoidMethod(cls, method, jArgs);
		}


	}//endof class
}//endof namespace
