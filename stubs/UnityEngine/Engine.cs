// Stand-in for the Unity engine loop itself: the host API (Engine) that the Player and tests drive, messages, frames, coroutines, scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.Advertisements;

namespace UnityEngine
{
	public static class Engine
	{
		internal enum RootKind { Scene, Kept, Asset }

		public static Action<string> Log = Console.WriteLine;
		public static bool QuitRequested;

		internal static string FDataRoot = Path.GetFullPath("data");
		internal static double FTime;
		internal static int FFrameCount;
		static bool FInFrame, FFirstFrame = true, FDirty;

		static readonly List<GameObject> FSceneRoots = new List<GameObject>(), FKeptRoots = new List<GameObject>();
		internal static readonly Dictionary<string, GameObject> FPrefabs = new Dictionary<string, GameObject>();
		static readonly Dictionary<string, Action> FScenes = new Dictionary<string, Action>();
		internal static string FActiveScene = "";
		static string FPendingScene;

		static readonly List<MonoBehaviour> FBehaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> FStartQueue = new List<MonoBehaviour>();
		static readonly List<Coroutine> FCoroutines = new List<Coroutine>();
		static readonly List<Action> FNextFrame = new List<Action>();

		internal static readonly HashSet<KeyCode> FKeysDown = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> FKeysPending = new HashSet<KeyCode>();

		/// <summary>
		/// Every Step advances time by this fixed amount (one thirtieth of a second unless
		/// targetFrameRate is set), whereas Unity's frame time follows the real clock.
		/// </summary>
		internal static float FrameTime => 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30);

		// ===================================================== host API

		public static void Reset(string dataRoot)
		{
			FInFrame = false;
			var all = new List<GameObject>(FSceneRoots);
			all.AddRange(FKeptRoots);
			all.AddRange(FPrefabs.Values);
			foreach (var go in all) DestroyGameObject(go);
			FSceneRoots.Clear(); FKeptRoots.Clear(); FPrefabs.Clear(); FScenes.Clear();
			FBehaviours.Clear(); FStartQueue.Clear(); FCoroutines.Clear(); FNextFrame.Clear();
			FPendingScene = null; FActiveScene = ""; FDirty = false;
			FTime = 0; FFrameCount = 0; FFirstFrame = true;
			// The generator gets the same seed on every Reset, so runs repeat exactly, whereas
			// Unity seeds Random differently at each startup.
			Random.InitState(0);
			FKeysDown.Clear(); FKeysPending.Clear();
			QuitRequested = false;
			Advertisement.ResetForEngine();
			Application.targetFrameRate = -1;
			FDataRoot = Path.GetFullPath(dataRoot);
			PlayerPrefs.Load();
		}

		public static void RegisterScene(string name, Action build) => FScenes[name] = build;

		public static void LoadScene(string name)
		{
			if (FInFrame) FPendingScene = name;
			else DoLoadScene(name);
		}

		public static void RegisterPrefab(string path, GameObject prefab)
		{
			var t = prefab.transform;
			if (t.FParent != null) { t.FParent.FChildren.Remove(t); t.FParent = null; }
			else RemoveRoot(prefab);
			prefab.FKind = RootKind.Asset;
			FPrefabs[path] = prefab;
		}

		public static void Step()
		{
			FInFrame = true;
			FKeysDown.Clear();
			FKeysDown.UnionWith(FKeysPending);
			FKeysPending.Clear();

			if (FNextFrame.Count > 0)
			{
				var acts = FNextFrame.ToArray();
				FNextFrame.Clear();
				foreach (var a in acts) { try { a(); } catch (Exception e) { LogException(e); } }
			}
			// OnApplicationFocus(true) is sent only once, on the first Step, to behaviours awake
			// by then, and is never sent with false, whereas Unity sends it whenever the window
			// gains or loses focus.
			if (FFirstFrame)
			{
				FFirstFrame = false;
				var all = FBehaviours.ToArray();
				foreach (var b in all)
					if (b.FMessages.OnApplicationFocus != null && !b.FDestroyed && b.isActiveAndEnabled)
						try { b.FMessages.OnApplicationFocus(b, true); } catch (Exception e) { LogException(e); }
			}
			RunStarts();
			// FixedUpdate runs exactly once per Step, whereas Unity runs it zero or more times per
			// frame to keep to its fixed timestep.
			RunPhase(0);
			RunPhase(1);
			RunCoroutines();
			RunPhase(2);
			if (FPendingScene != null) { var s = FPendingScene; FPendingScene = null; DoLoadScene(s); }
			if (FDirty) { FBehaviours.RemoveAll(b => b.FDestroyed); FDirty = false; }

			FKeysDown.Clear();
			FTime += FrameTime;
			FFrameCount++;
			FInFrame = false;
		}

