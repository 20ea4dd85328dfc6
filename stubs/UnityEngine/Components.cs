// Stand-in for Unity's components and assets (UnityEngine): they hold their values; nothing is
// rendered or played. Animator records parameters and its state, whose normalizedTime grows by 1
// per second of game time. Resources answers what the host registered, else a blank placeholder
// for art, and null for a prefab.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject => Activator.CreateInstance<T>();
	}
	public class Texture : Object { public int width { get; set; } public int height { get; set; } }
	public class Texture2D : Texture { }
	public class Sprite : Object { public Texture2D texture { get; set; } }
	public class Font : Object { }
	public class Mesh : Object { }
	public class AudioClip : Object { public float length { get; set; } = 1; }
	/// <summary>
	/// Always gives a new shader with that name; Unity's Find gives null for a shader it cannot
	/// find.
	/// </summary>
	public class Shader : Object { public static Shader Find(string name) => new Shader { name = name }; }
	public class Avatar : Object { }
	public class RuntimeAnimatorController : Object { }
	public class TextAsset : Object { public string text { get; set; } = ""; }

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		public Shader shader { get; set; }
		public Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { name = source.name; shader = source.shader; foreach (var kv in source.colors) colors[kv.Key] = kv.Value; foreach (var kv in source.floats) floats[kv.Key] = kv.Value; foreach (var kv in source.textures) textures[kv.Key] = kv.Value; }
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
		public void SetColor(string n, Color c) { colors[n] = c; }
		public Color GetColor(string n) => colors.TryGetValue(n, out Color c) ? c : Color.white;
		public void SetFloat(string n, float f) { floats[n] = f; }
		public float GetFloat(string n) => floats.TryGetValue(n, out float f) ? f : 0;
		public void SetTexture(string n, Texture t) { textures[n] = t; }
		public Texture GetTexture(string n) => textures.TryGetValue(n, out Texture t) ? t : null;
		/// <summary>
		/// Always true; Unity answers true only when the material's shader declares the property.
		/// </summary>
		public bool HasProperty(string n) => true;
		public void EnableKeyword(string k) { }
		public void DisableKeyword(string k) { }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
		static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();

		/// <summary>The host registers an asset under its Resources path.</summary>
		public static void Register(string path, Object asset) { registered[path] = asset; }
		/// <summary>The host registers a prefab under its Resources path: built on first load, as a prefab file holds it.</summary>
		public static void Register(string path, Func<Object> build) { builders[path] = build; }
		static readonly Dictionary<string, Func<Object>> builders = new Dictionary<string, Func<Object>>();
		internal static void Reset() { registered.Clear(); placeholders.Clear(); builders.Clear(); }

		public static Object Load(string path) => Load(path, null);
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path, Type type)
		{
			if (!registered.TryGetValue(path, out Object o) && builders.TryGetValue(path, out var b))
			{
				bool prev = Engine.suspend;
				Engine.suspend = true;
				try { o = b(); } finally { Engine.suspend = prev; }
				Prefab(o);
				registered[path] = o;
			}
			if (o) return type == null || type.IsInstanceOfType(o) ? o : null;
			type ??= path.Contains("Sounds/") ? typeof(AudioClip) : path.Contains("Materials/") ? typeof(Material)
				: path.Contains("Sprites/") ? typeof(Sprite) : path.Contains("Textures/") ? typeof(Texture2D) : null;
			// An unregistered art path gives a blank placeholder named after its last segment;
			// Unity's Load gives null for anything not found.
			if (type == null || !(type == typeof(Material) || type == typeof(Sprite) || type == typeof(AudioClip) || typeof(Texture).IsAssignableFrom(type))) return null;
			if (!placeholders.TryGetValue(path, out Object p) || !type.IsInstanceOfType(p))
			{
				p = (Object)Activator.CreateInstance(type);
				p.name = path.Substring(path.LastIndexOf('/') + 1);
				placeholders[path] = p;
			}
			return p;
		}
		public static void UnloadUnusedAssets() { }

		// a prefab is an asset outside the scene: it takes no messages, is not found, survives scene loads
		static void Prefab(Object o)
		{
			if (o is GameObject g) { g.dontDestroy = true; g.isPrefab = true; }
		}
	}

	public struct AnimatorStateInfo
	{
		internal string state;
		internal int layer;
		public float normalizedTime { get; internal set; }
		public float length => 1;
		public bool IsName(string name) => state == name || state != null && state.EndsWith("." + name);
		/// <summary>
		/// Both hashes come from the played state string; in Unity the full path hash includes the
		/// layer name and differs from the short one.
		/// </summary>
		public int shortNameHash => Animator.StringToHash(state ?? "");
		public int fullPathHash => Animator.StringToHash(state ?? "");
	}

	public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }
	public enum HumanBodyBones { Hips, LeftUpperLeg, RightUpperLeg, LeftLowerLeg, RightLowerLeg, LeftFoot, RightFoot, Spine, Chest, Neck, Head, LeftShoulder, RightShoulder, LeftUpperArm, RightUpperArm, LeftLowerArm, RightLowerArm, LeftHand, RightHand }

	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		readonly Dictionary<int, string> states = new Dictionary<int, string>();
		readonly Dictionary<int, float> times = new Dictionary<int, float>();
		readonly Dictionary<AvatarIKGoal, Vector3> ikPositions = new Dictionary<AvatarIKGoal, Vector3>();
		public float speed { get; set; } = 1;
		public bool applyRootMotion { get; set; }
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public Avatar avatar { get; set; }
		/// <summary>
		/// Without root motion, deltaPosition and deltaRotation stay zero and identity whatever
		/// plays, unlike Unity's animated deltas.
		/// </summary>
		public Vector3 deltaPosition => Vector3.zero;
		public Quaternion deltaRotation => Quaternion.identity;
		public bool isHuman => true;
		public int layerCount => 1;
		/// <summary>Every state played, in order (the host and tests read it).</summary>
		public readonly List<string> played = new List<string>();

		public static int StringToHash(string s) { unchecked { int h = 23; foreach (char c in s) h = h * 31 + c; return h; } }

		public void SetBool(string n, bool v) { parameters[n] = v; }
		public bool GetBool(string n) => parameters.TryGetValue(n, out object v) && v is bool b && b;
		public void SetFloat(string n, float v) { parameters[n] = v; }
		/// <summary>
		/// The damped form sets the value at once; Unity's moves toward it over dampTime.
		/// </summary>
		public void SetFloat(string n, float v, float dampTime, float deltaTime) { parameters[n] = v; }
		public float GetFloat(string n) => parameters.TryGetValue(n, out object v) && v is float f ? f : 0;
		public void SetInteger(string n, int v) { parameters[n] = v; }
		public int GetInteger(string n) => parameters.TryGetValue(n, out object v) && v is int i ? i : 0;
		/// <summary>
		/// A trigger stays set until ResetTrigger, since no transition here consumes it as Unity's
		/// transitions do.
		/// </summary>
		public void SetTrigger(string n) { parameters[n] = true; }
		public void ResetTrigger(string n) { parameters.Remove(n); }

		public void Play(string state) { Play(state, -1, float.NegativeInfinity); }
		public void Play(string state, int layer) { Play(state, layer, float.NegativeInfinity); }
		public void Play(string state, int layer, float normalizedTime)
		{
			int l = Math.Max(layer, 0);
			if (normalizedTime == float.NegativeInfinity) normalizedTime = states.TryGetValue(l, out string cur) && cur == state ? times[l] : 0;
			states[l] = state;
			times[l] = normalizedTime;
			played.Add(state);
		}
		/// <summary>
		/// Cross-fades switch at once with no blend, so IsInTransition and GetNextAnimatorStateInfo
		/// never see a transition; Unity blends over the duration.
		/// </summary>
		public void CrossFade(string state, float duration) { Play(state); }
		public void CrossFade(string state, float duration, int layer) { Play(state, layer); }
		public void CrossFade(string state, float duration, int layer, float normalizedTime) { Play(state, layer, normalizedTime); }
		public void CrossFadeInFixedTime(string state, float duration) { Play(state); }
		public void ForceStateNormalizedTime(float t) { times[0] = t; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { state = states.TryGetValue(layer, out string s) ? s : null, layer = layer, normalizedTime = times.TryGetValue(layer, out float t) ? t : 0 };
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layer) => default;
		public bool IsInTransition(int layer) => false;
		public void SetLayerWeight(int layer, float w) { }
		public void Rebind() { }
		public void Update(float dt) { Advance(dt); }
		internal void Advance(float dt) { foreach (int l in times.Keys.ToArray()) times[l] += dt * speed; }

		public void SetIKPosition(AvatarIKGoal g, Vector3 p) { ikPositions[g] = p; }
		public void SetIKRotation(AvatarIKGoal g, Quaternion r) { }
		public void SetIKPositionWeight(AvatarIKGoal g, float w) { }
		public void SetIKRotationWeight(AvatarIKGoal g, float w) { }
		public Vector3 GetIKPosition(AvatarIKGoal g) => ikPositions.TryGetValue(g, out Vector3 p) ? p : transform.position;
		/// <summary>Where the head looks (the IK pass's look-at weight and position), for the host and tests.</summary>
		public float lookAtWeight { get; private set; }
		public Vector3 lookAtPosition { get; private set; }
		public void SetLookAtWeight(float w) { lookAtWeight = w; }
		public void SetLookAtWeight(float w, float body) { lookAtWeight = w; }
		public void SetLookAtWeight(float w, float body, float head) { lookAtWeight = w; }
		public void SetLookAtWeight(float w, float body, float head, float eyes) { lookAtWeight = w; }
		public void SetLookAtWeight(float w, float body, float head, float eyes, float clamp) { lookAtWeight = w; }
		public void SetLookAtPosition(Vector3 p) { lookAtPosition = p; }
		/// <summary>
		/// Every bone answers with the animator's own transform; Unity gives the bone's transform,
		/// or null when the bone is missing.
		/// </summary>
		public Transform GetBoneTransform(HumanBodyBones b) => transform;
	}

	// the legacy animation component: records the clip played
	public class Animation : Behaviour
	{
		public string playing { get; private set; }
		public bool isPlaying => playing != null;
		public bool Play(string clip) { playing = clip; return true; }
		public void Stop() { playing = null; }
	}

	// Unity 5 kept the navigation agent in UnityEngine: it holds its destination, it moves nothing
	public class NavMeshAgent : Behaviour
	{
		public Vector3 destination { get; set; }
		public float speed { get; set; } = 3.5f;
		public bool isStopped { get; set; }
		public bool SetDestination(Vector3 target) { destination = target; return true; }
	}

	public class AudioListener : Behaviour { public static float volume { get; set; } = 1; }

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1;
		public float pitch { get; set; } = 1;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float time { get; set; }
		public float spatialBlend { get; set; }
		public float dopplerLevel { get; set; } = 1;
		/// <summary>
		/// Stays true until Stop or Pause, as no clip ends here; Unity's turns false when a
		/// non-looping clip finishes.
		/// </summary>
		public bool isPlaying { get; private set; }
		/// <summary>Every clip started, in order.</summary>
		public readonly List<AudioClip> playedClips = new List<AudioClip>();
		public void Play() { isPlaying = true; playedClips.Add(clip); }
		public void Play(ulong delay) { Play(); }
		public void PlayOneShot(AudioClip c) { playedClips.Add(c); }
		public void PlayOneShot(AudioClip c, float volumeScale) { playedClips.Add(c); }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
		public void UnPause() { isPlaying = true; }
		public static void PlayClipAtPoint(AudioClip c, Vector3 p) { }
	}

	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour
	{
		static Camera cached_main;
		public static Camera main
		{
			get
			{
				if (!(cached_main && cached_main.isActiveAndEnabled && cached_main.CompareTag("MainCamera")))
					cached_main = UnityEngine.Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));
				return cached_main;
			}
		}
		public static Camera current => main;
		public float fieldOfView { get; set; } = 60;
		public float orthographicSize { get; set; } = 5;
		public bool orthographic { get; set; }
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000;
		public int cullingMask { get; set; } = -1;
		public float depth { get; set; }
		public Color backgroundColor { get; set; }
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public float[] layerCullDistances { get; set; } = new float[32];
		public float aspect => (float)Screen.width / Screen.height;
		public int pixelWidth => Screen.width;
		public int pixelHeight => Screen.height;

		// perspective projection onto the screen: x, y in pixels, z the depth along the view
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = transform.InverseTransformPoint(p);
			v = Vector3.Scale(v, transform.lossyScale);
			float half = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float z = v.z == 0 ? 1e-5f : v.z;
			float x = v.x / (z * half * aspect), y = v.y / (z * half);
			if (orthographic) { x = v.x / (orthographicSize * aspect); y = v.y / orthographicSize; }
			return new Vector3((x + 1) * 0.5f * Screen.width, (y + 1) * 0.5f * Screen.height, v.z);
		}
		public Vector3 WorldToViewportPoint(Vector3 p) { Vector3 s = WorldToScreenPoint(p); return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
		public Ray ScreenPointToRay(Vector3 s)
		{
			float half = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float x = (s.x / Screen.width * 2 - 1) * half * aspect, y = (s.y / Screen.height * 2 - 1) * half;
			Vector3 d = transform.TransformDirection(new Vector3(x, y, 1));
			return new Ray(transform.position + d * nearClipPlane, d); // from the near plane, as Unity's
		}
		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			Ray r = ScreenPointToRay(s);
			return transform.position + r.direction * s.z;
		}
	}

	public enum LightType { Spot, Directional, Point, Area }
	public class Light : Behaviour
	{
		public float intensity { get; set; } = 1;
		public Color color { get; set; } = Color.white;
		public float range { get; set; } = 10;
		public LightType type { get; set; } = LightType.Directional;
		public float shadowStrength { get; set; } = 1;
	}

	public static class RenderSettings
	{
		public static Color ambientSkyColor { get; set; } = Color.gray;
		public static Color ambientLight { get => ambientSkyColor; set => ambientSkyColor = value; }
		public static Material skybox { get; set; }
		public static bool fog { get; set; }
		public static Color fogColor { get; set; }
		public static float ambientIntensity { get; set; } = 1;
	}

	public class Renderer : Component
	{
		Material[] mats = new Material[0];
		bool isEnabled = true;
		public bool enabled { get => isEnabled; set => isEnabled = value; }
		/// <summary>
		/// Unity's isVisible means some camera sees the renderer; here it only needs the renderer
		/// enabled and its object active in the hierarchy.
		/// </summary>
		public bool isVisible => isEnabled && gameObject.activeInHierarchy;
		/// <summary>
		/// Returns the stored material itself; Unity's material and materials give per-renderer
		/// copies, and only the shared forms give the assets.
		/// </summary>
		public Material material
		{
			get => mats.Length > 0 ? mats[0] : null;
			set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; }
		}
		public Material sharedMaterial { get => material; set => material = value; }
		public Material[] materials { get => mats; set => mats = value ?? new Material[0]; }
		public Material[] sharedMaterials { get => mats; set => mats = value ?? new Material[0]; }
		public int sortingOrder { get; set; }
		/// <summary>
		/// A box at the position, sized by the scale; Unity's bounds enclose the rendered mesh in
		/// world space.
		/// </summary>
		public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
		public bool shadowCastingModeOn { get; set; }
	}
	public class MeshRenderer : Renderer { }
	public class MeshFilter : Component { public Mesh mesh { get; set; } public Mesh sharedMesh { get => mesh; set => mesh = value; } }
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool flipX { get; set; }
	}
	public class SkinnedMeshRenderer : Renderer
	{
		readonly Dictionary<int, float> weights = new Dictionary<int, float>();
		public Mesh sharedMesh { get; set; }
		public Transform rootBone { get; set; }
		public Transform[] bones { get; set; } = new Transform[0];
		public void SetBlendShapeWeight(int i, float w) { weights[i] = w; }
		public float GetBlendShapeWeight(int i) => weights.TryGetValue(i, out float w) ? w : 0;
	}
	public class LineRenderer : Renderer
	{
		readonly Dictionary<int, Vector3> points = new Dictionary<int, Vector3>();
		public int positionCount { get; set; }
		public void SetPosition(int i, Vector3 p) { points[i] = p; }
		public Vector3 GetPosition(int i) => points.TryGetValue(i, out Vector3 p) ? p : Vector3.zero;
	}
	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}
}
