/*
 * Sets up the game at launch and moves between the battle and the menu panels. Awake loads the
 * panel, player, background and audio resources. Start fixes the camera size and frame rate, runs
 * LuanchInit to place a fresh player cat below the view, and starts the service managers.
 * BeginFightFromInit then animates the cat and camera into the arena before enabling the battle
 * objects, while BeginFightFromGameOver rebuilds the cat and enables them at once. LoadScene opens
 * menu panels and tracks the previous and current scene.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Game_Manager : MonoBehaviour 
{
	public enum FOFScene
	{
		Battle,
		CatHousePanel,
		GameOverPanel,
		IAPStorePanel,
		DailyGiftpanel
	};

	private const string CAT_PREFAB_PATH = "Prefab/Player/";

	public GameObject m_uiBgCanvas;

	[HideInInspector]		//The battle canvas controlling all the battle UI
	public GameObject _battleCanvas;
	[HideInInspector]
	public GameObject _battleObjects;


	private GameObject _battleBG;
	private GameObject _catShadow;

	private Battle_Player _playerCatPrefab;

	[HideInInspector]
	public GameObject _catHousePanelPrefab;
	[HideInInspector]
	public GameObject _gameOverPanelPrefab;
	[HideInInspector]
	public GameObject _iapStorePanelPrefab;
	[HideInInspector]
	public GameObject _dailyGiftPanelPrefab;

	private AudioClip _bgm;
	private AudioSource _jumpSFX;

	public static Game_Manager instance;

	/// <summary>
	/// Set by LoadScene and LuanchInit; m_prvScene holds the scene that was current before the last
	/// LoadScene call.
	/// </summary>
	public static FOFScene m_prvScene, m_currentScene;

	void Awake ()
	{
		instance = this;

		_battleBG = GameObject.Find ("BattleBackground");
		_catShadow = GameObject.Find ("CatShadow");

		_catHousePanelPrefab = Resources.Load<GameObject> ("Prefab/UIPanel/Prefab_CatHousePanel");
		_gameOverPanelPrefab = Resources.Load<GameObject> ("Prefab/UIPanel/Prefab_GameOverPanel");
		_iapStorePanelPrefab = Resources.Load<GameObject> ("Prefab/UIPanel/Prefab_IAPStorePanel");
		_dailyGiftPanelPrefab = Resources.Load<GameObject> ("Prefab/UIPanel/Prefab_DailyGiftpanel");

		_playerCatPrefab = Resources.Load<Battle_Player> ("Prefab/Prefab_PlayerCat");

		_bgm = Resources.Load<AudioClip> ("Audio/General/BGM_Theme");
		_jumpSFX = gameObject.AddComponent<AudioSource> ();
		_jumpSFX.clip = Resources.Load<AudioClip> ("Audio/General/SFX_Spring");
	}

	void Start ()
	{
		// Sets the half-height so the visible width is always 7.2 units; for example, a 1080x1920
		// screen gives 3.6 / 0.5625 = 6.4.
		Camera.main.orthographicSize = 3.6f / ((float)Screen.width / Screen.height);
		Application.targetFrameRate = 60;
		Audio_Manager.PlayBGM (_bgm);

		LuanchInit ();

		UMeng_Manager.GetInstance ().Init ();
		Ads_Manager.GetInstance().Init();
		Leaderboard_Manager.GetInstance().Init();
		Social_Manager.GetInstance().Init();
		Soomla.Store.SoomlaStore.Initialize (new Soomla.Store.FofSoomlaAssets ());
	}

	public static void LoadScene(FOFScene scene2Load)
	{

		m_prvScene = m_currentScene;
		m_currentScene = scene2Load;
		// Battle has no case, so loading it only updates the scene fields; every other value
		// instantiates a new copy of its panel prefab.
		switch (scene2Load) 
		{
		case FOFScene.CatHousePanel:
			Instantiate (instance._catHousePanelPrefab);
			break;
		case FOFScene.DailyGiftpanel:
			Instantiate (instance._dailyGiftPanelPrefab);
			break;
		case FOFScene.GameOverPanel:
			Instantiate (instance._gameOverPanelPrefab);
			break;
		case FOFScene.IAPStorePanel:
			Instantiate (instance._iapStorePanelPrefab);
			break;
		}
	}

	public void LuanchInit()
	{
		if (Battle_Player.instance != null) 
		{
			Destroy (Battle_Player.instance.gameObject);
		}
		// Destroy is deferred to the end of the frame, so the following reads of
		// Battle_Player.instance rely on the new cat having replaced it during Instantiate.
		Instantiate (_playerCatPrefab);

		Battle_Player.instance.catIndex = Data_Manager.GetSaveData ().catInUseIndex;

		ToggleUIBackground (false);
		ToggleBattleBackground (true);
		
		// With the camera at y -5.3 and the cat at y -9, its shadow just below, the cat sits under
		// the arena until BeginFightFromInit tweens them toward y 0.
		Camera.main.transform.position = new Vector3 (0, -5.3f, -10);
		Battle_Player.instance.transform.position = Vector2.down * 9;
		Battle_Player.instance.transform.localScale = Vector2.one;
		Battle_Player.instance.transform.rotation = Quaternion.identity;
		_catShadow.transform.position = Vector2.down * 9.6f;
		_catShadow.transform.localScale = Vector2.one;

		m_currentScene = FOFScene.Battle;
		InitPanel_Controller.instance.FadeIn ();
	}

	/// <summary>
	/// Writes the save record to disk when this manager is destroyed.
	/// </summary>
	void OnDestroy()
	{
		Data_Manager.Flush ();
	}

	public void BeginFightFromInit()
	{
		Transform catTransform = Battle_Player.instance.transform;
		Audio_Manager.PlaySFX (_jumpSFX);
		Battle_Player.instance.GetComponentInChildren<Animator> ().SetTrigger ("JumpIn");
		// The camera and the cat both reach the origin over about 1 s with an OutQuart ease. The
		// battle UI and objects are enabled only once the cat's move completes.
		Camera.main.transform.DOMoveY (0, 1f)
			.SetEase (Ease.OutQuart).SetDelay (0.1f);
		_catShadow.transform.DOScale (0, 0.5f);

		catTransform.DOMove (Vector2.zero, 1f).SetEase(Ease.OutQuart).OnComplete (()=>
		    {
			_battleCanvas.SetActive (true);
			_battleObjects.SetActive (true);
		});
	}

	public void BeginFightFromGameOver()
	{
		if (Battle_Player.instance != null) 
		{
			Destroy (Battle_Player.instance.gameObject);
		}
		Instantiate (_playerCatPrefab);

		Battle_Player.instance.catIndex = Data_Manager.GetSaveData ().catInUseIndex;

		ToggleUIBackground (false);
		ToggleBattleBackground (true);

		_battleCanvas.SetActive (true);
		_battleObjects.SetActive (true);
	}

	public void ToggleBattleBackground(bool toggle)
	{
		if (toggle) 
		{
			Destroy (_battleBG.transform.GetChild (0).gameObject);
			// Integer Random.Range excludes its maximum, so this picks Prefab_Level1 or
			// Prefab_Level2.
			int prefabIndex = Random.Range (1, 3);
			GameObject go = Resources.Load<GameObject> ("Prefab/BattleBackground/Prefab_Level" + prefabIndex);
			Instantiate (go).transform.SetParent (_battleBG.transform);
		} 
		else
		{
			_battleBG.transform.GetChild (0).gameObject.SetActive (false);
		}
	}

	public void ToggleUIBackground(bool toggle)
	{
		if (toggle) 
		{
			m_uiBgCanvas.SetActive (true);
			Image[] imgBgs = m_uiBgCanvas.transform.GetComponentsInChildren<Image> ();
			for(int i = 0; i < imgBgs.Length; i++)
			{
				imgBgs [i].enabled = false;
			}
			// After hiding them all, this shows one of the first three Images found under the
			// canvas at random, so at least three must exist.
			int randomBgIndex = Random.Range (0, 3);
			imgBgs [randomBgIndex].enabled = true;
		}
		else 
		{
			m_uiBgCanvas.SetActive (false);
		}
	}

	void Update ()
	{
		if (Input.GetKey (KeyCode.Escape)) 
		{
			Ads_Manager.GetInstance().showEndGameDialog();
		}
	}
}
