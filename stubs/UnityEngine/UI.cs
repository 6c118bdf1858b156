// Stand-in for Unity's UI (Image, Text, Button) and events (UnityAction, UnityEvent with the
// persistent listeners a scene or prefab holds, which Instantiate points at the copies).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase
	{
		class PersistentCall { public Object target; public string method; public object argument; }

		List<PersistentCall> _persistent = new List<PersistentCall>();

		// What the inspector sets up: a method of a scene or prefab object, with an optional argument.
		public void AddPersistentListener(Object target, string methodName, object argument = null)
		{
			_persistent.Add(new PersistentCall { target = target, method = methodName, argument = argument });
		}

		protected void InvokePersistent()
		{
			foreach (PersistentCall call in _persistent.ToArray())
			{
				if (call.target == null) continue;
				MethodInfo m = call.target.GetType().GetMethod(call.method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				try { m.Invoke(call.target, call.argument == null ? null : new object[] { call.argument }); }
				catch (TargetInvocationException e) { EngineHost.LogException(e.InnerException); }
			}
		}

		internal UnityEventBase Clone(Dictionary<object, object> map)
		{
			UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
			foreach (PersistentCall call in _persistent)
				copy._persistent.Add(new PersistentCall { target = EngineHost.Remap(call.target, map), method = call.method, argument = call.argument });
			return copy;
		}
	}

	public class UnityEvent : UnityEventBase
	{
		UnityAction _listeners;
		public void AddListener(UnityAction call) { _listeners += call; }
		public void Invoke()
		{
			InvokePersistent();
			if (_listeners != null) _listeners();
		}
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		public float fillAmount = 1f;
		/// <summary>
		/// Empty here; in Unity this resizes the RectTransform to the sprite's native pixel size.
		/// </summary>
		public void SetNativeSize() { }
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Button : Behaviour
	{
		public bool interactable = true;
		public class ButtonClickedEvent : Events.UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}
}
