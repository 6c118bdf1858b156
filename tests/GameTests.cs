/*
 * xUnit tests drive the game through Harness: scenes run in this process, simulated time moves
 * with "wait", "tap", "swipe" and "click" commands, and results are read from scene objects,
 * private fields fetched by reflection and the JSON save file. ConfigAndSaveTests cover config
 * lookups and the save round trip. BattleTests follow the title, tutorial, scoring, difficulty,
 * super art, loss and game-over buttons. ComponentTests place single components in a running Main
 * scene. Every test except the config lookup one begins with Harness.Reset, directly or through
 * Launch or ToGameOver, because the game keeps static state that the tests share.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Harness;

public class ConfigAndSaveTests
{
	[Fact]
	public void ConfigFileReaderGivesValuesAndNullForMissingKeysOrSections()
	{
		// Reads the config files with no scene loaded; a missing key or a missing section gives
		// null rather than an exception.
		Assert.Equal ("1", ConfigFileReader.ReadBattleConfig ("ENEMY", "move_distance"));
		Assert.Equal ("Shadow", ConfigFileReader.ReadCatConfig ("CAT2", "name_in_eng"));
		Assert.Equal ("10000", ConfigFileReader.ReadIAPStoreConfig ("GoldCoin", "gold_coin_count_2"));
		Assert.Null (ConfigFileReader.ReadBattleConfig ("ENEMY", "no_such_key"));
		Assert.Null (ConfigFileReader.ReadGlobalConfig ("NO_SUCH_SECTION", "cool_down_in_sec"));
	}

	[Fact]
	public void SaveDataStartsWithDefaultsAndAChangeSurvivesAReloadFromTheFile()
	{
		// Reset points the save folder at a new empty temp folder, so GetSaveData finds no file
		// and returns defaults, and nothing is written until something saves.
		Reset ();
		FOF_Saved_Data data = Data_Manager.GetSaveData ();
		Assert.Equal (1, data.catInUseIndex);
		Assert.Equal (",1,", data.unlockedCats);
		Assert.True (data.musicEnable && data.sfxEnable && !data.noAdsPurchased);
		Assert.Null (SavedFile ());

		// The date changes only the cached object; AddGoldCoin then writes the whole object, so
		// the reload shows both 0 + 25 = 25 coins and the date, checking that a UTC DateTime
		// survives the JSON round trip.
		data.dailyGiftLastTriggerDT = new DateTime (2026, 3, 4, 5, 6, 7, DateTimeKind.Utc);
		Data_Manager.AddGoldCoin (25);
		FOF_Saved_Data reloaded = SavedFile ();
		Assert.Equal (25, reloaded.coins);
		Assert.Equal (data.dailyGiftLastTriggerDT, reloaded.dailyGiftLastTriggerDT);
	}
}

public class BattleTests
{
	/// <summary>
	/// The running Battle_Manager, read afresh each time because each launch builds new scene
	/// objects.
	/// </summary>
	static Battle_Manager Battle { get { return Battle_Manager.instance; } }

	[Fact]
	public void SplashHoldsTwoSecondsThenMainIsActive()
	{
		// The Logo scene holds for two seconds: at 1.9 s it is still active, and at 2.1 s Main has
		// taken over.
		Launch ();
		Run ("wait 1.9");
		Assert.Equal ("Logo", EngineHost.activeScene);
		Run ("wait 0.2");
		Assert.Equal ("Main", EngineHost.activeScene);
	}

	[Fact]
	public void LaunchPlaysMusicPlacesTheSavedCatAndTakesATapAfterOneSecond()
	{
		// The callback runs before the Logo scene loads and its changes are flushed to the file,
		// so Main reads cat 2 from disk rather than from the cache.
		Launch (d => { d.catInUseIndex = 2; d.unlockedCats = ",1,2,"; });
		Run ("wait 2.3");
		Assert.True (Audio_Manager.instance._bgmAS.isPlaying);
		Assert.Equal (2, Battle_Player.instance.catIndex);
		Assert.Equal (-9f, Battle_Player.instance.transform.position.y, 2);
		// The pattern accepts either level prefab, so the check does not depend on which
		// background the seeded random pick chooses.
		Assert.Matches ("^Prefab_Level[12]\\(Clone\\)$", GameObject.Find ("BattleBackground").transform.GetChild (0).name);
		// Main is active from about 2 s, so the tap at 2.3 s comes too early and the cat stays at
		// y = -9; the tap at 4.3 s is accepted and the cat jumps to 0.
		Run ("tap", "wait 2");
		Assert.Equal (-9f, Battle_Player.instance.transform.position.y, 2);
		Run ("tap", "wait 2");
		Assert.Equal (0f, Battle_Player.instance.transform.position.y, 2);
	}

	[Fact]
	public void LaunchKeepsMusicOffWhenTheSaveSaysSo()
	{
		// With music off in the save, the BGM source is never started on launch.
		Launch (d => d.musicEnable = false);
		Run ("wait 2.3");
		Assert.False (Audio_Manager.instance._bgmAS.isPlaying);
	}

	[Fact]
	public void TapMakesTheCatJumpInAndLaysThirteenSlots()
	{
		Launch ();
		// StartBattle taps at 3.2 s, well past the one-second gate, then waits 2.6 s for the jump;
		// the camera ends at y = 0 and 13 slot objects are laid.
		StartBattle ();
		Assert.Equal (0f, Camera.main.transform.position.y, 2);
		Assert.NotNull (GameObject.Find ("BattleCanvas/BattleUI"));
		Assert.Equal (13, GameObject.Find ("BattleObjects/Slots").transform.childCount);
	}

	[Fact]
	public void TutorialSendsOneEnemyFromEachSideBeatenOnlyByTheMatchingSwipe()
	{
		Launch ();
		StartBattle ();
		// Enemy i comes from order[i] with the hand tip tips[i]; wrong[i] is the opposite
		// direction of each.
		string[] tips = { "TipsR2L", "TipsL2R", "TipsU2D", "TipsD2U" };
		Battle_Enemy.FromDirection[] order = { Battle_Enemy.FromDirection.Left, Battle_Enemy.FromDirection.Right, Battle_Enemy.FromDirection.Up, Battle_Enemy.FromDirection.Down };
		Battle_Enemy.FromDirection[] wrong = { Battle_Enemy.FromDirection.Right, Battle_Enemy.FromDirection.Left, Battle_Enemy.FromDirection.Down, Battle_Enemy.FromDirection.Up };
		for (int i = 0; i < 4; i++)
		{
			Battle_Enemy enemy = WaitForHitable ();
			Assert.Equal (order [i], enemy.m_fromDirection);
			Assert.NotNull (GameObject.Find ("BattleObjects/HandTips/" + tips [i]));
			// A swipe against the enemy leaves _tutorialCounter at i; only BeatNext, which swipes
			// the enemy's own direction, moves it to i + 1.
			Swipe (wrong [i]);
			Run ("wait 0.2");
			Assert.Equal (i, Get<int> (Battle, "_tutorialCounter"));
			BeatNext ();
			Run ("wait 0.1");
			Assert.Equal (i + 1, Get<int> (Battle, "_tutorialCounter"));
		}
		// Once the fourth tutorial enemy is beaten the Masks object is gone, and normal spawning
		// must produce an enemy within 5 s.
		Assert.Null (GameObject.Find ("BattleObjects/Masks"));
		Assert.True (WaitUntil (() => Battle._enemies.Count > 0, 5f));
	}

	[Fact]
	public void BattleBeatsOnlyTheEnemyOnItsThirdStepForScorePowerAndCoins()
	{
		Launch ();
		StartBattle ();
		PlayTutorial ();
		Run ("wait 1");
		Image power = GameObject.Find ("PowerBar/Value").GetComponent<Image> ();
		// The four tutorial kills leave the power bar empty.
		Assert.Equal (0f, power.fillAmount);

		// An enemy on its second step ignores a swipe, even in its own direction: it stays in
		// _enemies and the score stays 0.
		Assert.True (WaitUntil (() => Battle._enemies.Count > 0 && ((Battle_Enemy)Battle._enemies [0]).m_moveCount == 2));
		Battle_Enemy early = (Battle_Enemy)Battle._enemies [0];
		Swipe (early.m_fromDirection);
		Assert.True (Battle._enemies.Contains (early));
		Assert.Equal ("0", TextOf ("Score"));

		// BeatNext waits for the third step: one kill gives score 1 and a fill between 0.2 and
		// 0.25; two more give score 3, some coins and a smoke puff.
		BeatNext ();
		Assert.False (Battle._enemies.Contains (early));
		Assert.Equal ("1", TextOf ("Score"));
		Assert.InRange (power.fillAmount, 0.2f, 0.25f);
		for (int i = 0; i < 2; i++)
			BeatNext ();
		Assert.Equal ("3", TextOf ("Score"));
		Assert.NotEqual ("0", TextOf ("Coins/Text"));
		Assert.NotNull (GameObject.Find ("FX_SmokePuffs(Clone)"));
	}

	[Fact]
	public void EnemyStepsLightTheirSlotAndClearThePreviousOne()
	{
		Launch ();
		StartBattle ();
		PlayTutorial ();
		Assert.True (WaitUntil (() => Battle._enemies.Count > 0));
		Battle_Enemy enemy = (Battle_Enemy)Battle._enemies [0];
		// Battle_Slot holds one static slot array per side; the enemy's direction picks the lane
		// to inspect.
		Battle_Slot[] lane = enemy.m_fromDirection == Battle_Enemy.FromDirection.Up ? Battle_Slot.Up
			: enemy.m_fromDirection == Battle_Enemy.FromDirection.Down ? Battle_Slot.Down
			: enemy.m_fromDirection == Battle_Enemy.FromDirection.Left ? Battle_Slot.Left : Battle_Slot.Right;
		Func<int, float> lit = i => lane [i].transform.Find ("HighLight").GetComponent<SpriteRenderer> ().color.a;
		// On step s the enemy lights lane[3 - s] and darkens lane[4 - s]: step 1 lights slot 2,
		// step 2 lights slot 1 and clears 2, step 3 lights slot 0 and clears 1, and a kill clears
		// slot 0.
		for (int step = 1; step <= 3; step++)
		{
			Assert.True (WaitUntil (() => enemy.m_moveCount == step));
			Assert.Equal (1f, lit (3 - step));
			if (step > 1)
				Assert.Equal (0f, lit (4 - step));
		}
		BeatNext ();
		Assert.Equal (0f, lit (0));
	}

	[Fact]
	public void DifficultyRisesAtTheNextLevelsKillThresholdAndTicksShorten()
	{
		Launch ();
		StartBattle ();
		PlayTutorial ();
		// The kill count is set directly to 8, so the test expects the ninth kill to raise
		// _currentLv to 1 and the tenth to raise it to 2.
		Battle.m_killedCount = 8;
		BeatNext ();
		Assert.Equal (1, Get<int> (Battle, "_currentLv"));
		BeatNext ();
		Assert.Equal (2, Get<int> (Battle, "_currentLv"));
		float shortest = Battle.m_tickInterval;
		// The smallest interval seen after each of six more kills must be below 1 s but not under
		// 0.6 s.
		for (int i = 0; i < 6; i++)
		{
			BeatNext ();
			shortest = Math.Min (shortest, Battle.m_tickInterval);
		}
		Assert.InRange (shortest, 0.6f, 0.999f);
	}

	[Fact]
	public void SuperArtDefeatsEveryEnemyPausesTicksAndGivesControlBack()
	{
		Launch ();
		StartBattle ();
		PlayTutorial ();
		int kills = 0;
		// Kills fill the power bar until the FX_Super effect appears; && stops the loop at once on
		// the effect, and kills++ < 8 allows at most eight kills.
		while (GameObject.Find ("FX_Super(Clone)") == null && kills++ < 8)
			BeatNext ();
		Assert.NotNull (GameObject.Find ("FX_Super(Clone)"));
		// Within 3 s the battle pauses and every enemy is cleared, then the effect ends; a later
		// kill changing the score shows control came back.
		Assert.True (WaitUntil (() => !Get<bool> (Battle, "_duringBattle"), 3f));
		Assert.Empty (Battle._enemies);
		Assert.True (WaitUntil (() => GameObject.Find ("FX_Super(Clone)") == null, 3f));
		string score = TextOf ("Score");
		BeatNext ();
		Assert.NotEqual (score, TextOf ("Score"));
	}

	[Fact]
	public void AnEnemyBeatenDuringItsFourthStepFliesOffWithoutHittingTheCat()
	{
		Launch ();
		// With the tutorial marked done, enemies arrive at once and the wait can target a fourth
		// step.
		Data_Manager.m_tutorialDone = true;
		StartBattle ();
		Assert.True (WaitUntil (() => Battle._hitableEnemy != null && Battle._hitableEnemy.m_moveCount == 4));
		Battle_Enemy late = Battle._hitableEnemy;
		// A swipe on the fourth step still beats the enemy: the cat is not hit, and 0.6 s later
		// the enemy is 8 units from the origin.
		Swipe (late.m_fromDirection);
		Run ("wait 0.6");
		Assert.False (Battle._gameOver);
		Assert.Equal (8f, late.transform.position.magnitude, 2);
	}

	[Fact]
	public void BattleTimingReadsTheDottedConfigUnderACommaDecimalCulture()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		// Under de-DE the comma is the decimal separator, so a dotted value such as 0.1 parsed
		// with the current culture would not give 0.1; the test expects 1 and 0.1 anyway.
		CultureInfo.CurrentCulture = new CultureInfo ("de-DE");
		try
		{
			Launch ();
			Data_Manager.m_tutorialDone = true;
			StartBattle ();
			Assert.Equal (1f, Battle.m_tickInterval);
			Assert.Equal (0.1f, Get<float> (Battle_Player.instance, "_attackWaitValue"));
			Assert.True (WaitUntil (() => Battle._enemies.Count > 0 && ((Battle_Enemy)Battle._enemies [0]).m_moveCount == 1));
			Run ("wait 0.25");
			// An enemy on its first step is expected 3 units from the origin 0.25 s later.
			Assert.Equal (3f, ((Battle_Enemy)Battle._enemies [0]).transform.position.magnitude, 2);
		}
		finally
		{
			// Restored in finally so that later tests, which share the process, run under the
			// original culture.
			CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void FourthStepEndsTheBattleAndThePanelShowsScoreBestRecordAndSavedCoins()
	{
		Launch ();
		StartBattle ();
		PlayTutorial ();
		for (int i = 0; i < 3; i++)
			BeatNext ();
		// Coins are read before the loss, so the panel and the save file must match the count at
		// the moment of defeat.
		string coins = TextOf ("Coins/Text");
		Assert.True (WaitUntil (() => Battle._gameOver));
		Run ("wait 0.08");
		// 80 ms after the loss the battle mask is already more than half opaque.
		Assert.True (GameObject.Find ("BattleUI/Mask").GetComponent<Image> ().color.a > 0.5f);
		Assert.True (WaitUntil (() => GameOverPanel_Controller.instance != null));
		Run ("wait 1");
		// After a further second the cat has been knocked more than 5 units away; a fresh save has
		// best 0, so a score of 3 is also the best and a new record.
		Assert.True (Battle_Player.instance.transform.position.magnitude > 5f);
		Assert.Equal ("3", TextOf ("ScoreText"));
		Assert.Equal ("3", TextOf ("BestText"));
		Assert.True (GameObject.Find ("NewRecord").GetComponent<Image> ().enabled);
		Assert.Equal (coins, TextOf ("GameOverPanel/Coins/Text"));
		Assert.Equal (int.Parse (coins), SavedFile ().coins);
		Assert.Null (GameObject.Find ("BattleObjects"));
	}

	[Fact]
	public void FightBtnStartsAgainWithoutTutorialAndReturnBtnGoesBackToTheTitle()
	{
		ToGameOver ();
		// ToGameOver marked the tutorial done, so FightBtn's new battle lays slots without Masks
		// and spawns enemies within 3 s; no swipes are made, so it is lost again.
		Run ("click FightBtn", "wait 1.5");
		Assert.NotNull (GameObject.Find ("BattleObjects/Slots"));
		Assert.Null (GameObject.Find ("BattleObjects/Masks"));
		Assert.True (WaitUntil (() => Battle._enemies.Count > 0, 3f));
		Assert.True (WaitUntil (() => GameOverPanel_Controller.instance != null));
		Run ("wait 1", "click ReturnBtn", "wait 2");
		// ReturnBtn brings back the title: InitPanel fully visible, the cat at y = -9 again, and
		// BattleObjects gone.
		Assert.Equal (1f, GameObject.Find ("InitPanel").GetComponent<CanvasGroup> ().alpha);
		Assert.Equal (-9f, Battle_Player.instance.transform.position.y, 2);
		Assert.Null (GameObject.Find ("BattleObjects"));
	}

	[Fact]
	public void MusicAndSfxTogglesSwitchAndAreSaved()
	{
		ToGameOver ();
		// Each click flips its setting, swaps the toggle's On and Off children and saves at once,
		// so SavedFile sees both flags false.
		Run ("click MusicToggle", "click SFXToggle");
		Assert.False (Audio_Manager.instance._bgmAS.isPlaying);
		Assert.NotNull (GameObject.Find ("MusicToggle/Off"));
		Assert.Null (GameObject.Find ("SFXToggle/On"));
		Assert.False (SavedFile ().musicEnable || SavedFile ().sfxEnable);
		Run ("click MusicToggle");
		// Turning music on again restarts the BGM and saves the flag.
		Assert.True (Audio_Manager.instance._bgmAS.isPlaying && SavedFile ().musicEnable);
	}
}

public class ComponentTests
{
	[Fact]
	public void SpriteAnimatePlaysItsFramesThenEndsOrLoops()
	{
		Launch ();
		// Each component test waits 2.2 s so that Main is loaded before objects are created.
		Run ("wait 2.2");
		GameObject once = UnityEngine.Object.Instantiate (Resources.Load<GameObject> ("Prefab/FX/FX_SmokePuffs"));
		GameObject loop = UnityEngine.Object.Instantiate (Resources.Load<GameObject> ("Prefab/Prefab_CoinFlop"));
		loop.GetComponent<SpriteAnimate> ().m_loop = true;
		Sprite[] frames = once.GetComponent<SpriteAnimate> ().m_sprites;
		// The play-once puff shows frame 0 when spawned and a later frame 0.1 s on, and by 0.4 s
		// it has destroyed itself; the coin flop, with m_loop set, is still alive.
		Assert.Same (frames [0], once.GetComponent<SpriteRenderer> ().sprite);
		Run ("wait 0.1");
		Assert.NotSame (frames [0], once.GetComponent<SpriteRenderer> ().sprite);
		Run ("wait 0.3");
		Assert.True (once == null);
		Assert.True (loop != null);
	}

	[Fact]
	public void CameraShakerMovesTheCameraAndReturnsIt()
	{
		Launch ();
		Run ("wait 2.2");
		Vector3 start = Camera.main.transform.position;
		// Within 0.1 s the camera has left its start height; by the end of the 0.4 s of waiting,
		// Done is set and y is back within three decimals.
		CameraShaker.ShakeCamera (0.3f, Vector2.up, 0.4f);
		Run ("wait 0.1");
		Assert.NotEqual (start.y, Camera.main.transform.position.y);
		Run ("wait 0.3");
		Assert.True (CameraShaker.Done);
		Assert.Equal (start.y, Camera.main.transform.position.y, 3);
	}

	[Fact]
	public void SmoothFollowKeepsTheCameraOnItsTargetInsideTheLevel()
	{
		Launch ();
		Run ("wait 2.2");
		GameObject target = new GameObject ("Target");
		GameObject cam = new GameObject ("FollowCamera");
		cam.AddComponent<Camera> ();
		SmoothFollow follow = cam.AddComponent<SmoothFollow> ();
		follow.Target = target.transform;
		target.transform.position = new Vector3 (0, 3, 0);
		Run ("wait 3");
		// A target at y = 3 is reached within 3 s.
		Assert.Equal (3f, cam.transform.position.y, 1);
		target.transform.position = new Vector3 (0, 100, 0);
		Run ("wait 3");
		// A target at y = 100 is not followed past 12.8 - 5 = 7.8, the bound the test expects.
		Assert.Equal (12.8f - 5f, cam.transform.position.y, 1);
	}

	[Fact]
	public void SpriteNumberHandlerLaysOutOneDigitImagePerDigit()
	{
		Launch ();
		Run ("wait 2.2");
		SpriteNumberHandler number = new GameObject ("Number").AddComponent<SpriteNumberHandler> ();
		// Show(407) makes one child per digit, so the middle child is SpriteNumber0 and the last
		// sits at local x = 70.
		number.Show (407);
		Assert.Equal (3, number.transform.childCount);
		Assert.Equal ("SpriteNumber0", number.transform.GetChild (1).name);
		Assert.Equal (70f, number.transform.GetChild (2).localPosition.x);
		number.Show (5);
		// The 0.02 s step gives the old digit objects a frame to go before the children are
		// counted.
		Run ("wait 0.02");
		Assert.Equal (1, number.transform.childCount);
		Assert.Equal ("SpriteNumber5", number.transform.GetChild (0).name);
	}
}
