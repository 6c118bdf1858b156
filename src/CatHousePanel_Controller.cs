/*
 * Drives the cat selection panel. On start it hides the panel, builds one list item per cat found
 * in the cat config, shows the saved coin total after a 0.1 s wait, and fades in. Items read the
 * public sprites through the static instance. The item whose index matches the saved cat registers
 * itself as _chosenItem. The back button fades the panel out, loads the game over scene and
 * destroys this object one second later.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class CatHousePanel_Controller : MonoBehaviour {

	/// <summary>
	/// Vertical step between list items: row i sits (i - 1) * 150 below the first row.
	/// </summary>
	private const float CAT_LIST_ITEM_DISTANCE = 150;
	private const float ITEM_WIDTH = 638;
	private const float ITEM_HEIGHT = 184;

	public static CatHousePanel_Controller instance;
	public UnityEngine.Events.UnityAction OnHideDone;
	public Sprite m_padSprite1;
	public Sprite m_padSprite2;
	public Sprite m_padSprite1Chosen;
	public Sprite m_padSprite2Chosen;
	public Sprite[] m_catStandbySprites;

	[HideInInspector]
	public CatHousePanel_Item _chosenItem;

	private Text _coinsValue;
	private float _fadeDuration = 0.5f;
	private CanvasGroup _canvasGrp;
	private RectTransform _layoutGroup;
	private CatHousePanel_Item _itemPrefab;
	private AudioSource _buttonBackSFX;

	void Awake () {
		instance = this;
		_canvasGrp = transform.FindChild ("CatHousePanel").GetComponent<CanvasGroup> ();
		
		// Resource
		_itemPrefab = Resources.Load<CatHousePanel_Item> ("Prefab/Prefab_CatHouseItem");
		
		// Components
		_layoutGroup = _canvasGrp.transform.FindChild ("CatList/ScrollView/Layout").GetComponent<RectTransform> ();
		_coinsValue = transform.FindChild ("CatHousePanel/Coins/Text").GetComponent<Text> ();

		// Audio: 音效
		_buttonBackSFX = gameObject.AddComponent<AudioSource>();
		_buttonBackSFX.clip= Resources.Load<AudioClip> ("Audio/General/SFX_Button_Back");
	}

	IEnumerator Start () {
		// Hide
		Hide ();

		// Creates List Items
		Init ();

		// Updates Coins Value
		yield return new WaitForSeconds (0.1f);
		_coinsValue.text = Data_Manager.GetSaveData ().coins.ToString ();

		// Fades In
		FadeIn ();
	}

	/// <summary>
	/// 返回.
	/// </summary>
	public void ReturnBtnProcess() {
		Audio_Manager.PlaySFX (_buttonBackSFX); //音效
		Hide ();
		// Hide has just set alpha to 0, so From runs the tween from 1 down to 0, which is a fade
		// out. The scene change waits for the tween to finish.
		_canvasGrp.DOFade (1, _fadeDuration).From ().OnComplete (() => {
			Game_Manager.LoadScene(Game_Manager.FOFScene.GameOverPanel);
			Destroy(gameObject, 1);
		});
	}

	/// <summary>
	/// Init this panel.
	/// </summary>
	private void Init() {
		// Cleanup
		Transform[] childs = _layoutGroup.GetComponentsInChildren<Transform> ();
		// The loop starts at 1 because GetComponentsInChildren also returns the layout's own
		// Transform at index 0, and that one must survive.
		for (int i = 1; i < childs.Length; i++) {
			Destroy(childs[i].gameObject);
		}

		// Creates New List
		int count = 0;
		// Probes CAT1, CAT2 and so on until a cat has no key1; a first missing index i means there
		// are i - 1 cats. With three cats the probe stops at i = 4: height = 184 + 2 * 150 = 484,
		// and the layout is moved down by 242.
		for (int i = 1; i < int.MaxValue; i ++) {
			string nextCatKey1 = ConfigFileReader.ReadCatConfig("CAT" + i, "key1");
			if (nextCatKey1 == null) {
				// Count cats' number and sets the container
				float height = ITEM_HEIGHT + (i - 2) * CAT_LIST_ITEM_DISTANCE;
				_layoutGroup.sizeDelta = new Vector2(ITEM_WIDTH, height);
				_layoutGroup.anchoredPosition = Vector2.down * height / 2;
				count = i - 1;
				break;
			}
		}
		for (int i = 1; i <= count; i ++) {
			// Instantiates
			CatHousePanel_Item item = Instantiate(_itemPrefab);
			item.m_index = i;
			item.Init();
			item.transform.SetParent(_layoutGroup);
			// 92 is half of ITEM_HEIGHT, so for three cats the item centres fall at -92, -242 and
			// -392.
			item.GetComponent<RectTransform>().anchoredPosition = Vector2.down * ((i - 1) * CAT_LIST_ITEM_DISTANCE + 92);
			item.transform.localScale = Vector2.one;
		}
	}
	/// <summary>
	/// 更新金币数
	/// </summary>
	public void UpdateCoins () {
		_coinsValue.text = Data_Manager.GetSaveData ().coins.ToString ();
	}
	/// <summary>
	/// Show / Hide
	/// </summary>
	public void FadeIn() {
		Show ();
		_canvasGrp.DOFade (0, _fadeDuration).From (); // From: Invisible -> Visible
	}
	public void Show() {
		_canvasGrp.alpha = 1;
		_canvasGrp.blocksRaycasts = true;
	}
	public void Hide() {
		_canvasGrp.alpha = 0;
		_canvasGrp.blocksRaycasts = false;
	}
}
