/*
 * Static store of ad configuration values. IpAdsManagerAndroid copies them into Java static fields
 * only when its constructor, initAdsSettings or setAdVendor runs, so changes made after that reach
 * Java only on the next such call.
 */
using UnityEngine;

namespace FenneTro.Advertisement.Api
{
    internal class IpAdsSettings
    {
        public static string AdVendor { get; set; }
        public static int BaiduAdPlayerSelfPercent { get; set; }
        public static int WandoujiaAdPlayerSelfPercent { get; set; }
        public static int ShowAdsCountGameOver { get; set; }
        public static int ShowAdsCountMainMenu { get; set; }
        public static int ShowAdsFrequencyGameOver { get; set; }
        public static int ShowAdsFrequencyMainMenu { get; set; }
        public static int LocalAdsVersionCode { get; set; }
        public static int OnlineAdsVersionCode { get; set; }
    }
}
