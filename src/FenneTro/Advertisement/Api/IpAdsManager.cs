/*
 * Singleton wrapper that forwards ad requests to a platform implementation. The Instance getter
 * creates it on first read. init() must run first: it creates the Android implementation once, and
 * until then every other method does nothing, with the two show methods returning false. Later
 * init calls keep the existing implementation.
 */
using UnityEngine;

namespace FenneTro.Advertisement.Api
{
    internal class IpAdsManager
    {

        IIpAdsManager manager;

        public IpAdsManager()
        {
        }

        static IpAdsManager sManager = null;

        public static IpAdsManager Instance
        {

            get
            {
                if (sManager == null)
                {
                    sManager = new IpAdsManager();
                }
                return sManager;
            }
        }

        /// <summary>
        /// Constructing the Android implementation already pushes IpAdsSettings to Java and starts
        /// the Java ad manager, so fill in the settings before the first init call.
        /// </summary>
        public void init()
        {
            if (manager == null)
            {
                manager = new FenneTro.Advertisement.Platform.Android.IpAdsManagerAndroid();
            }
        }
        public void setAdVendor()
        {
            if (manager == null)
            {
                return;
            }
            manager.setAdVendor();
        }

        public void initAdsSettings()
        {
            if (manager == null)
            {
                return;
            }
            manager.initAdsSettings();
        }

        /// <summary>
        /// Returns true whenever init has run, which means the call was forwarded, not that an ad
        /// was actually shown.
        /// </summary>
        public bool showInsertialAdsMainMenu()
        {
            if (manager == null)
            {
                return false;
            }
            manager.showInsertialAdsMainMenu();
            return true;
        }

        public bool showInsertialAdsGameOver()
        {
            if (manager == null)
            {
                return false;
            }
            manager.showInsertialAdsGameOver();
            return true;
        }


        public void showEndGameDialog()
        {
            if (manager == null)
            {
                return;
            }
            manager.showEndGameDialog();
        }
    }
}
