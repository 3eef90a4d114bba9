// Stand-in for Unity's built-in components and assets. Renderers, materials, textures, meshes,
// cameras, lights, particles, line renderers and rigidbodies keep state only (nothing is drawn
// or simulated). Colliders give bounds for the trigger checks of Engine. AudioSource keeps its
// clip and volume and reports what it plays. Animation plays clips over their length and fires
// their events by message.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Shader : Object
	{
		/// <summary>
		/// Always gives a new shader with the asked name; Unity's Shader.Find gives null for a name
		/// it can't find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Texture> mTextures = new Dictionary<string, Texture>();
		readonly Dictionary<string, Color> mColors = new Dictionary<string, Color>();
		public Shader shader;
		public Material() { }
		public Material(Material source) { shader = source?.shader; name = source?.name; if (source != null) { mainTexture = source.mainTexture; color = source.color; } }
		public Material(Shader shader) { this.shader = shader; }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset;
		public Vector2 mainTextureScale = Vector2.one;
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public void SetTexture(string property, Texture t) { mTextures[property] = t; }
		public Texture GetTexture(string property) { return mTextures.TryGetValue(property, out Texture t) ? t : null; }
		public void SetColor(string property, Color c) { mColors[property] = c; }
		public Color GetColor(string property) { return mColors.TryGetValue(property, out Color c) ? c : Color.white; }
		/// <summary>
		/// The value is dropped, so nothing can read it back; Unity stores it on the material.
		/// </summary>
		public void SetFloat(string property, float f) { }
		/// <summary>
		/// Answers true for every name, where Unity answers false for properties the shader lacks.
		/// </summary>
		public bool HasProperty(string property) { return true; }
		/// <summary>
		/// The property name is ignored and only the main offset is kept, unlike Unity, which keeps
		/// an offset for each texture property.
		/// </summary>
		public void SetTextureOffset(string property, Vector2 offset) { mainTextureOffset = offset; }
		public Vector2 GetTextureOffset(string property) { return mainTextureOffset; }
	}

	public class Texture : Object
	{
		public int width, height;
		public FilterMode filterMode;
		public TextureWrapMode wrapMode;
	}
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureWrapMode { Repeat, Clamp }
	public enum TextureFormat { ARGB32 = 5, RGB24 = 3, RGBA32 = 4 }

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
		/// <summary>Reads the size of a PNG; other bytes leave a 1x1 placeholder.</summary>
		public bool LoadImage(byte[] data)
		{
			bool png = data != null && data.Length > 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
			width = png ? (data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19]) : 1;
			height = png ? (data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23]) : 1;
			return png;
		}
		public void Apply() { }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];
		public Bounds bounds;
		public void RecalculateBounds()
		{
			if (vertices.Length == 0) { bounds = new Bounds(); return; }
			Vector3 min = vertices.Aggregate(Vector3.Min), max = vertices.Aggregate(Vector3.Max);
			bounds = new Bounds((min + max) * 0.5f, max - min);
		}
		/// <summary>
		/// Every normal points up here; Unity computes them from the triangles.
		/// </summary>
		public void RecalculateNormals() { normals = vertices.Select(v => Vector3.up).ToArray(); }
		public void Clear() { vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; triangles = new int[0]; }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
		public Mesh sharedMesh { get { return mesh; } set { mesh = value; } }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		/// <summary>
		/// Hands back the shared material itself, creating one when there is none; Unity's material
		/// getter gives the renderer its own copy of the shared material.
		/// </summary>
		public Material material { get { return sharedMaterial ?? (sharedMaterial = new Material()); } set { sharedMaterial = value; } }
		/// <summary>
		/// Only one material is kept, so setting several keeps just the first; Unity keeps one for
		/// each submesh.
		/// </summary>
		public Material[] materials { get { return new[] { material }; } set { sharedMaterial = value.FirstOrDefault(); } }
		public Material[] sharedMaterials { get { return materials; } set { materials = value; } }
		public int sortingOrder;
		/// <summary>
		/// Built from the transform's position and scale, not from the mesh, unlike Unity's world
		/// bounds of the drawn mesh.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
		/// <summary>
		/// No camera is consulted; in Unity isVisible is true only while some camera sees the
		/// renderer.
		/// </summary>
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class ParticleRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		public Vector3[] Positions = new Vector3[0];
		public bool useWorldSpace = true;
		public void SetVertexCount(int count) { Array.Resize(ref Positions, count); }
		public void SetPosition(int index, Vector3 position) { Positions[index] = position; }
		public void SetWidth(float start, float end) { }
		public void SetColors(Color start, Color end) { }
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float orthographicSize = 5f;
		public bool orthographic;
		public float depth;
		public int cullingMask = -1;
		public float nearClipPlane = 0.3f, farClipPlane = 1000f;
		public Color backgroundColor;
		/// <summary>
		/// Falls back to any camera when none is tagged MainCamera; Unity gives null then.
		/// </summary>
		public static Camera main { get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera") ?? Object.FindObjectOfType<Camera>(); } }
		/// <summary>
		/// Both conversions return the point unchanged, without the projection Unity does.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 p) { return p; }
		public Vector3 ScreenToWorldPoint(Vector3 p) { return p; }
	}

	public enum LightType { Spot, Directional, Point }
	public class Light : Behaviour
	{
		public float intensity = 1f;
		public float range = 10f;
		public Color color = Color.white;
		public LightType type = LightType.Point;
	}

	public class ParticleSystem : Component
	{
		bool mPlaying;
		public float emissionRate = 10f;
		public float startSpeed = 5f;
		public float startSize = 1f;
		public float startLifetime = 5f;
		public Color startColor = Color.white;
		public bool enableEmission = true;
		public bool loop = true;
		public bool playOnAwake = true;
		public int particleCount;
		public bool isPlaying { get { return mPlaying; } }
		public bool isStopped { get { return !mPlaying; } }
		public void Play() { Play(true); }
		public void Play(bool withChildren) { mPlaying = true; }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { mPlaying = false; }
		public void Pause() { mPlaying = false; }
		public void Clear() { Clear(true); }
		public void Clear(bool withChildren) { particleCount = 0; }
		public void Emit(int count) { particleCount += count; }
	}

	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool isKinematic;
		public bool useGravity = true;
		public float mass = 1f;
		public float drag;
		public float maxAngularVelocity = 7f;
		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		/// <summary>
		/// Force and Acceleration both add force times deltaTime, so mass is ignored for Force,
		/// which Unity divides by mass; the velocity is only kept, and the position never moves.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode) { velocity += mode == ForceMode.VelocityChange || mode == ForceMode.Impulse ? force / (mode == ForceMode.Impulse ? mass : 1f) : force * Time.deltaTime; }
		public void AddTorque(Vector3 torque) { angularVelocity += torque * Time.deltaTime; }
		public void Sleep() { velocity = Vector3.zero; }
		public void WakeUp() { }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public Vector3 ClosestPointOnBounds(Vector3 p) { return bounds.ClosestPoint(p); }
	}
	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
				return new Bounds(transform.TransformPoint(center), Vector3.one * r * 2f);
			}
		}
	}
	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.TransformPoint(center), new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)));
			}
		}
	}
	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, height = 2f;
		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(new Vector3(radius * 2, height, radius * 2), transform.lossyScale)); } }
	}
	public class MeshCollider : Collider { }

	public class AudioClip : Object
	{
		public float length = 1f;
		public static AudioClip Create(string name, float length) { return new AudioClip { name = name, length = length }; }
	}

	public class AudioSource : Behaviour
	{
		/// <summary>Every clip a source plays, with its volume: the host reports it.</summary>
		public static event Action<AudioSource, AudioClip, float> OnPlayed;
		bool mPlaying;
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		public float time;
		public bool isPlaying { get { return mPlaying; } }
		public void Play() { mPlaying = clip != null && enabled && gameObject.activeInHierarchy; time = 0f; Report(clip, volume); }
		/// <summary>
		/// The delay is ignored and the clip starts at once.
		/// </summary>
		public void Play(ulong delay) { Play(); }
		public void Stop() { mPlaying = false; time = 0f; }
		public void Pause() { mPlaying = false; }
		public void PlayOneShot(AudioClip c) { PlayOneShot(c, 1f); }
		public void PlayOneShot(AudioClip c, float volumeScale) { Report(c, volume * volumeScale); }
		void Report(AudioClip c, float v)
		{
			if (c != null && enabled && gameObject.activeInHierarchy) { OnPlayed?.Invoke(this, c, v); }
		}
		internal override void EngineEnable() { if (playOnAwake && clip != null && !mPlaying) { Play(); } }
		internal void Advance(float dt)
		{
			if (!mPlaying || clip == null) { return; }
			time += dt * Mathf.Abs(pitch);
			if (time >= clip.length) { if (loop) { time %= Mathf.Max(clip.length, 0.0001f); } else { mPlaying = false; time = 0f; } }
		}
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;
	}

	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

	public sealed class AnimationEvent
	{
		public float time;
		public string functionName;
		public string stringParameter;
		public float floatParameter;
		public int intParameter;
		public Object objectReferenceParameter;
	}

	public class AnimationClip : Object
	{
		public float length = 1f;
		public float frameRate = 30f;
		public WrapMode wrapMode;
		internal readonly List<AnimationEvent> mEvents = new List<AnimationEvent>();
		public AnimationEvent[] events { get { return mEvents.ToArray(); } set { mEvents.Clear(); mEvents.AddRange(value); } }
		public void AddEvent(AnimationEvent e) { mEvents.Add(e); }
		internal readonly List<(string Path, Type Type, string Property, AnimationCurve Curve)> mCurves = new List<(string, Type, string, AnimationCurve)>();
		/// <summary>Animates a float field or property of a component at the path below the animated object.</summary>
		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
		{
			mCurves.RemoveAll(c => c.Path == relativePath && c.Type == type && c.Property == propertyName);
			if (curve != null) { mCurves.Add((relativePath, type, propertyName, curve)); }
		}
		public static AnimationClip Create(string name, float length, params AnimationEvent[] events)
		{
			var clip = new AnimationClip { name = name, length = length };
			clip.mEvents.AddRange(events);
			return clip;
		}
	}

	public class AnimationState
	{
		public AnimationClip clip;
		public string name;
		public bool enabled;
		public float time;
		public float speed = 1f;
		public float weight;
		public int layer;
		public WrapMode wrapMode;
		public float length { get { return clip.length; } }
		public float normalizedTime { get { return length > 0f ? time / length : 1f; } set { time = value * length; } }
	}

	public class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> mStates = new List<AnimationState>();
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;

		public AnimationState this[string name] { get { return mStates.FirstOrDefault(s => s.name == name); } }
		public IEnumerator GetEnumerator() { return mStates.ToList().GetEnumerator(); }
		public int GetClipCount() { return mStates.Count; }
		public void AddClip(AnimationClip c, string name)
		{
			mStates.RemoveAll(s => s.name == name);
			mStates.Add(new AnimationState { clip = c, name = name, wrapMode = c.wrapMode });
		}
		public AnimationClip GetClip(string name) { return this[name]?.clip; }
		public bool isPlaying { get { return mStates.Any(s => s.enabled); } }
		public bool IsPlaying(string name) { return this[name]?.enabled ?? false; }
		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(PlayMode mode) { return Play(); }
		public bool Play(string name) { return Play(name, PlayMode.StopSameLayer); }
		public bool Play(string name, PlayMode mode)
		{
			if (this[name] == null && clip != null && clip.name == name) { AddClip(clip, name); }
			AnimationState state = this[name];
			if (state == null) { return false; }
			// Every other state stops whatever its layer or the mode, where Unity's StopSameLayer
			// only stops states in the same layer.
			foreach (AnimationState s in mStates) { if (s != state) { s.enabled = false; } }
			if (!state.enabled) { state.time = 0f; }
			state.enabled = true;
			state.weight = 1f;
			return true;
		}
		public void CrossFade(string name) { Play(name); }
		/// <summary>
		/// The fade length is ignored; the state switches at once with no blend.
		/// </summary>
		public void CrossFade(string name, float fadeLength) { Play(name); }
		public void CrossFade(string name, float fadeLength, PlayMode mode) { Play(name); }
		/// <summary>
		/// Plays at once instead of waiting for the current clip to end, as Unity queues it.
		/// </summary>
		public AnimationState PlayQueued(string name) { Play(name); return this[name]; }
		public void Stop() { foreach (AnimationState s in mStates) { s.enabled = false; s.time = 0f; } }
		public void Stop(string name) { AnimationState s = this[name]; if (s != null) { s.enabled = false; s.time = 0f; } }
		public void Rewind() { foreach (AnimationState s in mStates) { s.time = 0f; } }
		public void Rewind(string name) { AnimationState s = this[name]; if (s != null) { s.time = 0f; } }
		public void Sample() { foreach (AnimationState s in mStates.Where(s => s.enabled)) { SampleCurves(s, s.time); } }

		void SampleCurves(AnimationState s, float time)
		{
			foreach (var c in s.clip.mCurves)
			{
				Transform target = c.Path == "" ? transform : transform.Find(c.Path);
				Component component = target?.GetComponent(c.Type);
				if (component == null) { continue; }
				object value = c.Curve.Evaluate(Mathf.Min(time, s.length));
				var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
				System.Reflection.FieldInfo field = c.Type.GetField(c.Property, flags);
				if (field != null) { field.SetValue(component, value); } else { c.Type.GetProperty(c.Property, flags)?.SetValue(component, value); }
			}
		}

		internal override void EngineEnable()
		{
			if (clip != null && this[clip.name] == null) { AddClip(clip, clip.name); }
			if (playAutomatically && clip != null) { Play(); }
		}

		/// <summary>Moves each playing state on; events whose time is passed are sent by name to the object.</summary>
		internal void Advance(float dt)
		{
			foreach (AnimationState s in mStates.ToArray())
			{
				if (!s.enabled) { continue; }
				float before = s.time;
				s.time += dt * s.speed;
				WrapMode mode = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
				float length = s.length;
				SampleCurves(s, s.time);
				foreach (AnimationEvent e in s.clip.mEvents.OrderBy(e => e.time).ToArray())
				{
					if ((e.time > before || (before == 0f && e.time == 0f)) && e.time <= s.time) { Fire(e); }
				}
				if (s.time < length || !s.enabled) { continue; }
				// PingPong loops forward here instead of playing back and forth.
				if (mode == WrapMode.Loop || mode == WrapMode.PingPong) { s.time = length > 0f ? s.time % length : 0f; }
				else if (mode == WrapMode.ClampForever) { s.time = length; }
				else { s.enabled = false; s.time = 0f; }
			}
		}

		void Fire(AnimationEvent e)
		{
			bool received = false;
			foreach (Component c in gameObject.GetComponents<MonoBehaviour>())
			{
				if (Engine.Call(c, e.functionName, e)) { received = true; }
			}
			if (!received) { Debug.LogError("AnimationEvent '" + e.functionName + "' has no receiver!"); }
		}

		internal override Component CloneComponent()
		{
			var copy = (Animation)base.CloneComponent();
			copy.mStates = mStates.Select(s => new AnimationState { clip = s.clip, name = s.name, wrapMode = s.wrapMode, speed = s.speed }).ToList();
			return copy;
		}
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TextAlignment { Left, Center, Right }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

	public class Font : Object { }

	public class TextMesh : Component
	{
		public string text = "";
		public Font font;
		public int fontSize;
		public float characterSize = 1f;
		public Color color = Color.white;
		public TextAnchor anchor;
		public TextAlignment alignment;
	}

	public class TextAsset : Object
	{
		readonly byte[] mBytes;
		public TextAsset(string name, byte[] bytes) { this.name = name; mBytes = bytes; }
		public string text { get { return System.Text.Encoding.UTF8.GetString(mBytes); } }
		public byte[] bytes { get { return mBytes; } }
	}
}
