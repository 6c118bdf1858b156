/*
 * Tests for the panels reached from the game-over screen and for the ad, leaderboard, share and
 * store bridges behind them. Most start with Harness.ToGameOver, which skips the tutorial, loses a
 * battle with the given kills and waits for the panel. Results are read from UI text, the JSON
 * save file and the console log that Reset captures afresh for each run. Ad calls and shares are
 * checked by counting or finding lines that the bridges write to that log. The social tests go
 * through the in-memory Social boards, which Reset clears. The ad settings test swaps the online
 * config file that Umeng.Analytics reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Harness;

public class AdsTests
{
	/// <summary>
	/// Splitting on the text gives one more piece than there are matches: two matches split the log
	/// into three pieces, so Count is 2.
	/// </summary>
	static int Count(string text) { return Log.Split (text).Length - 1; }

	[Fact]
	public void GameOverAsksForAnInterstitialButNotWhenBackFromAnotherPanel()
	{
		ToGameOver ();
		// The panel requests one interstitial when it first opens.
		Assert.Equal (1, Count ("AdsManager.showInsertialAdsGameOver()"));
		// Going to the cat house and back brings the panel back without a second request.
		Run ("click CatHouseBtn", "wait 1", "click ReturnBtn", "wait 2");
		Assert.NotNull (GameOverPanel_Controller.instance);
		Assert.Equal (1, Count ("AdsManager.showInsertialAdsGameOver()"));
	}

	[Fact]
	public void NoInterstitialOnceNoAdsWasBought()
	{
		ToGameOver (d => d.noAdsPurchased = true);
		// Counting the bare method name catches any form of the interstitial call, and with no-ads
		// bought there is none.
		Assert.Equal (0, Count ("showInsertialAdsGameOver"));
	}

	[Fact]
	public void OnlineAdSettingsArePushedOnlyWhenEveryKeyIsThereAsANumber()
	{
		ToGameOver ();
		// With the shipped online config the settings are pushed once, and the Android side reads
		// 3 for ShowAdsCountGameOver.
		Assert.Equal (1, Count ("AdsManager.initAdsSettings()"));
		Assert.Equal (3, new AndroidJavaClass ("com.allerix.androidads.AdPlayerSettings").GetStatic<int> ("ShowAdsCountGameOver"));
		string server = Umeng.Analytics.OnlineConfigFile;
		string[] lines = File.ReadAllLines (server);
		try
		{
			// Two broken copies are tried: one without the FOF_ADS_ONLINE_VERSION line, and one
			// whose FOF_ADS_WANDOUJIA line holds a word instead of a number.
			foreach (string[] broken in new string[][] {
				lines.Where (l => !l.StartsWith ("FOF_ADS_ONLINE_VERSION")).ToArray (),
				lines.Select (l => l.StartsWith ("FOF_ADS_WANDOUJIA") ? "FOF_ADS_WANDOUJIA_SELF_PERCENT=many" : l).ToArray () })
			{
				// The copy goes into the current save folder; ToGameOver's Reset then moves
				// persistentDataPath to a new folder but leaves this file and path in place.
				Umeng.Analytics.OnlineConfigFile = Path.Combine (Application.persistentDataPath, "online.txt");
				File.WriteAllLines (Umeng.Analytics.OnlineConfigFile, broken);
				ToGameOver ();
				// Reset starts a new log, so these counts cover only this run: no settings are
				// pushed, but the interstitial is still requested.
				Assert.Equal (0, Count ("AdsManager.initAdsSettings()"));
				Assert.Equal (1, Count ("AdsManager.showInsertialAdsGameOver()"));
			}
		}
		finally
		{
			// Points back at the shipped file so that later tests read the valid config.
			Umeng.Analytics.OnlineConfigFile = server;
		}
	}

	[Fact]
	public void AdBonusBtnPlaysARewardVideoForAHundredCoins()
	{
		ToGameOver (d => d.coins = 5);
		// 5 saved coins plus 100 for the reward video make 105, both in the file and on the panel,
		// and the button is removed after use.
		Run ("click AdBonusBtn");
		Assert.Equal (105, SavedFile ().coins);
		Assert.Equal ("105", TextOf ("GameOverPanel/Coins/Text"));
		Assert.Null (GameObject.Find ("AdBonusBtn"));
	}

	[Fact]
	public void OtherGamePromotionOpensItsLink()
	{
		ToGameOver ();
		// The Application stub logs "OpenURL" followed by the address, which is how the link is
		// seen; the promotion is then removed.
		Run ("click OtherGamePromotion");
		Assert.Contains ("OpenURL http://android.myapp.com/", Log);
		Assert.Null (GameObject.Find ("OtherGamePromotion"));
	}

	[Fact]
	public void EscapeAsksTheAdBridgeForTheEndGameDialog()
	{
		Launch ();
		// At 2.3 s Main is up, and Escape reaches the ad bridge's end-game dialog.
		Run ("wait 2.3", "key Escape");
		Assert.Contains ("AdsManager.showEndGameDialog(", Log);
	}
}

public class SocialTests
{
	const string BOARD = "com.garnotix.leaderborad01";

	[Fact]
	public void LeaderboardRaisesTheBestScoreReportsANewRecordAndShowsTheBoard()
	{
		// The callback runs before the scene loads: it signs in the local user and reports 50 to
		// the board, and the test expects the game to take 50 as its best and save it.
		ToGameOver (d => {
			Social.localUser.Authenticate (ok => { });
			Social.ReportScore (50, BOARD, ok => { });
		});
		Assert.Equal ("50", TextOf ("BestText"));
		Assert.Equal (50, SavedFile ().bestScore);

		// Reset cleared the boards, so after a loss with two kills the board's best is the game's
		// report of 2.
		ToGameOver (null, 2);
		long best = 0;
		Social.LoadScores (BOARD, scores => best = scores [0].value);
		Assert.Equal (2, best);
		// Called directly rather than by a click; the board display is seen in the log.
		GameOverPanel_Controller.instance.LeadboradBtnProcess ();
		Assert.Contains ("Leaderboard UI Showed", Log);
	}

	[Fact]
	public void ShareOpensTheMenuWithTheFourConfiguredPlatforms()
	{
		ToGameOver ();
		// Each of the four platform names must appear in the log, along with the success message.
		GameOverPanel_Controller.instance.ShareBtnProcess ();
		foreach (string platform in new string[] { "SinaWeibo", "WeChatSession", "WeChatTimeline", "Facebook" })
			Assert.Contains (platform, Log);
		Assert.Contains ("Share Success", Log);
	}
}

public class CatHouseAndGiftTests
{
	static CatHousePanel_Item[] OpenCatHouse()
	{
		// Waits a second for the panel to open, then collects the item components under Layout in
		// child order.
		Run ("click CatHouseBtn", "wait 1");
		return GameObject.Find ("Layout").GetComponentsInChildren<CatHousePanel_Item> ();
	}

	static bool Enabled<T>(CatHousePanel_Item item, string child) where T : Behaviour
	{
		// Reads whether a named child's component is enabled; Find returns null for a missing
		// child, so the name must exist.
		return item.transform.Find (child).GetComponent<T> ().enabled;
	}

	[Fact]
	public void CatHouseSellsACatForCoinsAndTheNextBattleUsesTheChosenOne()
	{
		ToGameOver (d => d.coins = 150);
		CatHousePanel_Item[] items = OpenCatHouse ();
		// With 150 coins there are three cats; the third costs 300, and the locked second shows
		// its price instead of its name.
		Assert.Equal (3, items.Length);
		Assert.Equal ("Whiskers", items [0].transform.Find ("Name").GetComponent<Text> ().text);
		Assert.Equal ("300", items [2].transform.Find ("ClaimValue").GetComponent<Text> ().text);
		Assert.True (Enabled<Text> (items [1], "ClaimValue") && !Enabled<Text> (items [1], "Name"));

		// The trailing number picks among the same-named clones, and 3 matches items[2]: the
		// unaffordable cat's price grows past scale 1.05 and no coins are spent.
		Run ("click Prefab_CatHouseItem(Clone) 3", "wait 0.1");
		Assert.True (items [2].transform.Find ("ClaimValue").localScale.x > 1.05f);
		Assert.Equal (150, SavedFile ().coins);

		// Buying the second cat takes 150 - 50 = 100 coins, unlocks it, selects it and saves all
		// three changes.
		Run ("wait 1", "click Prefab_CatHouseItem(Clone) 2");
		FOF_Saved_Data saved = SavedFile ();
		Assert.Equal (50, saved.coins);
		Assert.Equal (",1,2,", saved.unlockedCats);
		Assert.Equal (2, saved.catInUseIndex);
		Assert.Equal ("50", TextOf ("CatHousePanel/Coins/Text"));
		Assert.True (Enabled<Text> (items [1], "Name"));

		// The next battle started from FightBtn uses the newly chosen cat 2.
		Run ("click ReturnBtn", "wait 1.5", "click FightBtn", "wait 1");
		Assert.Equal (2, Battle_Player.instance.catIndex);
	}

	[Fact]
	public void CatLockListKeepsTheSavedCatsAndChoosingAnOwnedCatSavesIt()
	{
		ToGameOver (d => { d.unlockedCats = ",1,3,"; d.catInUseIndex = 3; });
		CatHousePanel_Item[] items = OpenCatHouse ();
		// With ",1,3," saved, the second item (cat 2) still shows its claim icon while the third
		// does not, and the third wears the chosen pad sprite.
		Assert.True (Enabled<Image> (items [1], "ClaimIcon"));
		Assert.False (Enabled<Image> (items [2], "ClaimIcon"));
		Assert.Same (CatHousePanel_Controller.instance.m_padSprite1Chosen, items [2].GetComponent<Image> ().sprite);
		// Choosing an owned cat saves index 1 and gives the third item back the plain pad sprite.
		Run ("click Prefab_CatHouseItem(Clone) 1");
		Assert.Equal (1, SavedFile ().catInUseIndex);
		Assert.Same (CatHousePanel_Controller.instance.m_padSprite1, items [2].GetComponent<Image> ().sprite);
	}

	/// <summary>
	/// The wheel's mask is enabled while the cooldown runs.
	/// </summary>
	static bool Masked { get { return GameObject.Find ("DailyGiftPanelGrp/Mask").GetComponent<Image> ().enabled; } }

	[Fact]
	public void DailyGiftSpinAddsTheWeightedPieceAndStartsTheCooldown()
	{
		ToGameOver ();
		Run ("click DailyBonusBtn", "wait 1");
		DailyGiftPanel_Controller wheel = DailyGiftPanel_Controller.instance;
		// The weights are expected as configured.
		Assert.Equal (new int[] { 30, 55, 75, 85, 91, 96, 99, 100 }, Get<int[]> (wheel, "_piecesWeigth"));
		Assert.False (Masked);

		// A spin settles within 13 s: the chosen piece's value becomes the coin total (from 0),
		// the trigger time is saved as now, the mask comes on and the countdown starts at 23:59.
		Run ("click SpinBtn", "wait 13");
		int prize = Get<DailyGiftPanel_Piece[]> (wheel, "_pieces") [Get<int> (wheel, "_chosenIndex")].m_value;
		Assert.Equal (prize, SavedFile ().coins);
		Assert.InRange ((DateTime.UtcNow - SavedFile ().dailyGiftLastTriggerDT).TotalSeconds, 0, 60);
		Assert.Equal (prize.ToString (), TextOf ("DailyGiftPanelGrp/Coins/Text"));
		Assert.True (Masked);
		Assert.StartsWith ("23:59:", TextOf ("CountDown"));

		// A second spin during the cooldown pays nothing, and ReturnBtn goes back to the game-over
		// panel.
		Run ("click SpinBtn", "wait 11");
		Assert.Equal (prize, SavedFile ().coins);
		Run ("click ReturnBtn", "wait 1.5");
		Assert.NotNull (GameOverPanel_Controller.instance);
	}

	[Fact]
	public void DailyGiftCountsDownAndSpinsAgainWhenTheCooldownEnds()
	{
		// The last gift was 86400 - 120 seconds ago, so 120 s remain: after the 1 s wait the
		// countdown reads 00:01:5x, and a spin pays nothing.
		ToGameOver (d => d.dailyGiftLastTriggerDT = DateTime.UtcNow.AddSeconds (-86400 + 120));
		Run ("click DailyBonusBtn", "wait 1");
		Assert.True (Masked);
		Assert.StartsWith ("00:01:5", TextOf ("CountDown"));
		Run ("click SpinBtn", "wait 11");
		Assert.Equal (0, SavedFile ().coins);
		// Once the 120 s pass the mask lifts, and the next spin pays.
		Run ("wait 120");
		Assert.False (Masked);
		Run ("click SpinBtn", "wait 13");
		Assert.True (SavedFile ().coins > 0);
	}

	[Fact]
	public void DailyGiftCooldownFromAFutureTimeIsAtMostOnePeriod()
	{
		// A trigger time three days ahead still shows no more than 23:59:5x, so the wait is capped
		// at one day.
		ToGameOver (d => d.dailyGiftLastTriggerDT = DateTime.UtcNow.AddDays (3));
		Run ("click DailyBonusBtn", "wait 1");
		Assert.StartsWith ("23:59:5", TextOf ("CountDown"));
	}
}

public class StoreTests
{
	[Fact]
	public void CoinStoreShowsPacksPricesAndBonusesAndAnswersUnpaid()
	{
		ToGameOver (d => d.coins = 10);
		// Opened by a direct call; the store lists three packs with counts, prices and bonus
		// labels, and 10 coins.
		GameOverPanel_Controller.instance.ShopBtnProcess ();
		Run ("wait 1");
		Assert.Equal ("10", TextOf ("GoldCoinCountText"));
		string[] counts = { "1500", "4000", "10000" }, prices = { "$0.99", "$1.99", "$2.99" }, bonuses = { "+0%", "+87%", "+92%" };
		for (int i = 0; i < 3; i++)
		{
			Assert.Equal (counts [i], TextOf ("CoinCount" + i));
			Assert.Equal (prices [i], TextOf ("PackagePrice" + i));
			Assert.Equal (bonuses [i], TextOf ("PackageSalesInfo" + i));
		}
		// Buying a pack and restoring both end in a cancelled market purchase in the log, so coins
		// and no-ads stay unchanged.
		Run ("click GoldCoinPackageButton1", "click RestoreBtn", "wait 1");
		Assert.Contains ("onMarketPurchaseCancelled", Log);
		Assert.Equal (10, SavedFile ().coins);
		Assert.False (SavedFile ().noAdsPurchased);
		Run ("click BackBtn", "wait 2");
		// Back on the panel, NoAdBtnProcess also leaves no-ads unbought.
		GameOverPanel_Controller.instance.NoAdBtnProcess ();
		Assert.False (Data_Manager.IsNoAdsPurchased ());
	}

	[Fact]
	public void APurchaseTheStoreReportsGrantsNoAdsOrThePacksCoins()
	{
		ToGameOver ();
		Dictionary<string, string> extra = new Dictionary<string, string> ();
		// Raising the purchase event by hand acts as a completed purchase: no_ads sets the no-ads
		// flag at once.
		StoreEvents.OnMarketPurchase ((PurchasableVirtualItem)StoreInfo.GetItemByItemId ("no_ads"), "", extra);
		Assert.True (Data_Manager.IsNoAdsPurchased ());
		GameOverPanel_Controller.instance.ShopBtnProcess ();
		Run ("wait 1");
		// GOLD_COIN_PACK_1 is the second pack, 4000 coins, so a fresh save goes from 0 to 4000;
		// the store's label shows it 1.5 s later.
		StoreEvents.OnMarketPurchase (FofSoomlaAssets.GOLD_COIN_PACK_1, "", extra);
		Assert.Equal (4000, SavedFile ().coins);
		Run ("wait 1.5");
		Assert.Equal ("4000", TextOf ("GoldCoinCountText"));
	}
}
