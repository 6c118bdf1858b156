/*
 * Turns swipes into attacks for the battle. EnableControl hooks EasyTouch swipes and touch-ups.
 * Each swipe maps to an AttackDirection and starts AttackProcess, which plays sound, animation and
 * effects, and counts a hit only when Battle_Manager's _hitableEnemy came from the matching side.
 * BeatEnemy then defeats that enemy and raises On_BeatEnemy for the manager. Start picks the
 * per-cat audio and animator from the cat config, and Defeat plays the knock-out flight at game
 * over.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;
using System;
using DG.Tweening;

public class Battle_Player : MonoBehaviour
{
    /// <summary>
    /// Matched to Battle_Enemy.FromDirection by name string in AttackProcess, so the member names
    /// of both enums must stay identical.
    /// </summary>
    public enum AttackDirection
    {
        Up,
        Down,
        Left,
        Right
    }

    public static Battle_Player instance;

    /// <summary>
    /// Raised after a hit enemy is defeated; Battle_Manager attaches its tutorial or battle handler
    /// here.
    /// </summary>
    public UnityEngine.Events.UnityAction On_BeatEnemy;

    public int catIndex;
    public Sprite standbySprite;
    public Sprite headSprite;

    private Animator _animator;

    private FX_Attack _attackFX;

    /// <summary>
    /// An attack clears _attackable until the finger lifts (ResetAttack), allowing one attack per
    /// touch; _attackWaitDone stays false for action_wait seconds.
    /// </summary>
    private bool _attackable = true;
    private bool _attackWaitDone = true;
    private float _attackWaitValue;
    private int _themeSoundRate;

    private AudioSource _attackSFX1, _attackSFX2;
    private AudioSource _themeSFX;
    private AudioSource _hitSFX1, _hitSFX2;
    private AudioSource _beatenSFX;

    private AudioSource _superArtSFX;

    void Awake()
    {
        instance = this;

        _animator = GetComponent<Animator>();

        _attackWaitValue = float.Parse(ConfigFileReader.ReadBattleConfig("PLAYER", "action_wait"), CultureInfo.InvariantCulture);
        _themeSoundRate = int.Parse(ConfigFileReader.ReadBattleConfig("PLAYER", "theme_sound_rate"));

        _attackFX = Resources.Load<FX_Attack>("Prefab/FX/FX_Attack");

        _attackSFX1 = gameObject.AddComponent<AudioSource>();
        _attackSFX1.clip = Resources.Load<AudioClip>("Audio/General/SFX_Attack1");
        _attackSFX2 = gameObject.AddComponent<AudioSource>();
        _attackSFX2.clip = Resources.Load<AudioClip>("Audio/General/SFX_Attack2");

        _hitSFX1 = gameObject.AddComponent<AudioSource>();
        _hitSFX1.clip = Resources.Load<AudioClip>("Audio/General/SFX_Hit1");
        _hitSFX2 = gameObject.AddComponent<AudioSource>();
        _hitSFX2.clip = Resources.Load<AudioClip>("Audio/General/SFX_Hit2");
        _beatenSFX = gameObject.AddComponent<AudioSource>();
        _beatenSFX.clip = Resources.Load<AudioClip>("Audio/General/SFX_BeHit");
    }

    void Start()
    {
        // key1 and key2 of the CATn section build the resource paths for the theme clip, the super
        // art clip and the animator override.
        string id = ConfigFileReader.ReadCatConfig("CAT" + catIndex, "key1");
        string suit = ConfigFileReader.ReadCatConfig("CAT" + catIndex, "key2");

        _themeSFX = gameObject.AddComponent<AudioSource>();
        _themeSFX.clip = Resources.Load<AudioClip>("Audio/" + id + "/SFX_" + id + "_" + suit + "_Theme");

        _superArtSFX = gameObject.AddComponent<AudioSource>();
        _superArtSFX.clip = Resources.Load<AudioClip>("Audio/" + id + "/SFX_" + id + "_" + suit + "_SuperArt");

        _animator.runtimeAnimatorController = Resources.Load<AnimatorOverrideController>("Ani/" + id + "/" + "AnimControllerOvr_" + id + "@" + suit);
    }

    void Update()
    {
    }

    private void TriggerAttack(Gesture gesture)
    {
        if (gesture.swipe == EasyTouch.SwipeDirection.Up)
        {
            StartCoroutine(AttackProcess(AttackDirection.Up));
        }
        else if (gesture.swipe == EasyTouch.SwipeDirection.Left)
        {
            StartCoroutine(AttackProcess(AttackDirection.Left));
        }
        else if (gesture.swipe == EasyTouch.SwipeDirection.Right)
        {
            StartCoroutine(AttackProcess(AttackDirection.Right));
        }
        else if (gesture.swipe == EasyTouch.SwipeDirection.Down)
        {
            StartCoroutine(AttackProcess(AttackDirection.Down));
        }
    }

    IEnumerator AttackProcess(AttackDirection atkDir)
    {
        // If either gate is closed, the coroutine only yields once and does nothing.
        if (_attackable && _attackWaitDone)
        {
            _attackable = false;
            _attackWaitDone = false;

            // theme_sound_rate is a percent: at 25, the theme plays on about a quarter of attacks;
            // otherwise one of two attack clips plays at even odds.
            if(UnityEngine.Random.Range(0, 100) < _themeSoundRate)
            {
                Audio_Manager.PlaySFX(_themeSFX);
            }
            else
            {
                if (UnityEngine.Random.Range(0, 2) == 0)
                {
                    Audio_Manager.PlaySFX(_attackSFX1);
                }
                else
                {
                    Audio_Manager.PlaySFX(_attackSFX2);
                }
            }

            // The trigger name joins "Attack" with the direction, for example AttackLeft.
            _animator.SetTrigger("Attack" + atkDir.ToString());

            Instantiate(_attackFX).Play(atkDir);

            if (Battle_Manager.instance._hitableEnemy != null)
            {
                // The two enums are different types, so they are compared by member name.
                if (Battle_Manager.instance._hitableEnemy.m_fromDirection.ToString() == atkDir.ToString())
                {
                    BeatEnemy();
                }
            }

            yield return new WaitForSeconds(_attackWaitValue);

            _attackWaitDone = true;
        }

        yield return null;
    }

    private void BeatEnemy()
    {
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            Audio_Manager.PlaySFX(_hitSFX1);
        }
        else
        {
            Audio_Manager.PlaySFX(_hitSFX2);
        }

        Battle_Manager.instance._hitableEnemy.Defeat();

        if(On_BeatEnemy != null)
        {
            On_BeatEnemy();
        }
    }

    public void EnableControl()
    {
        EasyTouch.On_Swipe += TriggerAttack;
        EasyTouch.On_TouchUp += ResetAttack;
        // Both gates are reopened so the first swipe after enabling is accepted.
        _attackable = true;
        _attackWaitDone = true;
    }

    public void Disablecontrol()
    {
        EasyTouch.On_Swipe -= TriggerAttack;
        EasyTouch.On_TouchUp -= ResetAttack;
    }

    private void ResetAttack(Gesture gesture)
    {
        _attackable = true;
    }

    public void PlaySuperAni()
    {
        Audio_Manager.PlaySFX(_superArtSFX);
        _animator.SetTrigger("SkillCast");
    }

    public void Defeat(Battle_Enemy.FromDirection dir)
    {
        Audio_Manager.PlaySFX(_beatenSFX);

        // Integer Range excludes the top, giving -35 to 34 degrees of spread. The offsets send the
        // player away from the attacker: hit from the left at 270 degrees, it flies right; hit
        // from below, it keeps 0 and flies up.
        int rn = UnityEngine.Random.Range(-35, 35);
        switch (dir)
        {
            case Battle_Enemy.FromDirection.Up:
                rn += 180;
                break;
            case Battle_Enemy.FromDirection.Right:
                rn += 90;
                break;
            case Battle_Enemy.FromDirection.Left:
                rn += 270;
                break;
        }

        // Order 100 draws the player above every enemy during the flight; StartBattle restores 20.
        GetComponentInChildren<SpriteRenderer>().sortingOrder = 100;
        transform.DOMove(Quaternion.Euler(0, 0, rn) * Vector2.up * 8, 1, false); //8 for cam size 5, if change cam size, need modify this value.
        transform.DOScale(3f, 1);
        // SetRelative turns the rotation into one extra full turn from the current angle.
        transform.DORotate(new Vector3(0, 0, 360), 0.9f).SetRelative();
    }
}
