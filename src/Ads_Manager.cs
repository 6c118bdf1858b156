/*
 * Wraps two ad paths behind one shared instance: Unity Ads for rewarded video, and the
 * IpAdsManager layer for interstitials and the end-game dialog. Init starts both once per process.
 * Interstitial settings come from remote config parameters read through Umeng.Analytics. They are
 * applied lazily on the first ShowInterstitial call and retried on later calls until all five
 * values parse.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

public class Ads_Manager
{
	/// <summary>
	/// Static, so Init runs its body once per process even if it is called from several scenes.
	/// </summary>
	private static bool sNeedInitAds = true;

	private static Ads_Manager sAds_Manager = new Ads_Manager();

	public static Ads_Manager GetInstance()
	{
		return sAds_Manager;
	}

	/*Unity广告*/
	private const string mUnityAdsId = "UNITY_ADS_GAME_ID";

	/*应用下载墙, 游戏结束页显示广告次数*/
	private const string mAdsCountGameOver = "FOF_ADS_COUNT_GAMEOVER";
	/*应用下载墙, 游戏结束页显示广告频率*/
	private const string mAdsFrequencyGameOver = "FOF_ADS_FREQUENCY_GAMEOVER";
	/*广告的在线版本*/
	private const string mAdsOnlineVersion = "FOF_ADS_ONLINE_VERSION";
	/*百度自有视频广告播放比例*/
	private const string mAdsBaiduSelfPercent = "FOF_ADS_BAIDU_SELF_PERCENT";
	/*豌豆荚自有视频广告播放比例*/
	private const string mAdsWandoujiaSelfPercent = "FOF_ADS_WANDOUJIA_SELF_PERCENT";

	/*广告本地版本*/
	private const int mAdsLocalVersion = 1;
	/*广告供应商*/
	private const string mAdVendor = "baidu";

	/*是否初始化了广告设置*/
	private bool mInitAdsSettingsSucceeded = false;

	/// <summary>
	/// Must run before any show call; the vendor is assigned to IpAdsSettings before setAdVendor
	/// and init are called.
	/// </summary>
	public void Init()
	{
		if (sNeedInitAds)
		{
			sNeedInitAds = false;

			if (Advertisement.isSupported) {
				// The second argument turns Unity Ads test mode off.
				Advertisement.Initialize (mUnityAdsId, false);
			}

			FenneTro.Advertisement.Api.IpAdsSettings.AdVendor = mAdVendor;
			FenneTro.Advertisement.Api.IpAdsManager.Instance.setAdVendor ();
			FenneTro.Advertisement.Api.IpAdsManager.Instance.init ();
		}
	}

	/// <summary>
	/// Parses five remote integers in turn. The first missing (null), non-numeric or out-of-range
	/// value returns false at once. Values already assigned stay in place, and the fixed settings
	/// and initAdsSettings below are skipped.
	/// </summary>
	private bool InitAdsSettings()
	{
		try
		{
			FenneTro.Advertisement.Api.IpAdsSettings.ShowAdsCountGameOver =
				int.Parse(Umeng.Analytics.GetConfigParamForKey(mAdsCountGameOver));
		} 
		catch (ArgumentNullException)
		{
			return false;
		}
		catch (FormatException) 
		{
			return false;
		}
		catch (OverflowException) 
		{
			return false;
		}

		try
		{
			FenneTro.Advertisement.Api.IpAdsSettings.ShowAdsFrequencyGameOver = 
				int.Parse(Umeng.Analytics.GetConfigParamForKey(mAdsFrequencyGameOver));
		} 
		catch (ArgumentNullException)
		{
			return false;
		}
		catch (FormatException)
		{
			return false;
		}
		catch (OverflowException)
		{
			return false;
		}

		try
		{
			FenneTro.Advertisement.Api.IpAdsSettings.OnlineAdsVersionCode = 
				int.Parse(Umeng.Analytics.GetConfigParamForKey(mAdsOnlineVersion));
		} 
		catch (ArgumentNullException)
		{
			return false;
		}
		catch (FormatException)
		{
			return false;
		}
		catch (OverflowException)
		{
			return false;
		}
		
		try
		{
			FenneTro.Advertisement.Api.IpAdsSettings.BaiduAdPlayerSelfPercent = 
				int.Parse(Umeng.Analytics.GetConfigParamForKey(mAdsBaiduSelfPercent));
		} 
		catch (ArgumentNullException)
		{
			return false;
		}
		catch (FormatException)
		{
			return false;
		}
		catch (OverflowException)
		{
			return false;
		}
		
		try
		{
			FenneTro.Advertisement.Api.IpAdsSettings.WandoujiaAdPlayerSelfPercent = 
				int.Parse(Umeng.Analytics.GetConfigParamForKey(mAdsWandoujiaSelfPercent));
		} 
		catch (ArgumentNullException)
		{
			return false;
		}
		catch (FormatException)
		{
			return false;
		}
		catch (OverflowException)
		{
			return false;
		}

		// Reached only when all five values parsed; the main-menu count and frequency are fixed
		// here rather than read remotely.
		FenneTro.Advertisement.Api.IpAdsSettings.AdVendor = mAdVendor;
		FenneTro.Advertisement.Api.IpAdsSettings.ShowAdsCountMainMenu = 3;
		FenneTro.Advertisement.Api.IpAdsSettings.ShowAdsFrequencyMainMenu = 1;
		FenneTro.Advertisement.Api.IpAdsSettings.LocalAdsVersionCode = mAdsLocalVersion;

		FenneTro.Advertisement.Api.IpAdsManager.Instance.initAdsSettings ();

		return true;
	}

	public bool ShowInterstitial()
	{
		// A false result is retried on every call, so config that arrives later is still picked
		// up; the interstitial is requested whether or not setup succeeded.
		if (!mInitAdsSettingsSucceeded)
		{
			mInitAdsSettingsSucceeded = InitAdsSettings();
		}
		
		return FenneTro.Advertisement.Api.IpAdsManager.Instance.showInsertialAdsGameOver ();
	}

	public bool HasRewardVideo()
	{
		// Null asks about the default placement, the same one Show uses below.
		return Advertisement.IsReady (null);
	}

	private static Action<ShowResult> af;

	/// <summary>
	/// Returns true when a video was started, not when it was watched. The reward is granted only
	/// from the callback and only on ShowResult.Finished, so skipped or failed views give nothing.
	/// </summary>
	public bool ShowRewardVideo()
	{
		if (Advertisement.IsReady (null))
		{
			ShowOptions options = new ShowOptions();
			options.resultCallback = result => {
				if (result == ShowResult.Finished)
				{
					/*玩家观看视频完成, 则奖励玩家游戏币*/ 
					if (GameOverPanel_Controller.instance != null)
					{
						GameOverPanel_Controller.instance.RewardVideoFinished();
					}
					else
					{
						Debug.Log("GameOverPanel_Controller.instanc is null");
					}
				}

			};

			Advertisement.Show (null, options);
			return true;
		}

		return false;
	}

	public void showEndGameDialog()
	{
		FenneTro.Advertisement.Api.IpAdsManager.Instance.showEndGameDialog ();
	}
}
