/*
 * Keeps the save record as a lazily loaded static instance backed by a JSON file, plus static
 * counters for the current session. Getters go through GetSaveData, which reads the file once and
 * falls back to defaults. The coin and no-ads setters write the whole record back through Flush
 * right away.
 */
using UnityEngine;

public class Data_Manager : MonoBehaviour 
{
	public static int m_killedCount = 0;
	public static int m_coinsGained = 0;
	public static bool m_tutorialDone = false;

	static string _SAVED_DATA_FILE_NAME = "SavedData.json";

	static FOF_Saved_Data _savedData;
	public static FOF_Saved_Data GetSaveData()
	{
		if (_savedData == null) 
		{
			_savedData = JsonFileHandler.ReadJsonFile<FOF_Saved_Data> (_SAVED_DATA_FILE_NAME);
		}

		// If reading yields null, defaults are built here; they stay only in memory until the next
		// Flush writes them.
		if (_savedData == null)
		{
			_savedData = new FOF_Saved_Data();
			_savedData.catInUseIndex = 1;
			_savedData.coins = 0;
			_savedData.bestScore = 0;
			// Unlocked cats are stored as a comma-wrapped list, giving ",1," for the starting cat.
			_savedData.unlockedCats = ","+1+",";
			_savedData.noAdsPurchased = false;
			_savedData.musicEnable = true;
			_savedData.sfxEnable = true;
			_savedData.dailyGiftLastTriggerDT = System.DateTime.UtcNow.AddDays(-2);
		}
		return _savedData;
	}

	public static void Flush()
	{
		JsonFileHandler.UpdateJsonFile<FOF_Saved_Data> (_SAVED_DATA_FILE_NAME, _savedData);
	}

	public static void AddGoldCoin(int goldCoin)
	{
		GetSaveData ().coins += goldCoin;
		Flush ();
	}

	public static int GetUserGoldCoin()
	{
		return GetSaveData ().coins;
	}

	public static void PuchasedNoAds()
	{
		GetSaveData ().noAdsPurchased = true;
		Flush ();
	}


	public static bool IsNoAdsPurchased()
	{
		return GetSaveData ().noAdsPurchased;
	}

	public static bool IsBGMEnabled()
	{
		return GetSaveData ().musicEnable;
	}

	public static bool IsSFXEnabled()
	{
		return GetSaveData ().sfxEnable;
	}
}

public class FOF_Saved_Data
{
	public int catInUseIndex;
	public int coins;
	public int bestScore;
	public string unlockedCats;
	public bool noAdsPurchased;
	public bool musicEnable;
	public bool sfxEnable;
	public System.DateTime dailyGiftLastTriggerDT;
}
