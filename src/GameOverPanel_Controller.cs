/*
 * Drives the game-over panel: it shows the last run's score, best score and coins, saves the
 * results, and reacts to its buttons. Awake finds child UI elements by path, adds four
 * AudioSources and moves two buttons onto placeholder spots. Start sets the toggles and
 * purchase-related UI, subscribes to Soomla store events and starts the FadeIn coroutine. FadeIn
 * merges leaderboard and local best scores, banks gained coins and raises OnFadeInDone, which may
 * show an interstitial. Static counters outlive each panel instance and space out the reward-video
 * button and cross-promotion offer across game-overs.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class GameOverPanel_Controller : MonoBehaviour {

	private const int FREQUNCY_SHOW_ADS_INTERSTITIAL = 1;
	private const int FREQUNCY_SHOW_ADS_Video = 3;
	private const int FREQUNCY_SHOW_ADS_CROSS_PROMOTION = 3;


	/// <summary>
	/// Set in Awake, so the most recently awakened panel wins.
	/// </summary>
	public static GameOverPanel_Controller instance = null;
	/// <summary>
	/// Awake subscribes FadeInAnimationFinished here, so raising this at the end of FadeIn leads to
	/// the interstitial check.
	/// </summary>
	public UnityAction OnFadeInDone;
	/// <summary>
	/// Indexed in Start by the saved cat index minus one.
	/// </summary>
	public Sprite[] m_catHeadSprites;

	private CanvasGroup _canvasGrp;
	private GameObject _grayMask;
	private Button _noAdBtn;
	private Button _leaderBoardBtn;
	private Button _shopBtn;
	private Button _catHouseBtn;
	private Button _dailyBonusBtn;
	private Button _shareBtn;
	private Text _score;
	private Text _best;
	private Text _coins;
	private Image _newRecord;
	private Transform _adBonusBtn;
	private Transform _otherGamePromotion;
	private Image _catHouseIcon;
	private Transform _musicToggle;
	private Transform _sfxToggle;

	/// <summary>
	/// Static, so these counts carry over when the panel is destroyed and created again after later
	/// runs.
	/// </summary>
	private static int sShowAdsInterstitialCount = 0;
	private static int sShowAdsVideoCount = 0;
	private static int sShowAdsCrossPromotion = 0;

	private AudioSource _buttonBackSFX;
	private AudioSource _buttonPressedSFX;
	private AudioSource _coinRollingSFX;
	private AudioSource _purchasedSFX;

	private Transform _catHousePlaceHolderTransform;
	private Transform _dailyBonusPlaceHolderTransform;

	void Awake () {

		instance = this;

		//Add Listener
		OnFadeInDone += FadeInAnimationFinished;

		//Find GameObject
		_canvasGrp = this.GetComponent<CanvasGroup>();
		_score = this.transform.FindChild ("ScoreArea/ScoreText").GetComponent<Text> ();
		_best = this.transform.FindChild ("ScoreArea/BestText").GetComponent<Text> ();
		_coins = this.transform.FindChild ("Coins/Text").GetComponent<Text> ();
		_adBonusBtn = this.transform.FindChild ("AdBonusBtn");
		_otherGamePromotion = this.transform.FindChild ("OtherGamePromotion");
		_catHouseIcon = this.transform.FindChild ("CatHouseBtn/Icon").GetComponent<Image> ();
		_musicToggle = this.transform.FindChild ("MusicToggle");
		_sfxToggle = this.transform.FindChild ("SFXToggle");
		_newRecord = this.transform.FindChild ("ScoreArea/NewRecord").GetComponent<Image> ();

		//Add AudioSource
		_buttonBackSFX = this.gameObject.AddComponent<AudioSource> ();
		// Each AudioSource is a component of this panel's own GameObject, so it is destroyed along
		// with the panel.
		_buttonBackSFX.clip = Resources.Load ("Audio/General/SFX_Button_Back", typeof(AudioClip)) as AudioClip;

		_buttonPressedSFX = this.gameObject.AddComponent<AudioSource> ();
		_buttonPressedSFX.clip = Resources.Load ("Audio/General/SFX_Button_Pressed", typeof(AudioClip)) as AudioClip;

		_coinRollingSFX = this.gameObject.AddComponent<AudioSource> ();
		_coinRollingSFX.clip = Resources.Load ("Audio/General/SFX_Coin_Rolling", typeof(AudioClip)) as AudioClip;

		_purchasedSFX = this.gameObject.AddComponent<AudioSource> ();
		_purchasedSFX.clip = Resources.Load ("Audio/General/SFX_Purchase", typeof(AudioClip)) as AudioClip;

		_noAdBtn = this.transform.FindChild ("NoAdBtn").GetComponent<Button> ();
		_catHousePlaceHolderTransform = this.transform.FindChild ("CatHousePlaceHoder");
		_dailyBonusPlaceHolderTransform = this.transform.FindChild ("DailyBonusPlaceHolder");
			

		_leaderBoardBtn = this.transform.FindChild ("LeaderBoardBtn").GetComponent<Button> ();
		_shopBtn = this.transform.FindChild ("ShopBtn").GetComponent<Button> ();
		_catHouseBtn = this.transform.FindChild ("CatHouseBtn").GetComponent<Button> ();
		_dailyBonusBtn = this.transform.FindChild ("DailyBonusBtn").GetComponent<Button> ();
		_shareBtn = this.transform.FindChild ("ShareBtn").GetComponent<Button> ();
		//Hide unused button

		if (_leaderBoardBtn != null) {
			_leaderBoardBtn.gameObject.SetActive (false);
		}

		if (_shopBtn != null) {
			_shopBtn.gameObject.SetActive (false);
		}

		if (_noAdBtn != null) {
			_noAdBtn.gameObject.SetActive (false);
		}

		if (_shareBtn != null) {
			_shareBtn.gameObject.SetActive (false);
		}

		//Set Place Holder
		if (_catHouseBtn != null && _catHousePlaceHolderTransform != null) {
			// Both position and anchoredPosition are copied, so the button lands on the
			// placeholder's spot whatever its anchors are.
			_catHouseBtn.GetComponent<RectTransform>().position = _catHousePlaceHolderTransform.GetComponent<RectTransform>().position;
			_catHouseBtn.GetComponent<RectTransform>().anchoredPosition = _catHousePlaceHolderTransform.GetComponent<RectTransform>().anchoredPosition;
		}

		if (_dailyBonusBtn != null && _dailyBonusPlaceHolderTransform != null) {
			_dailyBonusBtn.GetComponent<RectTransform>().position = _dailyBonusPlaceHolderTransform.GetComponent<RectTransform>().position;
			_dailyBonusBtn.GetComponent<RectTransform>().anchoredPosition = _dailyBonusPlaceHolderTransform.GetComponent<RectTransform>().anchoredPosition;
		}

		//Hide placeholder
		if (_catHousePlaceHolderTransform != null) {
			_catHousePlaceHolderTransform.gameObject.SetActive (false);
		}

		if (_dailyBonusPlaceHolderTransform != null) {
			_dailyBonusPlaceHolderTransform.gameObject.SetActive (false);
		}

	}

	// Use this for initialization
	void Start () {

		// The saved index is 1-based: a value of 1 picks m_catHeadSprites[0]. It must lie between
		// 1 and the array length.
		_catHouseIcon.sprite = m_catHeadSprites [Data_Manager.GetSaveData ().catInUseIndex-1];
		_catHouseIcon.SetNativeSize ();

		_newRecord.enabled = false;

		// Only the child for the opposite state is deactivated. The other child keeps the active
		// state it was given in the scene.
		if ( Data_Manager.IsBGMEnabled() ) {
			_musicToggle.FindChild("Off").gameObject.SetActive(false);
		} else {
			_musicToggle.FindChild("On").gameObject.SetActive(false);
		}

		if ( Data_Manager.IsSFXEnabled() ) {
			_sfxToggle.FindChild("Off").gameObject.SetActive(false);
		} else {
			_sfxToggle.FindChild("On").gameObject.SetActive(false);
		}


		//IAP
		Soomla.Store.StoreEvents.OnMarketPurchase += onMarketPurchase;
		// These handlers are removed in OnDestroy, so the static store events stop calling a
		// destroyed panel.
		Soomla.Store.StoreEvents.OnMarketPurchaseStarted += onMarketPurchaseStarted;
		Soomla.Store.StoreEvents.OnMarketPurchaseCancelled += onMarketPurchaseCancelled;

		_grayMask = this.transform.Find ("GrayMask").gameObject;
		_noAdBtn = this.transform.Find ("NoAdBtn").GetComponent<Button> ();

		HideGrayMask ();
		// The button's interactable state follows the saved no-ads purchase.
		if ( Data_Manager.IsNoAdsPurchased() ) {
			DisableNoAdBtn ();
		} else {
			EnableNoAdBtn ();
		}

		//Start fade in animation
		StartCoroutine (FadeIn ());

	}

	void OnDestroy () {
		Soomla.Store.StoreEvents.OnMarketPurchase -= onMarketPurchase;
		Soomla.Store.StoreEvents.OnMarketPurchaseStarted -= onMarketPurchaseStarted;
		Soomla.Store.StoreEvents.OnMarketPurchaseCancelled -= onMarketPurchaseCancelled;
	}

	//UI
	public void Show() {
		// blocksRaycasts goes with alpha, so a hidden panel cannot receive clicks.
		_canvasGrp.alpha = 1.0f;
		_canvasGrp.blocksRaycasts = true;
	}

	public void Hide() {
		_canvasGrp.alpha = 0.0f;
		_canvasGrp.blocksRaycasts = false;
	}

	//Animation
	public IEnumerator FadeIn() {
		Show ();

		StartAds_RewardVideo ();
		StartAds_CrossPromotion ();

		//LeaderBoard Update
		if (Leaderboard_Manager.GetInstance ().GetScore () > Data_Manager.GetSaveData ().bestScore) {
			Data_Manager.GetSaveData ().bestScore = (int)Leaderboard_Manager.GetInstance ().GetScore ();
			Debug.Log ("Found the score from Leaderboard is higher");
		}

		//Save local scorce
		if (Data_Manager.m_killedCount > Data_Manager.GetSaveData ().bestScore) {
			_newRecord.enabled = true;
			Data_Manager.GetSaveData ().bestScore = Data_Manager.m_killedCount;
			Leaderboard_Manager.GetInstance ().ReportScore (Data_Manager.GetSaveData ().bestScore);
			Debug.Log ("Found the last killed count is higher");
		}

		// Gained coins are added and saved, then reset to zero, so showing the panel again cannot
		// add them twice.
		Data_Manager.AddGoldCoin (Data_Manager.m_coinsGained);
		Data_Manager.Flush ();
		Data_Manager.m_coinsGained = 0; //Clearance

		//Show result
		_score.text = Data_Manager.m_killedCount.ToString ();
		_best.text = Data_Manager.GetSaveData ().bestScore.ToString ();
		_coins.text = Data_Manager.GetSaveData ().coins.ToString ();

		//Animation
		DOTween.PlayAll ();

		// OnFadeInDone is raised 0.8 seconds after the tweens start.
		yield return new WaitForSeconds (0.8f);
		if ( OnFadeInDone != null ) {
			OnFadeInDone ();
		}

	}

	private void FadeInAnimationFinished () {
		StartAds_Interstitial ();

	}

	private void StartAds_Interstitial() {
		//Don't show ads when background resume.
		if (Game_Manager.m_prvScene == Game_Manager.FOFScene.Battle && !Data_Manager.IsNoAdsPurchased()) {
			Ads_Manager.GetInstance ().ShowInterstitial ();
		}
	}



	private void StartAds_CrossPromotion() {
		// The offer appears whenever the count is a multiple of 3. Otherwise the count only moves
		// forward. If the offer is never tapped, the count stays at 0 and the offer appears every
		// time. After a tap the count is 1, so it is skipped twice (1→2, 2→3) and appears again at
		// 3.
		if (sShowAdsCrossPromotion % FREQUNCY_SHOW_ADS_CROSS_PROMOTION == 0) {
			if (_otherGamePromotion != null) {
				_otherGamePromotion.gameObject.SetActive (true);
			}
		} else {
			sShowAdsCrossPromotion++;
		}
	}

	private void StartAds_RewardVideo() {
		// This uses the same spacing as the cross-promotion offer, but the count advances when the
		// bonus button is clicked. The button also needs a reward video to be ready.
		if (sShowAdsVideoCount % FREQUNCY_SHOW_ADS_Video == 0) {
			if ( _adBonusBtn != null && Ads_Manager.GetInstance ().HasRewardVideo ()) {
				_adBonusBtn.gameObject.SetActive (true);
			}
		} else {
			sShowAdsVideoCount++;
		}
	}

	//UI buttons
	public void ShareBtnProcess() {
		Social_Manager.GetInstance ().ShowShareMenu ();
	}

	public void OtherGamePromotionProcess() {
		Application.OpenURL("http://android.myapp.com/myapp/detail.htm?apkName=org.cocos2dx.VirusVsVirus2");
		if ( this._otherGamePromotion != null ) {
			this._otherGamePromotion.gameObject.SetActive(false);
		}
		sShowAdsCrossPromotion++;
	}

	public void LeadboradBtnProcess() {
		Leaderboard_Manager.GetInstance ().ShowLeaderboard ();
	}

	public void FightBtnProcess () {
		Audio_Manager.PlaySFX (_buttonPressedSFX);
		Hide ();
		Game_Manager.instance.BeginFightFromGameOver ();
		// Destroy is delayed, so the button sound, which plays from an AudioSource on this object,
		// can play before the object is removed.
		Destroy (this.transform.parent.gameObject,0.5f);
	}

	public void ReturnBtnProcess () {
		Audio_Manager.PlaySFX (_buttonBackSFX);
		Hide ();
		Game_Manager.instance.LuanchInit ();
		Destroy (this.transform.parent.gameObject,1.0f);
	}

	public void DailyGiftBtnProcess () {
		Audio_Manager.PlaySFX (_buttonPressedSFX);
		Hide ();
		// Hide has already set alpha to 0, so From() tweens from 1 down to 0, a 0.5-second
		// fade-out. The scene loads when the fade completes.
		_canvasGrp.DOFade(1.0f,0.5f).From().OnComplete ( () => {
			Game_Manager.LoadScene (Game_Manager.FOFScene.DailyGiftpanel);
			Destroy (this.transform.parent.gameObject,1.0f);
		});



	}

	public void CatBtnProcess () {
		Audio_Manager.PlaySFX (_buttonPressedSFX);
		Hide ();
		// This is the same fade-out-then-load sequence as the daily gift button, but it opens the
		// cat house scene.
		_canvasGrp.DOFade(1.0f,0.5f).From().OnComplete ( () => {
			Game_Manager.LoadScene (Game_Manager.FOFScene.CatHousePanel);
			Destroy (this.transform.parent.gameObject,1.0f);
		});



	}
		
	public void ShopBtnProcess () {
		Audio_Manager.PlaySFX (_buttonPressedSFX);
		Hide ();
		// This is the same fade-out-then-load sequence, but it opens the store scene.
		_canvasGrp.DOFade(1.0f,0.5f).From().OnComplete ( () => {
			Game_Manager.LoadScene (Game_Manager.FOFScene.IAPStorePanel);
			Destroy (this.transform.parent.gameObject,1.0f);
		});

	}

	public void NoAdBtnProcess () {
		Audio_Manager.PlaySFX (_buttonPressedSFX);

		try {
			// The button is disabled as soon as BuyItem returns without throwing, before any
			// purchase confirmation arrives. If BuyItem throws, the error is logged and the button
			// stays interactable.
			Soomla.Store.StoreInventory.BuyItem("no_ads");
			DisableNoAdBtn();
		} catch (System.Exception e) {
			Debug.Log("SOOMLA/UNITY " + e.Message);
		}
	}


	public void MusicToggleProcess () {
		Audio_Manager.PlaySFX (_buttonPressedSFX);
		// The state is read from Data_Manager on every tap, so the On/Off children are set from
		// what it reports rather than from their current visibility.
		if (Data_Manager.IsBGMEnabled ()) {
			Audio_Manager.ToggleBGM (false);
			_musicToggle.FindChild("Off").gameObject.SetActive(true);
			_musicToggle.FindChild("On").gameObject.SetActive(false);
		} else {
			Audio_Manager.ToggleBGM (true);
			_musicToggle.FindChild("Off").gameObject.SetActive(false);
			_musicToggle.FindChild("On").gameObject.SetActive(true);
		}
	}

	public void SFXToggleProcess () {
		Audio_Manager.PlaySFX (_buttonPressedSFX);
		// This uses the same read-then-flip logic as the music toggle, applied to sound effects.
		if (Data_Manager.IsSFXEnabled ()) {
			Audio_Manager.ToggleSFX (false);
			_sfxToggle.FindChild("Off").gameObject.SetActive(true);
			_sfxToggle.FindChild("On").gameObject.SetActive(false);
		} else {
			Audio_Manager.ToggleSFX (true);
			_sfxToggle.FindChild("Off").gameObject.SetActive(false);
			_sfxToggle.FindChild("On").gameObject.SetActive(true);
		}
	}

	//Ads

	public void AdBonusBtn_Click() {
		Audio_Manager.PlaySFX (_buttonPressedSFX);

		Ads_Manager.GetInstance ().ShowRewardVideo ();

		// Counting the click makes StartAds_RewardVideo skip the next two game-overs.
		sShowAdsVideoCount++;

		if (_adBonusBtn != null) {
			_adBonusBtn.gameObject.SetActive (false);
		}
	}

	public void RewardVideoFinished() {
		// This grants a fixed 100 coins and refreshes the coin label at once. The value is not
		// flushed here.
		Data_Manager.AddGoldCoin (100);
		_coins.text = Data_Manager.GetSaveData ().coins.ToString ();
		HideUIAdBonusBtn ();
	}



	//IAP
	public void onMarketPurchase(Soomla.Store.PurchasableVirtualItem pvi, string payload, System.Collections.Generic.Dictionary<string, string> extra)
	{
		// Only the "no_ads" item records a purchase, but the gray mask is hidden for any purchased
		// item.
		if (pvi.ItemId == "no_ads")
		{
			Data_Manager.PuchasedNoAds ();
			Debug.Log("Bought No Ads service.");
		}

		HideGrayMask ();
	}

	public void onMarketPurchaseStarted(Soomla.Store.PurchasableVirtualItem pvi)
	{
	}

	public void onMarketPurchaseCancelled(Soomla.Store.PurchasableVirtualItem pvi)
	{
	}

	private void HideUIAdBonusBtn () {
		// The button is looked up by path instead of through the cached _adBonusBtn field.
		this.transform.FindChild ("AdBonusBtn").gameObject.SetActive (false);
	}

	private void  ShowGrayMask() {
		if (_grayMask == null) {
			return;
		}
		_grayMask.SetActive (true);

	}

	private void HideGrayMask() {
		if (_grayMask == null) {
			return;
		}
		_grayMask.SetActive (false);
	}

	private void  EnableNoAdBtn() {
		if (_noAdBtn == null) {
			return;
		}
		_noAdBtn.interactable = true;
	}

	private void DisableNoAdBtn() {
		if (_noAdBtn == null) {
			return;
		}
		_noAdBtn.interactable = false;
	}



}