		public static void Run(float seconds)
		{
			double end = FTime + seconds;
			while (FTime + 1e-6 < end) Step();
		}

		public static void PressKey(KeyCode key) => FKeysPending.Add(key);

		// ===================================================== internals

		internal static void LogException(Exception e)
		{
			Log?.Invoke($"Exception: {e.GetType().FullName}: {e.Message}");
			string st = e.StackTrace;
			if (!string.IsNullOrEmpty(st)) Log?.Invoke("  " + st.Split('\n')[0].Trim());
		}

		static void Call(Action<MonoBehaviour> message, MonoBehaviour b)
		{
			if (message == null) return;
			try { message(b); } catch (Exception e) { LogException(e); }
		}

		internal static void NextFrame(Action action) => FNextFrame.Add(action);

		static void RunStarts()
		{
			while (FStartQueue.Count > 0)
			{
				var q = FStartQueue.ToArray();
				FStartQueue.Clear();
				foreach (var b in q)
				{
					b.FStartQueued = false;
					if (b.FDestroyed || b.FStarted || !b.isActiveAndEnabled) continue;
					b.FStarted = true;
					Call(b.FMessages.Start, b);
				}
			}
		}

		// A behaviour enabled during a frame takes part in the updates from the next frame on.
		static void RunPhase(int phase)
		{
			int n = FBehaviours.Count;
			for (int i = 0; i < n; i++)
			{
				var b = FBehaviours[i];
				var m = phase == 0 ? b.FMessages.FixedUpdate : phase == 1 ? b.FMessages.Update : b.FMessages.LateUpdate;
				if (m == null || !b.FStarted || b.FEnabledFrame == FFrameCount || b.FDestroyed || !b.FEnabled || !b.FGameObject.activeInHierarchy) continue;
				try { m(b); } catch (Exception e) { LogException(e); }
			}
		}

		// ----------------------------------------------------- roots and tree

		internal static void AddRoot(GameObject go, RootKind kind)
		{
			go.FKind = kind;
			if (kind == RootKind.Scene) FSceneRoots.Add(go);
			else if (kind == RootKind.Kept) FKeptRoots.Add(go);
		}

		static void RemoveRoot(GameObject go)
		{
			if (go.FKind == RootKind.Scene) FSceneRoots.Remove(go);
			else if (go.FKind == RootKind.Kept) FKeptRoots.Remove(go);
		}

		internal static IList RootList(GameObject go) => go.FKind == RootKind.Scene ? FSceneRoots : go.FKind == RootKind.Kept ? FKeptRoots : null;

		static GameObject RootOf(Transform t) { while (t.FParent != null) t = t.FParent; return t.FGameObject; }

		internal static List<GameObject> SceneRoots() => new List<GameObject>(FSceneRoots);

		internal static void SetParent(Transform t, Transform parent, bool worldPositionStays)
		{
			if (t.FParent == parent) return;
			var go = t.FGameObject;
			bool was = go.activeInHierarchy;
			Vector3 world = t.position;
			RootKind kind = RootOf(t).FKind;
			if (t.FParent != null) t.FParent.FChildren.Remove(t); else RemoveRoot(go);
			t.FParent = parent;
			if (parent != null) parent.FChildren.Add(t); else AddRoot(go, kind);
			if (worldPositionStays) t.position = world;
			bool now = go.activeInHierarchy;
			if (!was && now) Activate(go);
			else if (was && !now) Deactivate(go);
		}

