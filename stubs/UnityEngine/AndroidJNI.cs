// Stand-in for the Unity engine: AndroidJNI with no Java side behind it. Each static Java call is
// recorded in calls with its arguments made readable, logged, and answered with the empty value of
// its return type. Classes, method IDs, strings and byte arrays are fake handles.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	/// One argument of a Java call; which field holds it depends on the method's signature.
	[StructLayout(LayoutKind.Explicit)]
#pragma warning disable CS8981 // Unity's own lower-case name
	public struct jvalue
#pragma warning restore CS8981
	{
		[FieldOffset(0)] public bool z;
		[FieldOffset(0)] public sbyte b;
		[FieldOffset(0)] public char c;
		[FieldOffset(0)] public short s;
		[FieldOffset(0)] public int i;
		[FieldOffset(0)] public long j;
		[FieldOffset(0)] public float f;
		[FieldOffset(0)] public double d;
		[FieldOffset(0)] public IntPtr l;
	}

	public static class AndroidJNI
	{
		/// A static Java method call: args hold bool, sbyte, char, short, int, long, float, double,
		/// string (from NewStringUTF), byte[] (from ToByteArray) or null (a null object).
		public class Call
		{
			public string className, methodName, signature;
			public object[] args;

			public override string ToString() =>
				className + "." + methodName + signature + " (" + string.Join(", ", args.Select(show)) + ")";

			static string show(object a) => a switch
			{
				null => "null",
				string s => "\"" + s + "\"",
				byte[] bytes => "byte[" + bytes.Length + "]",
				bool z => z ? "true" : "false",
				IFormattable n => n.ToString(null, CultureInfo.InvariantCulture),
				_ => a.ToString()
			};
		}

		/// Every call made since the last Reset, oldest first.
		public static readonly List<Call> calls = new List<Call>();

		class Method
		{
			public string className, name, signature;
		}

		static readonly Dictionary<IntPtr, object> handles = new Dictionary<IntPtr, object>();
		static readonly Dictionary<string, IntPtr> classes = new Dictionary<string, IntPtr>();
		static readonly Dictionary<(string, string, string), IntPtr> methods = new Dictionary<(string, string, string), IntPtr>();
		static long nextHandle;

		/// Forgets the calls and every handle.
		public static void Reset()
		{
			calls.Clear();
			handles.Clear();
			classes.Clear();
			methods.Clear();
			nextHandle = 0x1000;
		}

		static AndroidJNI() => Reset();

		static IntPtr newHandle(object target)
		{
			var h = new IntPtr(nextHandle++);
			handles[h] = target;
			return h;
		}

		/// Returns 0, JNI_OK: there is no Java virtual machine, any thread is as good as attached.
		public static int AttachCurrentThread() => 0;

		/// A class is one handle however often it is looked up, as with a global reference.
		public static IntPtr FindClass(string name)
		{
			if (!classes.TryGetValue(name, out IntPtr h)) classes[name] = h = newHandle(name);
			return h;
		}

		public static IntPtr GetStaticMethodID(IntPtr clazz, string name, string sig)
		{
			if (!(handles.TryGetValue(clazz, out object c) && c is string className))
			{
				Debug.LogError("AndroidJNI.GetStaticMethodID: " + name + sig + " asked of something that is not a class");
				return IntPtr.Zero;
			}
			if (!methods.TryGetValue((className, name, sig), out IntPtr h))
				methods[(className, name, sig)] = h = newHandle(new Method { className = className, name = name, signature = sig });
			return h;
		}

		public static IntPtr NewStringUTF(string bytes) => bytes == null ? IntPtr.Zero : newHandle(bytes);
		public static IntPtr ToByteArray(byte[] array) => array == null ? IntPtr.Zero : newHandle((byte[])array.Clone());

		public static byte[] FromByteArray(IntPtr array)
		{
			if (array == IntPtr.Zero) return null;
			if (handles.TryGetValue(array, out object a) && a is byte[] bytes) return (byte[])bytes.Clone();
			Debug.LogError("AndroidJNI.FromByteArray: the handle is not a byte array");
			return null;
		}

		public static void CallStaticVoidMethod(IntPtr clazz, IntPtr methodID, jvalue[] args) => call(clazz, methodID, args, 'V');
		public static bool CallStaticBooleanMethod(IntPtr clazz, IntPtr methodID, jvalue[] args) { call(clazz, methodID, args, 'Z'); return false; }
		public static int CallStaticIntMethod(IntPtr clazz, IntPtr methodID, jvalue[] args) { call(clazz, methodID, args, 'I'); return 0; }
		public static float CallStaticFloatMethod(IntPtr clazz, IntPtr methodID, jvalue[] args) { call(clazz, methodID, args, 'F'); return 0f; }
		public static string CallStaticStringMethod(IntPtr clazz, IntPtr methodID, jvalue[] args) { call(clazz, methodID, args, 'T'); return ""; }
		public static IntPtr CallStaticObjectMethod(IntPtr clazz, IntPtr methodID, jvalue[] args) { call(clazz, methodID, args, 'L'); return IntPtr.Zero; }

		/// Records the call, reading each jvalue by the parameter type the signature gives.
		/// returns is the kind of result the caller expects: V, Z, I, F, L (an object) or T (a string).
		static void call(IntPtr clazz, IntPtr methodID, jvalue[] args, char returns)
		{
			if (!(handles.TryGetValue(methodID, out object m) && m is Method method))
			{
				Debug.LogError("AndroidJNI: a static call with a method ID that is not one");
				return;
			}
			if (!(handles.TryGetValue(clazz, out object c) && c as string == method.className))
				Debug.LogError("AndroidJNI: " + method.name + " called on another class than its own");
			List<string> types = parameterTypes(method.signature, out string result);
			bool fits = returns == 'T' ? result == "Ljava/lang/String;" : returns == 'L' ? result[0] == 'L' || result[0] == '[' : result == returns.ToString();
			if (!fits) Debug.LogError("AndroidJNI: " + method.name + method.signature + " returns " + result + ", not what the Call method reads");
			if (types.Count != args.Length) Debug.LogError("AndroidJNI: " + method.name + method.signature + " takes " + types.Count + " arguments, given " + args.Length);
			var record = new Call
			{
				className = method.className,
				methodName = method.name,
				signature = method.signature,
				args = types.Take(args.Length).Select((t, n) => read(t, args[n])).ToArray()
			};
			calls.Add(record);
			Debug.Log("AndroidJNI " + record);
		}

		static object read(string type, jvalue v)
		{
			switch (type[0])
			{
				case 'Z': return v.z;
				case 'B': return v.b;
				case 'C': return v.c;
				case 'S': return v.s;
				case 'I': return v.i;
				case 'J': return v.j;
				case 'F': return v.f;
				case 'D': return v.d;
			}
			if (v.l == IntPtr.Zero) return null;
			return handles.TryGetValue(v.l, out object o) ? o : v.l;
		}

		/// Splits "(Ljava/lang/String;I[B)V" into its parameter types and its result type.
		static List<string> parameterTypes(string signature, out string result)
		{
			var types = new List<string>();
			int at = 1;
			while (at < signature.Length && signature[at] != ')') types.Add(nextType(signature, ref at));
			result = signature.Substring(Math.Min(at + 1, signature.Length));
			if (result.Length == 0) result = "?";
			return types;
		}

		static string nextType(string signature, ref int at)
		{
			int start = at;
			while (at < signature.Length - 1 && signature[at] == '[') at++;
			if (signature[at] == 'L') { int end = signature.IndexOf(';', at); at = end < 0 ? signature.Length - 1 : end; }
			at++;
			return signature.Substring(start, at - start);
		}
	}
}
