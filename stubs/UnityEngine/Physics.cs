// Stand-in for the Unity engine: plain physics. Rigidbodies integrate forces on the fixed step,
// colliders are boxes, raycasts hit them, and overlaps send trigger and collision messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public class PhysicMaterial : Object
	{
		public float dynamicFriction, staticFriction, bounciness;
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public float mass = 1f, drag, angularDrag = 0.05f;
		public bool useGravity = true, isKinematic;
		Vector3 force, torque;

		public Vector3 position { get => transform.position; set => transform.position = value; }
		public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
		public void MovePosition(Vector3 p) => transform.position = p;
		public void MoveRotation(Quaternion r) => transform.rotation = r;

		public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force)
		{
			switch (mode)
			{
				case ForceMode.Force: force += f / mass; break;
				case ForceMode.Acceleration: force += f; break;
				case ForceMode.Impulse: velocity += f / mass; break;
				case ForceMode.VelocityChange: velocity += f; break;
			}
		}

		public void AddTorque(Vector3 t, ForceMode mode = ForceMode.Force)
		{
			switch (mode)
			{
				// Torque is divided by mass alone, where Unity divides it by the body's inertia
				// tensor.
				case ForceMode.Force: torque += t / mass; break;
				case ForceMode.Acceleration: torque += t; break;
				case ForceMode.Impulse: angularVelocity += t / mass; break;
				case ForceMode.VelocityChange: angularVelocity += t; break;
			}
		}

		public void AddRelativeForce(Vector3 f, ForceMode mode = ForceMode.Force) => AddForce(transform.rotation * f, mode);
		public void AddRelativeTorque(Vector3 t, ForceMode mode = ForceMode.Force) => AddTorque(transform.rotation * t, mode);

		internal void integrate(float dt)
		{
			if (isKinematic) { force = torque = Vector3.zero; return; }
			if (useGravity) force += Physics.gravity;
			velocity = (velocity + force * dt) * Mathf.Max(0f, 1f - drag * dt);
			angularVelocity = (angularVelocity + torque * dt) * Mathf.Max(0f, 1f - angularDrag * dt);
			force = torque = Vector3.zero;
			transform.position += velocity * dt;
			float angle = angularVelocity.magnitude * dt * Mathf.Rad2Deg;
			if (angle > 0f) transform.rotation = Quaternion.AngleAxis(angle, angularVelocity.normalized) * transform.rotation;
		}
	}

	public class Collider : Component
	{
		bool enabledValue = true;
		public bool enabled { get => enabledValue; set => enabledValue = value; }
		public bool isTrigger;
		public PhysicMaterial material, sharedMaterial;

		public Rigidbody attachedRigidbody
		{
			get { for (Transform t = transform; t != null; t = t.parent) { Rigidbody r = t.GetComponent<Rigidbody>(); if (r) return r; } return null; }
		}

		/// The box in the collider's local space; any collider but a box is taken as a unit box.
		internal virtual Vector3 boxCenter => Vector3.zero;
		internal virtual Vector3 boxSize => new Vector3(1f, 1f, 1f);

		public Bounds bounds
		{
			get
			{
				Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
				for (int i = 0; i < 8; i++)
				{
					Vector3 corner = boxCenter + new Vector3(((i & 1) == 0 ? -0.5f : 0.5f) * boxSize.x, ((i & 2) == 0 ? -0.5f : 0.5f) * boxSize.y, ((i & 4) == 0 ? -0.5f : 0.5f) * boxSize.z);
					Vector3 w = transform.TransformPoint(corner);
					min = Vector3.Min(min, w);
					max = Vector3.Max(max, w);
				}
				var b = new Bounds((min + max) * 0.5f, max - min);
				return b;
			}
		}

		/// Slab test in the box's own space; gives the distance along the ray and the world normal.
		internal bool raycast(Ray ray, float maxDistance, out float distance, out Vector3 normal)
		{
			distance = 0f; normal = Vector3.zero;
			Vector3 o = transform.InverseTransformPoint(ray.origin) - boxCenter;
			Vector3 far = transform.InverseTransformPoint(ray.origin + ray.direction) - boxCenter - o;
			float tMin = 0f, tMax = float.MaxValue;
			int axis = -1;
			float sign = 0f;
			for (int i = 0; i < 3; i++)
			{
				float half = boxSize[i] * 0.5f, oi = o[i], di = far[i];
				if (Mathf.Abs(di) < 1e-9f) { if (oi < -half || oi > half) return false; continue; }
				float t1 = (-half - oi) / di, t2 = (half - oi) / di;
				float s = -1f;
				if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; s = 1f; }
				if (t1 > tMin) { tMin = t1; axis = i; sign = s; }
				tMax = Mathf.Min(tMax, t2);
				if (tMin > tMax) return false;
			}
			// A ray that starts inside the box does not hit it, as in Unity.
			if (axis < 0 || tMin > maxDistance) return false;
			distance = tMin;
			Vector3 n = Vector3.zero;
			n[axis] = sign;
			normal = transform.TransformDirection(n).normalized;
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = new Vector3(1f, 1f, 1f);
		internal override Vector3 boxCenter => center;
		internal override Vector3 boxSize => size;
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		internal override Vector3 boxCenter => center;
		/// <summary>
		/// The sphere is a cube whose edge is 2 × radius, so raycasts and overlaps also hit its
		/// corners, unlike Unity's round sphere.
		/// </summary>
		internal override Vector3 boxSize => new Vector3(radius * 2f, radius * 2f, radius * 2f);
	}

	public class MeshCollider : Collider { }
	public class CapsuleCollider : Collider { }

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Transform transform => collider != null ? collider.transform : null;
		public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
	}

	public struct ContactPoint
	{
		public Vector3 point, normal;
		public Collider thisCollider, otherCollider;
	}

	public class Collision
	{
		public Collider collider;
		public ContactPoint[] contacts;
		public Vector3 relativeVelocity;
		public GameObject gameObject => collider.gameObject;
		public Transform transform => collider.transform;
		public Rigidbody rigidbody => collider.attachedRigidbody;
	}

	public struct LayerMask
	{
		/// The project's layer names, as its tag manager would list them; a name not listed yet takes the next free user layer.
		public static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
		public int value;
		public static implicit operator int(LayerMask m) => m.value;
		public static implicit operator LayerMask(int v) => new LayerMask { value = v };

		public static int NameToLayer(string name)
		{
			int i = names.IndexOf(name);
			if (i >= 0 || string.IsNullOrEmpty(name)) return i;
			if (names.Count >= 32) return -1;
			names.Add(name);
			return names.Count - 1;
		}

		public static string LayerToName(int layer) => layer >= 0 && layer < names.Count ? names[layer] : "";
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		public const int DefaultRaycastLayers = ~(1 << 2);
		static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		static IEnumerable<Collider> colliders() =>
			Loop.objects.ToArray().Where(g => g && g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider>()).Where(c => c.enabled);

		public static void IgnoreCollision(Collider a, Collider b, bool ignore = true)
		{
			if (ignore) { ignored.Add((a, b)); ignored.Add((b, a)); }
			else { ignored.Remove((a, b)); ignored.Remove((b, a)); }
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			var hits = new List<RaycastHit>();
			Vector3 dir = ray.direction.normalized;
			foreach (Collider c in colliders())
				if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.raycast(new Ray(ray.origin, dir), maxDistance, out float d, out Vector3 n))
					hits.Add(new RaycastHit { collider = c, distance = d, normal = n, point = ray.origin + dir * d });
			// Hits are sorted nearest first here; Unity gives RaycastAll hits in no set order.
			return hits.OrderBy(h => h.distance).ToArray();
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
			RaycastAll(new Ray(origin, direction), maxDistance, layerMask);

		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
			hit = hits.FirstOrDefault();
			return hits.Length > 0;
		}

		public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) => RaycastAll(ray, maxDistance, layerMask).Length > 0;
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
			Raycast(new Ray(origin, direction), out hit, maxDistance, layerMask);
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
			RaycastAll(new Ray(origin, direction), maxDistance, layerMask).Length > 0;

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hit, int layerMask = DefaultRaycastLayers) =>
			Raycast(new Ray(start, end - start), out hit, (end - start).magnitude, layerMask);
		public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers) => Linecast(start, end, out RaycastHit hit, layerMask);

		internal static void reset() { ignored.Clear(); touching.Clear(); gravity = new Vector3(0f, -9.81f, 0f); }

		/// One fixed step: integrate the rigidbodies, then send the messages of the overlaps that began, last or ended.
		internal static void step(float dt)
		{
			foreach (GameObject g in Loop.objects.ToArray())
				if (g && g.activeInHierarchy) foreach (Rigidbody r in g.GetComponents<Rigidbody>()) r.integrate(dt);
			Collider[] all = colliders().ToArray();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Length; i++)
			{
				Rigidbody ri = all[i].attachedRigidbody;
				for (int j = i + 1; j < all.Length; j++)
				{
					Collider a = all[i], b = all[j];
					Rigidbody rj = b.attachedRigidbody;
					// Two kinematic bodies still report collision messages here, while Unity
					// reports none for such a pair unless one collider is a trigger.
					if ((ri == null && rj == null) || ri == rj || ignored.Contains((a, b))) continue;
					// Overlaps only send messages: nothing pushes the bodies apart, so they pass
					// through each other, unlike Unity, which resolves the contact.
					if (a.bounds.Intersects(b.bounds) && overlap(a, b)) now.Add((a, b));
				}
			}
			HashSet<(Collider, Collider)> before = touching;
			touching = now;
			foreach (var pair in now) notify(pair.Item1, pair.Item2, before.Contains(pair) ? "Stay" : "Enter");
			foreach (var pair in before) if (!now.Contains(pair) && pair.Item1 && pair.Item2) notify(pair.Item1, pair.Item2, "Exit");
		}

		static Vector3[] corners(Collider c)
		{
			var w = new Vector3[8];
			for (int i = 0; i < 8; i++)
				w[i] = c.transform.TransformPoint(c.boxCenter + new Vector3(((i & 1) == 0 ? -0.5f : 0.5f) * c.boxSize.x, ((i & 2) == 0 ? -0.5f : 0.5f) * c.boxSize.y, ((i & 4) == 0 ? -0.5f : 0.5f) * c.boxSize.z));
			return w;
		}

		/// The boxes as they are turned, not their bounds: no axis of either box, nor a cross of two, separates them.
		static bool overlap(Collider a, Collider b)
		{
			Vector3[] ca = corners(a), cb = corners(b);
			Vector3[] ea = { (ca[1] - ca[0]).normalized, (ca[2] - ca[0]).normalized, (ca[4] - ca[0]).normalized };
			Vector3[] eb = { (cb[1] - cb[0]).normalized, (cb[2] - cb[0]).normalized, (cb[4] - cb[0]).normalized };
			var axes = new List<Vector3>(ea.Concat(eb));
			foreach (Vector3 u in ea) foreach (Vector3 v in eb) axes.Add(Vector3.Cross(u, v));
			foreach (Vector3 axis in axes)
			{
				if (axis.sqrMagnitude < 1e-6f) continue;
				float minA = ca.Min(p => Vector3.Dot(p, axis)), maxA = ca.Max(p => Vector3.Dot(p, axis));
				float minB = cb.Min(p => Vector3.Dot(p, axis)), maxB = cb.Max(p => Vector3.Dot(p, axis));
				if (maxA < minB || maxB < minA) return false;
			}
			return true;
		}

		static void notify(Collider a, Collider b, string phase)
		{
			if (a.isTrigger || b.isTrigger)
			{
				sendTo(a, "OnTrigger" + phase, b);
				sendTo(b, "OnTrigger" + phase, a);
				return;
			}
			sendTo(a, "OnCollision" + phase, collision(a, b));
			sendTo(b, "OnCollision" + phase, collision(b, a));
		}

		static Collision collision(Collider self, Collider other)
		{
			Bounds s = self.bounds, o = other.bounds;
			Vector3 min = Vector3.Max(s.min, o.min), max = Vector3.Min(s.max, o.max);
			Vector3 d = s.center - o.center, overlap = max - min, normal = Vector3.zero;
			int axis = overlap.x <= overlap.y && overlap.x <= overlap.z ? 0 : overlap.y <= overlap.z ? 1 : 2;
			normal[axis] = d[axis] >= 0 ? 1f : -1f;
			Vector3 v = (self.attachedRigidbody ? self.attachedRigidbody.velocity : Vector3.zero) - (other.attachedRigidbody ? other.attachedRigidbody.velocity : Vector3.zero);
			return new Collision
			{
				collider = other,
				relativeVelocity = v,
				contacts = new[] { new ContactPoint { point = (min + max) * 0.5f, normal = normal, thisCollider = self, otherCollider = other } }
			};
		}

		static void sendTo(Collider c, string message, object value)
		{
			var targets = new List<GameObject> { c.gameObject };
			Rigidbody r = c.attachedRigidbody;
			if (r && r.gameObject != c.gameObject) targets.Add(r.gameObject);
			// Disabled MonoBehaviours get nothing here, whereas Unity sends collision and trigger
			// events to disabled ones too.
			foreach (GameObject g in targets)
				if (g) foreach (Component comp in g.components.ToArray()) if (comp is MonoBehaviour m && m.enabled) Loop.send(m, message, value);
		}
	}
}
