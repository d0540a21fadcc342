// Stand-in for the Unity engine: renderers, materials, shaders, textures, cameras, lights, particles and animation; they hold values and nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	// A Renderer is a Component with its own enabled flag, not a Behaviour.
	public class Renderer : Component
	{
		public bool enabled = true;
		Material current;

		// Seen by an enabled camera: its position lies inside the camera's view. The loop updates it
		// after LateUpdate and sends OnBecameVisible and OnBecameInvisible when it changes.
		public bool isVisible { get; private set; }

		internal void updateVisibility()
		{
			bool seen = enabled && Camera.all().Exists(c => c.sees(transform.position));
			if (seen == isVisible) return;
			isVisible = seen;
			foreach (Component c in gameObject.components.ToArray())
				if (c is MonoBehaviour) Loop.send(c, seen ? "OnBecameVisible" : "OnBecameInvisible");
		}

		public Material sharedMaterial
		{
			get => current;
			set => current = value;
		}

		// The first read gives this renderer its own copy of the shared material, so changes to
		// it stay on this object; later reads return that copy.
		public Material material
		{
			get
			{
				if (current != null && current.owner != this)
				{
					current = new Material(current) { name = current.name + " (Instance)" };
					current.owner = this;
				}
				return current;
			}
			set => current = value;
		}
	}

	public class LineRenderer : Renderer
	{
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

		// One Shader per name, made the first time that name is asked for.
		public static Shader Find(string name)
		{
			if (name == null) return null;
			if (!found.TryGetValue(name, out Shader s) || !s)
			{
				s = new Shader { name = name };
				found[name] = s;
			}
			return s;
		}
	}

	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	// Property values are kept by property name; "_Color" is color and "_MainTex" holds
	// mainTextureOffset. A property never set reads as zero, null or a zero vector.
	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
		internal Renderer owner;

		public Shader shader;

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			colors = new Dictionary<string, Color>(source.colors);
			floats = new Dictionary<string, float>(source.floats);
			textures = new Dictionary<string, Texture>(source.textures);
			offsets = new Dictionary<string, Vector2>(source.offsets);
			scales = new Dictionary<string, Vector2>(source.scales);
		}

		public Color color
		{
			get => GetColor("_Color");
			set => SetColor("_Color", value);
		}

		public Vector2 mainTextureOffset
		{
			get => GetTextureOffset("_MainTex");
			set => SetTextureOffset("_MainTex", value);
		}

		public void SetColor(string propertyName, Color value) => colors[propertyName] = value;
		public Color GetColor(string propertyName) => colors.TryGetValue(propertyName, out Color c) ? c : default(Color);

		public void SetFloat(string propertyName, float value) => floats[propertyName] = value;
		public float GetFloat(string propertyName) => floats.TryGetValue(propertyName, out float f) ? f : 0f;

		public void SetTexture(string propertyName, Texture value) => textures[propertyName] = value;
		public Texture GetTexture(string propertyName) => textures.TryGetValue(propertyName, out Texture t) ? t : null;

		public void SetTextureOffset(string propertyName, Vector2 offset) => offsets[propertyName] = offset;
		public Vector2 GetTextureOffset(string propertyName) => offsets.TryGetValue(propertyName, out Vector2 v) ? v : new Vector2(0f, 0f);

		public void SetTextureScale(string propertyName, Vector2 scale) => scales[propertyName] = scale;
		public Vector2 GetTextureScale(string propertyName) => scales.TryGetValue(propertyName, out Vector2 v) ? v : new Vector2(1f, 1f);
	}

	public class Camera : Behaviour
	{
		static readonly List<Camera> cameras = new List<Camera>();

		public float fieldOfView = 60f;
		public float orthographicSize = 5f;
		public bool orthographic;
		// The normalized viewport: (0, 0) is the bottom left of the screen and (1, 1) the top right.
		public Rect rect = new Rect(0f, 0f, 1f, 1f);

		public Camera()
		{
			cameras.Add(this);
		}

		// The first enabled camera, on an active object tagged "MainCamera", in creation order.
		public static Camera main
		{
			get
			{
				cameras.RemoveAll(c => !c);
				foreach (Camera c in cameras)
					if (c.gameObject != null && c.isActiveAndEnabled && c.gameObject.tag == "MainCamera") return c;
				return null;
			}
		}

		public float farClipPlane = 1000f;

		internal static List<Camera> all()
		{
			cameras.RemoveAll(c => !c);
			return cameras.FindAll(c => c.gameObject != null && c.isActiveAndEnabled);
		}

		internal bool sees(Vector3 position)
		{
			Vector3 s = WorldToScreenPoint(position);
			Rect p = pixelRect;
			return s.z > 0.01f && s.z < farClipPlane && s.x >= p.x && s.x <= p.x + p.width && s.y >= p.y && s.y <= p.y + p.height;
		}

		// The viewport in pixels, clipped to the screen.
		public Rect pixelRect
		{
			get
			{
				float x0 = Math.Clamp(rect.x, 0f, 1f), y0 = Math.Clamp(rect.y, 0f, 1f);
				float x1 = Math.Clamp(rect.x + rect.width, 0f, 1f), y1 = Math.Clamp(rect.y + rect.height, 0f, 1f);
				return new Rect(x0 * Screen.width, y0 * Screen.height, (x1 - x0) * Screen.width, (y1 - y0) * Screen.height);
			}
		}

		public float aspect
		{
			get
			{
				Rect p = pixelRect;
				return p.height > 0f ? p.width / p.height : 1f;
			}
		}

		// Pinhole projection looking down the camera's forward axis: x and y are pixels from the
		// bottom left of the screen and z is the distance in front of the camera in world units.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float halfHeight = orthographic ? orthographicSize : local.z * MathF.Tan(fieldOfView * 0.5f * MathF.PI / 180f);
			float halfWidth = halfHeight * aspect;
			Rect p = pixelRect;
			float vx = 0.5f + local.x / (2f * halfWidth);
			float vy = 0.5f + local.y / (2f * halfHeight);
			return new Vector3(p.x + vx * p.width, p.y + vy * p.height, local.z);
		}
	}

	public class Light : Behaviour
	{
		public float intensity = 1f;
	}

	public class Skybox : Behaviour
	{
		public Material material;
	}

	// Draws lens flares for its camera; the game only switches it on and off, finding it by name.
	public class FlareLayer : Behaviour
	{
	}

	// Plays and stops with flags; no particles are made. Play, Stop and Clear also reach the
	// particle systems of all children unless withChildren is false.
	public class ParticleSystem : Component
	{
		bool playing;

		public int maxParticles = 1000;
		public float startSpeed = 5f;
		public Color startColor = new Color(1f, 1f, 1f, 1f);
		public bool enableEmission = true;

		public bool isPlaying => playing;
		public bool isStopped => !playing;

		public void Play(bool withChildren = true) { foreach (ParticleSystem p in family(withChildren)) p.playing = true; }
		public void Stop(bool withChildren = true) { foreach (ParticleSystem p in family(withChildren)) p.playing = false; }

		// Removes the particles alive now; none are ever made here, so there is nothing to remove.
		public void Clear(bool withChildren = true) { }

		ParticleSystem[] family(bool withChildren) =>
			withChildren && gameObject != null ? gameObject.GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
	}

	// Plays named clips by flag; the clips themselves are not kept.
	public class Animation : Behaviour
	{
		string playing;

		public bool isPlaying => playing != null;

		public bool Play(string animation)
		{
			playing = animation;
			return true;
		}
	}

	public enum AnisotropicFiltering { Disable, Enable, ForceEnable }

	public static class QualitySettings
	{
		public static AnisotropicFiltering anisotropicFiltering = AnisotropicFiltering.Enable;
		public static int antiAliasing;
	}
}
