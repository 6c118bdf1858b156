// Stand-in for the Unity engine's runtime services: Time, Input, Screen, Application, Debug and
// Resources. Time and input are driven by the host through EngineHost.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		/// <summary>
		/// Fixed at 0.02 with no setter here, while in Unity this value can be assigned.
		/// </summary>
		public static float fixedDeltaTime { get { return 0.02f; } }
		public static int frameCount { get; internal set; }
	}

	public enum KeyCode { None = 0, Escape = 27 }

	public enum TouchPhase { }

	public static class Input
	{
		internal static bool s_pointer, s_wasPointer;
		internal static Vector2 s_pointerPosition;
		internal static readonly HashSet<KeyCode> s_keys = new HashSet<KeyCode>(), s_prevKeys = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get { return s_pointerPosition; } }
		/// <summary>
		/// Ignores the button number, where Unity tells mouse buttons apart.
		/// </summary>
		public static bool GetMouseButton(int button) { return s_pointer; }
		public static bool GetMouseButtonDown(int button) { return s_pointer && !s_wasPointer; }
		public static bool GetKey(KeyCode key) { return s_keys.Contains(key); }
		public static bool anyKeyDown
		{
			get
			{
				foreach (KeyCode k in s_keys)
					if (!s_prevKeys.Contains(k)) return true;
				return GetMouseButtonDown(0);
			}
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Always 720 by 1280 here, where Unity reports the real screen size.
		/// </summary>
		public static int width { get { return 720; } }
		public static int height { get { return 1280; } }
	}

	public static class Application
	{
		static string s_persistentDataPath;
		public static int targetFrameRate { get; set; }
		// The save folder: ./save under the working folder unless a host points it elsewhere.
		public static string persistentDataPath
		{
			get { return s_persistentDataPath ?? Path.Combine(Environment.CurrentDirectory, "save"); }
			set { s_persistentDataPath = value; }
		}
		public static AsyncOperation LoadLevelAsync(string levelName) { return EngineHost.LoadAsync(levelName); }
		/// <summary>
		/// Only logs the address here; Unity opens it.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class Resources
	{
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		// Host-registered assets by path; text assets from the Resources folder beside the build.
		public static Object Load(string path, Type type)
		{
			Object asset;
			if (!EngineHost.s_assets.TryGetValue(path, out asset) && type == typeof(TextAsset))
			{
				string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
				if (File.Exists(file))
					EngineHost.s_assets[path] = asset = new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
			}
			if (asset is GameObject go && typeof(Component).IsAssignableFrom(type))
				return go.GetComponent(type);
			return type.IsInstanceOfType(asset) ? asset : null;
		}
	}
}
