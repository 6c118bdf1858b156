namespace FenneTro.Advertisement.Api
{
    /// <summary>
    /// The platform ad manager that IpAdsManager forwards to.
    /// </summary>
    internal interface IIpAdsManager
    {
        void setAdVendor();
        void initAdsSettings();
        void showInsertialAdsMainMenu();
        void showInsertialAdsGameOver();
        void showEndGameDialog();
    }
}
