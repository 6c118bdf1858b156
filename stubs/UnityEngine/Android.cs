// Stand-in for Unity's Android Java bridge: static fields kept in memory, calls printed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		static readonly Dictionary<string, Dictionary<string, object>> sStatics = new Dictionary<string, Dictionary<string, object>>();
		readonly string mClassName;

		/// <summary>
		/// Only the class name is stored here; Unity's constructor creates a Java object of that
		/// class, which fails when the class does not exist.
		/// </summary>
		public AndroidJavaObject(string className) { mClassName = className; }

		public override string ToString() { return mClassName; }

		Dictionary<string, object> Statics()
		{
			Dictionary<string, object> fields;
			if (!sStatics.TryGetValue(mClassName, out fields))
				sStatics[mClassName] = fields = new Dictionary<string, object>();
			return fields;
		}

		public void SetStatic<T>(string fieldName, T value) { Statics()[fieldName] = value; }

		public T GetStatic<T>(string fieldName)
		{
			Dictionary<string, object> fields = Statics();
			object value;
			if (!fields.TryGetValue(fieldName, out value) && mClassName == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
				fields[fieldName] = value = new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");
			return value is T ? (T)value : default(T);
		}

		public void CallStatic(string methodName, params object[] args)
		{
			string joined = args == null ? "null" : string.Join(", ", Array.ConvertAll(args, a => a == null ? "null" : a.ToString()));
			Debug.Log(GetType().Name + " " + mClassName + "." + methodName + "(" + joined + ")");
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) {}
	}
}
