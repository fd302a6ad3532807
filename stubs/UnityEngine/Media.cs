// Stand-in for the Unity engine's rendering, animation and audio components and assets. No renderer and
// no sound device: each keeps the values the game sets, records what it is told to play, and does nothing
// else. Sprites, clips, textures and materials are blank.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Holds the values the game sets on cameras, lights, materials and sprites, counts plays and
	/// emissions, and finds cameras by scanning EngineHost's objects for active ones.
	/// </summary>
	public enum RenderingPath { UsePlayerSettings = -1, VertexLit = 0, Forward = 1, DeferredLighting = 2, DeferredShading = 3 }
	public enum LightRenderMode { Auto, ForcePixel, ForceVertex }
	public enum LightShadows { None, Hard, Soft }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public RenderingPath renderingPath = RenderingPath.UsePlayerSettings;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in EngineHost.AllObjects())
					if (go.tag == "MainCamera" && go.activeInHierarchy)
					{
						Camera c = go.GetComponent<Camera>();
						if (c.enabled) return c;
					}
				return null;
			}
		}

		public static Camera[] allCameras
		{
			get
			{
				List<Camera> found = new List<Camera>();
				foreach (GameObject go in EngineHost.AllObjects())
					foreach (Component c in go.m_Components)
						if (c is Camera cam && cam.isActiveAndEnabled) found.Add(cam);
				return found.ToArray();
			}
		}

		public static int allCamerasCount { get { return allCameras.Length; } }
	}

	public class Light : Behaviour
	{
		public LightRenderMode renderMode;
		public LightShadows shadows = LightShadows.Soft;
		public float intensity = 1f;
		public Color color = Color.white;
	}

	public class Animator : Behaviour
	{
		public float speed = 1f;
		/// <summary>The state last played or crossfaded to, and how many times the animator was told to.</summary>
		public string currentState { get; private set; }
		public int playCount { get; private set; }
		readonly Dictionary<string, object> m_Parameters = new Dictionary<string, object>();

		public void Play(string stateName, int layer = -1, float normalizedTime = 0f) { currentState = stateName; playCount++; }
		public void CrossFade(string stateName, float transitionDuration, int layer = -1, float normalizedTime = 0f) { currentState = stateName; playCount++; }
		public void StopPlayback() { }
		public void SetBool(string name, bool value) { m_Parameters[name] = value; }
		public bool GetBool(string name) { return m_Parameters.TryGetValue(name, out object v) && (bool)v; }
		public void SetFloat(string name, float value) { m_Parameters[name] = value; }
		public float GetFloat(string name) { return m_Parameters.TryGetValue(name, out object v) ? (float)v : 0f; }
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		/// <summary>How many times the source was started.</summary>
		public int playCount { get; private set; }

		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; playCount++; }
		/// <summary>
		/// Starts playing at once and ignores the delay, unlike Unity, which waits that many
		/// seconds before playing.
		/// </summary>
		public void PlayDelayed(float delay) { Play(); }
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { playCount++; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		/// <summary>How many particles the game has emitted from this system.</summary>
		public int emitted { get; private set; }

		public void Emit(int count) { emitted += count; }
		/// <summary>
		/// Play and Stop both ignore withChildren here, unlike Unity, which also plays or stops
		/// child particle systems.
		/// </summary>
		public void Play(bool withChildren = true) { isPlaying = true; }
		public void Stop(bool withChildren = true) { isPlaying = false; }
	}

	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new shader in this stub, unlike Unity, which returns null when no
		/// shader has that name.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;

		public Material() { }
		public Material(Shader shader) { this.shader = shader; }
	}

	public class Renderer : Component
	{
		Material m_Material;
		public bool enabled = true;
		public Material material
		{
			get { return m_Material ?? (m_Material = new Material { name = gameObject.name }); }
			set { m_Material = value; }
		}
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }

	public class Texture : Object
	{
		public virtual int width { get; protected set; }
		public virtual int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect }; }
	}

	public class Canvas : Behaviour { }
}
