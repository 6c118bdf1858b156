/*
 * Runs one battle round. Awake reads tuning values and a run of LEVEL sections from the battle
 * config. Each enable starts StartBattle, which resets state, lays out the slots with short
 * delays, and then either hooks the battle events or runs a four-enemy tutorial first. While the
 * battle is on and not over, FixedUpdate drains the power meter and calls Tick once per tick
 * interval plus move duration, and Tick advances every tracked enemy and may spawn a new one.
 * Kills from the player's On_BeatEnemy raise score, power, coins and difficulty, a full meter
 * starts SuperProcess, and On_HitPlayer ends the round through GameOverProcess.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Battle_Manager : MonoBehaviour
{
    /// <summary>
    /// Sorting order of the player sprite. Enemies from above are drawn one below it and enemies
    /// from the other sides one above it, so they layer around the player.
    /// </summary>
    private const int PLAYER_ORDER_IN_LAYER = 20;

    /// <summary>
    /// One difficulty step from a LEVELn config section: the kill count that reaches it, the
    /// percent chance per kill of shortening the tick interval, and the floor for that interval.
    /// </summary>
    [Serializable]
    public struct Level
    {
        public int monsterThreshold;
        public int buffRate;
        public float minTickInterval;
    }

    public static Battle_Manager instance;

    private Battle_UIController _uiController;

    /// <summary>
    /// Enemies spawned by Tick, stored untyped and cast back to Battle_Enemy on read; moved every
    /// tick and destroyed in GameOverCoroutine.
    /// </summary>
    public ArrayList _enemies = new ArrayList();
    /// <summary>
    /// Seconds between ticks, not counting the enemy move duration that FixedUpdate adds; starts at
    /// _baseTickInterval and only shrinks through PromoteDifficulty until a super resets it.
    /// </summary>
    public float m_tickInterval;
    /// <summary>
    /// Enemy a swipe can currently hit; Battle_Player compares its side with the swipe, and
    /// EnemyBeatenProcess clears it after a kill.
    /// </summary>
    public Battle_Enemy _hitableEnemy;
    /// <summary>
    /// Room for 99 entries including the -1 end marker that Awake writes after the last configured
    /// level.
    /// </summary>
    private Level[] _levels = new Level[99];
    public int m_killedCount;
	/// <summary>
	/// 1-based level number: level n is stored at _levels[n - 1].
	/// </summary>
	private int _currentLv;

    /// <summary>
    /// Set to true at the end of Awake so FixedUpdate does nothing until StartBattle or EndTutorial
    /// clears it.
    /// </summary>
    public bool _gameOver;
    private bool _duringBattle = true;
    private float _timer;

    private Battle_Enemy _pinkPigPrefab;
    private FX_Super _superPrefab;
    private Battle_Slot _slotPrefab;
    private GameObject _coinFlopPrefab;

    /// <summary>
    /// Super meter: each kill adds _powerPerKill, each physics step subtracts _powerReduceRate, and
    /// the result is kept within 0.._superThreshold.
    /// </summary>
    private float _superThreshold;
    private float _powerPerKill;
    private float _powerReduceRate;
    private float _currentPower;
    private float _allDefeatInterval;
    private float _restAfterSuper;

    private int _coinsDropRate;
    private int _coinsGained;

    private float _baseTickInterval;     //For reset after super
    private float _buffAmount;
    private float _enemyMoveDuration;

    /// <summary>
    /// Side and sorting order of the last spawned enemy, so that back-to-back spawns from the same
    /// side stack over each other in Tick.
    /// </summary>
    private int prvRandomResult;
    private int prvSortingOrder;

    private Transform _pawnsHolder;
    private Transform _slots;

    private Transform _tutorialMasks;
    private int _tutorialCounter;
    private Battle_Enemy _tutorialEnemy;

    private Transform _tipsL2R, _tipsR2L, _tipsU2D, _tipsD2U;

    private AudioSource _coinFlopSFX;

    private void Awake()
    {
		instance = this;

        _pinkPigPrefab = Resources.Load<Battle_Enemy>("Prefab/Prefab_PinkPig");
        _superPrefab = Resources.Load<FX_Super>("Prefab/FX/FX_Super");
        _slotPrefab = Resources.Load<Battle_Slot>("Prefab/Prefab_BattleSlot");
        _coinFlopPrefab = Resources.Load<GameObject>("Prefab/Prefab_CoinFlop");

        _pawnsHolder = GameObject.Find("BattleObjects/Pawns").transform;
        _slots = GameObject.Find("BattleObjects/Slots").transform;

        _tutorialMasks = transform.FindChild("Masks").transform;

        _tipsL2R = transform.FindChild("HandTips/TipsL2R").transform;
        _tipsR2L = transform.FindChild("HandTips/TipsR2L").transform;
        _tipsU2D = transform.FindChild("HandTips/TipsU2D").transform;
        _tipsD2U = transform.FindChild("HandTips/TipsD2U").transform;

        // Float values are parsed with the invariant culture so a decimal point reads the same
        // under any device locale.
        _baseTickInterval = float.Parse(ConfigFileReader.ReadBattleConfig("DIFFICULTY", "base_tick_interval"), CultureInfo.InvariantCulture);
        _buffAmount = float.Parse(ConfigFileReader.ReadBattleConfig("DIFFICULTY", "buff_amount"), CultureInfo.InvariantCulture);

        _superThreshold = float.Parse(ConfigFileReader.ReadBattleConfig("SUPER", "super_threshold"), CultureInfo.InvariantCulture);
        _powerPerKill = float.Parse(ConfigFileReader.ReadBattleConfig("SUPER", "power_per_kill"), CultureInfo.InvariantCulture);
        _powerReduceRate = float.Parse(ConfigFileReader.ReadBattleConfig("SUPER", "power_reduce_rate"), CultureInfo.InvariantCulture);
        _allDefeatInterval = float.Parse(ConfigFileReader.ReadBattleConfig("SUPER", "all_defeat_interval"), CultureInfo.InvariantCulture);
        _restAfterSuper = float.Parse(ConfigFileReader.ReadBattleConfig("SUPER", "rest_after_super"), CultureInfo.InvariantCulture);

        _coinsDropRate = int.Parse(ConfigFileReader.ReadBattleConfig("COINS", "drop_rate"));

        _enemyMoveDuration = float.Parse(ConfigFileReader.ReadBattleConfig("ENEMY", "move_duration"), CultureInfo.InvariantCulture);

        _coinFlopSFX = gameObject.AddComponent<AudioSource>();
        _coinFlopSFX.playOnAwake = false;
        _coinFlopSFX.clip = Resources.Load<AudioClip>("Audio/General/SFX_Coin");

        // Reads LEVEL1, LEVEL2 and so on until a section has no monster_threshold; with three
        // sections, slots 0-2 hold levels and slot 3 gets threshold -1.
        int id = 1;
        Level level;
        string data;
        while (true)
        {
            data = ConfigFileReader.ReadBattleConfig("LEVEL" + id, "monster_threshold");
            if (data == null)
            {
                _levels[id - 1].monsterThreshold = -1;
                break; //End of levels
            }
            else
            {
                level = new Level();
                level.monsterThreshold = int.Parse(data);
                level.buffRate = int.Parse(ConfigFileReader.ReadBattleConfig("LEVEL" + id, "buff_rate"));
                level.minTickInterval = float.Parse(ConfigFileReader.ReadBattleConfig("LEVEL" + id, "min_tick_interval"), CultureInfo.InvariantCulture);

                _levels[id - 1] = level;
            }

            id++;
        }

        _gameOver = true;
    }

    void Start()
    {
        _uiController = Battle_UIController.instance;

        _tutorialMasks.gameObject.SetActive(false);
        _tipsD2U.gameObject.SetActive(false);
        _tipsL2R.gameObject.SetActive(false);
        _tipsR2L.gameObject.SetActive(false);
        _tipsU2D.gameObject.SetActive(false);
    }

    void OnEnable()
    {
        // Every enable restarts the round, so reactivating this object after GameOverCoroutine
        // deactivates it begins a new battle.
        StartCoroutine(StartBattle());

        Game_Manager.m_prvScene = Game_Manager.m_currentScene;
        Game_Manager.m_currentScene = Game_Manager.FOFScene.Battle;
    }

    void FixedUpdate()
    {      
        if (_duringBattle)
        {
            if (!_gameOver)
            {
                _timer += Time.fixedDeltaTime;
                // The drain is applied once per fixed step, so power_reduce_rate is an amount per
                // physics step, not per second.
                _currentPower = Mathf.Clamp(_currentPower - _powerReduceRate, 0, _superThreshold);

                Battle_UIController.instance.UpdatePowerBar(_currentPower / _superThreshold);

                // With an interval of 0.5 and a move duration of 0.2, a tick fires every 0.7 s of
                // fixed time; resetting to 0 drops any overshoot.
                if (_timer >= m_tickInterval + _enemyMoveDuration)
                {
                    _timer = 0;

                    Tick();
                }
            }
        }
    }

    void OnDestroy()
    {
        // Unhooks all three handlers because On_HitPlayer is static and On_BeatEnemy lives on the
        // player; removing a handler that is not attached has no effect.
        Battle_Player.instance.On_BeatEnemy -= EnemyBeatenProcess;
        Battle_Enemy.On_HitPlayer -= GameOverProcess;
        Battle_Player.instance.On_BeatEnemy -= TutorialEnemyDefeat;
    }
    
    //-------------Battle Start-------------
    public IEnumerator StartBattle()
    {
        // Per-round reset; prvSortingOrder returns to the player's order so same-side stacking
        // starts fresh.
        m_tickInterval = _baseTickInterval;
        _hitableEnemy = null;
        _currentLv = 1;

        prvSortingOrder = PLAYER_ORDER_IN_LAYER;

        m_killedCount = 0;
        _currentPower = 0;
        _coinsGained = 0;

        _timer = 0;

        //Reset player
        Battle_Player.instance.transform.position = Vector2.zero;
        Battle_Player.instance.transform.rotation = Quaternion.identity;
        Battle_Player.instance.transform.localScale = Vector2.one;
        // Restores the sorting order that Battle_Player.Defeat raised to 100.
        Battle_Player.instance.GetComponentInChildren<SpriteRenderer>().sortingOrder = PLAYER_ORDER_IN_LAYER;

        //Init Slots
        Battle_Slot.ClearStatic();
        Battle_Slot slot = Instantiate(_slotPrefab);
        slot.transform.parent = _slots;
        slot.Show(Battle_Slot.Direction.Center, 0);
        yield return new WaitForSeconds(0.15f);

        for (int i = 0; i < 3; i++)
        {
            slot = Instantiate(_slotPrefab);
            slot.transform.parent = _slots;
            slot.Show(Battle_Slot.Direction.Up, i);

            slot = Instantiate(_slotPrefab);
            slot.transform.parent = _slots;
            slot.Show(Battle_Slot.Direction.Left, i);

            slot = Instantiate(_slotPrefab);
            slot.transform.parent = _slots;
            slot.Show(Battle_Slot.Direction.Right, i);

            slot = Instantiate(_slotPrefab);
            slot.transform.parent = _slots;
            slot.Show(Battle_Slot.Direction.Down, i);

            yield return new WaitForSeconds(0.15f);
        }

        Battle_Player.instance.EnableControl();

        // Battle handlers are attached only here or in EndTutorial, so tutorial kills neither
        // score nor end the game.
        if (Data_Manager.m_tutorialDone)
        {
            Battle_Player.instance.On_BeatEnemy += EnemyBeatenProcess;
            Battle_Enemy.On_HitPlayer += GameOverProcess;

            yield return new WaitForSeconds(0.2f);
            _duringBattle = true;
            _gameOver = false;
        }
        else
        {
            yield return new WaitForSeconds(0.5f);
            StartTutorial();
        }
    }

    void StartTutorial()
    {
        // The tutorial is marked done as soon as it starts.
        Data_Manager.m_tutorialDone = true;

        _tutorialCounter = 0;

        _tutorialMasks.gameObject.SetActive(true);
        _tipsR2L.gameObject.SetActive(true);
        Battle_Player.instance.On_BeatEnemy += TutorialEnemyDefeat;

        Battle_Enemy enemy = Instantiate(_pinkPigPrefab);
        enemy.m_fromDirection = Battle_Enemy.FromDirection.Left;
        _tutorialEnemy = enemy;

        // Repeats at the tick interval plus 0.1 s until TutorialEnemyDefeat cancels it after the
        // fourth kill.
        InvokeRepeating("TutorialTick", 0, m_tickInterval + 0.1f);
    }

    void TutorialTick()
    {
        // A fresh enemy with move count 0 is placed two units out on its side, made hitable, faded
        // in and moved; the idle animation runs on every call.
        if (_tutorialEnemy.m_moveCount == 0)
        {
            switch (_tutorialEnemy.m_fromDirection)
            {
                case Battle_Enemy.FromDirection.Left:
                    _tutorialEnemy.transform.position = Vector2.left * 2;
                    break;
                case Battle_Enemy.FromDirection.Right:
                    _tutorialEnemy.transform.position = Vector2.right * 2;
                    break;
                case Battle_Enemy.FromDirection.Up:
                    _tutorialEnemy.transform.position = Vector2.up * 2;
                    break;
                case Battle_Enemy.FromDirection.Down:
                    _tutorialEnemy.transform.position = Vector2.down * 2;
                    break;
            }

            _tutorialEnemy.m_moveCount = 2;
            Battle_Manager.instance._hitableEnemy = _tutorialEnemy;
            _tutorialEnemy.GetComponent<SpriteRenderer>().DOFade(1, 0.5f);
            _tutorialEnemy.Move();
        }

        StartCoroutine(_tutorialEnemy.PlayIdleAni(m_tickInterval));
    }

    void TutorialEnemyDefeat()
    {
        _tutorialEnemy = null;
        _tutorialCounter++;

        // The counter picks the next step: 1 to 3 spawn the next pig from the right, top and
        // bottom and swap the hand tip, and 4 stops the tutorial ticks and hands over to the real
        // battle.
        switch (_tutorialCounter)
        {
            case 1:
                _tipsR2L.gameObject.SetActive(false);
                _tipsL2R.gameObject.SetActive(true);
                Battle_Enemy enemy = Instantiate(_pinkPigPrefab);
                enemy.m_fromDirection = Battle_Enemy.FromDirection.Right;
                _tutorialEnemy = enemy;
                break;

            case 2:
                _tipsL2R.gameObject.SetActive(false);
                _tipsU2D.gameObject.SetActive(true);
                enemy = Instantiate(_pinkPigPrefab);
                enemy.m_fromDirection = Battle_Enemy.FromDirection.Up;
                enemy.GetComponent<SpriteRenderer>().sortingOrder = PLAYER_ORDER_IN_LAYER - 1;
                _tutorialEnemy = enemy;
                break;

            case 3:
                _tipsU2D.gameObject.SetActive(false);
                _tipsD2U.gameObject.SetActive(true);
                enemy = Instantiate(_pinkPigPrefab);
                enemy.m_fromDirection = Battle_Enemy.FromDirection.Down;
                enemy.GetComponent<SpriteRenderer>().sortingOrder = PLAYER_ORDER_IN_LAYER + 1;
                _tutorialEnemy = enemy;
                break;

            case 4:
                CancelInvoke("TutorialTick");
                StartCoroutine(EndTutorial());
                break;
        }
    }

    IEnumerator EndTutorial()
    {
        _tipsD2U.gameObject.SetActive(false);
        _tutorialMasks.gameObject.SetActive(false);
        // Swaps the tutorial handler for the battle handlers before play resumes 0.2 s later.
        Battle_Player.instance.On_BeatEnemy -= TutorialEnemyDefeat;
        Battle_Player.instance.On_BeatEnemy += EnemyBeatenProcess;
        Battle_Enemy.On_HitPlayer += GameOverProcess;

        yield return new WaitForSeconds(0.2f);
        _gameOver = false;
        _duringBattle = true;
    }

    void Tick()
    {
        //Move all enemies
        for (int i = 0; i < _enemies.Count; i++)
        {
            Battle_Enemy enemy = _enemies[i] as Battle_Enemy;
            enemy.Move();
        }
        
        //random if new spawn
        int absentRate = int.Parse(ConfigFileReader.ReadBattleConfig("ENEMY", "absent_rate"));
        int value = UnityEngine.Random.Range(0, 100);
        if (value < absentRate)
        {
            return;
        }

        Battle_Enemy pink = Instantiate(_pinkPigPrefab);
        _enemies.Add(pink);

        // 0 to 3 map to Up, Left, Right and Down; Up is drawn behind the player at 19 and the
        // others in front at 21.
        int rn = UnityEngine.Random.Range(0, 4);
        pink.transform.parent = _pawnsHolder.transform;

        switch (rn)
        {
            case 0:
                pink.m_fromDirection = Battle_Enemy.FromDirection.Up;
                pink.GetComponent<SpriteRenderer>().sortingOrder = PLAYER_ORDER_IN_LAYER - 1;
                break;

            case 1:
                pink.m_fromDirection = Battle_Enemy.FromDirection.Left;
                pink.GetComponent<SpriteRenderer>().sortingOrder = PLAYER_ORDER_IN_LAYER + 1;
                break;

            case 2:
                pink.m_fromDirection = Battle_Enemy.FromDirection.Right;
                pink.GetComponent<SpriteRenderer>().sortingOrder = PLAYER_ORDER_IN_LAYER + 1;
                break;

            case 3:
                pink.m_fromDirection = Battle_Enemy.FromDirection.Down;
                pink.GetComponent<SpriteRenderer>().sortingOrder = PLAYER_ORDER_IN_LAYER + 1;
                break;

            default:
                break;
        }

        // A repeat of the previous side stacks on the previous order, so two Left spawns in a row
        // get 21 then 22, and two Up spawns get 19 then 18.
        if(prvRandomResult == rn)
        {
            if (rn == 0)
            {
                pink.GetComponent<SpriteRenderer>().sortingOrder = prvSortingOrder - 1;
            }
            else
            {
                pink.GetComponent<SpriteRenderer>().sortingOrder = prvSortingOrder + 1;
            }
        }
        
        prvRandomResult = rn;
        prvSortingOrder = pink.GetComponent<SpriteRenderer>().sortingOrder;
    }

    void EnemyBeatenProcess()
    {
        // Clamping means a sum at or past the threshold equals it exactly, so the equality test
        // below catches it.
        _currentPower = Mathf.Clamp(_currentPower + _powerPerKill, 0, _superThreshold);
        if (_currentPower == _superThreshold)
        {
            // StartCoroutine runs SuperProcess up to its first wait at once, so its power and
            // interval resets happen before this kill's PromoteDifficulty.
            StartCoroutine(SuperProcess());
        }

        m_killedCount++;
        PromoteDifficulty();

        //coins
        int rn = UnityEngine.Random.Range(0, 100);
        if (rn < _coinsDropRate)
        {
            Audio_Manager.PlaySFX(_coinFlopSFX);
            GameObject coin = Instantiate(_coinFlopPrefab);
            // The coin appears at the beaten enemy, shifted up to 0.6 units sideways and 0.2 up,
            // and is destroyed after 1 s; _hitableEnemy is still set at this point and is cleared
            // below.
            coin.transform.position = _hitableEnemy.transform.position + UnityEngine.Random.Range(-0.6f, 0.6f) * Vector3.left + Vector3.up * 0.2f;
            Destroy(coin, 1);
            _coinsGained++;
            _uiController.UpdateCoins(_coinsGained);
        }

        _hitableEnemy = null;
        Battle_UIController.instance.UpdateScore(m_killedCount);
    }

    void PromoteDifficulty()
    {
        // Checks the entry for the next level: if LEVEL2 has threshold 10, the 10th kill moves
        // _currentLv from 1 to 2. The -1 marker stops the level from advancing.
        if (_levels[_currentLv].monsterThreshold != -1)
        {
            if (m_killedCount == _levels[_currentLv].monsterThreshold)
            {
                _currentLv++;
            }
        }

        Level level = _levels[_currentLv - 1];

        //random frequency buff
        int rn = UnityEngine.Random.Range(0, 100);
        if (rn < level.buffRate)
        {
            // With buffRate 20, about one kill in five shortens the interval by _buffAmount; the
            // upper bound is the current interval, so it never grows, and it stops at the level's
            // minimum.
            m_tickInterval = Mathf.Clamp(m_tickInterval - _buffAmount, level.minTickInterval, m_tickInterval);
        }
    }

    IEnumerator SuperProcess()
    {
        Battle_Player.instance.Disablecontrol();

        // During the super, each Battle_Enemy.On_Beaten event counts as a kill, raising the score
        // and difficulty like a normal hit.
        Battle_Enemy.On_Beaten += () => 
        {
            m_killedCount++;
            PromoteDifficulty();
            Battle_UIController.instance.UpdateScore(m_killedCount);
        };

        _currentPower = 0;
        m_tickInterval = _baseTickInterval;

        //FX
        Instantiate(_superPrefab);
        Battle_Player.instance.PlaySuperAni();

        yield return new WaitForSeconds(_allDefeatInterval * 3);

        // Assigning null removes every On_Beaten subscriber, not just the one added above.
        Battle_Enemy.On_Beaten = null;

        yield return new WaitForSeconds(_restAfterSuper);

        _duringBattle = true;
    }

    void GameOverProcess(Battle_Enemy.FromDirection atkFromDir)
    {
        // Set first so FixedUpdate stops ticking; the unhooks below keep later events from
        // re-entering.
        _gameOver = true;

        Battle_Player.instance.Defeat(atkFromDir);

        Battle_Player.instance.Disablecontrol();

        Battle_Player.instance.On_BeatEnemy -= EnemyBeatenProcess;
        Battle_Enemy.On_HitPlayer -= GameOverProcess;

        _uiController.CamFlash();

        // Results are handed to Data_Manager for the game-over panel.
        Data_Manager.m_killedCount = m_killedCount;
        Data_Manager.m_coinsGained = _coinsGained;

        StartCoroutine(GameOverCoroutine());
    }

    /// <summary>
    /// After 1 s, swaps the backgrounds, loads the panel scene and destroys tracked enemies. After
    /// another 0.2 s it deactivates the UI and this object, so the next enable starts a new battle.
    /// </summary>
    IEnumerator GameOverCoroutine()
    {
        yield return new WaitForSeconds(1f);

        Game_Manager.instance.ToggleUIBackground(true);
        Game_Manager.instance.ToggleBattleBackground(false);

        _uiController.Hide();
        Game_Manager.LoadScene(Game_Manager.FOFScene.GameOverPanel);

        for (int i = 0; i < _enemies.Count; i++)
        {
            Battle_Enemy enemy = _enemies[i] as Battle_Enemy;
            Destroy(enemy.gameObject);
        }
        _enemies.Clear();
        yield return new WaitForSeconds(0.2f);
        Battle_UIController.instance.transform.parent.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Pauses or resumes FixedUpdate without touching _gameOver.
    /// </summary>
    public void ToggleTick(bool toggle)
    {
        if (toggle)
        {
            _duringBattle = true;
        }
        else
        {
            _duringBattle = false;
        }
    }

    /// <summary>
    /// Calls Defeat on every tracked enemy, in three full passes.
    /// </summary>
    public void DefeatAllEnemies()
    {
        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < _enemies.Count; j++)
            {
                Battle_Enemy enemy = _enemies[j] as Battle_Enemy;
                enemy.Defeat();
            }
        }
    }
}
