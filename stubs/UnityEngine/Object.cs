// Stand-in for the Unity engine: Object, the base of every engine object, with cloning and destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName;

		public virtual string name { get => objectName ?? ""; set => objectName = value; }

		public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = !a, bNull = !b;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object other ? this == other : o == null && !this;
		public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		public override string ToString() => name + " (" + GetType().Name + ")";

		public static Object Instantiate(Object original) => Clone(original);

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object clone = Clone(original);
			Transform t = clone is GameObject g ? g.transform : (clone as Component)?.transform;
			if (t != null) { t.position = position; t.rotation = rotation; }
			return clone;
		}

		public static T Instantiate<T>(T original) where T : Object => (T)Clone(original);

		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t) { if (obj) Loop.destroyAt(obj, Time.time + t); }
		public static void DestroyImmediate(Object obj) { if (obj) obj.destroyNow(); }
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject g = obj as GameObject ?? (obj as Component)?.gameObject;
			// The whole hierarchy under the root is kept, even when obj is a child, whereas Unity
			// applies DontDestroyOnLoad only to root objects and warns for the others.
			if (g != null) g.transform.root.gameObject.keptOnLoad = true;
		}

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
		/// <summary>
		/// Only components of active objects in Loop.objects are searched, so asking for GameObject
		/// gives an empty array here, while Unity returns the active GameObjects.
		/// </summary>
		public static Object[] FindObjectsOfType(Type type) =>
			Loop.objects.Where(g => g && g.activeInHierarchy).SelectMany(g => g.components).Where(c => c && type.IsInstanceOfType(c)).ToArray<Object>();

		internal virtual void destroyNow() { destroyed = true; }

		// Clones a GameObject with its children and its components' field values; references to
		// objects inside the cloned hierarchy are pointed at their clones, as Unity does.
		static Object Clone(Object original)
		{
			if (original is GameObject go) return CloneHierarchy(go, go.transform);
			if (original is Component c) return CloneHierarchy(c.gameObject, c.transform).GetComponents<Component>()[Array.IndexOf(c.gameObject.GetComponents<Component>(), c)];
			var copy = (Object)original.MemberwiseClone();
			copy.name = original.name + "(Clone)";
			return copy;
		}

		static GameObject CloneHierarchy(GameObject root, Transform rootTransform)
		{
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject clone = CopyObjects(root, null, map);
			clone.name = root.name + "(Clone)";
			foreach (var pair in map)
				if (pair.Key is Component src && !(src is Transform)) CopyFields(src, (Component)pair.Value, map);
			clone.transform.localPosition = rootTransform.position;
			clone.transform.localRotation = rootTransform.rotation;
			clone.transform.localScale = rootTransform.localScale;
			clone.activateTree(null);
			return clone;
		}

		static GameObject CopyObjects(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var g = new GameObject(src.name, false);
			map[src] = g;
			map[src.transform] = g.transform;
			g.tag = src.tag;
			g.layer = src.layer;
			g.activeSelfValue = src.activeSelf;
			g.transform.localPosition = src.transform.localPosition;
			g.transform.localRotation = src.transform.localRotation;
			g.transform.localScale = src.transform.localScale;
			if (parent != null) g.transform.SetParent(parent, false);
			foreach (Component c in src.components.ToArray())
				if (!(c is Transform)) map[c] = g.addComponentQuiet(c.GetType());
			foreach (Transform child in src.transform.children.ToArray()) CopyObjects(child.gameObject, g.transform, map);
			return g;
		}

		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			// Every instance field is copied, private and unmarked ones too, where Unity's
			// Instantiate copies only serialized fields.
			for (Type t = src.GetType(); t != null && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.Name.Contains("<gameObject>") || f.Name.Contains("<transform>")) continue;
					f.SetValue(dst, Remap(f.GetValue(src), map));
				}
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o) return map.TryGetValue(o, out Object clone) ? clone : o;
			if (value is Array a)
			{
				var copy = (Array)a.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(Remap(item, map));
				return copy;
			}
			return value;
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum Space { World, Self }
}