		internal static void KeepOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (go == null) return;
			var root = RootOf(go.FTransform);
			if (root.FKind != RootKind.Scene) return;
			FSceneRoots.Remove(root);
			AddRoot(root, RootKind.Kept);
		}

		internal static List<T> FindAll<T>(bool firstOnly) where T : Object
		{
			var l = new List<T>();
			foreach (var list in new[] { FSceneRoots, FKeptRoots })
				foreach (var go in list.ToArray())
				{
					if (!go.FActiveSelf) continue;
					if (typeof(T) == typeof(GameObject)) { foreach (var g in go.GetComponentsInChildren<Transform>()) l.Add(g.FGameObject as T); }
					else l.AddRange(go.GetComponentsInChildren<T>());
					if (firstOnly && l.Count > 0) return l;
				}
			return l;
		}

		// ----------------------------------------------------- components and activation

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (type == typeof(Transform)) return go.FTransform;
			if (type == typeof(RectTransform)) return MakeRect(go);
			var c = (Component)Activator.CreateInstance(type);
			if (c.NeedsRectTransform) MakeRect(go);
			c.FGameObject = go;
			go.FComponents.Add(c);
			if (c is MonoBehaviour mb)
			{
				mb.FMessages = Messages.For(type);
				if (go.activeInHierarchy) Wake(mb);
			}
			return c;
		}

		// Turns the object's Transform into a RectTransform in place, keeping its place in the tree.
		static RectTransform MakeRect(GameObject go)
		{
			if (go.FTransform is RectTransform r) return r;
			var old = go.FTransform;
			var rt = new RectTransform { FGameObject = go, FParent = old.FParent, FChildren = old.FChildren, FLocalScale = old.FLocalScale, FLocalRotation = old.FLocalRotation };
			if (old.FParent != null) old.FParent.FChildren[old.FParent.FChildren.IndexOf(old)] = rt;
			foreach (var ch in rt.FChildren) ch.FParent = rt;
			go.FComponents[go.FComponents.IndexOf(old)] = rt;
			go.FTransform = rt;
			rt.localPosition = old.FLocalPosition;
			old.FDestroyed = true;
			return rt;
		}

		internal static void SetActive(GameObject go, bool value)
		{
			if (go.FDestroyed || go.FActiveSelf == value) return;
			bool was = go.activeInHierarchy;
			go.FActiveSelf = value;
			bool now = go.activeInHierarchy;
			if (!was && now) Activate(go);
			else if (was && !now) Deactivate(go);
		}

		static void Activate(GameObject go)
		{
			var comps = go.FComponents;
			for (int i = 0; i < comps.Count; i++)
			{
				if (!go.activeInHierarchy) return;
				if (comps[i] is MonoBehaviour mb) Wake(mb);
			}
			foreach (var ch in go.FTransform.FChildren.ToArray())
				if (ch.FParent == go.FTransform && ch.FGameObject.FActiveSelf && ch.FGameObject.activeInHierarchy) Activate(ch.FGameObject);
		}

		static void Wake(MonoBehaviour b)
		{
			if (b.FDestroyed) return;
			if (!b.FAwoken)
			{
				b.FAwoken = true;
				FBehaviours.Add(b);
				Call(b.FMessages.Awake, b);
			}
			if (b.FEnabled && !b.FEnableCalled && !b.FDestroyed && b.FGameObject.activeInHierarchy) Enable(b);
		}

		static void Enable(MonoBehaviour b)
		{
			b.FEnableCalled = true;
			b.FEnabledFrame = FInFrame ? FFrameCount : -1;
			if (!b.FStarted && !b.FStartQueued) { b.FStartQueued = true; FStartQueue.Add(b); }
			Call(b.FMessages.OnEnable, b);
		}

		static void Disable(MonoBehaviour b)
		{
			b.FEnableCalled = false;
			Call(b.FMessages.OnDisable, b);
		}

		static void Deactivate(GameObject go)
		{
			foreach (var c in go.FComponents.ToArray())
				if (c is MonoBehaviour mb)
				{
					if (mb.FEnableCalled) Disable(mb);
					StopCoroutines(mb);
				}
			foreach (var ch in go.FTransform.FChildren.ToArray())
				if (ch.FGameObject.FActiveSelf) Deactivate(ch.FGameObject);
		}

		internal static void SetEnabled(Behaviour b, bool value)
		{
			if (b.FEnabled == value) return;
			b.FEnabled = value;
			if (b is MonoBehaviour mb && mb.FAwoken && !mb.FDestroyed && mb.FGameObject.activeInHierarchy)
			{
				if (value && !mb.FEnableCalled) Enable(mb);
				else if (!value && mb.FEnableCalled) Disable(mb);
			}
		}

		// ----------------------------------------------------- destroy

		static void DestroyGameObject(GameObject go)
		{
			if (go.FDestroyed) return;
			if (go.activeInHierarchy) Deactivate(go);
			Kill(go);
			var t = go.FTransform;
			if (t.FParent != null) { t.FParent.FChildren.Remove(t); t.FParent = null; }
			else RemoveRoot(go);
			go.FKind = RootKind.Asset;
		}

		static void Kill(GameObject go)
		{
			foreach (var c in go.FComponents.ToArray())
			{
				if (c is MonoBehaviour mb && mb.FAwoken) { Call(mb.FMessages.OnDestroy, mb); FDirty = true; }
				c.FDestroyed = true;
			}
			go.FDestroyed = true;
			foreach (var ch in go.FTransform.FChildren.ToArray()) Kill(ch.FGameObject);
		}

		// ----------------------------------------------------- scenes

		static void DoLoadScene(string name)
		{
			foreach (var go in FSceneRoots.ToArray()) DestroyGameObject(go);
			FBehaviours.RemoveAll(b => b.FDestroyed);
			FActiveScene = name;
			if (FScenes.TryGetValue(name, out var build)) build();
			else Log?.Invoke($"Scene '{name}' couldn't be loaded because it has not been registered.");
		}

		// ----------------------------------------------------- coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!owner.FGameObject.activeInHierarchy)
			{
				Log?.Invoke($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
				return null;
			}
			var c = new Coroutine { FOwner = owner, FFrame = FInFrame ? FFrameCount : FFrameCount - 1 };
			c.FStack.Push(routine);
			FCoroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			for (int i = 0; i < FCoroutines.Count; i++) if (FCoroutines[i].FOwner == (object)owner) FCoroutines[i].FDone = true;
		}

		static void Advance(Coroutine c)
		{
			c.FWait = null;
			while (!c.FDone)
			{
				var top = c.FStack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { LogException(e); c.FDone = true; return; }
				if (c.FDone) return;
				if (!more)
				{
					c.FStack.Pop();
					if (c.FStack.Count == 0) { c.FDone = true; return; }
					continue;
				}
				if (top.Current is IEnumerator nested) { c.FStack.Push(nested); continue; }
				c.FWait = top.Current;
				return;
			}
		}

		static void RunCoroutines()
		{
			int n = FCoroutines.Count;
			for (int i = 0; i < n; i++)
			{
				var c = FCoroutines[i];
				if (c.FDone || c.FFrame == FFrameCount) continue;
				if (c.FWait is Coroutine other && !other.FDone) continue;
				// A download finishes within the frame it is waited on, so runs do not depend on network timing.
				if (c.FWait is WWW www) www.WaitDone();
				c.FFrame = FFrameCount;
				Advance(c);
			}
			FCoroutines.RemoveAll(c => c.FDone);
		}

		// ----------------------------------------------------- Instantiate

		internal static Object Clone(Object original)
		{
			var src = original as GameObject ?? ((Component)original).FGameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var root = CloneTree(src, null, map);
			root.name = src.name + "(Clone)";
			foreach (var kv in map)
				if (kv.Key is MonoBehaviour from) Serialization.CopyFields(from, (MonoBehaviour)kv.Value, map);
			AddRoot(root, RootKind.Scene);
			if (root.activeInHierarchy) Activate(root);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, GameObject parent, Dictionary<object, object> map)
		{
			var go = new GameObject(src.name, RootKind.Asset) { FActiveSelf = src.FActiveSelf };
			map[src] = go;
			foreach (var c in src.FComponents)
			{
				if (c.FDestroyed) continue;
				Component cc;
				if (c is MonoBehaviour mb)
				{
					var nb = (MonoBehaviour)Activator.CreateInstance(c.GetType());
					nb.FMessages = mb.FMessages ?? Messages.For(c.GetType());
					nb.FEnabled = mb.FEnabled;
					cc = nb;
				}
				else cc = c.CloneComponent();
				cc.FGameObject = go;
				go.FComponents.Add(cc);
				if (cc is Transform t) go.FTransform = t;
				map[c] = cc;
			}
			if (parent != null) { go.FTransform.FParent = parent.FTransform; parent.FTransform.FChildren.Add(go.FTransform); }
			foreach (var ch in src.FTransform.FChildren) CloneTree(ch.FGameObject, go, map);
			return go;
		}

		// ----------------------------------------------------- messages found by reflection, cached per type

		internal sealed class Messages
		{
			public Action<MonoBehaviour> Awake, OnEnable, OnDisable, Start, FixedUpdate, Update, LateUpdate, OnDestroy;
			public Action<MonoBehaviour, bool> OnApplicationFocus;

			static readonly Dictionary<Type, Messages> FCache = new Dictionary<Type, Messages>();

			public static Messages For(Type type)
			{
				lock (FCache)
				{
					if (FCache.TryGetValue(type, out var m)) return m;
					m = new Messages
					{
						Awake = Plain(type, "Awake"), OnEnable = Plain(type, "OnEnable"), OnDisable = Plain(type, "OnDisable"),
						Start = Plain(type, "Start"), FixedUpdate = Plain(type, "FixedUpdate"), Update = Plain(type, "Update"),
						LateUpdate = Plain(type, "LateUpdate"), OnDestroy = Plain(type, "OnDestroy"),
					};
					var f = Find(type, "OnApplicationFocus", new[] { typeof(bool) });
					if (f != null && f.ReturnType == typeof(void))
						m.OnApplicationFocus = (Action<MonoBehaviour, bool>)typeof(Messages).GetMethod(nameof(MakeBool), BindingFlags.NonPublic | BindingFlags.Static)
							.MakeGenericMethod(f.DeclaringType).Invoke(null, new object[] { f });
					FCache[type] = m;
					return m;
				}
			}

			static MethodInfo Find(Type type, string name, Type[] args)
			{
				for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					var mi = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null);
					if (mi != null) return mi;
				}
				return null;
			}

			static Action<MonoBehaviour> Plain(Type type, string name)
			{
				var mi = Find(type, name, Type.EmptyTypes);
				if (mi == null || mi.DeclaringType.ContainsGenericParameters) return null;
				// Any of the plain messages may return an IEnumerator, and sending it then starts
				// a coroutine, so an Update written that way starts a new coroutine every frame,
				// whereas Unity accepts a coroutine for Start but rejects one for Update.
				string maker = mi.ReturnType == typeof(void) ? nameof(MakeVoid) : typeof(IEnumerator).IsAssignableFrom(mi.ReturnType) ? nameof(MakeRoutine) : null;
				if (maker == null) return null;
				return (Action<MonoBehaviour>)typeof(Messages).GetMethod(maker, BindingFlags.NonPublic | BindingFlags.Static)
					.MakeGenericMethod(mi.DeclaringType).Invoke(null, new object[] { mi });
			}

			static Action<MonoBehaviour> MakeVoid<T>(MethodInfo mi) where T : class
			{
				var d = (Action<T>)Delegate.CreateDelegate(typeof(Action<T>), mi);
				return b => d((T)(object)b);
			}

			static Action<MonoBehaviour> MakeRoutine<T>(MethodInfo mi) where T : class
			{
				var d = (Func<T, IEnumerator>)Delegate.CreateDelegate(typeof(Func<T, IEnumerator>), mi);
				return b => b.StartCoroutine(d((T)(object)b));
			}

			static Action<MonoBehaviour, bool> MakeBool<T>(MethodInfo mi) where T : class
			{
				var d = (Action<T, bool>)Delegate.CreateDelegate(typeof(Action<T, bool>), mi);
				return (b, v) => d((T)(object)b, v);
			}
		}
	}

	// Copies what Unity would serialize from one MonoBehaviour to its Instantiate copy.
	static class Serialization
	{
		static readonly Dictionary<Type, FieldInfo[]> FFields = new Dictionary<Type, FieldInfo[]>();

		static FieldInfo[] Fields(Type type, Type stop)
		{
			lock (FFields)
			{
				if (FFields.TryGetValue(type, out var fs)) return fs;
				var l = new List<FieldInfo>();
				// Only public fields are gathered here, so a private field marked SerializeField
				// is not copied to the Instantiate copy, whereas Unity copies such fields as well.
				for (var t = type; t != null && t != stop && t != typeof(object); t = t.BaseType)
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
						if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && Serializable(f.FieldType))
							l.Add(f);
				return FFields[type] = l.ToArray();
			}
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || t.IsGenericType) return false;
			if (t.IsValueType && t.Namespace == "UnityEngine") return true;
			return t.IsDefined(typeof(SerializableAttribute), false);
		}

		internal static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			foreach (var f in Fields(from.GetType(), typeof(MonoBehaviour))) f.SetValue(to, Copy(f.GetValue(from), map, 0));
		}

		static object Copy(object v, Dictionary<object, object> map, int depth)
		{
			switch (v)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out var m) ? m : o;
				case string _: return v;
				case Array a:
				{
					var copy = (Array)a.Clone();
					if (!a.GetType().GetElementType().IsPrimitive)
						for (int i = 0; i < a.Length; i++) copy.SetValue(Copy(a.GetValue(i), map, depth), i);
					return copy;
				}
				case IList list when v.GetType().IsGenericType:
				{
					var copy = (IList)Activator.CreateInstance(v.GetType());
					foreach (var e in list) copy.Add(Copy(e, map, depth));
					return copy;
				}
			}
			var t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || (t.IsValueType && t.Namespace == "UnityEngine") || depth >= 10) return v;
			var n = Activator.CreateInstance(t, true);
			foreach (var f in Fields(t, null)) f.SetValue(n, Copy(f.GetValue(v), map, depth + 1));
			return n;
		}
	}
}
