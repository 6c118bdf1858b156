/*
 * Singleton battle HUD that shows score, coins and a power bar, and resets all three to zero
 * whenever its GameObject is enabled. It hides by dropping the CanvasGroup alpha and can play a
 * screen flash with a camera shake.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SocialPlatforms;

public class Battle_UIController : MonoBehaviour 
{

	public static Battle_UIController instance;

	private CanvasGroup _canvasGrp;
	private Image _powerBarValue;
	private Text _score;
	private Text _coins;

	private Image _mask;

	void Awake ()
	{
		instance = this;
		_canvasGrp = GetComponent<CanvasGroup> ();
		_powerBarValue = transform.FindChild ("PowerBar/Value").GetComponent<Image> ();
		_score = transform.FindChild ("Score").GetComponent<Text> ();
		_coins = transform.FindChild ("Coins/Text").GetComponent<Text> ();
		_mask = transform.FindChild ("Mask").GetComponent<Image> ();
	}

	void OnEnable()
	{
		Show ();
	}

	public void UpdatePowerBar(float ratio)
	{
		// ratio is used directly as the fill amount, from 0 (empty) to 1 (full).
		_powerBarValue.fillAmount = ratio;
	}

	public void UpdateScore(int value)
	{
		_score.text = value.ToString ();
	}

	public void UpdateCoins(int value)
	{
		_coins.text = value.ToString ();
	}

	public void Show()
	{
		_canvasGrp.alpha = 1f;
		_score.text = "0";
		_coins.text = "0";
		_powerBarValue.fillAmount = 0f;
	}

	public void Hide()
	{
		_canvasGrp.alpha = 0f;
	}

	public void CamFlash()
	{
		// Fading to 1 over 0.1 s with two yoyo loops returns the mask to its start alpha after 0.2
		// s, the same length as the camera shake.
		_mask.DOFade (1f, 0.1f).SetLoops (2, LoopType.Yoyo);
		Camera.main.DOShakePosition (0.2f, 0.5f, 5, 90f);
	}
}
