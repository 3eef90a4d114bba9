// Stand-in for the Unity engine's player loop: messages called by name, activation, Start,
// Update/LateUpdate/OnGUI, Invoke, coroutines, Destroy at the end of the frame, Instantiate with
// references remapped to the clones, and scene loading through builders the host registers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly List<GameObject> sObjects = new List<GameObject>();
		static readonly List<Component> sPendingAwake = new List<Component>();
		static readonly List<Behaviour> sStartQueue = new List<Behaviour>();
		static readonly List<Object> sDestroyQueue = new List<Object>();
		static readonly List<KeyValuePair<float, Object>> sTimedDestroy = new List<KeyValuePair<float, Object>>();
		static readonly List<Invocation> sInvokes = new List<Invocation>();
		static readonly List<Routine> sRoutines = new List<Routine>();
		static readonly Dictionary<int, Action> sScenes = new Dictionary<int, Action>();
		static readonly Dictionary<(Type, string, bool), MethodInfo> sMethods = new Dictionary<(Type, string, bool), MethodInfo>();
		static readonly HashSet<(int, int)> sTouching = new HashSet<(int, int)>();
		static int sBuilding;
		static int sPendingLevel = -1;

		/// <summary>True while the host builds a prefab: its objects are assets, outside the scene.</summary>
		public static bool BuildingAsset;

		class Invocation { public MonoBehaviour Owner; public string Method; public float Time; public float Repeat; }
		class Routine
		{
			public MonoBehaviour Owner; public string Method; public IEnumerator Root; public Coroutine Handle;
			public Stack<IEnumerator> Stack = new Stack<IEnumerator>(); public object Wait; public float Until; public int Frame;
		}

		// ---- host side -------------------------------------------------------------------

		/// <summary>Registers the builder of a scene index, as Unity's build settings list scenes.</summary>
		public static void RegisterScene(int index, Action build) { sScenes[index] = build; }

		/// <summary>Loads a scene at once, as the player does with the first scene.</summary>
		public static void LoadFirstScene(int index) { LoadLevelNow(index, false); }

		/// <summary>Builds objects as a scene file would hold them: Awake and OnEnable run after the whole build.</summary>
		public static void Build(Action build)
		{
			sBuilding++;
			try { build(); }
			finally { sBuilding--; }
			if (sBuilding == 0)
			{
				while (sPendingAwake.Count > 0)
				{
					Component[] pending = sPendingAwake.ToArray();
					sPendingAwake.Clear();
					foreach (Component c in pending)
					{
						if (!c.mDestroyed && c.gameObject.activeInHierarchy) { Awaken(c); }
					}
				}
			}
		}

		/// <summary>Builds a prefab: an asset that only Instantiate brings into the scene.</summary>
		public static GameObject Prefab(Func<GameObject> build)
		{
			bool was = BuildingAsset;
			BuildingAsset = true;
			try { return build(); }
			finally { BuildingAsset = was; }
		}

		/// <summary>Clears every object, routine and pending call: a fresh player.</summary>
		public static void Reset()
		{
			foreach (GameObject go in sObjects.ToArray()) { go.mDestroyed = true; foreach (Component c in go.mComponents) { c.mDestroyed = true; } }
			sObjects.Clear(); sPendingAwake.Clear(); sStartQueue.Clear(); sDestroyQueue.Clear(); sTimedDestroy.Clear();
			sInvokes.Clear(); sRoutines.Clear(); sTouching.Clear(); sPendingLevel = -1; sBuilding = 0;
			Time.Reset();
			Input.Reset();
			WWW.AbortAll();
		}

		/// <summary>Runs one frame of dt seconds of game time.</summary>
		public static void Step(float dt)
		{
			WWW.WaitForPending();
			Time.Advance(dt);
			Input.BeginFrame();
			RunStarts();
			foreach (var d in sTimedDestroy.Where(d => d.Key <= Time.time).ToList()) { sTimedDestroy.Remove(d); sDestroyQueue.Add(d.Value); }
			// FixedUpdate runs once per Step with the frame's dt, unlike Unity, which runs it zero
			// or more times per frame on a fixed timestep.
			Broadcast("FixedUpdate");
			// Only OnTriggerEnter and OnTriggerExit are sent; Unity also sends OnTriggerStay, and
			// collision messages between non-trigger colliders are never sent here.
			RunTriggers();
			Broadcast("Update");
			RunInvokes();
			RunRoutines(false);
			foreach (Animation a in Live<Animation>()) { a.Advance(Time.deltaTime); }
			foreach (AudioSource a in Live<AudioSource>()) { a.Advance(Time.deltaTime); }
			Broadcast("LateUpdate");
			Broadcast("OnGUI");
			RunRoutines(true);
			FlushDestroyQueue();
			if (sPendingLevel >= 0)
			{
				int level = sPendingLevel;
				sPendingLevel = -1;
				LoadLevelNow(level, true);
			}
			Input.EndFrame();
		}

		static void FlushDestroyQueue()
		{
			while (sDestroyQueue.Count > 0)
			{
				Object[] queue = sDestroyQueue.ToArray();
				sDestroyQueue.Clear();
				foreach (Object o in queue) { DestroyNow(o); }
			}
		}

		/// <summary>Sends a message to every active MonoBehaviour that has it, as the application does (OnApplicationPause, OnApplicationQuit).</summary>
		public static void SendToAll(string method, object value)
		{
			foreach (MonoBehaviour b in Live<MonoBehaviour>()) { Call(b, method, value); }
		}

		public static IEnumerable<GameObject> SceneObjects() { return sObjects.Where(g => !g.mDestroyed).ToArray(); }

		// ---- objects ---------------------------------------------------------------------

		internal static void Register(GameObject go) { if (!go.mAsset) { sObjects.Add(go); } }
		internal static bool IsRegistered(GameObject go) { return !go.mAsset; }

		static IEnumerable<T> Live<T>() where T : Component
		{
			foreach (GameObject go in sObjects.ToArray())
			{
				if (go.mDestroyed || !go.activeInHierarchy) { continue; }
				foreach (Component c in go.mComponents.ToArray())
				{
					if (c is T t && !c.mDestroyed && (!(c is Behaviour b) || b.mEnabled)) { yield return t; }
				}
			}
		}

		internal static void Awaken(Component c)
		{
			if (sBuilding > 0) { sPendingAwake.Add(c); return; }
			if (!(c is Behaviour b)) { return; }
			if (!b.mAwake)
			{
				b.mAwake = true;
				if (b is MonoBehaviour) { Call(b, "Awake", null); }
			}
			if (b.mEnabled && !b.mDestroyed && b.gameObject.activeInHierarchy) { Enable(b); }
		}

		internal static void Enable(Behaviour b)
		{
			if (b.mOnEnableDone) { return; }
			b.mOnEnableDone = true;
			b.EngineEnable();
			if (b is MonoBehaviour) { Call(b, "OnEnable", null); }
			if (!b.mStarted && !sStartQueue.Contains(b)) { sStartQueue.Add(b); }
		}

		internal static void Disable(Behaviour b)
		{
			if (!b.mOnEnableDone) { return; }
			b.mOnEnableDone = false;
			if (b is MonoBehaviour) { Call(b, "OnDisable", null); }
		}

		internal static void Activate(GameObject go)
		{
			foreach (Transform t in go.transform.AllDescendants().ToArray())
			{
				if (!t.gameObject.activeInHierarchy) { continue; }
				foreach (Component c in t.gameObject.mComponents.ToArray()) { if (!c.mDestroyed) { Awaken(c); } }
			}
		}

		internal static void Deactivate(GameObject go)
		{
			foreach (Transform t in go.transform.AllDescendants().ToArray())
			{
				if (!t.gameObject.activeInHierarchy) { continue; }
				foreach (Component c in t.gameObject.mComponents.ToArray())
				{
					if (c is Behaviour b) { Disable(b); }
					if (c is MonoBehaviour m) { StopCoroutines(m, null, null); }
				}
			}
		}

		internal static void Destroy(Object o, float delay)
		{
			if (Object.IsNull(o)) { return; }
			if (delay > 0f) { sTimedDestroy.Add(new KeyValuePair<float, Object>(Time.time + delay, o)); }
			else if (!sDestroyQueue.Contains(o)) { sDestroyQueue.Add(o); }
		}

		internal static void DestroyNow(Object o)
		{
			if (Object.IsNull(o)) { return; }
			if (o is GameObject go)
			{
				if (go.activeInHierarchy) { Deactivate(go); }
				foreach (Transform t in go.transform.AllDescendants().ToArray())
				{
					foreach (Component c in t.gameObject.mComponents.ToArray()) { DestroyComponent(c); }
					t.gameObject.mDestroyed = true;
					sObjects.Remove(t.gameObject);
				}
				go.transform.mParent?.mChildren.Remove(go.transform);
				go.transform.mParent = null;
			}
			else if (o is Component c)
			{
				if (c is Transform) { DestroyNow(c.gameObject); return; }
				if (c is Behaviour b && c.gameObject.activeInHierarchy) { Disable(b); }
				DestroyComponent(c);
				c.gameObject.mComponents.Remove(c);
			}
			else
			{
				o.mDestroyed = true;
			}
		}

		static void DestroyComponent(Component c)
		{
			if (c.mDestroyed) { return; }
			if (c is Behaviour b && b.mAwake && b is MonoBehaviour m)
			{
				Call(m, "OnDestroy", null);
				StopCoroutines(m, null, null);
				sInvokes.RemoveAll(i => i.Owner == m);
			}
			c.mDestroyed = true;
		}

		// ---- messages --------------------------------------------------------------------

		static MethodInfo FindMethod(Type type, string name, bool withArgument)
		{
			var key = (type, name, withArgument);
			if (sMethods.TryGetValue(key, out MethodInfo found)) { return found; }
			// Instance methods first; a static method of the script's class answers too, as in Unity.
			foreach (BindingFlags kind in new[] { BindingFlags.Instance, BindingFlags.Static })
			{
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
				{
					MethodInfo[] all = t.GetMethods(kind | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(m => m.Name == name && m.GetParameters().Length <= 1).ToArray();
					found = all.FirstOrDefault(m => m.GetParameters().Length == (withArgument ? 1 : 0)) ?? all.FirstOrDefault();
				}
			}
			sMethods[key] = found;
			return found;
		}

		/// <summary>Calls a method by name as Unity does; false when the object has none.</summary>
		public static bool Call(Component c, string name, object value)
		{
			if (!(c is MonoBehaviour m) || c.mDestroyed) { return false; }
			MethodInfo method = FindMethod(c.GetType(), name, value != null);
			if (method == null) { return false; }
			object result = Invoke(m, method, value);
			if (result is IEnumerator routine && method.ReturnType != typeof(void)) { StartCoroutine(m, routine, name); }
			return true;
		}

		internal static object CallReturning(MonoBehaviour m, string name, object value)
		{
			MethodInfo method = FindMethod(m.GetType(), name, value != null);
			return method == null ? null : Invoke(m, method, value);
		}

		static object Invoke(MonoBehaviour m, MethodInfo method, object value)
		{
			ParameterInfo[] ps = method.GetParameters();
			if (value is AnimationEvent ev && ps.Length == 1 && ps[0].ParameterType != typeof(AnimationEvent))
			{
				// An animation event hands the parameter of the receiver's type.
				Type p = ps[0].ParameterType;
				value = p == typeof(int) ? ev.intParameter : p == typeof(float) ? ev.floatParameter : p == typeof(string) ? (object)ev.stringParameter : ev.objectReferenceParameter;
			}
			object[] args = ps.Length == 0 ? null : new[] { value ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
			try { return method.Invoke(method.IsStatic ? null : m, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (ArgumentException e) { Debug.LogException(e); }
			return null;
		}

		static readonly Dictionary<(Type, string), bool> sHas = new Dictionary<(Type, string), bool>();
		static void Broadcast(string name)
		{
			foreach (MonoBehaviour m in Live<MonoBehaviour>())
			{
				Type t = m.GetType();
				if (!sHas.TryGetValue((t, name), out bool has)) { sHas[(t, name)] = has = FindMethod(t, name, false) != null; }
				if (has && m.mStarted && m.mEnabled && !m.mDestroyed && m.gameObject.activeInHierarchy) { Call(m, name, null); }
			}
		}

		static void RunStarts()
		{
			while (sStartQueue.Count > 0)
			{
				Behaviour[] queue = sStartQueue.ToArray();
				sStartQueue.Clear();
				foreach (Behaviour b in queue)
				{
					if (b.mDestroyed || b.mStarted) { continue; }
					if (!b.mEnabled || !b.gameObject.activeInHierarchy) { continue; }
					b.mStarted = true;
					Call(b, "Start", null);
				}
			}
		}

		// ---- Invoke ----------------------------------------------------------------------

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			sInvokes.Add(new Invocation { Owner = owner, Method = method, Time = Time.time + time, Repeat = repeat });
		}
		internal static void CancelInvoke(MonoBehaviour owner, string method) { sInvokes.RemoveAll(i => i.Owner == (object)owner && (method == null || i.Method == method)); }
		internal static bool IsInvoking(MonoBehaviour owner, string method) { return sInvokes.Any(i => i.Owner == (object)owner && (method == null || i.Method == method)); }

		static void RunInvokes()
		{
			foreach (Invocation i in sInvokes.OrderBy(i => i.Time).ToArray())
			{
				if (i.Time > Time.time || !sInvokes.Contains(i)) { continue; }
				if (i.Owner.mDestroyed) { sInvokes.Remove(i); continue; }
				if (i.Repeat > 0f) { i.Time += i.Repeat; } else { sInvokes.Remove(i); }
				Call(i.Owner, i.Method, null);
			}
		}

		// ---- coroutines ------------------------------------------------------------------

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			var r = new Routine { Owner = owner, Method = method, Root = routine, Handle = new Coroutine { mRoutine = routine } };
			r.Stack.Push(routine);
			sRoutines.Add(r);
			Resume(r);
			return r.Handle;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string method, IEnumerator routine)
		{
			foreach (Routine r in sRoutines.Where(r => r.Owner == (object)owner && (method == null || r.Method == method) && (routine == null || r.Root == routine)).ToArray())
			{
				Finish(r);
			}
		}

		static void Finish(Routine r)
		{
			r.Handle.mDone = true;
			sRoutines.Remove(r);
		}

		static void Resume(Routine r)
		{
			while (sRoutines.Contains(r))
			{
				IEnumerator top = r.Stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); Finish(r); return; }
				if (!sRoutines.Contains(r)) { return; }
				if (!more)
				{
					r.Stack.Pop();
					if (r.Stack.Count == 0) { Finish(r); return; }
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested) { r.Stack.Push(nested); continue; }
				r.Wait = y;
				r.Frame = Time.frameCount;
				if (y is WaitForSeconds w) { r.Until = Time.time + w.mSeconds; }
				return;
			}
		}

		static void RunRoutines(bool endOfFrame)
		{
			foreach (Routine r in sRoutines.ToArray())
			{
				if (!sRoutines.Contains(r)) { continue; }
				if (r.Owner.mDestroyed) { Finish(r); continue; }
				bool ready;
				switch (r.Wait)
				{
					case WaitForEndOfFrame _: ready = endOfFrame; break;
					case WaitForSeconds _: ready = !endOfFrame && Time.time >= r.Until; break;
					case WWW www: ready = !endOfFrame && www.isDone; break;
					case Coroutine c: ready = !endOfFrame && c.mDone; break;
					default: ready = !endOfFrame && Time.frameCount > r.Frame; break;
				}
				if (ready) { Resume(r); }
			}
		}

		// ---- triggers --------------------------------------------------------------------

		static void RunTriggers()
		{
			Collider[] all = Live<Collider>().Where(c => c.enabled).ToArray();
			var now = new HashSet<(int, int)>();
			var byId = all.ToDictionary(c => c.GetInstanceID());
			for (int i = 0; i < all.Length; i++)
			{
				for (int j = i + 1; j < all.Length; j++)
				{
					Collider a = all[i], b = all[j];
					if (!(a.isTrigger || b.isTrigger) || a.gameObject == b.gameObject) { continue; }
					if (a.GetComponentInParent<Rigidbody>() == null && b.GetComponentInParent<Rigidbody>() == null) { continue; }
					// Overlap is tested on axis-aligned bounds only, not on the collider shapes
					// Unity tests.
					if (!a.bounds.Intersects(b.bounds)) { continue; }
					var key = (a.GetInstanceID(), b.GetInstanceID());
					now.Add(key);
					if (!sTouching.Contains(key))
					{
						a.gameObject.SendMessage("OnTriggerEnter", b, SendMessageOptions.DontRequireReceiver);
						b.gameObject.SendMessage("OnTriggerEnter", a, SendMessageOptions.DontRequireReceiver);
					}
				}
			}
			foreach (var key in sTouching.Where(k => !now.Contains(k)).ToArray())
			{
				if (byId.TryGetValue(key.Item1, out Collider a) && byId.TryGetValue(key.Item2, out Collider b))
				{
					a.gameObject.SendMessage("OnTriggerExit", b, SendMessageOptions.DontRequireReceiver);
					b.gameObject.SendMessage("OnTriggerExit", a, SendMessageOptions.DontRequireReceiver);
				}
			}
			sTouching.Clear();
			sTouching.UnionWith(now);
		}

		// ---- scenes ----------------------------------------------------------------------

		internal static void RequestLevel(int index) { sPendingLevel = index; }

		static void LoadLevelNow(int index, bool notify)
		{
			if (!sScenes.TryGetValue(index, out Action build))
			{
				Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject go in sObjects.Where(g => g.transform.parent == null && !g.mKeep).ToArray()) { DestroyNow(go); }
			sTouching.Clear();
			Application.loadedLevel = index;
			Build(build);
			if (notify) { SendToAll("OnLevelWasLoaded", index); }
			// Objects destroyed while the scene loads (duplicates of kept singletons) are gone before its first frame.
			FlushDestroyQueue();
		}

		// ---- Instantiate -----------------------------------------------------------------

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (Object.IsNull(original)) { throw new ArgumentException("The Object you want to instantiate is null."); }
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				Object copy = Serialization.CloneAsset(original);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject clone = null;
			Build(() =>
			{
				bool asset = BuildingAsset;
				BuildingAsset = false;
				try { clone = CloneTree(source, null, map); }
				finally { BuildingAsset = asset; }
				clone.name = source.name + "(Clone)";
				if (position.HasValue) { clone.transform.position = position.Value; }
				if (rotation.HasValue) { clone.transform.rotation = rotation.Value; }
				foreach (object c in map.Values.ToArray())
				{
					if (c is MonoBehaviour) { Serialization.Remap(c, map, 0); }
				}
				if (clone.activeInHierarchy) { Activate(clone); }
			});
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			var go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
			go.mActive = source.mActive;
			map[source] = go;
			map[source.transform] = go.transform;
			Transform t = go.transform, s = source.transform;
			t.localPosition = s.localPosition;
			t.localRotation = s.localRotation;
			t.localScale = s.localScale;
			if (parent != null) { t.mParent = parent; parent.mChildren.Add(t); }
			foreach (Component c in source.mComponents)
			{
				if (c is Transform || c.mDestroyed) { continue; }
				Component copy = c is MonoBehaviour ? Serialization.CloneScript(c) : c.CloneComponent();
				copy.mId = Object.NextId();
				copy.mDestroyed = false;
				copy.mGameObject = go;
				if (copy is Behaviour b) { b.mEnabled = ((Behaviour)c).mEnabled; b.mAwake = b.mStarted = b.mOnEnableDone = false; }
				go.mComponents.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in s.mChildren) { CloneTree(child.gameObject, t, map); }
			return go;
		}
	}
}
