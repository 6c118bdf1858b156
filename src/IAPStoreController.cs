/*
 * Drives the gold-coin shop panel on top of the Soomla store. Awake creates the audio sources.
 * Start hooks the Soomla store events, finds the child UI texts and fills in market prices, coin
 * counts from the IAP config and bonus percentages. It then fades the panel in. Button handlers
 * start purchases or a restore. The store callbacks credit coins using the counts cached in Start,
 * so the purchase callback depends on Start having finished. OnDestroy removes the same five
 * handlers that Start added.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using Soomla;
using Soomla.Store;
using UnityEngine.UI;
using Umeng;

public class IAPStoreController : MonoBehaviour {

    private Text mUserGoldCoin;
    private CanvasGroup mCanvasGroup;
    private GameObject mGrayMask;

    private Text mPackagePrice0;
    private Text mPackagePrice1;
    private Text mPackagePrice2;

    /// <summary>
    /// Holds the "+N%" bonus text for each package.
    /// </summary>
    private Text mPackageSalesInfo0;			//marketing sales number, so that lower price can bring high price.
    private Text mPackageSalesInfo1;
    private Text mPackageSalesInfo2;

    private Text mCointCountText0;
    private Text mCointCountText1;
    private Text mCointCountText2;

    /// <summary>
    /// Coin amounts read from the "GoldCoin" section in Start. onMarketPurchase credits these, not
    /// the label text.
    /// </summary>
    private int mCointCount0;
    private int mCointCount1;
    private int mCointCount2;

    //audio
    private AudioSource _buttonBackSFX;
    private AudioSource _buttonPressedSFX;
    private AudioSource _coinsGainSFX;
    private AudioSource _coinsRollingSFX;

    /// <summary>
    /// Start is a coroutine so the panel can stay hidden for 0.1 s after setup and then fade in.
    /// </summary>
    IEnumerator Start()
    {
        //增加对soomla的响应–iap成功回调和用户主动退出回调
        StoreEvents.OnMarketPurchase += onMarketPurchase;
        StoreEvents.OnMarketPurchaseStarted += onMarketPurchaseStarted;
        StoreEvents.OnMarketPurchaseCancelled += onMarketPurchaseCancelled;
        StoreEvents.OnRestoreTransactionsStarted += onRestoreTransactionsStarted;
        StoreEvents.OnRestoreTransactionsFinished += onRestoreTransactionsFinished;

        // transform.Find paths must match the prefab hierarchy. A missing child makes GetComponent
        // throw before the null checks below are reached.
        mUserGoldCoin = transform.Find("GoldCoinCountText").GetComponent<Text>();
        mGrayMask = transform.Find("GrayMask").gameObject;
        mCanvasGroup = GetComponent<CanvasGroup>();
        if (mUserGoldCoin != null)
            mUserGoldCoin.text = Data_Manager.GetUserGoldCoin().ToString();
        HideGrayMask();

        //获取礼包金币数量
        mCointCountText0 = transform.Find("GoldCoinPackageButton0/CoinCount0").GetComponent<Text>();
        mCointCountText1 = transform.Find("GoldCoinPackageButton1/CoinCount1").GetComponent<Text>();
        mCointCountText2 = transform.Find("GoldCoinPackageButton2/CoinCount2").GetComponent<Text>();

        //获取礼包价格
        mPackagePrice0 = transform.Find("GoldCoinPackageButton0/PackagePrice0").GetComponent<Text>();
        mPackagePrice1 = transform.Find("GoldCoinPackageButton1/PackagePrice1").GetComponent<Text>();
        mPackagePrice2 = transform.Find("GoldCoinPackageButton2/PackagePrice2").GetComponent<Text>();

        //获取礼包优惠百分比
        mPackageSalesInfo0 = transform.Find("GoldCoinPackageButton0/SalesInfoImage0/PackageSalesInfo0").GetComponent<Text>();
        mPackageSalesInfo1 = transform.Find("GoldCoinPackageButton1/SalesInfoImage1/PackageSalesInfo1").GetComponent<Text>();
        mPackageSalesInfo2 = transform.Find("GoldCoinPackageButton2/SalesInfoImage2/PackageSalesInfo2").GetComponent<Text>();

        //将礼包价格转换为相应的文本值
        if (mPackagePrice0 != null)
            mPackagePrice0.text = GetPackagePriceWithCurrency("gold_coin_pack_0");
        if (mPackagePrice1 != null)
        {
            mPackagePrice1.text = GetPackagePriceWithCurrency("gold_coin_pack_1");
            mPackagePrice0.enabled = true;
        }
        if (mPackagePrice2 != null)
        {
            mPackagePrice2.text = GetPackagePriceWithCurrency("gold_coin_pack_2");
            mPackagePrice0.enabled = true;
        }

        // int.Parse throws if a key is missing, because the reader then returns null. That stops
        // the rest of Start, including the fade-in.
        mCointCount0 = int.Parse(ConfigFileReader.ReadIAPStoreConfig("GoldCoin", "gold_coin_count_0"));
        mCointCount1 = int.Parse(ConfigFileReader.ReadIAPStoreConfig("GoldCoin", "gold_coin_count_1"));
        mCointCount2 = int.Parse(ConfigFileReader.ReadIAPStoreConfig("GoldCoin", "gold_coin_count_2"));

        //赋值金币数量
        if (mCointCountText0 != null)
            mCointCountText0.text = mCointCount0.ToString();
        if (mCointCountText1 != null)
            mCointCountText1.text = mCointCount1.ToString();
        if (mCointCountText2 != null)
            mCointCountText2.text = mCointCount2.ToString();

        double price0 = GetPackagePrice("gold_coin_pack_0");
        price0 = 6.0;
        double price1 = GetPackagePrice("gold_coin_pack_1");
        double price2 = GetPackagePrice("gold_coin_pack_2");


        //根据price和coincount的比值来设置营销百分比
        double coinPerCurrency = mCointCount0 / price0;
        int bonusPercent0 = 0; //最低档，量少价高，不营销。

        //比较基准金额
        int bonusPercent1 = computeBonusPercent(coinPerCurrency, price1, mCointCount1);
        int bonusPercent2 = computeBonusPercent(coinPerCurrency, price2, mCointCount2);

        // Unity objects convert to bool, which is false when the reference is null or destroyed.
        if (mPackageSalesInfo0)
            mPackageSalesInfo0.text = "+" + bonusPercent0 + "%";

        if (mPackageSalesInfo1)
            mPackageSalesInfo1.text = "+" + bonusPercent1 + "%";

        if (mPackageSalesInfo2)
            mPackageSalesInfo2.text = "+" + bonusPercent2 + "%";

        // Hide sets alpha 0 and turns off raycasts, so nothing shows or takes clicks during the
        // 0.1 s wait.
        Hide();
        yield return new WaitForSeconds(0.1f);
        FadeIn();
    }

    /// <summary>
    /// The theoretical count is price times the base rate, truncated. The bonus is the extra coins
    /// as a share of the coins actually given, truncated toward zero. Example: at 10 coins per
    /// unit, a 30-unit pack giving 360 coins has theory 300, and the bonus is (60 / 360) × 100 =
    /// 16.67, shown as 16. A pack below the base rate gives a negative value.
    /// </summary>
    int computeBonusPercent(double coinPerCurrency, double price, int coinCountForUser)
    {
        int theoryCoinCountForUser = (int)(price * coinPerCurrency);


        int bonusPercent = (int)(((double)(coinCountForUser - theoryCoinCountForUser) / coinCountForUser) * 100);

        return bonusPercent;
    }

    /// <summary>
    /// Returns the store's localized price string, or "BUY" when that string is empty, such as
    /// before market prices are known. The cast assumes the item exists and is sold through the
    /// market.
    /// </summary>
    string GetPackagePriceWithCurrency(string soomlaItemId)
    {
        string packagePrice = string.Empty;

        PurchasableVirtualItem pvi = (PurchasableVirtualItem)StoreInfo.GetItemByItemId(soomlaItemId);
        packagePrice = (pvi.PurchaseType as PurchaseWithMarket).MarketItem.MarketPriceAndCurrency;

        if (packagePrice == string.Empty)
            packagePrice = "BUY";

        return packagePrice;

    }

    /// <summary>
    /// Market prices come in micros, so 4990000 becomes 4.99.
    /// </summary>
    double GetPackagePrice(string soomlaItemId)
    {
        long packagePrice = 0;

        PurchasableVirtualItem pvi = (PurchasableVirtualItem)StoreInfo.GetItemByItemId(soomlaItemId);
        packagePrice = (pvi.PurchaseType as PurchaseWithMarket).MarketItem.MarketPriceMicros;
        return packagePrice / 1000000.0;
    }

    /// <summary>
    /// The four audio sources are added here in Awake, which runs before Start and before any
    /// button can be pressed.
    /// </summary>
    void Awake()
    {
        _buttonBackSFX = gameObject.AddComponent<AudioSource>();
        _buttonBackSFX.clip = Resources.Load<AudioClip>("Audio/General/SFX_Button_Back");

        _buttonPressedSFX = gameObject.AddComponent<AudioSource>();
        _buttonPressedSFX.clip = Resources.Load<AudioClip>("Audio/General/SFX_Button_Pressed");

        _coinsGainSFX = gameObject.AddComponent<AudioSource>();
        _coinsGainSFX.clip = Resources.Load<AudioClip>("Audio/General/SFX_Coin");

        _coinsRollingSFX = gameObject.AddComponent<AudioSource>();
        _coinsRollingSFX.clip = Resources.Load<AudioClip>("Audio/General/SFX_Coin_Rolling");
    }

    void OnDestroy()
    {
        StoreEvents.OnMarketPurchase -= onMarketPurchase;
        StoreEvents.OnMarketPurchaseStarted -= onMarketPurchaseStarted;
        StoreEvents.OnMarketPurchaseCancelled -= onMarketPurchaseCancelled;
        StoreEvents.OnRestoreTransactionsStarted -= onRestoreTransactionsStarted;
        StoreEvents.OnRestoreTransactionsFinished -= onRestoreTransactionsFinished;
    }
    void Update()
    {
    }

    /// <summary>
    /// packageIndex comes from the button setup. Values other than 0 to 2 do nothing. Exceptions
    /// thrown by the store purchase are only logged.
    /// </summary>
    public void OnGoldCoinPackageButtonClicked(int packageIndex)
    {
        Audio_Manager.PlaySFX(_buttonPressedSFX);
        try
        {
            switch (packageIndex)
            {
                case 0:
                    StoreInventory.BuyItem(FofSoomlaAssets.GOLD_COIN_PACK_0.ItemId);
                    break;
                case 1:
                    StoreInventory.BuyItem(FofSoomlaAssets.GOLD_COIN_PACK_1.ItemId);
                    break;
                case 2:
                    StoreInventory.BuyItem(FofSoomlaAssets.GOLD_COIN_PACK_2.ItemId);
                    break;
                default:
                    break;
            }
        }
        catch (System.Exception e)
        {
            Debug.Log("SOOMLA/UNITY " + e.Message);
        }
    }

    public void OnRestorePurchaseButtonClicked()
    {
        Audio_Manager.PlaySFX(_buttonPressedSFX);
        SoomlaStore.RestoreTransactions();
    }

    public void OnBackButtonClicked()
    {

        Audio_Manager.PlaySFX(_buttonBackSFX);
        Hide();
        if (mCanvasGroup == null)
            return;

        // Hide has already set alpha to 0. DOFade(1).From() therefore animates alpha from 1 down
        // to 0 over 0.5 s. After that the scene loads, and this object is destroyed one second
        // later.
        mCanvasGroup.DOFade(1, 0.5f).From().OnComplete(() => { Game_Manager.LoadScene(Game_Manager.FOFScene.GameOverPanel); Destroy(gameObject, 1.0f); });
    }

    public void FadeIn()
    {
        Show();
        // Show has already set alpha to 1, so From() animates it from 0 up to 1 over 0.5 s.
        mCanvasGroup.DOFade(0, 0.5f).From();
    }

    public void Show()
    {
        if (mCanvasGroup == null)
            return;
        mCanvasGroup.alpha = 1.0f;
        mCanvasGroup.blocksRaycasts = true;
    }

    public void Hide()
    {
        if (mCanvasGroup == null)
            return;
        mCanvasGroup.alpha = 0.0f;
        mCanvasGroup.blocksRaycasts = false;
    }

    ///////////Soomla Callback////////
    //when purchase successfully, increase the gold coins of user.
    public void onMarketPurchase(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra)
    {
        // These item IDs must match the Soomla item IDs used for prices in Start. Any other item
        // ID credits nothing, but the counter still animates.
        switch (pvi.ItemId)
        {
            case "gold_coin_pack_0":
                Data_Manager.AddGoldCoin(mCointCount0);
                break;
            case "gold_coin_pack_1":
                Data_Manager.AddGoldCoin(mCointCount1);
                break;
            case "gold_coin_pack_2":
                Data_Manager.AddGoldCoin(mCointCount2);
                break;
            default:
                break;
        }
        if (mUserGoldCoin != null)
        {
            Audio_Manager.PlaySFX(_coinsRollingSFX);
            // DOText scrambles numerals while it rolls the label to the new total over one second.
            mUserGoldCoin.DOText(Data_Manager.GetUserGoldCoin().ToString(), 1.0f, false, ScrambleMode.Numerals, null);
        }
    }

    public void onMarketPurchaseStarted(PurchasableVirtualItem pvi)
    {
        Debug.Log("SOOMLA/UNITY In onMarketPurchaseStarted Callback");
    }

    public void onMarketPurchaseCancelled(PurchasableVirtualItem pvi)
    {
        Debug.Log("SOOMLA/UNITY In onMarketPurchaseCancelled Callback");
    }

    public void onRestoreTransactionsStarted()
    {
    }

    public void onRestoreTransactionsFinished(bool success)
    {
        // Data_Manager.PuchasedNoAds is called only when the restore reports success.
        if (success)
        {
            Data_Manager.PuchasedNoAds();
        }
    }

    private void ShowGrayMask()
    {
        if (mGrayMask == null)
            return;
        mGrayMask.SetActive(true);
    }

    private void HideGrayMask()
    {
        if (mGrayMask == null)
            return;
        mGrayMask.SetActive(false);
    }
}
