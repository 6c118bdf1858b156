/*
 * Runs the daily prize wheel: weighted pieces, a spin onto a randomly drawn piece, a coin reward
 * and a cooldown countdown. Start turns piece weights into running totals and restores the
 * remaining cooldown from the saved last spin time. RollingDisable and RollingEnable toggle the
 * mask, the countdown and _triggered, which TriggerTurn checks before spinning. Update animates
 * the pin and starts the once-per-second countdown when _inCoolDown is raised. PostRotationProcess
 * saves the reward and spin time, animates the coins and restarts the cooldown.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class DailyGiftPanel_Controller : MonoBehaviour {

	public static DailyGiftPanel_Controller instance;

	// Components
	private CanvasGroup _canvasGrp;
	private Transform _turntable;
	private Transform _pin;
	private bool _triggered;
	private Text _countdown;
	private Image _mask;
	private Text _coinsAmount;
	private Text _coinsGained;
	/// <summary>
	/// Running weight totals, one per piece; TriggerTurn draws against the last slot.
	/// </summary>
	private int[] _piecesWeigth = new int[8];
	private TimeSpan _remainTime;
	private int _cooldownInSec;
	private bool _inCoolDown;
	private DailyGiftPanel_Piece[] _pieces;
	/// <summary>
	/// Piece currently under the pin. It starts at 0, and each spin turns relative to it.
	/// </summary>
	private int _chosenIndex;
	private bool _pinHit;
	private AudioSource _buttonBackSFX;
	private AudioSource _hitPinSFX;
	private AudioSource _coinsGainSFX;
	private AudioSource _coinsRollingSFX;

	void Awake() {
		// Common
		instance = this;

		// Overall Component
		_canvasGrp = transform.FindChild ("DailyGiftPanelGrp").GetComponent<CanvasGroup> ();

		// Misc
		_turntable = transform.FindChild ("DailyGiftPanelGrp/Turntable");
		_pin = transform.FindChild ("DailyGiftPanelGrp/Pin");
		_countdown = transform.FindChild ("DailyGiftPanelGrp/CountDown").GetComponent<Text> ();
		_mask = transform.FindChild ("DailyGiftPanelGrp/Mask").GetComponent<Image> ();
		_pieces = transform.FindChild ("DailyGiftPanelGrp/Turntable").GetComponentsInChildren<DailyGiftPanel_Piece> ();
		_coinsAmount = transform.FindChild ("DailyGiftPanelGrp/Coins/Text").GetComponent<Text> ();
		_coinsGained = transform.FindChild ("DailyGiftPanelGrp/CoinsGained").GetComponent<Text> ();

		_cooldownInSec = int.Parse (ConfigFileReader.ReadGlobalConfig ("DAILYGIFT", "cool_down_in_sec"));

		// Audio: 音效
		_buttonBackSFX = gameObject.AddComponent<AudioSource>();
		_buttonBackSFX.clip= Resources.Load<AudioClip> ("Audio/General/SFX_Button_Back");

		_hitPinSFX = gameObject.AddComponent<AudioSource>();
		_hitPinSFX.clip= Resources.Load<AudioClip> ("Audio/General/SFX_Button_Pressed");

		_coinsGainSFX = gameObject.AddComponent<AudioSource>();
		_coinsGainSFX.clip= Resources.Load<AudioClip> ("Audio/General/SFX_Coin");

		_coinsRollingSFX = gameObject.AddComponent<AudioSource>();
		_coinsRollingSFX.clip= Resources.Load<AudioClip> ("Audio/General/SFX_Coin_Rolling");
	}

	IEnumerator Start () {
		// Remains Amount
		_coinsAmount.text = Data_Manager.GetSaveData ().coins.ToString ();
		
		// Accumulates pieces' weights
		int accumulatedWeight = 0;
		for (int i = 0; i < _pieces.Length; i ++) {
			accumulatedWeight += _pieces[i].m_weight;
			_piecesWeigth[i] = accumulatedWeight;
		}

		// Calculates Remaining cool down time
		TimeSpan cooldownTimeSpan = DateTime.UtcNow - Data_Manager.GetSaveData ().dailyGiftLastTriggerDT;
		// Remaining time is cooldown minus elapsed, clamped to [0, cooldown]. With 86400 s of
		// cooldown and 3600 s elapsed this gives 82800, shown as 23:00:00. A saved time in the
		// future gives a negative elapsed and is capped at the full cooldown.
		int remainSec = Mathf.Clamp (_cooldownInSec - (int)cooldownTimeSpan.TotalSeconds, 0, _cooldownInSec);
		_remainTime = new TimeSpan (0, 0, remainSec);
		if (_remainTime.TotalSeconds > 0) {
			RollingDisable();
		}else {
			RollingEnable();
		}

		// Hide
		Hide ();

		yield return new WaitForSeconds (0.1f);

		// Fades In
		FadeIn ();
	}
	
	void OnDestroy() {
		CancelInvoke ("UpdateCoolDown");
	}

	void Update() {
		// Check if triggered
		if (_triggered) {
			// Within the first 15 degrees of each 45-degree sector the pin animation restarts, so
			// the pin flicks once per sector.
			if(_turntable.localRotation.eulerAngles.z % 45 <= 15) {
				_pin.GetComponent<DOTweenAnimation> ().DORestart(false);
			}
			// _pinHit latches when the pin passes 30 degrees and resets below 30, so the hit sound
			// plays once per swing rather than every frame.
			if (_pin.transform.localRotation.eulerAngles.z < 30 && _pinHit) {
				_pinHit = false;
			}
			if (_pin.transform.localRotation.eulerAngles.z > 30 && !_pinHit) {
				_pinHit = true;
				Audio_Manager.PlaySFX (_hitPinSFX); //音效
			}
		}

		// Start Cooling Down
		if (_inCoolDown) {
			// The flag is cleared before invoking, so only one repeating countdown starts per
			// cooldown.
			_inCoolDown = false;
			InvokeRepeating ("UpdateCoolDown", 0, 1);
		}
	}

	/// <summary>
	/// Updates countdown.
	/// </summary>
	private void UpdateCoolDown() {
		// The invoke has no initial delay, so the first tick subtracts a second at once. From 3 s
		// the text shows 00:00:02, then 00:00:01, and the third tick hits zero and re-enables the
		// wheel. Whole-second steps make the exact zero test reachable.
		_remainTime = _remainTime.Subtract (TimeSpan.FromSeconds (1.0));
		if (_remainTime.TotalSeconds == 0) {
			// Release
			CancelInvoke("UpdateCoolDown");
			RollingEnable();
		} else {
			_countdown.text = _remainTime.ToString();
		}
	}

	/// <summary>
	/// Triggers turning turntable.
	/// </summary>
	public void TriggerTurn() {
		if (!_triggered) {
			_triggered = true;

			// Random chose piece
			float randomNumber = UnityEngine.Random.Range (0, _piecesWeigth[7]);
			int chosedIndex = 0;
			for (int i = 0; i < _piecesWeigth.Length; i ++) {
				if (randomNumber < _piecesWeigth[i]) {
					chosedIndex = i;
					break;
				}
			}

			// Calculate degree
			float degree = -45 * (_chosenIndex - chosedIndex);
			_chosenIndex = chosedIndex;
			degree += -360 * 4;

			// Rotate turntable
			_turntable.DORotate (Vector3.forward * degree, 10, RotateMode.LocalAxisAdd).SetEase(Ease.OutCirc).SetRelative().OnComplete (() => {
				// Post Rotation Process
				StartCoroutine(PostRotationProcess(_pieces[_chosenIndex].m_value));
			});
		}
	}

	/// <summary>
	/// Processes post turntable rotation.
	/// </summary>
	/// <param name="coinsGained">Coins gained.</param>
	private IEnumerator PostRotationProcess(int coinsGained) {
		// Updates saved data
		Data_Manager.GetSaveData ().dailyGiftLastTriggerDT = DateTime.UtcNow;
		// Reward and spin time are flushed before any animation starts.
		Data_Manager.GetSaveData ().coins += coinsGained;
		Data_Manager.Flush ();

		// Flies coins back to Top-Left and updates + animates coins' amount
		_coinsGained.text = coinsGained.ToString();
		_coinsGained.enabled = true;
		_coinsGained.transform.DOMove (_coinsAmount.transform.parent.position, 0.5f);
		// The label shrinks from 0.2 s to 0.9 s while it flies to the coin counter. Then it is
		// hidden and moved back below its anchor, and the counter scrolls to the saved total.
		_coinsGained.transform.DOScale (0, 0.7f).SetDelay (0.2f).OnComplete (() => {
			// 音效
			Audio_Manager.PlaySFX (_coinsGainSFX);

			_coinsGained.enabled = false;
			_coinsGained.rectTransform.anchoredPosition = Vector2.down * 100;
			_coinsAmount.DOText(Data_Manager.GetUserGoldCoin().ToString(), 1.4f, false, ScrambleMode.Numerals);
			Audio_Manager.PlaySFX (_coinsRollingSFX); //音效
		});
		yield return new WaitForSeconds (2);

		// Resets countdown
		RollingDisable();
		// After the 2 s wait the countdown is recomputed from the saved spin time, so it starts
		// about 2 s short of the full cooldown.
		TimeSpan cooldownTimeSpan = DateTime.UtcNow - Data_Manager.GetSaveData ().dailyGiftLastTriggerDT;
		int remainSec = Mathf.Clamp (_cooldownInSec - (int)cooldownTimeSpan.TotalSeconds, 0, _cooldownInSec);
		_remainTime = new TimeSpan (0, 0, remainSec);
		_countdown.text = _remainTime.ToString();
	}

	/// <summary>
	/// Enable a new rolling.
	/// </summary>
	private void RollingEnable() {
		_triggered = false;
		
		_mask.enabled = false;

		_inCoolDown = false;
		_countdown.enabled = false;
	}

	/// <summary>
	/// Disable rolling.
	/// </summary>
	private void RollingDisable() {
		_triggered = true;
		_mask.enabled = true;
		
		_inCoolDown = true;
		_countdown.enabled = true;
		_countdown.text = _remainTime.ToString();
	}

	public void ReturnBtnProcess() {
		// 音效
		Audio_Manager.PlaySFX (_buttonBackSFX);

		Hide ();
		_canvasGrp.DOFade (1, 0.5f).From ().OnComplete (() => {
			Game_Manager.LoadScene(Game_Manager.FOFScene.GameOverPanel);
			Destroy(gameObject, 1);
		});
	}
	public void FadeIn() {
		Show ();
		_canvasGrp.DOFade (0, 0.5f).From (); // From: Invisible -> Visible
	}

	/// <summary>
	/// Show / Hide.
	/// </summary>
	public void Show() {
		_canvasGrp.alpha = 1;
		_canvasGrp.blocksRaycasts = true;
	}
	public void Hide() {
		_canvasGrp.alpha = 0;
		_canvasGrp.blocksRaycasts = false;
	}
}
