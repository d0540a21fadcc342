// Stand-in for the Unity engine: GameObject, Component, Behaviour, MonoBehaviour and Transform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true, keptOnLoad, awakened;
		public Transform transform { get; private set; }
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { if (!Loop.building) activateTree(null); }
		public GameObject(string name, params Type[] types) : this(name)
		{
			foreach (Type t in types) AddComponent(t);
		}

		internal GameObject(string name, bool unused)
		{
			this.name = name;
			transform = (Transform)addComponentQuiet(typeof(Transform));
			Loop.objects.Add(this);
		}

		public GameObject gameObject => this;
		public bool activeSelf => activeSelfValue;
		public bool activeInHierarchy => activeSelfValue && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public bool active { get => activeInHierarchy; set => SetActive(value); }

		public void SetActive(bool value)
		{
			if (value == activeSelfValue) return;
			bool was = activeInHierarchy;
			activeSelfValue = value;
			if (was != activeInHierarchy) changedActivity(!was);
		}

		public void SetActiveRecursively(bool value)
		{
			foreach (Transform child in transform.children.ToArray()) child.gameObject.SetActiveRecursively(value);
			SetActive(value);
		}

		void changedActivity(bool nowActive)
		{
			if (nowActive) activateTree(null);
			else
			{
				foreach (Transform child in transform.children.ToArray())
					if (child.gameObject.activeSelf) child.gameObject.changedActivity(false);
				foreach (Component c in components.ToArray())
					if (c is Behaviour b) { if (b.enabled) Loop.send(b, "OnDisable"); if (b is MonoBehaviour m) m.StopAllCoroutines(); }
			}
		}

		// Awake once, then OnEnable, for the components of an object that is now active in the hierarchy.
		internal void activateTree(GameObject unused)
		{
			if (!activeInHierarchy) return;
			bool first = !awakened;
			awakened = true;
			foreach (Component c in components.ToArray())
			{
				if (first) Loop.send(c, "Awake");
				if (c is Behaviour b && b.enabled && activeInHierarchy) Loop.send(b, "OnEnable");
			}
			foreach (Transform child in transform.children.ToArray()) child.gameObject.activateTree(null);
		}

		internal Component addComponentQuiet(Type type)
		{
			var c = (Component)RuntimeHelpers.GetUninitializedObject(type);
			c.gameObject = this;
			c.transform = type == typeof(Transform) ? (Transform)c : transform;
			components.Add(c);
			ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			ctor?.Invoke(c, null);
			c.name = name;
			return c;
		}

		public Component AddComponent(Type type)
		{
			Component c = addComponentQuiet(type);
			if (activeInHierarchy && awakened)
			{
				Loop.send(c, "Awake");
				if (c is Behaviour b && b.enabled && activeInHierarchy) Loop.send(b, "OnEnable");
			}
			return c;
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(string typeName) => AddComponent(Loop.findType(typeName));

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type) => components.FirstOrDefault(c => c && type.IsInstanceOfType(c));
		public Component GetComponent(string typeName) => components.FirstOrDefault(c => c && c.GetType().Name == typeName);
		public T[] GetComponents<T>() => components.Where(c => c && c is T).Cast<T>().ToArray();
		public Component[] GetComponents(Type type) => components.Where(c => c && type.IsInstanceOfType(c)).ToArray();
		public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return new T[0];
			return GetComponents<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>(includeInactive))).ToArray();
		}

		public static GameObject Find(string name)
		{
			if (name.Contains('/'))
			{
				string[] parts = name.Trim('/').Split('/');
				foreach (GameObject root in Loop.objects.Where(g => g && g.transform.parent == null && g.name == parts[0]).ToArray())
				{
					Transform t = root.transform.Find(string.Join("/", parts.Skip(1)));
					if (parts.Length == 1) t = root.transform;
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			return Loop.objects.FirstOrDefault(g => g && g.activeInHierarchy && g.name == name);
		}

		/// <summary>
		/// An undefined tag gives null here, and an empty array from FindGameObjectsWithTag; Unity
		/// throws when the tag is not in the project's tag list.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) => Loop.objects.FirstOrDefault(g => g && g.activeInHierarchy && g.tag == tag);
		public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
		public static GameObject[] FindGameObjectsWithTag(string tag) => Loop.objects.Where(g => g && g.activeInHierarchy && g.tag == tag).ToArray();
		public bool CompareTag(string t) => tag == t;

		public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
		public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour) received |= Loop.send(c, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
		}

		/// <summary>
		/// Each object is sent DontRequireReceiver, so this stub never logs an error when nothing
		/// in the hierarchy receives the message, unlike Unity with RequireReceiver.
		/// </summary>
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
			foreach (Transform child in transform.children.ToArray()) child.gameObject.BroadcastMessage(methodName, value, options);
		}

		internal override void destroyNow()
		{
			if (destroyed) return;
			foreach (Transform child in transform.children.ToArray()) child.gameObject.destroyNow();
			if (activeInHierarchy)
				foreach (Component c in components.ToArray()) if (c is Behaviour b && b.enabled) Loop.send(b, "OnDisable");
			foreach (Component c in components.ToArray()) { Loop.send(c, "OnDestroy"); c.destroyed = true; }
			transform.SetParent(null);
			destroyed = true;
			Loop.objects.Remove(this);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get; internal set; }
		public override string name { get => gameObject != null ? gameObject.name : base.name; set { if (gameObject != null) gameObject.name = value; else base.name = value; } }
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }

		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public Component GetComponent(Type type) => gameObject.GetComponent(type);
		public Component GetComponent(string typeName) => gameObject.GetComponent(typeName);
		public T[] GetComponents<T>() => gameObject.GetComponents<T>();
		public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.GetComponentsInChildren<T>(includeInactive);
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => gameObject.SendMessage(methodName, value, options);
		public void SendMessage(string methodName, SendMessageOptions options) => gameObject.SendMessage(methodName, null, options);
		public bool CompareTag(string t) => gameObject.tag == t;

		// The old shortcut properties that the game's scripts still use.
		public Renderer renderer => GetComponent<Renderer>();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Collider collider => GetComponent<Collider>();
		public Camera camera => GetComponent<Camera>();
		public Light light => GetComponent<Light>();
		public AudioSource audio => GetComponent<AudioSource>();
		public Animation animation => GetComponent<Animation>();
		public ParticleSystem particleSystem => GetComponent<ParticleSystem>();

		internal override void destroyNow()
		{
			if (destroyed) return;
			// Destroying a Transform destroys its whole GameObject here; Unity refuses to destroy
			// a Transform component and logs an error instead.
			if (this is Transform) { gameObject.destroyNow(); return; }
			if (this is Behaviour b && b.enabled && gameObject.activeInHierarchy) Loop.send(this, "OnDisable");
			Loop.send(this, "OnDestroy");
			destroyed = true;
			gameObject.components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		bool enabledValue = true;
		public bool enabled
		{
			get => enabledValue;
			set
			{
				if (value == enabledValue) return;
				enabledValue = value;
				if (gameObject != null && gameObject.activeInHierarchy && gameObject.awakened) Loop.send(this, value ? "OnEnable" : "OnDisable");
			}
		}
		public bool isActiveAndEnabled => enabledValue && gameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal readonly List<(string method, float at, float repeat)> invokes = new List<(string, float, float)>();
		internal bool started;

		public bool useGUILayout = true;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var co = new Coroutine(this, routine, null);
			coroutines.Add(co);
			co.advance();
			return co;
		}

		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Loop.findMethod(GetType(), methodName, value == null ? 0 : 1);
			var routine = (IEnumerator)m.Invoke(this, value == null ? null : new[] { value });
			Coroutine co = StartCoroutine(routine);
			co.methodName = methodName;
			return co;
		}

		public void StopCoroutine(string methodName) { foreach (Coroutine c in coroutines.Where(c => c.methodName == methodName).ToArray()) c.stop(); }
		public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in coroutines.Where(c => c.root == routine).ToArray()) c.stop(); }
		public void StopCoroutine(Coroutine routine) { routine?.stop(); }
		public void StopAllCoroutines() { foreach (Coroutine c in coroutines.ToArray()) c.stop(); }

		public void Invoke(string methodName, float time) => invokes.Add((methodName, Time.time + time, -1f));
		public void InvokeRepeating(string methodName, float time, float repeatRate) => invokes.Add((methodName, Time.time + time, repeatRate));
		public void CancelInvoke() => invokes.Clear();
		public void CancelInvoke(string methodName) => invokes.RemoveAll(i => i.method == methodName);
		public bool IsInvoking(string methodName) => invokes.Any(i => i.method == methodName);

		public static void print(object message) => Debug.Log(message);
	}

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentValue;
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get => parentValue; set => SetParent(value, true); }
		public Transform root => parentValue == null ? this : parentValue.root;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
		/// <summary>
		/// A root transform gives 0 here; in Unity a root's sibling index is its place among the
		/// scene's root objects.
		/// </summary>
		public int GetSiblingIndex() => parentValue == null ? 0 : parentValue.children.IndexOf(this);

		public void SetParent(Transform newParent) => SetParent(newParent, true);
		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			Vector3 p = position; Quaternion r = rotation; Vector3 s = lossyScale;
			bool wasActive = gameObject.activeInHierarchy;
			parentValue?.children.Remove(this);
			parentValue = newParent;
			newParent?.children.Add(this);
			if (worldPositionStays)
			{
				position = p;
				rotation = r;
				Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
				localScale = new Vector3(s.x / (ps.x == 0 ? 1 : ps.x), s.y / (ps.y == 0 ? 1 : ps.y), s.z / (ps.z == 0 ? 1 : ps.z));
			}
			if (!wasActive && gameObject.activeInHierarchy && !Loop.building) gameObject.activateTree(null);
		}

		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public Transform FindChild(string path) => Find(path);
		public bool IsChildOf(Transform p) => this == p || (parentValue != null && parentValue.IsChildOf(p));

		public Vector3 lossyScale
		{
			get
			{
				Vector3 ps = parentValue == null ? Vector3.one : parentValue.lossyScale;
				return new Vector3(ps.x * localScale.x, ps.y * localScale.y, ps.z * localScale.z);
			}
		}

		public Quaternion rotation
		{
			get => parentValue == null ? localRotation : parentValue.rotation * localRotation;
			set => localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value;
		}

		public Vector3 position
		{
			get => parentValue == null ? localPosition : parentValue.TransformPoint(localPosition);
			set => localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value);
		}

		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
		public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
		public Vector3 up => rotation * Vector3.up;
		public Vector3 right => rotation * Vector3.right;

		public Vector3 TransformPoint(Vector3 p) => position + rotation * new Vector3(lossyScale.x * p.x, lossyScale.y * p.y, lossyScale.z * p.z);
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
			return new Vector3(s.x == 0 ? 0 : local.x / s.x, s.y == 0 ? 0 : local.y / s.y, s.z == 0 ? 0 : local.z / s.z);
		}
		public Vector3 TransformDirection(Vector3 d) => rotation * d;
		public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;

		public void Translate(Vector3 translation) => Translate(translation, Space.Self);
		public void Translate(Vector3 translation, Space relativeTo) => position += relativeTo == Space.Self ? TransformDirection(translation) : translation;
		public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));

		public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);
		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) localRotation = localRotation * q;
			else rotation = q * rotation;
		}
		public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
		public void Rotate(Vector3 axis, float angle) => rotation = rotation * Quaternion.AngleAxis(angle, axis);
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
		public void LookAt(Transform target, Vector3 worldUp) => LookAt(target.position, worldUp);
		public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 dir = worldPosition - position;
			if (dir.sqrMagnitude > 0) rotation = Quaternion.LookRotation(dir, worldUp);
		}
	}
}
