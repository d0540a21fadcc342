/*
 * Connects a Unity game to a Java class through JNI, in both directions. The static methods of
 * Zalrivia attach the calling thread, look up a static method on the Java class by name and JNI
 * signature, and call it, turning any text arguments into Java strings. PrivateHandler's methods
 * are invoked by name with one string argument. Each logs when Core.DEBUG is set and passes the
 * event on to the shared static handler if one is assigned. Structured events arrive as base64
 * text. RawStreamReader decodes it into a memory stream and reads little-endian integers,
 * length-prefixed UTF-8 strings and byte arrays, in exactly the order the sender wrote them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace AndroidPlugin {
	public class Zalrivia
	{
		/// <summary>
		/// Every wrapper here follows the same steps: attach the thread, find the class, resolve
		/// the static method from its descriptor, then call it. The descriptor must match the Java
		/// method's parameters and return type exactly, or the lookup fails.
		/// </summary>
		public static void showAbout(string title, string html) 
		{
			// JNI calls only work from a thread attached to the Java VM, so this runs before any
			// other AndroidJNI call in the method.
			AndroidJNI.AttachCurrentThread();
			IntPtr clazz = AndroidJNI.FindClass("up/Zalrivia");
			// The descriptor names two String parameters and a void return, so jargs must hold
			// exactly two object references in the same order: title, then html.
			IntPtr methodID = AndroidJNI.GetStaticMethodID(clazz, "showAbout", "(Ljava/lang/String;Ljava/lang/String;)V");
			jvalue[] jargs = new jvalue[2];
			// Object arguments such as Java strings travel in the l field of jvalue.
			jargs[0].l = AndroidJNI.NewStringUTF(title);
			jargs[1].l = AndroidJNI.NewStringUTF(html);
			AndroidJNI.CallStaticVoidMethod(clazz, methodID, jargs);
		}
		
		public static void showMoreGames() 
		{
			AndroidJNI.AttachCurrentThread();
			IntPtr clazz = AndroidJNI.FindClass("up/Zalrivia");
			IntPtr methodID = AndroidJNI.GetStaticMethodID(clazz, "showMoreGames", "()V");
			// The descriptor "()V" takes no arguments, so an empty array is passed rather than
			// null.
			jvalue[] jargs = new jvalue[0];
			AndroidJNI.CallStaticVoidMethod(clazz, methodID, jargs);
		}
		
		public static void showOtherGames() 
		{
			AndroidJNI.AttachCurrentThread();
			IntPtr clazz = AndroidJNI.FindClass("up/Zalrivia");
			IntPtr methodID = AndroidJNI.GetStaticMethodID(clazz, "showOtherGames", "()V");
			jvalue[] jargs = new jvalue[0];
			AndroidJNI.CallStaticVoidMethod(clazz, methodID, jargs);
		}
		
		public static void showNews() 
		{
			AndroidJNI.AttachCurrentThread();
			IntPtr clazz = AndroidJNI.FindClass("up/Zalrivia");
			IntPtr methodID = AndroidJNI.GetStaticMethodID(clazz, "showNews", "()V");
			jvalue[] jargs = new jvalue[0];
			AndroidJNI.CallStaticVoidMethod(clazz, methodID, jargs);
		}
		
		public static void sendAppOfTheDay() 
		{
			AndroidJNI.AttachCurrentThread();
			IntPtr clazz = AndroidJNI.FindClass("up/Zalrivia");
			IntPtr methodID = AndroidJNI.GetStaticMethodID(clazz, "sendAppOfTheDay", "()V");
			jvalue[] jargs = new jvalue[0];
			AndroidJNI.CallStaticVoidMethod(clazz, methodID, jargs);
		}
		
		public static void logAppOfDayClick(string idstr) 
		{
			AndroidJNI.AttachCurrentThread();
			IntPtr clazz = AndroidJNI.FindClass("up/Zalrivia");
			// There is one String parameter, so jargs holds a single reference built from idstr.
			IntPtr methodID = AndroidJNI.GetStaticMethodID(clazz, "logAppOfDayClick", "(Ljava/lang/String;)V");
			jvalue[] jargs = new jvalue[1];
			jargs[0].l = AndroidJNI.NewStringUTF(idstr);
			AndroidJNI.CallStaticVoidMethod(clazz, methodID, jargs);
		}
		
		public static void showAsk4Rate() 
		{
			AndroidJNI.AttachCurrentThread();
			IntPtr clazz = AndroidJNI.FindClass("up/Zalrivia");
			IntPtr methodID = AndroidJNI.GetStaticMethodID(clazz, "showAsk4Rate", "()V");
			jvalue[] jargs = new jvalue[0];
			AndroidJNI.CallStaticVoidMethod(clazz, methodID, jargs);
		}
		
		public static void startAsk4Rate() 
		{
			AndroidJNI.AttachCurrentThread();
			IntPtr clazz = AndroidJNI.FindClass("up/Zalrivia");
			IntPtr methodID = AndroidJNI.GetStaticMethodID(clazz, "startAsk4Rate", "()V");
			jvalue[] jargs = new jvalue[0];
			AndroidJNI.CallStaticVoidMethod(clazz, methodID, jargs);
		}
		
	}
	
	internal class PrivateHandler : MonoBehaviour
	{
		/// <summary>
		/// The handler is shared by every instance and set elsewhere. While it is null, callbacks
		/// are still logged but their events are dropped.
		/// </summary>
		public static EventHandler handler = null;
		
		/// <summary>
		/// For the simple events the string argument is only logged, and the handler method
		/// receives no arguments.
		/// </summary>
		public void Zalrivia_onAsk4RateClickYes(string param) {
			if (Core.DEBUG) Debug.Log(">> Zalrivia_onAsk4RateClickYes : "+param);
			if (handler != null) handler.Zalrivia_onAsk4RateClickYes();
		}
		
		public void Zalrivia_onAsk4RateClickNeverAgain(string param) {
			if (Core.DEBUG) Debug.Log(">> Zalrivia_onAsk4RateClickNeverAgain : "+param);
			if (handler != null) handler.Zalrivia_onAsk4RateClickNeverAgain();
		}
		
		public void Zalrivia_onAsk4RateClickLater(string param) {
			if (Core.DEBUG) Debug.Log(">> Zalrivia_onAsk4RateClickLater : "+param);
			if (handler != null) handler.Zalrivia_onAsk4RateClickLater();
		}
		
		/// <summary>
		/// Here the raw string is passed on to the handler unchanged.
		/// </summary>
		public void Zalrivia_AppOfTheDayReady(string param) {
			if (Core.DEBUG) Debug.Log(">> Zalrivia_AppOfTheDayReady : "+param);
			if (handler != null) handler.Zalrivia_AppOfTheDayReady(param);
		}
		
		public void GameServices_onSignInFailed(string param) {
			if (Core.DEBUG) Debug.Log(">> GameServices_onSignInFailed : "+param);
			if (handler != null) handler.GameServices_onSignInFailed();
		}
		
		public void GameServices_onSignInSucceeded(string param) {
			if (Core.DEBUG) Debug.Log(">> GameServices_onSignInSucceeded : "+param);
			if (handler != null) handler.GameServices_onSignInSucceeded();
		}
		
		public void GameServices_onSignInCanceled(string param) {
			if (Core.DEBUG) Debug.Log(">> GameServices_onSignInCanceled : "+param);
			if (handler != null) handler.GameServices_onSignInCanceled();
		}
		
		public void GameServices_onStateConflict(string param)
		{
			// Only the length is logged, because the payload is base64-encoded binary rather than
			// readable text.
			if (Core.DEBUG) Debug.Log(">> GameServices_onStateConflict : "+param.Length);
			
			// Payload layout: int32 state key, a length-prefixed version string, then the local
			// and server data as length-prefixed byte arrays. Reading any field out of order
			// shifts every field after it.
			using (RawStreamReader reader = new RawStreamReader(param)) {
				int stateKey = reader.ReadInt32();
				string conflictResolutionVersion = reader.ReadString();
				byte[] localData = reader.ReadByteArray();
				byte[] serverData = reader.ReadByteArray();
				reader.Close();
				
				// A byte array whose length prefix is zero arrives here as null, not as an empty
				// array.
				if (handler != null) handler.GameServices_onStateConflict(stateKey, conflictResolutionVersion, localData, serverData);
			}
		}

		public void GameServices_onStateLoaded(string param)
		{
			if (Core.DEBUG) Debug.Log(">> GameServices_onStateLoaded + "+param.Length);
			
			using (RawStreamReader reader = new RawStreamReader(param)) {
				// Payload layout: int32 status, int32 state key, then one length-prefixed byte
				// array.
				int status = reader.ReadInt32();
				int stateKey = reader.ReadInt32();
				byte[] data = reader.ReadByteArray();
				reader.Close();
				
				if (handler != null) handler.GameServices_onStateLoaded(status, stateKey, data);
			}
		}

		public void GameServices_onAchievementsLoaded(string param)
		{
			if (Core.DEBUG) Debug.Log(">> GameServices_onAchievementsLoaded : "+param.Length);
			
			List<GameServices.Achievement> achievementList = new List<GameServices.Achievement>();
			
			using (RawStreamReader reader = new RawStreamReader(param)) {
				int status = reader.ReadInt32();
				
				// A count comes first, followed by that many entries. A count of zero or less
				// skips the loop and hands the handler an empty list.
				int achievementListSize = reader.ReadInt32();
				for (int i=0; i<achievementListSize; i++) {
					GameServices.Achievement Achievement = new GameServices.Achievement();
					Achievement.id = reader.ReadString();
					Achievement.name = reader.ReadString();
					Achievement.description = reader.ReadString();
					// The raw integers are cast to the enums without any check, so a value that no
					// enum member names still passes through.
					Achievement.type = (GameServices.Achievement.Type)reader.ReadInt32();
					Achievement.state = (GameServices.Achievement.State)reader.ReadInt32();
					// Only incremental achievements carry the two step counts in the stream. For
					// every other type the fields keep their defaults and nothing extra is read.
					if (Achievement.type == GameServices.Achievement.Type.TYPE_INCREMENTAL) {
						Achievement.totalSteps = reader.ReadInt32();
						Achievement.currentSteps = reader.ReadInt32();
					}
					achievementList.Add(Achievement);
				}
				reader.Close();
				
				if (handler != null) handler.GameServices_onAchievementsLoaded(status, achievementList);
			}
		}

		public void Inapp_onBillingSupported(string param)
		{
			if (Core.DEBUG) Debug.Log(">> Inapp_onBillingSupported : "+param);
			if (handler != null) handler.Inapp_onBillingSupported(param);
		}
		
		public void Inapp_onEmptyOrder(string param)
		{
			if (Core.DEBUG) Debug.Log(">> Inapp_onEmptyOrder : "+param);
			if (handler != null) handler.Inapp_onEmptyOrder();
		}
		
		public void Inapp_onPurchaseOk(string param)
		{
			if (Core.DEBUG) Debug.Log(">> Inapp_onPurchaseOk : "+param);
			if (handler != null) handler.Inapp_onPurchaseOK(param);
		}
		
		public void Inapp_onPurchaseNOK(string param)
		{
			if (Core.DEBUG) Debug.Log(">> Inapp_onPurchaseNOK : "+param);
			if (handler != null) handler.Inapp_onPurchaseNOK(param);
		}
		
		public void Inapp_onPurchaseRefunded(string param)
		{
			if (Core.DEBUG) Debug.Log(">> Inapp_onPurchaseRefunded : "+param);
			if (handler != null) handler.Inapp_onPurchaseRefunded(param);
		}

		public void Inapp_onProductDetails(string param)
		{
			if (Core.DEBUG) Debug.Log(">> Inapp_onProductDetails : "+param.Length);
			
			List<Inapp.ProductDetails> productList = new List<Inapp.ProductDetails>();
			
			using (RawStreamReader reader = new RawStreamReader(param)) {
				// Each product entry is two strings, productId and then price. The price stays
				// text and is never parsed.
				int productListSize = reader.ReadInt32();
				for (int i=0; i<productListSize; i++) {
					Inapp.ProductDetails product = new Inapp.ProductDetails();
					product.productId = reader.ReadString();
					product.price = reader.ReadString();
					productList.Add(product);
				}
				reader.Close();
				
				if (handler != null) handler.Inapp_onProductDetails(productList);
			}
		}

		public void Inapp_onPurchaseDetails(string param)
		{
			if (Core.DEBUG) Debug.Log(">> Inapp_onPurchaseDetails : "+param.Length);
			
			List<Inapp.PurchaseDetails> purchaseList = new List<Inapp.PurchaseDetails>();
			
			using (RawStreamReader reader = new RawStreamReader(param)) {
				int purchaseListSize = reader.ReadInt32();
				for (int i=0; i<purchaseListSize; i++) {
					// Sharing readPurchase with Inapp_onPurchase keeps the list entries and the
					// single-purchase payload in the same layout.
					purchaseList.Add(readPurchase(reader));
				}
				reader.Close();
				
				if (handler != null) handler.Inapp_onPurchaseDetails(purchaseList);
			}
		}

		public void Inapp_onPurchase(string param)
		{
			if (Core.DEBUG) Debug.Log(">> Inapp_onPurchase : "+param.Length);
			
			using (RawStreamReader reader = new RawStreamReader(param)) {
				Inapp.PurchaseDetails purchase = readPurchase(reader);
				reader.Close();
				
				if (handler != null) handler.Inapp_onPurchase(purchase);
			}
		}

		// One purchase as Java writes it: verified, purchaseState, productId, purchaseToken.
		static Inapp.PurchaseDetails readPurchase(RawStreamReader reader)
		{
			Inapp.PurchaseDetails purchase = new Inapp.PurchaseDetails();
			// The verified flag is a single byte, and any nonzero value counts as true.
			purchase.verified = reader.ReadBoolean();
			purchase.purchaseState = reader.ReadString();
			purchase.productId = reader.ReadString();
			purchase.purchaseToken = reader.ReadString();
			return purchase;
		}
	}
}

/// <summary>
/// A MemoryStream over the decoded bytes, with readers for the binary layout described above. Each
/// read moves the stream position forward, so fields must be read in the order they were written.
/// </summary>
internal class RawStreamReader : System.IO.MemoryStream
{
	public RawStreamReader(byte[] input) : base(input)
	{
	}

	/// <summary>
	/// Convert.FromBase64String throws on null input or on text that is not valid base64, so a
	/// malformed payload fails here, before any field is read.
	/// </summary>
	public RawStreamReader(string base64) : base(Convert.FromBase64String(base64))
	{
	}

	public bool ReadBoolean()
	{
		return this.ReadByte() != 0;
	}

	/// <summary>
	/// Returns one byte as 0 to 255, or -1 at the end of the stream, as MemoryStream.ReadByte does.
	/// </summary>
	public int Read()
	{
		return this.ReadByte();
	}

	public short ReadInt16()
	{
		// The low byte comes first. For example, the bytes 0x34 then 0x12 give 0x1234, which is
		// 4660.
		int value1 = base.ReadByte() & 255;
		int value2 = base.ReadByte() << 8;

		return (short) (value1 | value2);
	}
	
	public int ReadInt32()
	{
		// Little-endian: the bytes 01 00 00 00 give 1. The bytes FF FF FF FF give -1, because the
		// last byte shifted left by 24 sets the sign bit.
		int value1 = base.ReadByte() & 255;
		int value2 = base.ReadByte() << 8;
		int value3 = base.ReadByte() << 16;
		int value4 = base.ReadByte() << 24;
		
		return (((value4 | value3) | value2) | value1);
	}
	
	public long ReadInt64()
	{
		int value1 = base.ReadByte() & 255;
		int value2 = base.ReadByte() << 8;
		int value3 = base.ReadByte() << 16;
		int value4 = base.ReadByte() << 24;
		
		int value5 = base.ReadByte() & 255;
		int value6 = base.ReadByte() << 8;
		int value7 = base.ReadByte() << 16;
		int value8 = base.ReadByte() << 24;
		
		// The two 32-bit halves are read low half first. Casting through uint stops a set sign bit
		// in the low half from spreading into the upper 32 bits when the halves are combined. For
		// example, 00 00 00 80 followed by four zero bytes gives 2147483648.
		uint lo = (uint)((((value4 | value3) | value2) | value1));
		uint hi = (uint)((((value8 | value7) | value6) | value5));
		
		return (long) (((ulong) hi) << 32 | lo);
	}
	
	public string ReadString()
	{
		// The prefix counts bytes, not characters, so "é" has a prefix of 2. A prefix of zero or
		// less returns an empty string and reads nothing more.
		int size = ReadInt32();
		if (size > 0) {
			byte[] bytes = new byte[size];
			base.Read(bytes, 0, size);
			
			return System.Text.Encoding.UTF8.GetString(bytes, 0, bytes.Length);
		}
		
		return string.Empty;
	}
	
	public byte[] ReadByteArray()
	{
		// Uses the same int32 length prefix as strings, followed by the raw bytes.
		int size = ReadInt32();
		return ReadBytes (size);
	}
	
	public byte[] ReadBytes(int size)
	{
		// A size of zero or less returns null rather than an empty array, so callers of
		// ReadByteArray receive null for empty data.
		if (size > 0) {
			byte[] result = new byte[size];
			base.Read(result, 0, size);
			return result;
		}
		return null;
	}
}
