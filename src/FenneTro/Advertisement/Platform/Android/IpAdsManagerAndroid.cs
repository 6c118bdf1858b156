/*
 * Connects the ad API to a Java ad library through Unity's Android bridge. The constructor gets
 * Unity's current activity, writes every IpAdsSettings value into the Java AdPlayerSettings class,
 * then loads the Java AdsManager class and calls its static init with the activity. Each later
 * method is a static call on one of those Java classes. The show methods and the end-game dialog
 * return silently while adsManager is null.
 */
using UnityEngine;

namespace FenneTro.Advertisement.Platform.Android
{
    internal class IpAdsManagerAndroid : Api.IIpAdsManager
    {

        AndroidJavaClass adsManager;
        AndroidJavaObject activity;

        public IpAdsManagerAndroid()
        {
            AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
            // This runs while adsManager is still null, so only the Java fields are written and
            // the Java initAdsSettings call is skipped; the Java init that follows starts with the
            // values already set.
            initAdsSettings();
            adsManager = new AndroidJavaClass("com.allerix.androidads.AdsManager");
            adsManager.CallStatic("init", activity);
        }

        /// <summary>
        /// Writes only the vendor field and, unlike initAdsSettings, does not ask the Java
        /// AdsManager to reload its settings.
        /// </summary>
        public void setAdVendor()
        {
            AndroidJavaClass playerSettings = new AndroidJavaClass("com.allerix.androidads.AdPlayerSettings");
            playerSettings.SetStatic("AdVendor", Api.IpAdsSettings.AdVendor);
        }

        public void initAdsSettings()
        {
            AndroidJavaClass playerSettings = new AndroidJavaClass("com.allerix.androidads.AdPlayerSettings");
            playerSettings.SetStatic("AdVendor", Api.IpAdsSettings.AdVendor);
            playerSettings.SetStatic("ShowAdsCountGameOver", Api.IpAdsSettings.ShowAdsCountGameOver);
            playerSettings.SetStatic("ShowAdsCountMainMenu", Api.IpAdsSettings.ShowAdsCountMainMenu);
            playerSettings.SetStatic("ShowAdsFrequencyGameOver", Api.IpAdsSettings.ShowAdsFrequencyGameOver);
            playerSettings.SetStatic("ShowAdsFrequencyMainMenu", Api.IpAdsSettings.ShowAdsFrequencyMainMenu);
            playerSettings.SetStatic("LocalAdsVersionCode", Api.IpAdsSettings.LocalAdsVersionCode);
            playerSettings.SetStatic("OnlineAdsVersionCode", Api.IpAdsSettings.OnlineAdsVersionCode);
            playerSettings.SetStatic("BaiduAdPlayerSelfPercent", Api.IpAdsSettings.BaiduAdPlayerSelfPercent);
            playerSettings.SetStatic("WandoujiaAdPlayerSelfPercent", Api.IpAdsSettings.WandoujiaAdPlayerSelfPercent);
            // The null check lets this method run from the constructor before the Java class is
            // loaded.
            if (adsManager != null)
            {
                adsManager.CallStatic("initAdsSettings");
            }
        }

        public void showInsertialAdsGameOver()
        {
            if (adsManager == null)
            {
                return;
            }
            adsManager.CallStatic("showInsertialAdsGameOver");
        }

        public void showInsertialAdsMainMenu()
        {
            if (adsManager == null)
            {
                return;
            }
            adsManager.CallStatic("showInsertialAdsMainMenu");
        }

        public void showEndGameDialog()
        {
            if (adsManager == null)
            {
                return;
            }
            // Unlike the two interstitial calls, the dialog call passes the activity along.
            adsManager.CallStatic("showEndGameDialog", activity);
        }
    }
}
