// Stand-in for the ShareSDK sharing plug-in: the share menu is printed and answered at once.
using System.Collections;
using System.Collections.Generic;

namespace cn.sharesdk.unity3d
{
	public enum PlatformType { SinaWeibo, WeChatSession, WeChatTimeline, Facebook }
	public enum ContentType { Image }
	public enum MenuArrowDirection { Up }
	public enum ResponseState { Success, Fail }

	public delegate void ShareResultEvent(ResponseState state, PlatformType type, Hashtable shareInfo, Hashtable error, bool end);

	public static class ShareSDK
	{
		static bool sOpened;
		static readonly Dictionary<PlatformType, Hashtable> sConfigs = new Dictionary<PlatformType, Hashtable>();

		public static void setCallbackObjectName(string objectName) {}
		public static void open(string appKey) { sOpened = true; }
		public static void setPlatformConfig(PlatformType type, Hashtable configInfo) { sConfigs[type] = configInfo; }

		public static void showShareMenu(PlatformType[] platforms, Hashtable content, int x, int y, MenuArrowDirection direction, ShareResultEvent resultHandler)
		{
			platforms = platforms ?? new PlatformType[0];
			UnityEngine.Debug.Log("ShareSDK share menu \"" + content?["title"] + "\": " + string.Join(", ", platforms));
			if (platforms.Length == 0)
				return;
			// The result comes at once for the first listed platform. ShareSDK instead shows a
			// menu and reports the platform the user picks.
			PlatformType first = platforms[0];
			bool ok = sOpened && sConfigs.ContainsKey(first);
			Hashtable error = ok ? null : new Hashtable { { "error_msg", sOpened ? first + " is not configured" : "ShareSDK is not open" } };
			resultHandler?.Invoke(ok ? ResponseState.Success : ResponseState.Fail, first, content, error, true);
		}
	}
}
