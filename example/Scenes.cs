/*
 * Builds in code the object trees of both scenes and of the prefabs their scripts load. Register
 * hands EngineHost one builder per scene name. The Main builder first registers each prefab object
 * under its Resources path, then builds the scene objects. All objects come from Node, which
 * reuses an existing child of the same name, so later paths extend subtrees already made. Canvases
 * and battle objects are filled while active, then deactivated and handed to Game_Manager fields.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// The host's part of the scenes: builds in code the "Logo" and "Main" scenes and the prefabs the
/// scripts load from Resources, with their inspector values. Art is blank placeholder sprites.
/// </summary>
public static class Scenes
{
	public static void Register()
	{
		// The lambda runs only when the host loads Logo. That scene then holds just a camera and
		// an object carrying Logo_Controller.
		EngineHost.RegisterScene ("Logo", () => {
			MakeCamera ();
			Node (null, "Logo").AddComponent<Logo_Controller> ();
		});
		// BuildMain runs on every load of Main, so the prefabs are registered again each time,
		// before any scene object is made.
		EngineHost.RegisterScene ("Main", BuildMain);
	}

	static void BuildMain()
	{
		// This must come before the level instance below, which loads Prefab_Level1 through
		// Resources.Load and needs it registered.
		BuildPrefabs ();
		MakeCamera ();

		GameObject managers = Node (null, "Managers");
		Game_Manager game = managers.AddComponent<Game_Manager> ();
		Audio_Manager audio = managers.AddComponent<Audio_Manager> ();
		audio._bgmAS = managers.AddComponent<AudioSource> ();
		managers.AddComponent<EasyTouch> ();

		// Instantiate copies the registered prefab, so the copy goes under BattleBackground. This
		// SetParent keeps world position, unlike Node's children.
		InstantiatePrefab ("Prefab/BattleBackground/Prefab_Level1").transform.SetParent (Node (null, "BattleBackground").transform);
		Node (null, "CatShadow").AddComponent<SpriteRenderer> ().sprite = new Sprite ();

		GameObject uiBg = Node (null, "UIBackgroundCanvas");
		for (int i = 1; i <= 3; i++)
			Node (uiBg, "Background" + i).AddComponent<Image> ();
		// The canvas is deactivated only after its three Background images exist, so it starts
		// hidden with its children in place.
		uiBg.SetActive (false);
		game.m_uiBgCanvas = uiBg;

		GameObject init = Node (null, "InitPanelCanvas");
		init.AddComponent<InitPanel_Controller> ();
		Node (init, "InitPanel").AddComponent<CanvasGroup> ();
		// The path reuses the InitPanel made on the line above, because Node looks for an existing
		// child by name before making one.
		Node (init, "InitPanel/TapText").AddComponent<Image> ();
		// This is a 0.6 s relative LocalMove of (0, 600, 0) with isFrom set. For a Title at (0, 0,
		// 0), the tween jumps it to (0, 600, 0) and slides it back to (0, 0, 0).
		DOTweenAnimation fly = Animation (Node (init, "InitPanel/Title"), DOTweenAnimationType.LocalMove, new Vector3 (0, 600, 0), 0.6f);
		fly.isRelative = true;
		fly.isFrom = true;

		GameObject battleCanvas = Node (null, "BattleCanvas");
		GameObject battleUI = Node (battleCanvas, "BattleUI");
		battleUI.AddComponent<Battle_UIController> ();
		battleUI.AddComponent<CanvasGroup> ();
		Node (battleUI, "PowerBar/Value").AddComponent<Image> ();
		Node (battleUI, "Score").AddComponent<Text> ();
		Node (battleUI, "Coins/Text").AddComponent<Text> ();
		// Alpha 0 keeps the mask unseen at start, and Commands.Show skips images whose alpha is
		// 0.01 or less.
		Node (battleUI, "Mask").AddComponent<Image> ().color = new Color (1, 1, 1, 0);
		battleCanvas.SetActive (false);
		game._battleCanvas = battleCanvas;

		GameObject battle = Node (null, "BattleObjects");
		battle.AddComponent<Battle_Manager> ();
		Node (battle, "Pawns");
		Node (battle, "Slots");
		Node (battle, "Masks").AddComponent<SpriteRenderer> ();
		foreach (string tips in new string[] { "TipsL2R", "TipsR2L", "TipsU2D", "TipsD2U" })
			Node (battle, "HandTips/" + tips).AddComponent<SpriteRenderer> ();
		battle.SetActive (false);
		game._battleObjects = battle;
	}

	static void BuildPrefabs()
	{
		GameObject cat = Prefab ("Prefab/Prefab_PlayerCat");
		cat.AddComponent<Battle_Player> ();
		cat.AddComponent<Animator> ();
		Node (cat, "Body").AddComponent<SpriteRenderer> ().sprite = new Sprite ();

		GameObject pig = Prefab ("Prefab/Prefab_PinkPig");
		Battle_Enemy enemy = pig.AddComponent<Battle_Enemy> ();
		enemy.m_upSprites = Sprites (3);
		enemy.m_downSprites = Sprites (3);
		enemy.m_leftSprites = Sprites (3);
		enemy.m_rightSprites = Sprites (3);
		pig.AddComponent<SpriteRenderer> ();

		GameObject slot = Prefab ("Prefab/Prefab_BattleSlot");
		slot.AddComponent<Battle_Slot> ();
		slot.AddComponent<SpriteRenderer> ();
		Node (slot, "HighLight").AddComponent<SpriteRenderer> ();

		foreach (string path in new string[] { "Prefab/Prefab_CoinFlop", "Prefab/FX/FX_SmokePuffs" })
		{
			GameObject go = Prefab (path);
			go.AddComponent<SpriteRenderer> ();
			go.AddComponent<SpriteAnimate> ().m_sprites = Sprites (6);
		}

		GameObject attack = Prefab ("Prefab/FX/FX_Attack");
		attack.AddComponent<SpriteRenderer> ();
		FX_Attack fxAttack = attack.AddComponent<FX_Attack> ();
		fxAttack.m_sprites = Sprites (4);
		fxAttack.m_positionOffset = 0.5f;

		GameObject super = Prefab ("Prefab/FX/FX_Super");
		FX_Super fxSuper = super.AddComponent<FX_Super> ();
		fxSuper.m_objectSprite = Sprites (1);
		fxSuper.m_delay = 0.5f;
		fxSuper.m_moveDistance = 6f;
		fxSuper.m_moveDuration = 0.5f;
		fxSuper.m_deltaAngle = 45f;
		fxSuper.m_spawnDistance = 1f;
		super.AddComponent<Animator> ();

		// Makes Prefab_Level1 and Prefab_Level2, each tagged Level with a sprite and a 7.2 by 25.6
		// BoxCollider2D; BuildMain instantiates only Level1.
		for (int i = 1; i <= 2; i++)
		{
			GameObject level = Prefab ("Prefab/BattleBackground/Prefab_Level" + i);
			level.tag = "Level";
			level.AddComponent<SpriteRenderer> ().sprite = new Sprite ();
			level.AddComponent<BoxCollider2D> ().size = new Vector2 (7.2f, 25.6f);
		}

		BuildGameOverPanel ();
		BuildCatHouse ();
		BuildDailyGift ();
		BuildStore ();
	}

	static void BuildGameOverPanel()
	{
		// The controller sits on a GameOverPanel child of the prefab root, not on the root itself,
		// and every path below hangs from that child.
		GameObject panel = Node (Prefab ("Prefab/UIPanel/Prefab_GameOverPanel"), "GameOverPanel");
		GameOverPanel_Controller c = panel.AddComponent<GameOverPanel_Controller> ();
		c.m_catHeadSprites = Sprites (3);
		panel.AddComponent<CanvasGroup> ();
		foreach (string text in new string[] { "ScoreArea/ScoreText", "ScoreArea/BestText", "Coins/Text" })
			Node (panel, text).AddComponent<Text> ();
		foreach (string image in new string[] { "ScoreArea/NewRecord", "CatHouseBtn/Icon", "MusicToggle/On", "MusicToggle/Off", "SFXToggle/On", "SFXToggle/Off", "GrayMask" })
			Node (panel, image).AddComponent<Image> ();
		Node (panel, "CatHousePlaceHoder");
		Node (panel, "DailyBonusPlaceHolder");
		// Each row pairs a child name with the controller method its button calls. The method is
		// named by string, so it must match the controller's spelling exactly.
		string[,] buttons = {
			{ "AdBonusBtn", "AdBonusBtn_Click" }, { "OtherGamePromotion", "OtherGamePromotionProcess" },
			{ "CatHouseBtn", "CatBtnProcess" }, { "MusicToggle", "MusicToggleProcess" }, { "SFXToggle", "SFXToggleProcess" },
			{ "NoAdBtn", "NoAdBtnProcess" }, { "LeaderBoardBtn", "LeadboradBtnProcess" }, { "ShopBtn", "ShopBtnProcess" },
			{ "DailyBonusBtn", "DailyGiftBtnProcess" }, { "ShareBtn", "ShareBtnProcess" }, { "FightBtn", "FightBtnProcess" },
			{ "ReturnBtn", "ReturnBtnProcess" } };
		for (int i = 0; i < buttons.GetLength (0); i++)
			AddButton (panel, buttons [i, 0], c, buttons [i, 1]);
		// Both buttons get their listeners and are then deactivated. Transform.Find searches only
		// direct children, which these two are.
		panel.transform.Find ("AdBonusBtn").gameObject.SetActive (false);
		panel.transform.Find ("OtherGamePromotion").gameObject.SetActive (false);
	}

	static void BuildCatHouse()
	{
		GameObject root = Prefab ("Prefab/UIPanel/Prefab_CatHousePanel");
		CatHousePanel_Controller c = root.AddComponent<CatHousePanel_Controller> ();
		c.m_padSprite1 = new Sprite ();
		c.m_padSprite2 = new Sprite ();
		c.m_padSprite1Chosen = new Sprite ();
		c.m_padSprite2Chosen = new Sprite ();
		c.m_catStandbySprites = Sprites (3);
		// The controller is on the prefab root, while the visible content, CanvasGroup included,
		// sits under the CatHousePanel child.
		GameObject panel = Node (root, "CatHousePanel");
		panel.AddComponent<CanvasGroup> ();
		Node (panel, "CatList/ScrollView/Layout");
		Node (panel, "Coins/Text").AddComponent<Text> ();
		AddButton (panel, "ReturnBtn", c, "ReturnBtnProcess");

		GameObject item = Prefab ("Prefab/Prefab_CatHouseItem");
		item.AddComponent<Image> ();
		// This Button gets no persistent listener here, unlike the buttons made through AddButton.
		item.AddComponent<Button> ();
		item.AddComponent<CatHousePanel_Item> ();
		foreach (string image in new string[] { "CatImage", "CatShadow", "ClaimIcon" })
			Node (item, image).AddComponent<Image> ();
		Node (item, "ClaimValue").AddComponent<Text> ();
		Node (item, "Name").AddComponent<Text> ();
	}

	static void BuildDailyGift()
	{
		GameObject root = Prefab ("Prefab/UIPanel/Prefab_DailyGiftpanel");
		DailyGiftPanel_Controller c = root.AddComponent<DailyGiftPanel_Controller> ();
		GameObject panel = Node (root, "DailyGiftPanelGrp");
		panel.AddComponent<CanvasGroup> ();
		GameObject turntable = Node (panel, "Turntable");
		turntable.AddComponent<Image> ();
		for (int i = 1; i <= 8; i++)
		{
			GameObject piece = Node (turntable, "Piece" + i);
			// m_index runs from 1 to 8, matching the number in each Piece name.
			piece.AddComponent<DailyGiftPanel_Piece> ().m_index = i;
			Node (piece, "Value").AddComponent<Text> ();
		}
		// The pin turns to z 40 in 0.1 s, and 2 Yoyo loops bring it back, 0.2 s in all.
		DOTweenAnimation swing = Animation (Node (panel, "Pin"), DOTweenAnimationType.LocalRotate, new Vector3 (0, 0, 40), 0.1f);
		swing.loops = 2;
		swing.loopType = LoopType.Yoyo;
		Node (panel, "CountDown").AddComponent<Text> ();
		Node (panel, "Mask").AddComponent<Image> ();
		Node (panel, "Coins/Text").AddComponent<Text> ();
		// The gained-coins text starts disabled, so Show does not print it.
		Node (panel, "CoinsGained").AddComponent<Text> ().enabled = false;
		AddButton (panel, "SpinBtn", c, "TriggerTurn");
		AddButton (panel, "ReturnBtn", c, "ReturnBtnProcess");
	}

	static void BuildStore()
	{
		GameObject root = Prefab ("Prefab/UIPanel/Prefab_IAPStorePanel");
		IAPStoreController c = root.AddComponent<IAPStoreController> ();
		root.AddComponent<CanvasGroup> ();
		Node (root, "GoldCoinCountText").AddComponent<Text> ();
		Node (root, "GrayMask").AddComponent<Image> ();
		for (int i = 0; i < 3; i++)
		{
			// Passes the index 0 to 2 to OnGoldCoinPackageButtonClicked. The returned button's
			// object becomes the parent of that package's texts and image.
			GameObject pack = AddButton (root, "GoldCoinPackageButton" + i, c, "OnGoldCoinPackageButtonClicked", i).gameObject;
			Node (pack, "CoinCount" + i).AddComponent<Text> ();
			Node (pack, "PackagePrice" + i).AddComponent<Text> ();
			Node (pack, "SalesInfoImage" + i).AddComponent<Image> ();
			Node (pack, "SalesInfoImage" + i + "/PackageSalesInfo" + i).AddComponent<Text> ();
		}
		AddButton (root, "RestoreBtn", c, "OnRestorePurchaseButtonClicked");
		AddButton (root, "BackBtn", c, "OnBackButtonClicked");
	}

	// ---- helpers ----
	static void MakeCamera()
	{
		GameObject cam = Node (null, "Main Camera");
		// Camera.main looks for the MainCamera tag; z -10 puts the camera back along z from
		// sprites at z 0.
		cam.tag = "MainCamera";
		cam.AddComponent<Camera> ();
		cam.transform.position = new Vector3 (0, 0, -10);
	}

	static GameObject Prefab(string path)
	{
		// The object is named after the last path segment, so Prefab/FX/FX_Attack gives FX_Attack.
		// A path without a slash keeps its whole text, since LastIndexOf returns -1.
		GameObject go = new GameObject (path.Substring (path.LastIndexOf ('/') + 1));
		EngineHost.RegisterAsset (path, go);
		return go;
	}

	static GameObject InstantiatePrefab(string path)
	{
		return Object.Instantiate (Resources.Load<GameObject> (path));
	}

	// Finds or makes the objects along a path below parent (a root when parent is null).
	static GameObject Node(GameObject parent, string path)
	{
		// Each segment is looked up among the current parent's direct children and made only if
		// missing. So Node (x, "A/B") followed by Node (x, "A/C") share one A.
		foreach (string part in path.Split ('/'))
		{
			// With no parent there is nothing to search, so the first segment of a rootless path
			// always makes a new root, even if one of that name exists.
			Transform found = parent == null ? null : parent.transform.Find (part);
			GameObject go = found != null ? found.gameObject : new GameObject (part);
			if (parent != null && found == null)
				go.transform.SetParent (parent.transform, false);
			parent = go;
		}
		return parent;
	}

	static Button AddButton(GameObject parent, string path, Object target, string method, object argument = null)
	{
		GameObject go = Node (parent, path);
		// An existing Image on the node is kept rather than joined by another.
		if (go.GetComponent<Image> () == null)
			go.AddComponent<Image> ();
		Button button = go.AddComponent<Button> ();
		button.onClick.AddPersistentListener (target, method, argument);
		return button;
	}

	// An image with the inspector's tween on it.
	static DOTweenAnimation Animation(GameObject go, DOTweenAnimationType type, Vector3 endValue, float duration)
	{
		go.AddComponent<Image> ();
		DOTweenAnimation animation = go.AddComponent<DOTweenAnimation> ();
		animation.animationType = type;
		animation.endValueV3 = endValue;
		animation.duration = duration;
		return animation;
	}

	static Sprite[] Sprites(int count)
	{
		Sprite[] sprites = new Sprite[count];
		for (int i = 0; i < count; i++)
			sprites [i] = new Sprite ();
		return sprites;
	}
}
