// Stand-in for Unity's Social API (Game Center): a local user and in-memory leaderboards.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		string id { get; }
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface IScore
	{
		string userID { get; }
		long value { get; }
	}
}

namespace UnityEngine
{
	public static class Social
	{
		class LocalUser : ILocalUser
		{
			public string id { get { return "local"; } }
			public bool authenticated { get; private set; }
			public void Authenticate(Action<bool> callback) { authenticated = true; callback?.Invoke(true); }
		}

		class Score : IScore { public string userID { get; set; } public long value { get; set; } }

		static readonly LocalUser sUser = new LocalUser();
		/// <summary>
		/// Boards live only in this dictionary, one best score per board, and are gone when the
		/// process ends; the Game Center boards behind Unity's Social are kept by the service.
		/// </summary>
		static readonly Dictionary<string, long> sBest = new Dictionary<string, long>();

		public static ILocalUser localUser { get { return sUser; } }

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			long best;
			bool ok = sUser.authenticated && board != null;
			if (ok && (!sBest.TryGetValue(board, out best) || score > best))
				sBest[board] = score;
			callback?.Invoke(ok);
		}

		public static void LoadScores(string board, Action<IScore[]> callback)
		{
			long best = 0;
			bool found = board != null && sBest.TryGetValue(board, out best);
			callback?.Invoke(found ? new IScore[] { new Score { userID = sUser.id, value = best } } : new IScore[0]);
		}

		public static void ShowLeaderboardUI()
		{
			foreach (KeyValuePair<string, long> e in sBest)
				Debug.Log("Leaderboard " + e.Key + ": " + e.Value);
		}
	}
}
