// Stand-in for the Umeng analytics plug-in: online parameters come from a local key=value file.
using System;
using System.Collections.Generic;
using System.IO;

namespace Umeng
{
	public static class Analytics
	{
		public static string OnlineConfigFile = Path.Combine(AppContext.BaseDirectory, "UmengOnlineConfig.txt");

		static Dictionary<string, string> sParams;

		/// <summary>
		/// Empty body in this stub, so no session is started and the key and channel are ignored,
		/// unlike the plug-in, which starts its analytics with them.
		/// </summary>
		public static void StartWithAppKeyAndChannelId(string appKey, string channelId) { }

		public static void UpdateOnlineConfig()
		{
			sParams = new Dictionary<string, string>();
			if (!File.Exists(OnlineConfigFile))
				return;
			foreach (string raw in File.ReadAllLines(OnlineConfigFile))
			{
				string line = raw.Trim();
				int eq = line.IndexOf('=');
				if (eq > 0 && !line.StartsWith("#"))
					sParams[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
			}
		}

		public static string GetConfigParamForKey(string key)
		{
			string value = null;
			if (sParams != null && key != null)
				sParams.TryGetValue(key, out value);
			return value;
		}
	}
}
