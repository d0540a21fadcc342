// Stand-in for the Unity engine: the host's loop. Loop is not a Unity type: it is what the host
// (the example) and the tests use to register and load scenes and to step frames. Time advances
// with the loop, not with the wall clock, so runs repeat exactly.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Loop
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<(Object obj, float at)> toDestroy = new List<(Object, float)>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
		internal static bool building;
		static string pendingScene;

		/// Seconds between two frames.
		public static float frameTime = 1f / 60f;
		/// Frames an asynchronous level load takes to reach its end.
		public static int asyncLoadFrames = 10;

		public static string loadedScene { get; private set; }

		public static void RegisterScene(string name, Action builder) => scenes[name] = builder;

		/// Destroys what is not kept by DontDestroyOnLoad, then builds the scene; Awake and OnEnable
		/// run once the whole scene is built, as when Unity loads a scene.
		public static void LoadScene(string name)
		{
			if (!scenes.TryGetValue(name, out Action builder)) { Debug.LogError("Scene '" + name + "' is not registered"); return; }
			foreach (GameObject g in objects.Where(g => g.transform.parent == null && !g.keptOnLoad).ToArray()) g.destroyNow();
			Build(builder);
			loadedScene = name;
		}

		/// Runs a builder with activation held back, then wakes every new object.
		public static void Build(Action builder)
		{
			var before = new HashSet<GameObject>(objects);
			building = true;
			try { builder(); }
			finally { building = false; }
			foreach (GameObject g in objects.Where(g => !before.Contains(g) && g.transform.parent == null).ToArray()) g.activateTree(null);
		}

		public static void Reset()
		{
			foreach (GameObject g in objects.ToArray()) { g.destroyed = true; foreach (Component c in g.components) c.destroyed = true; }
			objects.Clear();
			toDestroy.Clear();
			loads.Clear();
			scenes.Clear();
			pendingScene = null;
			loadedScene = null;
			Time.reset();
			frameTime = 1f / 60f;
			Physics.reset();
			Random.reset();
			Input.reset();
			PlayerPrefs.Reset();
			AndroidJNI.Reset();
			Application.LoadLevelHook = name => pendingScene = name;
			Application.LoadLevelAsyncHook = name =>
			{
				var op = new AsyncOperation { targetScene = name };
				loads.Add(op);
				return op;
			};
		}

		static Loop() => Reset();

		public static void Step(int frames = 1) { for (int i = 0; i < frames; i++) frame(); }
		public static void RunSeconds(float seconds) { float end = Time.time + seconds; while (Time.time < end) frame(); }
		/// Steps frames until the condition holds or the time runs out; tells whether it held.
		public static bool RunUntil(Func<bool> condition, float maxSeconds)
		{
			float end = Time.time + maxSeconds;
			while (!condition()) { if (Time.time >= end) return false; frame(); }
			return true;
		}

		// An object that Destroy has marked to go at the end of the frame gets no more messages.
		static IEnumerable<MonoBehaviour> live()
		{
			var dying = new HashSet<Object>(toDestroy.Where(d => d.at <= Time.time).Select(d => d.obj));
			return objects.ToArray().Where(g => g && g.activeInHierarchy && !dying.Contains(g)).SelectMany(g => g.components.ToArray())
				.OfType<MonoBehaviour>().Where(m => !dying.Contains(m));
		}

		static void frame()
		{
			if (pendingScene != null) { string s = pendingScene; pendingScene = null; LoadScene(s); }
			foreach (AsyncOperation op in loads.ToArray())
			{
				op.progress = Math.Min(0.9f, op.progress + 0.9f / asyncLoadFrames);
				if (op.progress >= 0.9f && op.allowSceneActivation) { loads.Remove(op); LoadScene(op.targetScene); op.progress = 1f; op.isDone = true; }
			}
			Input.NewFrame();
			Time.time += frameTime;
			Time.realtimeSinceStartup = Time.time;
			Time.deltaTime = frameTime;
			foreach (MonoBehaviour m in live().ToArray())
				if (!m.started && m.enabled && m) { m.started = true; send(m, "Start"); }
			while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
			{
				Time.fixedTime += Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				foreach (MonoBehaviour m in live().ToArray()) if (m.started && m.enabled && m) send(m, "FixedUpdate");
				Physics.step(Time.fixedDeltaTime);
				resume(typeof(WaitForFixedUpdate));
				Time.deltaTime = frameTime;
			}
			foreach (MonoBehaviour m in live().ToArray()) if (m.started && m.enabled && m) send(m, "Update");
			resume(null);
			foreach (MonoBehaviour m in live().ToArray())
				foreach (var inv in m.invokes.Where(i => i.at <= Time.time).ToArray())
				{
					m.invokes.Remove(inv);
					if (inv.repeat >= 0) m.invokes.Add((inv.method, inv.at + Math.Max(inv.repeat, 1e-3f), inv.repeat));
					send(m, inv.method);
				}
			foreach (MonoBehaviour m in live().ToArray()) if (m.started && m.enabled && m) send(m, "LateUpdate");
			foreach (GameObject g in objects.ToArray())
				if (g && g.activeInHierarchy) foreach (Renderer r in g.GetComponents<Renderer>()) r.updateVisibility();
			resume(typeof(WaitForEndOfFrame));
			foreach (var d in toDestroy.Where(d => d.at <= Time.time).ToArray()) { toDestroy.Remove(d); d.obj.destroyNow(); }
			Time.frameCount++;
		}

		static void resume(Type kind)
		{
			foreach (MonoBehaviour m in live().ToArray())
				foreach (Coroutine c in m.coroutines.ToArray())
					if (c.waitingOn(kind)) c.advance();
		}

		internal static void destroyAt(Object obj, float at) => toDestroy.Add((obj, at));

		internal static Type findType(string name) =>
			AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name) ?? a.GetType("UnityEngine." + name)).FirstOrDefault(t => t != null);

		internal static MethodInfo findMethod(Type type, string name, int args)
		{
			if (methods.TryGetValue((type, name, args), out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args);
			return methods[(type, name, args)] = found;
		}

		/// Calls a message method by name, public or not, as Unity does; tells whether one was found.
		internal static bool send(Component target, string name, object value = null)
		{
			MethodInfo m = findMethod(target.GetType(), name, 1);
			object[] args = { value };
			if (m == null || (value == null && m.GetParameters()[0].ParameterType.IsValueType)) { m = findMethod(target.GetType(), name, 0); args = null; }
			if (m == null) return false;
			try
			{
				object result = m.Invoke(target, args);
				if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
			}
			catch (TargetInvocationException e) { Debug.LogError(target.GetType().Name + "." + name + ": " + e.InnerException); }
			return true;
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float fixedTime { get; internal set; }
		public static float fixedDeltaTime = 0.02f;
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }
		/// <summary>
		/// timeScale is never read: time and deltaTime advance by frameTime whatever its value,
		/// whereas in Unity both scale with it and 0 stops them.
		/// </summary>
		public static float timeScale = 1f;

		internal static void reset()
		{
			time = deltaTime = fixedTime = realtimeSinceStartup = 0f;
			frameCount = 0;
			fixedDeltaTime = 0.02f;
			timeScale = 1f;
		}
	}

	public class YieldInstruction { }
	public class WaitForEndOfFrame : YieldInstruction { }
	public class WaitForFixedUpdate : YieldInstruction { }
	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal string targetScene;
		public float progress { get; internal set; }
		public bool isDone { get; internal set; }
		public bool allowSceneActivation = true;
	}

	/// A running coroutine: a stack of enumerators, resumed by the loop at the point its last yield names.
	public class Coroutine : YieldInstruction
	{
		readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal readonly IEnumerator root;
		internal string methodName;
		object waitFor;
		float resumeAt;
		int yieldedFrame;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			root = routine;
			stack.Push(routine);
		}

		internal void stop() { done = true; owner.coroutines.Remove(this); }

		internal bool waitingOn(Type kind)
		{
			if (done) return false;
			switch (waitFor)
			{
				case WaitForFixedUpdate _: return kind == typeof(WaitForFixedUpdate);
				case WaitForEndOfFrame _: return kind == typeof(WaitForEndOfFrame);
				case WaitForSeconds _: return kind == null && Time.time >= resumeAt - 1e-5f;
				case Coroutine c: return kind == null && c.done;
				case null: return kind == null && Time.frameCount > yieldedFrame;
				default:
					PropertyInfo isDone = waitFor.GetType().GetProperty("isDone");
					return kind == null && (isDone == null || (bool)isDone.GetValue(waitFor));
			}
		}

		internal void advance()
		{
			while (!done && stack.Count > 0)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogError("Coroutine of " + owner.GetType().Name + ": " + e); more = false; stack.Clear(); }
				if (!more) { if (stack.Count > 0) stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested) { stack.Push(nested); continue; }
				waitFor = y;
				yieldedFrame = Time.frameCount;
				if (y is WaitForSeconds w) resumeAt = Time.time + w.seconds;
				return;
			}
			if (!done) stop();
		}
	}
}
