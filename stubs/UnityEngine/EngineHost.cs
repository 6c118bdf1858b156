// Stand-in for the Unity player: the scene list, the player loop (Awake, OnEnable, Start, FixedUpdate,
// Update, coroutines, Invoke, LateUpdate, Destroy at the end of the frame), Instantiate and the
// host's input. A host registers scenes and assets, steps frames and feeds touches and keys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		const float Eps = 1e-4f;

		internal class Invocation { public MonoBehaviour owner; public string method; public float time, rate; }

		internal static readonly List<GameObject> s_roots = new List<GameObject>();
		internal static readonly List<Invocation> s_invokes = new List<Invocation>();
		internal static readonly Dictionary<string, Object> s_assets = new Dictionary<string, Object>();
		internal static int s_loading;
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> s_destroys = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();
		static AsyncOperation s_pendingLoad;
		static float s_fixedTime;

		public static string activeScene { get; private set; }
		public static GameObject[] roots { get { return s_roots.ToArray(); } }

		public static void RegisterScene(string name, Action build) { s_scenes[name] = build; }

		// A GameObject registered here is a prefab asset: out of the scene, it gets no lifecycle calls.
		public static void RegisterAsset(string path, Object asset)
		{
			if (asset is GameObject go)
			{
				go.m_asset = true;
				s_roots.Remove(go);
			}
			s_assets[path] = asset;
		}

		// Builds a scene's objects, then wakes them as a loaded scene is woken.
		public static void LoadScene(string name)
		{
			UnloadScene();
			activeScene = name;
			s_loading++;
			try { s_scenes[name](); }
			finally { s_loading--; }
			foreach (GameObject go in s_roots.ToArray())
				if (go.activeInHierarchy) Activate(go);
		}

		public static void UnloadScene()
		{
			foreach (GameObject go in s_roots.ToArray())
				DestroyNow(go);
		}

		internal static AsyncOperation LoadAsync(string name)
		{
			return s_pendingLoad = new AsyncOperation { m_scene = name };
		}

		public static void SetPointer(bool down, Vector2 screenPosition)
		{
			Input.s_pointer = down;
			Input.s_pointerPosition = screenPosition;
		}

		public static void HoldKey(KeyCode key) { Input.s_keys.Add(key); }

		public static void Step(float dt)
		{
			Time.frameCount++;
			Time.time += dt;
			if (s_pendingLoad != null && s_pendingLoad.allowSceneActivation)
			{
				AsyncOperation op = s_pendingLoad;
				s_pendingLoad = null;
				LoadScene(op.m_scene);
			}
			s_fixedTime += dt;
			// A large dt runs as many FixedUpdate steps as fit, with no cap, whereas Unity limits
			// catch-up in one frame by Time.maximumDeltaTime.
			while (s_fixedTime >= Time.fixedDeltaTime - Eps)
			{
				s_fixedTime -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				RunStarts();
				Broadcast("FixedUpdate");
			}
			Time.deltaTime = dt;
			RunStarts();
			Broadcast("Update");
			ProcessInvokes();
			ProcessCoroutines();
			Broadcast("LateUpdate");
			foreach (KeyValuePair<Object, float> d in s_destroys.ToArray())
			{
				if (Time.time + Eps < d.Value) continue;
				s_destroys.Remove(d);
				DestroyNow(d.Key);
			}
			Input.s_wasPointer = Input.s_pointer;
			Input.s_prevKeys.Clear();
			Input.s_prevKeys.UnionWith(Input.s_keys);
			Input.s_keys.Clear();
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in s_roots.ToArray())
				foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>())
					if (mb.enabled) list.Add(mb);
			return list;
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour mb in Behaviours())
			{
				if (mb.m_started || !mb.isActiveAndEnabled || mb.m_destroyed) continue;
				mb.m_started = true;
				if (Call(mb, "Start") is IEnumerator routine)
					StartCoroutine(mb, routine);
			}
		}

		static void Broadcast(string method)
		{
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.m_started && mb.isActiveAndEnabled && !mb.m_destroyed)
					Call(mb, method);
		}

		internal static object Call(object target, string name)
		{
			MethodInfo m;
			Type type = target.GetType();
			if (!s_methods.TryGetValue((type, name), out m))
			{
				for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				s_methods[(type, name)] = m;
			}
			if (m == null) return null;
			try { return m.Invoke(target, null); }
			catch (TargetInvocationException e) { LogException(e.InnerException); return null; }
		}

		/// <summary>
		/// Written straight to the console here, where Unity would send the exception to its own
		/// log.
		/// </summary>
		internal static void LogException(Exception e) { Console.WriteLine("Exception: " + e); }

		// ---- activation ----
		internal static void ActiveChanged(GameObject go, bool active)
		{
			if (s_loading > 0) return;
			if (active) Activate(go);
			else Deactivate(go);
		}

		static void Activate(GameObject go)
		{
			foreach (Component c in go.m_components.ToArray())
				if (go.activeInHierarchy && !c.m_destroyed) Wake(c);
			foreach (Transform t in go.transform.m_children.ToArray())
				if (t.gameObject.activeInHierarchy) Activate(t.gameObject);
		}

		static void Deactivate(GameObject go)
		{
			foreach (Component c in go.m_components.ToArray())
			{
				if (c is Behaviour b) RefreshEnabled(b);
				if (c is MonoBehaviour mb) StopCoroutines(mb);
			}
			foreach (Transform t in go.transform.m_children.ToArray())
				if (t.gameObject.m_activeSelf) Deactivate(t.gameObject);
		}

		internal static void Wake(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b == null) return;
			if (!b.m_awoken)
			{
				b.m_awoken = true;
				Call(b, "Awake");
			}
			RefreshEnabled(b);
		}

		internal static void RefreshEnabled(Behaviour b)
		{
			if (!b.m_awoken || b.m_destroyed) return;
			bool on = b.enabled && b.gameObject.activeInHierarchy;
			if (on == b.m_enabledCalled) return;
			b.m_enabledCalled = on;
			Call(b, on ? "OnEnable" : "OnDisable");
		}

		// ---- coroutines and Invoke ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine { owner = owner };
			co.stack.Push(routine);
			Advance(co);
			if (!co.done) s_coroutines.Add(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in s_coroutines)
				if ((object)co.owner == owner) co.done = true;
		}

		// Runs the coroutine up to its next yield and records what it waits for.
		static void Advance(Coroutine co)
		{
			co.resumeTime = 0f;
			co.resumeFrame = 0;
			co.waitFor = null;
			while (co.stack.Count > 0)
			{
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { LogException(e); break; }
				if (!more) { co.stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
				if (y is WaitForSeconds w) co.resumeTime = Time.time + w.m_seconds;
				else if (y is Coroutine other) co.waitFor = other;
				else co.resumeFrame = Time.frameCount + 1;
				return;
			}
			co.done = true;
		}

		static void ProcessCoroutines()
		{
			foreach (Coroutine co in s_coroutines.ToArray())
			{
				if (co.done) continue;
				if (co.owner == null || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
				if (Time.frameCount < co.resumeFrame || Time.time + Eps < co.resumeTime || (co.waitFor != null && !co.waitFor.done)) continue;
				Advance(co);
			}
			s_coroutines.RemoveAll(co => co.done);
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
		{
			s_invokes.Add(new Invocation { owner = owner, method = method, time = Time.time + time, rate = rate });
		}

		static void ProcessInvokes()
		{
			foreach (Invocation i in s_invokes.ToArray())
			{
				if (!s_invokes.Contains(i)) continue;
				if (i.owner == null) { s_invokes.Remove(i); continue; }
				if (Time.time + Eps < i.time) continue;
				if (i.rate > 0f) i.time += i.rate;
				else s_invokes.Remove(i);
				Call(i.owner, i.method);
			}
		}

		// ---- destroy ----
		internal static void Destroy(Object obj, float t)
		{
			if (obj != null) s_destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if (comp != null && !(comp is Transform))
			{
				Kill(comp);
				comp.gameObject.m_components.Remove(comp);
				return;
			}
			if (comp != null) go = comp.gameObject;
			if (go == null) { obj.m_destroyed = true; return; }
			Transform parent = go.transform.m_parent;
			if (parent != null) parent.m_children.Remove(go.transform);
			else s_roots.Remove(go);
			Teardown(go);
		}

		static void Teardown(GameObject go)
		{
			foreach (Component c in go.m_components.ToArray()) Kill(c);
			foreach (Transform t in go.transform.m_children.ToArray()) Teardown(t.gameObject);
			go.m_destroyed = true;
		}

		static void Kill(Component c)
		{
			if (c is Behaviour b && b.m_awoken)
			{
				if (b.m_enabledCalled)
				{
					b.m_enabledCalled = false;
					Call(b, "OnDisable");
				}
				Call(b, "OnDestroy");
			}
			if (c is MonoBehaviour mb) StopCoroutines(mb);
			c.m_destroyed = true;
		}

		// ---- instantiate ----
		internal static Object Instantiate(Object original, Action<GameObject> place)
		{
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy;
			s_loading++;
			try
			{
				copy = CloneTree(src, null, map);
				foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
					if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
			}
			finally { s_loading--; }
			copy.name = src.name + "(Clone)";
			s_roots.Add(copy);
			if (place != null) place(copy);
			if (s_loading == 0 && copy.activeInHierarchy) Activate(copy);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(src.name, false) { tag = src.tag, isStatic = src.isStatic };
			go.m_activeSelf = src.m_activeSelf;
			if (parent != null)
			{
				go.transform.m_parent = parent;
				parent.m_children.Add(go.transform);
			}
			map[src] = go;
			map[src.transform] = go.transform;
			foreach (Component c in src.m_components)
				if (!(c is Transform)) map[c] = go.Attach((Component)Activator.CreateInstance(c.GetType(), true));
			foreach (Transform t in src.transform.m_children)
				CloneTree(t.gameObject, go.transform, map);
			return go;
		}

		// Copies what Unity serializes: the engine's own fields and a script's public fields;
		// references inside the copied hierarchy point at the copies.
		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			for (Type t = src.GetType(); t != typeof(Component); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// A private field is copied only for engine types, so a script's private field
					// marked [SerializeField] keeps the clone's own value here, unlike in Unity,
					// which copies it.
					if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly || !(engine || f.IsPublic)) continue;
					object v = f.GetValue(src);
					if (v is Object o) v = Remap(o, map);
					else if (v is Events.UnityEventBase e) v = e.Clone(map);
					else if (v is Array a)
					{
						Type et = a.GetType().GetElementType();
						if (!(et.IsValueType || et == typeof(string) || typeof(Object).IsAssignableFrom(et))) continue;
						Array c = (Array)a.Clone();
						for (int i = 0; i < c.Length; i++)
							if (c.GetValue(i) is Object item) c.SetValue(Remap(item, map), i);
						v = c;
					}
					else if (v != null && !(f.FieldType.IsValueType || v is string)) continue;
					f.SetValue(dst, v);
				}
			}
		}

		internal static Object Remap(Object o, Dictionary<object, object> map)
		{
			object m;
			return o is null ? null : map.TryGetValue(o, out m) ? (Object)m : o;
		}
	}
}
