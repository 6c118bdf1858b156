/*
 * Shows one cat row in the cat list. The controller sets m_index and then calls Init, which reads
 * that cat's claim cost, name and theme clip from the cat config. Init picks a pad sprite by index
 * parity and by whether the cat is in use, and shows the row locked or unlocked from the saved
 * unlocked list. Clicking a locked Coin cat buys it when coins suffice and saves the new balance
 * and list. The clicked row then becomes the chosen cat, swapping pads with the previous row held
 * in the controller's _chosenItem.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CatHousePanel_Item : MonoBehaviour {

	private const string CHARACTER_RESOURCE_PATH = "RawRes/Character/";

	public int m_index;
	public int m_claimValue;
	public string m_claimType;

	private Image _pad;
	private Image _catImage;
	private Image _catShadow;
	private Image _claimIcon;
	private Text _nameText;
	private Text _claimValueText;

	private bool _isLocked;
	private AudioSource _purchasedSFX;
	private AudioSource _catThemeSFX;

	void Awake() {
		// Component
		_pad = GetComponent<Image> ();
		_catImage = transform.FindChild ("CatImage").GetComponent<Image> ();
		_catShadow = transform.FindChild ("CatShadow").GetComponent<Image> ();
		_claimIcon = transform.FindChild ("ClaimIcon").GetComponent<Image> ();
		_claimValueText = transform.FindChild ("ClaimValue").GetComponent<Text> ();
		_nameText = transform.FindChild ("Name").GetComponent<Text> ();

		_purchasedSFX = gameObject.AddComponent<AudioSource>();
		_purchasedSFX.clip = Resources.Load<AudioClip>("Audio/General/SFX_Purchase");

		// Event Listener
		GetComponent<Button> ().onClick.AddListener (() => {OnClick ();});
	}

	/// <summary>
	/// Init this instance.
	/// </summary>
	public void Init () {
		// Estimation: cat type and related pad
		if (Data_Manager.GetSaveData().catInUseIndex == m_index) {
			CatHousePanel_Controller.instance._chosenItem = this;
			// Odd indices use the first pad pair and even indices the second, so neighbouring rows
			// alternate. Select and UnSelect apply the same rule.
			if (m_index % 2 == 0) {
				_pad.sprite = CatHousePanel_Controller.instance.m_padSprite2Chosen;
			} else {
				_pad.sprite = CatHousePanel_Controller.instance.m_padSprite1Chosen;
			}
		} else {
			if (m_index % 2 == 0) {
				_pad.sprite = CatHousePanel_Controller.instance.m_padSprite2;
			} else {
				_pad.sprite = CatHousePanel_Controller.instance.m_padSprite1;
			}
		}

		// Claim type
		m_claimType = ConfigFileReader.ReadCatConfig ("CAT" + m_index, "claim_type");
		m_claimValue = int.Parse (ConfigFileReader.ReadCatConfig ("CAT" + m_index, "claim_value"));

		// Ui Text
		_nameText.text = ConfigFileReader.ReadCatConfig ("CAT" + m_index, "name_in_eng");
		_claimValueText.text = m_claimValue.ToString ();

		// Image
		_catImage.sprite = CatHousePanel_Controller.instance.m_catStandbySprites[m_index - 1];
		// The sprite is taken at m_index - 1 because cats count from 1, so the controller's array
		// needs an entry for every configured cat. SetNativeSize then resizes the image to that
		// sprite.
		_catImage.SetNativeSize ();

		// Audio
		string key1 = ConfigFileReader.ReadCatConfig ("CAT" + m_index, "key1");
		string key2 = ConfigFileReader.ReadCatConfig ("CAT" + m_index, "key2");
		_catThemeSFX = gameObject.AddComponent<AudioSource>();
		_catThemeSFX.clip = Resources.Load<AudioClip>("Audio/" + key1 + "/SFX_" + key1 + "_" + key2 + "_Theme");

		// Locked?
		string unlockedCats = Data_Manager.GetSaveData().unlockedCats;
		// unlockedCats is a comma-delimited list with a comma on both sides of every index.
		// Searching for ",2," matches ",1,2," but not ",12,".
		if (unlockedCats.IndexOf ("," + m_index + ",") == -1) {
			_isLocked = true;
			Lock();
		} else {
			_isLocked = false;
			Unlock();
		}
	}

	/// <summary>
	/// To unlocked state.
	/// </summary>
	public void Unlock() {
		_claimIcon.enabled = false;
		_claimValueText.enabled = false;
		_nameText.enabled = true;

		// Cat's position
		_catImage.GetComponent<RectTransform> ().anchoredPosition = new Vector2(0, 6);
		_catImage.color = Color.white;
		_catShadow.GetComponent<RectTransform> ().anchoredPosition = new Vector2(0, -35);
	}

	/// <summary>
	/// To locked state.
	/// </summary>
	public void Lock() {
		_claimIcon.enabled = true;
		_claimValueText.enabled = true;

		// Cat's position
		_catImage.color = Color.black;
		_nameText.enabled = false;
		_catImage.GetComponent<RectTransform> ().anchoredPosition = new Vector2(-150, 6);
		_catShadow.GetComponent<RectTransform> ().anchoredPosition = new Vector2(-150, -35);
	}

	/// <summary>
	/// Change Background to Chosen's
	/// </summary>
	public void Select() {
		// 音效
		Audio_Manager.PlaySFX(_catThemeSFX);

		if (m_index % 2 == 0) {
			_pad.sprite = CatHousePanel_Controller.instance.m_padSprite2Chosen;
		} else {
			_pad.sprite = CatHousePanel_Controller.instance.m_padSprite1Chosen;
		}
	}

	/// <summary>
	/// Change Background to UnChosen's
	/// </summary>
	public void UnSelect() {
		if (m_index % 2 == 0) {
			_pad.sprite = CatHousePanel_Controller.instance.m_padSprite2;
		} else {
			_pad.sprite = CatHousePanel_Controller.instance.m_padSprite1;
		}
	}

	/// <summary>
	/// Handles button event.
	/// </summary>
	private void OnClick() {
		// Try unlock
		if (_isLocked) {
			switch(m_claimType) {
			case "Coin":
				if (m_claimValue <= Data_Manager.GetSaveData().coins) {
					// 音效
					Audio_Manager.PlaySFX(_purchasedSFX);

					Unlock();
					Data_Manager.GetSaveData().coins -= m_claimValue;
					// Appending the index plus a comma keeps that form: ",1,2," becomes ",1,2,3,"
					// when cat 3 is bought.
					Data_Manager.GetSaveData().unlockedCats += m_index + ",";
					_isLocked = false;
					Data_Manager.Flush();

					CatHousePanel_Controller.instance.UpdateCoins();
				} else {
					// Shake
					DOTween.KillAll(true);
					// Four 0.2 s yoyo loops scale the price up to 1.3 and back twice, ending at
					// its original size.
					_claimValueText.transform.DOScale(1.3f, 0.2f).SetLoops(4, LoopType.Yoyo).Restart(false);
					return;
				}
				break;
			case "Comment":
				break;
			case "Share":
				break;
			case "OtherGame":
				break;
			}
		}

		// Set as indicated Cat
		if (CatHousePanel_Controller.instance._chosenItem != this) {
			// Clicking the current cat does nothing. Otherwise the old row gets its plain pad,
			// this row plays its theme and takes the chosen pad, and the new index is saved as the
			// cat in use.
			CatHousePanel_Controller.instance._chosenItem.UnSelect();
			Select();
			CatHousePanel_Controller.instance._chosenItem = this;
			Data_Manager.GetSaveData ().catInUseIndex = m_index;
			Data_Manager.Flush();
		}
	}
}
