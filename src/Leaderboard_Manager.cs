/*
 * Wraps Unity's Social API for one leaderboard through a single shared instance. Reporting a score
 * or showing the board first checks sign-in. When signed out, it records the request and
 * authenticates. On success the callback carries out the pending request and loads the board,
 * keeping the local user's own score.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class Leaderboard_Manager {

    private const string LEADERBOARD_ID = "com.garnotix.leaderborad01";

    private static Leaderboard_Manager sLeaderboard_Manager = new Leaderboard_Manager();

	private bool m_needReportScoreAfterLogin;

	private bool m_needShowLeaderboardAfterLogin;

	/// <summary>
	/// Stays -1 until a loaded board holds an entry for the local user; if several match, the last
	/// one wins.
	/// </summary>
	private long m_scoreFromLeadboard = -1;
	private long m_scoreToReport = -1;

	public static Leaderboard_Manager GetInstance() {
		return sLeaderboard_Manager;
	}

	public void Init() {
		Authenticate ();
	}

	public long GetScore() {
		return m_scoreFromLeadboard;
	}

	public void ReportScore(long score) {
		if (Social.localUser.authenticated) {
			Social.ReportScore(score, LEADERBOARD_ID, result => {} );
			Debug.Log("Leaderboard Score Reported");
		} else {
			m_needReportScoreAfterLogin = true;
			m_scoreToReport = score;
			Authenticate();
		}
	}

	public void ShowLeaderboard() {
		if (Social.localUser.authenticated) {
			Social.ShowLeaderboardUI();
			Debug.Log ("Leaderboard UI Showed");
		} else {
			m_needShowLeaderboardAfterLogin = true;
			Authenticate ();
		}
	}

	private void Authenticate() {
		Social.localUser.Authenticate (success => {
			if (success) {
				Debug.Log ("Game Center is Fine");
				
				if (m_needReportScoreAfterLogin) {
					Social.ReportScore(m_scoreToReport, LEADERBOARD_ID, result => {} );
					Debug.Log("Leaderboard Score Reported");
				}

				if (m_needShowLeaderboardAfterLogin) {
					Social.ShowLeaderboardUI();
					Debug.Log ("Leaderboard UI Showed");
				}

				Social.LoadScores(LEADERBOARD_ID, scores => {
					// Only the local user's own entry is kept.
					foreach (IScore score in scores) {
						if (score.userID != Social.localUser.id)
							continue;
						m_scoreFromLeadboard = score.value;
						Debug.Log("m_scoreFromLeadboard = " + m_scoreFromLeadboard);
					}
				});
			} else {
				Debug.Log ("Game Center is Not Good");
			}

			// Both flags are cleared even on failure, so a failed sign-in drops the pending score
			// or board request.
			m_needReportScoreAfterLogin = false;
			m_needShowLeaderboardAfterLogin = false;
		});
	}
}
