// Stand-in for the Unity engine's object model: Object, GameObject, Component, Transform,
// Behaviour and MonoBehaviour, with the attributes and yield instructions the scripts use.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool m_destroyed;
		[NonSerialized] string m_name;

		public virtual string name { get { return m_name; } set { m_name = value; } }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = a is null || a.m_destroyed, bNull = b is null || b.m_destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return o is Object other ? this == other : (o == null && m_destroyed); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		/// <summary>
		/// Gives only the name here, while Unity's Object.ToString adds the type in brackets after
		/// the name.
		/// </summary>
		public override string ToString() { return name; }

		public static void Destroy(Object obj, float t = 0f) { EngineHost.Destroy(obj, t); }
		public static T Instantiate<T>(T original) where T : Object { return (T)EngineHost.Instantiate(original, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)EngineHost.Instantiate(original, go => { go.transform.position = position; go.transform.rotation = rotation; });
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true;
		internal bool m_asset;
		public string tag = "Untagged";
		public bool isStatic;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool root)
		{
			this.name = name;
			// Every object gets a RectTransform here, where Unity gives a plain Transform to
			// objects that are not UI, so a cast to RectTransform succeeds on any object in this
			// stub.
			Attach(new RectTransform());
			if (root)
				EngineHost.s_roots.Add(this);
		}

		public Transform transform { get { return (Transform)m_components[0]; } }
		public bool activeInHierarchy
		{
			get
			{
				if (m_destroyed || !m_activeSelf) return false;
				Transform p = transform.parent;
				return p == null ? !m_asset : p.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (m_activeSelf == value) return;
			bool was = activeInHierarchy;
			m_activeSelf = value;
			if (was != activeInHierarchy)
				EngineHost.ActiveChanged(this, !was);
		}

		internal Component Attach(Component c)
		{
			c.m_gameObject = this;
			m_components.Add(c);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			Component c = Attach((Component)Activator.CreateInstance(type, true));
			if (EngineHost.s_loading == 0 && activeInHierarchy)
				EngineHost.Wake(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponentInChildren<T>() { T[] all = GetComponentsInChildren<T>(); return all.Length > 0 ? all[0] : default(T); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> found = new List<T>();
			Collect(this, includeInactive, found);
			return found.ToArray();
		}
		static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (Component c in go.m_components)
				if (c is T t) found.Add(t);
			foreach (Transform child in go.transform.m_children.ToArray())
				Collect(child.gameObject, includeInactive, found);
		}

		// By name, or by a path whose first name may stand anywhere; active objects only.
		public static GameObject Find(string name)
		{
			int slash = name.IndexOf('/');
			string first = slash < 0 ? name : name.Substring(0, slash);
			foreach (GameObject root in EngineHost.s_roots.ToArray())
				foreach (Transform t in root.GetComponentsInChildren<Transform>())
				{
					if (t.name != first) continue;
					Transform found = slash < 0 ? t : t.Find(name.Substring(slash + 1));
					if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
				}
			return null;
		}

		public static GameObject FindWithTag(string tag)
		{
			foreach (GameObject root in EngineHost.s_roots.ToArray())
				foreach (Transform t in root.GetComponentsInChildren<Transform>())
					if (t.gameObject.tag == tag) return t.gameObject;
			return null;
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject m_gameObject;
		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.transform; } }
		public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }
		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
	}

	public class Transform : Component
	{
		[NonSerialized] internal Transform m_parent;
		[NonSerialized] internal readonly List<Transform> m_children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get { return m_parent; } set { SetParent(value); } }
		public int childCount { get { return m_children.Count; } }
		public Transform GetChild(int index) { return m_children[index]; }

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			if (m_parent != null) m_parent.m_children.Remove(this);
			else EngineHost.s_roots.Remove(gameObject);
			m_parent = p;
			if (p != null) p.m_children.Add(this);
			else EngineHost.s_roots.Add(gameObject);
			if (!worldPositionStays) return;
			position = pos;
			rotation = rot;
			Vector3 ps = p == null ? Vector3.one : p.lossyScale;
			localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
		}
		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

		public Vector3 TransformPoint(Vector3 v)
		{
			v = localPosition + localRotation * Vector3.Scale(localScale, v);
			return m_parent == null ? v : m_parent.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 v)
		{
			if (m_parent != null) v = m_parent.InverseTransformPoint(v);
			v = Quaternion.Inverse(localRotation) * (v - localPosition);
			return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
		}

		public Vector3 position
		{
			get { return m_parent == null ? localPosition : m_parent.TransformPoint(localPosition); }
			set { localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return m_parent == null ? localRotation : m_parent.rotation * localRotation; }
			set { localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}
		public Vector3 lossyScale { get { return m_parent == null ? localScale : Vector3.Scale(m_parent.lossyScale, localScale); } }

		// A path of child names below this transform; inactive children are found too.
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.m_children.Find(c => c.name == part && !c.m_destroyed);
				if (t == null) return null;
			}
			return t;
		}
		public Transform FindChild(string path) { return Find(path); }
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;
		/// <summary>
		/// Taken as localPosition here; in Unity it is measured from the anchor reference point, so
		/// it matches localPosition only for some anchor and pivot settings.
		/// </summary>
		public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
	}

	public class Behaviour : Component
	{
		[NonSerialized] internal bool m_awoken, m_enabledCalled, m_started;
		bool m_enabled = true;
		public bool enabled
		{
			get { return m_enabled; }
			set { if (m_enabled == value) return; m_enabled = value; EngineHost.RefreshEnabled(this); }
		}
		public bool isActiveAndEnabled { get { return m_enabled && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartCoroutine(this, routine); }
		/// <summary>
		/// A name with no matching parameterless method does nothing when it comes due, whereas
		/// Unity logs an error that the method could not be called.
		/// </summary>
		public void Invoke(string methodName, float time) { EngineHost.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineHost.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke(string methodName) { EngineHost.s_invokes.RemoveAll(i => i.owner == (object)this && i.method == methodName); }
	}

	public sealed class WaitForSeconds
	{
		internal float m_seconds;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal float resumeTime;
		internal int resumeFrame;
		internal Coroutine waitFor;
		internal bool done;
	}

	public sealed class AsyncOperation
	{
		internal string m_scene;
		public bool allowSceneActivation = true;
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		/// <summary>
		/// The type is dropped, so AddComponent adds nothing for it, unlike Unity, which adds the
		/// required component along with the script.
		/// </summary>
		public RequireComponent(Type type) { }
	}
}
