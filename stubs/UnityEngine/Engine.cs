// Stand-in for the Unity player loop: the host drives it one frame at a time (Engine.Frame).
// Lifecycle messages by name (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable,
// OnDestroy; OnAnimatorIK on an enabled Animator's scripts after it advances), coroutines, Invoke,
// end-of-frame Destroy and scene loading through the host's builder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// The host drives the loop one frame at a time through Frame. Each frame runs pending Starts,
	/// then as many fixed steps as the accumulated scaled time allows (FixedUpdate, then
	/// WaitForFixedUpdate coroutines), then Update, ordinary coroutines, due Invokes, LateUpdate,
	/// Animator steps, end-of-frame coroutines, timed and queued destroys, and finally any
	/// requested scene load. The object, script, Start, coroutine, invoke and destroy lists are
	/// static and shared by every step. Build and LoadScene hold messages back through suspend
	/// while the host creates objects, then send Awake and OnEnable down each new root's hierarchy.
	/// Messages finds methods by name through reflection, including non-public and inherited ones,
	/// and reports each exception as an error log.
	/// </summary>
	public static class Engine
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
		static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<(Object obj, float time)> destroyLater = new List<(Object, float)>();
		internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		internal static bool suspend;
		static float fixedAccumulator;
		static int pendingScene = -1;

		/// <summary>The host's scene builders: called with the build index after the old scene is gone.</summary>
		public static Action<int> SceneBuilder;
		/// <summary>The build index of the scene now loaded.</summary>
		public static int CurrentScene { get; private set; }
		/// <summary>Every error the game logged (exceptions in its messages included).</summary>
		public static readonly List<string> Errors = new List<string>();

		internal class InvokeEntry { public MonoBehaviour owner; public string method; public float time, repeat; }

		internal static void Register(GameObject go) { objects.Add(go); }
		internal static IEnumerable<GameObject> AllGameObjects() => objects.Where(g => !g.destroyed && !g.transform.root.gameObject.isPrefab).ToArray();

		/// <summary>The player quits (every object destroyed, with its messages) and starts afresh: no objects, time, input or PlayerPrefs.</summary>
		public static void Reset()
		{
			suspend = false;
			foreach (GameObject go in objects.ToArray()) if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
			objects.Clear(); behaviours.Clear(); startQueue.Clear(); routines.Clear(); destroyQueue.Clear();
			destroyLater.Clear(); invokes.Clear(); Errors.Clear();
			fixedAccumulator = 0; pendingScene = -1; CurrentScene = 0; suspend = false;
			Time.Reset(); Input.Reset(); PlayerPrefs.DeleteAll(); Resources.Reset(); Application.Reset();
			Random.InitState(1);
			ResetStatics();
		}

		// a new run of the player: the static fields of the game's scripts (Game.dll) take their first values again
		static void ResetStatics()
		{
			Assembly game = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == "Game");
			if (game == null) return;
			foreach (Type t in game.GetTypes())
			{
				if (t.IsGenericTypeDefinition) continue;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
				t.TypeInitializer?.Invoke(null, null);
			}
		}

		/// <summary>Loads a scene at once: the scene's objects go (not the DontDestroyOnLoad ones), the host builds the new one.</summary>
		public static void LoadScene(int index)
		{
			pendingScene = -1;
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parent == null && !go.dontDestroy) DestroyNow(go);
			CurrentScene = index;
			Build(() => SceneBuilder?.Invoke(index));
		}

		/// <summary>Builds objects as a scene file holds them: no message until all are built, then Awake and OnEnable.</summary>
		public static void Build(Action build)
		{
			int first = objects.Count;
			bool prev = suspend;
			suspend = true;
			try { build(); }
			finally { suspend = prev; }
			if (prev) return;
			foreach (GameObject go in objects.Skip(first).ToArray())
				if (go.transform.parent == null && !go.destroyed) ActivateNew(go);
		}
		internal static void RequestScene(int index) { pendingScene = index; }

		/// <summary>Runs one frame of the given length in seconds (unscaled).</summary>
		public static void Frame(float dt)
		{
			Time.Advance(dt);
			RunStarts();
			fixedAccumulator += Time.deltaTime;
			while (fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.inFixedStep = true;
				foreach (MonoBehaviour b in Live()) Messages.Invoke(b, "FixedUpdate", null);
				Time.inFixedStep = false;
				ResumeCoroutines(typeof(WaitForFixedUpdate));
			}
			RunStarts();
			foreach (MonoBehaviour b in Live()) Messages.Invoke(b, "Update", null);
			ResumeCoroutines(null);
			RunInvokes();
			foreach (MonoBehaviour b in Live()) Messages.Invoke(b, "LateUpdate", null);
			foreach (GameObject go in AllGameObjects())
				foreach (Component c in go.components.ToArray()) if (c is Animator a && a.isActiveAndEnabled)
				{
					a.Advance(Time.deltaTime);
					// OnAnimatorIK goes out once per Animator step with no argument, so only a
					// parameterless method of that name is called. Unity sends it for each layer
					// that has IK Pass set and passes the layer index.
					foreach (Component s in go.components.ToArray()) if (s is MonoBehaviour b && b.started && b.isActiveAndEnabled) Messages.Invoke(b, "OnAnimatorIK", null);
				}
			ResumeCoroutines(typeof(WaitForEndOfFrame));
			for (int i = destroyLater.Count - 1; i >= 0; i--)
				if (destroyLater[i].time <= Time.time) { Object.Destroy(destroyLater[i].obj); destroyLater.RemoveAt(i); }
			while (destroyQueue.Count > 0)
			{
				Object[] q = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (Object o in q) DestroyNow(o);
			}
			Input.EndFrame();
			if (pendingScene >= 0) LoadScene(pendingScene);
		}

		/// <summary>Runs frames of dt seconds until the given game (scaled) time has passed, or the frame count.</summary>
		public static void Run(float seconds, float dt = 0.02f)
		{
			float end = Time.time + seconds;
			int guard = (int)(seconds / dt) + 2;
			while (Time.time < end - 1e-5f && guard-- > 0) Frame(dt);
		}
		public static void Frames(int n, float dt = 0.02f) { for (int i = 0; i < n; i++) Frame(dt); }

		/// <summary>
		/// Scripts get each message in the order they were registered here; Unity's script
		/// execution order settings have no counterpart.
		/// </summary>
		static MonoBehaviour[] Live() => behaviours.Where(b => !b.destroyed && b.started && b.isActiveAndEnabled).ToArray();

		static void RunStarts()
		{
			while (startQueue.Count > 0)
			{
				MonoBehaviour[] q = startQueue.ToArray();
				startQueue.Clear();
				foreach (MonoBehaviour b in q)
				{
					if (b.destroyed || b.started) continue;
					if (!b.isActiveAndEnabled) continue;
					b.started = true;
					Messages.Invoke(b, "Start", null);
				}
			}
		}

		internal static Dictionary<GameObject, bool> ActiveStates(GameObject root)
		{
			var d = new Dictionary<GameObject, bool>();
			foreach (GameObject g in GameObject.Hierarchy(root, true)) d[g] = g.activeInHierarchy && g.activated;
			return d;
		}

		internal static void ApplyActivation(Dictionary<GameObject, bool> before)
		{
			if (suspend) return;
			foreach (var kv in before)
			{
				GameObject g = kv.Key;
				bool now = g.activeInHierarchy;
				if (g.destroyed || now == kv.Value) continue;
				if (now) Activate(g);
				else Deactivate(g);
			}
		}

		static void Activate(GameObject g)
		{
			g.activated = true;
			foreach (Component c in g.components.ToArray())
				if (c is MonoBehaviour b && !b.destroyed && g.activeInHierarchy) AwakeAndEnable(b);
		}

		static void Deactivate(GameObject g)
		{
			g.activated = false;
			foreach (Component c in g.components.ToArray())
				if (c is MonoBehaviour b && !b.destroyed)
				{
					routines.RemoveAll(r => r.owner == b);
					b.coroutines.Clear();
					if (b.enabled && b.enabledCalled) { b.enabledCalled = false; Messages.Invoke(b, "OnDisable", null); }
				}
		}

		static void AwakeAndEnable(MonoBehaviour b)
		{
			if (!b.awoken) { b.awoken = true; Messages.Invoke(b, "Awake", null); }
			if (b.enabled && !b.enabledCalled && b.gameObject.activeInHierarchy && !b.destroyed)
			{
				b.enabledCalled = true;
				Messages.Invoke(b, "OnEnable", null);
				if (!b.started && !startQueue.Contains(b)) startQueue.Add(b);
			}
		}

		internal static void ComponentAdded(Component c)
		{
			if (c is MonoBehaviour b)
			{
				behaviours.Add(b);
				if (!suspend && c.gameObject.activeInHierarchy) { c.gameObject.activated = true; AwakeAndEnable(b); }
			}
		}

		internal static void Adopt(Component c) { if (c is MonoBehaviour b) behaviours.Add(b); }

		internal static void EnabledChanged(Behaviour bh)
		{
			if (!(bh is MonoBehaviour b) || suspend || !b.awoken || b.destroyed || !b.gameObject.activeInHierarchy) return;
			if (b.enabled) AwakeAndEnable(b);
			else if (b.enabledCalled) { b.enabledCalled = false; Messages.Invoke(b, "OnDisable", null); }
		}

		// activates a freshly built hierarchy (Instantiate)
		internal static void ActivateNew(GameObject root)
		{
			foreach (GameObject g in GameObject.Hierarchy(root, false).ToArray()) if (!g.destroyed && g.activeInHierarchy && !g.activated) Activate(g);
		}

		internal static void DestroyLater(Object o, float t) { destroyLater.Add((o, Time.time + t)); }

		internal static void DestroyNow(Object o)
		{
			if (o is null || o.destroyed) return;
			if (o is GameObject go)
			{
				GameObject[] all = GameObject.Hierarchy(go, true).ToArray();
				foreach (GameObject g in all)
				{
					bool active = g.activeInHierarchy;
					foreach (Component c in g.components.ToArray()) DestroyComponent(c, active);
				}
				foreach (GameObject g in GameObject.Hierarchy(go, true).Except(all).ToArray()) DestroyNow(g); // set under it by its OnDisable: goes with it
				foreach (GameObject g in all) g.destroyed = true;
				go.transform.parentT?.children.Remove(go.transform);
				objects.RemoveAll(x => x.destroyed);
			}
			else if (o is Component c)
			{
				DestroyComponent(c, c.gameObject.activeInHierarchy);
				c.gameObject.components.Remove(c);
			}
			else o.destroyed = true;
		}

		static void DestroyComponent(Component c, bool active)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour b)
			{
				routines.RemoveAll(r => r.owner == b);
				invokes.RemoveAll(i => i.owner == b);
				if (active && b.enabled && b.enabledCalled) { b.enabledCalled = false; Messages.Invoke(b, "OnDisable", null); }
				if (b.awoken) Messages.Invoke(b, "OnDestroy", null);
				behaviours.Remove(b);
			}
			c.destroyed = true;
		}

		// ---- coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			var c = new Coroutine { routine = routine, owner = owner };
			if (!owner || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner?.name + "' is inactive!");
				return c;
			}
			routines.Add(c);
			owner.coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutine(MonoBehaviour owner, Predicate<Coroutine> which)
		{
			foreach (Coroutine c in owner.coroutines.Where(x => which(x)).ToArray())
			{
				c.done = true;
				routines.Remove(c);
				owner.coroutines.Remove(c);
			}
		}

		internal static string RoutineName(IEnumerator e)
		{
			string n = e?.GetType().Name ?? "";
			int a = n.IndexOf('<'), b = n.IndexOf('>');
			return a >= 0 && b > a ? n.Substring(a + 1, b - a - 1) : n;
		}

		static void Step(Coroutine c)
		{
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { Messages.Report(e, c.owner, RoutineName(c.routine)); more = false; }
			if (!more || c.done) { Finish(c); return; }
			object y = c.routine.Current;
			c.child = null;
			c.waitFor = y;
			c.resumeFrame = Time.frameCount + 1;
			switch (y)
			{
				case WaitForSeconds w: c.until = Time.time + w.seconds; break;
				case WaitForSecondsRealtime w: c.until = Time.realtimeSinceStartup + w.waitTime; break;
				case Coroutine child: c.child = child; break;
				case CustomYieldInstruction _: break;
				case IEnumerator nested: c.child = StartCoroutine(c.owner, nested); break;
				case WaitForEndOfFrame _: c.resumeFrame = Time.frameCount; break;
				case WaitForFixedUpdate _: c.resumeFrame = Time.frameCount; break;
			}
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			routines.Remove(c);
			c.owner?.coroutines.Remove(c);
		}

		static bool Ready(Coroutine c, Type phase)
		{
			object y = c.waitFor;
			if (phase == typeof(WaitForEndOfFrame)) return y is WaitForEndOfFrame;
			if (phase == typeof(WaitForFixedUpdate)) return y is WaitForFixedUpdate;
			if (y is WaitForEndOfFrame || y is WaitForFixedUpdate) return false;
			if (Time.frameCount < c.resumeFrame) return false;
			switch (y)
			{
				case WaitForSeconds _: return Time.time >= c.until - 1e-5f;
				case WaitForSecondsRealtime _: return Time.realtimeSinceStartup >= c.until - 1e-5f;
				case CustomYieldInstruction cy: return !cy.keepWaiting;
			}
			if (c.child != null) return c.child.done;
			return true;
		}

		static void ResumeCoroutines(Type phase)
		{
			foreach (Coroutine c in routines.ToArray())
			{
				if (c.done || !routines.Contains(c)) continue;
				if (!c.owner || !c.owner.gameObject.activeInHierarchy) { Finish(c); continue; }
				if (Ready(c, phase)) Step(c);
			}
		}

		// ---- Invoke

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.time + time, repeat = repeat });
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry i in invokes.ToArray())
			{
				if (!invokes.Contains(i) || i.time > Time.time + 1e-5f) continue;
				if (!i.owner) { invokes.Remove(i); continue; }
				if (i.repeat > 0) i.time += i.repeat; else invokes.Remove(i);
				if (i.owner.gameObject.activeInHierarchy) Messages.Invoke(i.owner, i.method, null);
			}
		}
	}

	// Calls a script's method by name, as Unity does for its messages (private ones and base classes too).
	internal static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

		static MethodInfo[] Find(Type t, string name)
		{
			if (cache.TryGetValue((t, name), out var m)) return m;
			var list = new List<MethodInfo>();
			for (Type x = t; x != null && x != typeof(MonoBehaviour); x = x.BaseType)
				list.AddRange(x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(mi => mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsGenericMethodDefinition));
			return cache[(t, name)] = list.ToArray();
		}

		// a lifecycle or Invoke call: no argument
		internal static object Invoke(MonoBehaviour b, string name, object arg)
		{
			MethodInfo m = Find(b.GetType(), name).FirstOrDefault(mi => mi.GetParameters().Length == (arg == null ? 0 : 1)) ?? Find(b.GetType(), name).FirstOrDefault(mi => mi.GetParameters().Length == 0);
			if (m == null) return null;
			return Run(b, m, m.GetParameters().Length == 0 ? null : new[] { arg });
		}

		// SendMessage: true when the object has a method of that name that takes the value
		internal static bool Call(MonoBehaviour b, string name, object arg, bool startCoroutine)
		{
			MethodInfo[] ms = Find(b.GetType(), name);
			if (ms.Length == 0) return false;
			MethodInfo m = ms.FirstOrDefault(mi => mi.GetParameters().Length == 1 && Accepts(mi.GetParameters()[0].ParameterType, arg))
				?? ms.FirstOrDefault(mi => mi.GetParameters().Length == 0);
			if (m == null)
			{
				Debug.LogError("Failed to call function " + name + " of class " + b.GetType().Name + ": the argument " + (arg?.GetType().Name ?? "null") + " does not fit.");
				return true;
			}
			object r = Run(b, m, m.GetParameters().Length == 0 ? null : new[] { arg });
			return true;
		}

		static bool Accepts(Type p, object arg) => arg == null ? !p.IsValueType : p.IsInstanceOfType(arg);

		static object Run(MonoBehaviour b, MethodInfo m, object[] args)
		{
			try
			{
				object r = m.Invoke(b, args);
				// Any message whose method returns an IEnumerator runs as a coroutine here,
				// Update, FixedUpdate and LateUpdate included. Unity allows this for Start and
				// event messages but reports an error for the per-frame updates.
				if (r is IEnumerator e && b.gameObject.activeInHierarchy) return b.StartCoroutine(e);
				return r;
			}
			catch (TargetInvocationException e) { Report(e.InnerException, b, m.Name); return null; }
		}

		internal static void Report(Exception e, MonoBehaviour b, string where)
		{
			Debug.LogError(e.GetType().Name + " in " + b?.GetType().Name + "." + where + ": " + e.Message + "\n" + e.StackTrace);
		}
	}
}
