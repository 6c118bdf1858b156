using System;
using System.Collections;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Drives the example's scenes in this process as a player would, each test on a new save folder
/// with the game's static state set back as a new process would have it.
/// </summary>
public static class Harness
{
	const BindingFlags ANY = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;
	static bool s_registered;
	static StringWriter s_log = new StringWriter ();
	static Battle_Enemy s_lastSwiped;

	public static string Log { get { return s_log.ToString (); } }

	public static void Reset()
	{
		if (!s_registered)
		{
			Scenes.Register ();
			s_registered = true;
		}
		EngineHost.UnloadScene ();
		DG.Tweening.DOTween.KillAll ();
		UnityEngine.Random.InitState (7);
		Application.persistentDataPath = Directory.CreateTempSubdirectory ().FullName;
		SetStatic (typeof(Data_Manager), "_savedData", null);
		Data_Manager.m_tutorialDone = false;
		Data_Manager.m_killedCount = 0;
		Data_Manager.m_coinsGained = 0;
		Battle_Enemy.On_HitPlayer = null;
		Battle_Enemy.On_Beaten = null;
		SetStatic (typeof(EasyTouch), "On_Swipe", null);
		SetStatic (typeof(EasyTouch), "On_TouchUp", null);
		foreach (string counter in new string[] { "sShowAdsInterstitialCount", "sShowAdsVideoCount", "sShowAdsCrossPromotion" })
			SetStatic (typeof(GameOverPanel_Controller), counter, 0);
		SetStatic (typeof(Leaderboard_Manager), "sLeaderboard_Manager", new Leaderboard_Manager ());
		SetStatic (typeof(Ads_Manager), "sAds_Manager", new Ads_Manager ());
		SetStatic (typeof(Ads_Manager), "sNeedInitAds", true);
		((IDictionary)typeof(Social).GetField ("sBest", ANY).GetValue (null)).Clear ();
		s_log = new StringWriter ();
		Console.SetOut (s_log);
	}

	/// <summary>Starts the game in the Logo scene, after writing the save file the test asks for.</summary>
	public static void Launch(Action<FOF_Saved_Data> save = null)
	{
		Reset ();
		if (save != null)
		{
			save (Data_Manager.GetSaveData ());
			Data_Manager.Flush ();
			SetStatic (typeof(Data_Manager), "_savedData", null);
		}
		EngineHost.LoadScene ("Logo");
	}

	public static void Run(params string[] commands)
	{
		foreach (string command in commands)
			Commands.Run (command);
	}

	public static bool WaitUntil(Func<bool> condition, float seconds = 20f)
	{
		for (float t = 0; t < seconds; t += Commands.FRAME)
		{
			if (condition ())
				return true;
			EngineHost.Step (Commands.FRAME);
		}
		return condition ();
	}

	/// <summary>From the title: the tap, then the cat's jump until the slots are laid.</summary>
	public static void StartBattle()
	{
		Run ("wait 3.2", "tap", "wait 2.6");
	}

	/// <summary>The next enemy that stands on its third step, not yet swiped.</summary>
	public static Battle_Enemy WaitForHitable()
	{
		Assert.True (WaitUntil (() => {
			Battle_Enemy e = Battle_Manager.instance._hitableEnemy;
			return e != null && e.m_moveCount == 3 && (object)e != s_lastSwiped;
		}), "no hitable enemy");
		return Battle_Manager.instance._hitableEnemy;
	}

	public static void Swipe(Battle_Enemy.FromDirection direction)
	{
		Run ("swipe " + direction.ToString ().ToLower ());
	}

	public static void BeatNext()
	{
		s_lastSwiped = WaitForHitable ();
		Swipe (s_lastSwiped.m_fromDirection);
	}

	public static void PlayTutorial()
	{
		for (int i = 0; i < 4; i++)
			BeatNext ();
	}

	/// <summary>A battle without the tutorial, lost with the given kills, up to the panel's buttons.</summary>
	public static void ToGameOver(Action<FOF_Saved_Data> save = null, int kills = 0)
	{
		Launch (save);
		Data_Manager.m_tutorialDone = true;
		StartBattle ();
		for (int i = 0; i < kills; i++)
			BeatNext ();
		Assert.True (WaitUntil (() => GameOverPanel_Controller.instance != null), "no game over");
		Run ("wait 1");
	}

	public static string TextOf(string name)
	{
		return GameObject.Find (name).GetComponent<Text> ().text;
	}

	public static FOF_Saved_Data SavedFile()
	{
		return JsonFileHandler.ReadJsonFile<FOF_Saved_Data> ("SavedData.json");
	}

	public static T Get<T>(object target, string field)
	{
		return (T)target.GetType ().GetField (field, ANY).GetValue (target);
	}

	static void SetStatic(Type type, string field, object value)
	{
		type.GetField (field, ANY).SetValue (null, value);
	}
}
