/*
 * Drives one enemy that walks in from one of four sides toward the world origin in four equal
 * steps, one per Move call, lighting the battle slot it stands in. It fades in on the first step
 * and becomes Battle_Manager's hittable enemy on the third. It raises On_HitPlayer when the fourth
 * step completes. Between steps it cycles idle sprites to fill the rest of the tick. Defeat clears
 * its slot, shakes the camera, knocks it back outward and raises On_Beaten.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;
using DG.Tweening;

public class Battle_Enemy : MonoBehaviour {

    public enum FromDirection
    {
        Up,
        Down,
        Left,
        Right
    }

    /// <summary>
    /// Static events shared by every enemy; subscribers to On_HitPlayer get the side of the enemy
    /// that reached the player.
    /// </summary>
    public static UnityEngine.Events.UnityAction<FromDirection> On_HitPlayer;
    public static UnityEngine.Events.UnityAction On_Beaten;

    public Sprite[] m_upSprites;
    public Sprite[] m_leftSprites;
    public Sprite[] m_downSprites;
    public Sprite[] m_rightSprites;

    //此敌人从哪个方向来
    public FromDirection m_fromDirection;

    //敌人移动距离
    private float _moveDist;
    //移动时间
    private float _moveDuration;
    //淡入效果时间
    private float _fadeInDuration; 
    
	//被攻击时作被击飞效果的时间
    private float _hitAwayDuration;
    //被击飞后的朝向随机范围
    private float _hitAwayRange;
    //敌人移动的偏离距离
    private Vector2 _moveDelta;

    private SpriteRenderer _spriteRender;
    private Sprite[] _sprites;

    public int m_moveCount;

    private GameObject _hitFXPrefab;

    private void Awake()
    {
        // Parsed with the invariant culture so a dot decimal in the config reads the same under
        // any system locale; a malformed value throws here.
        _moveDist = float.Parse(ConfigFileReader.ReadBattleConfig("ENEMY", "move_distance"), CultureInfo.InvariantCulture);
        _moveDuration = float.Parse(ConfigFileReader.ReadBattleConfig("ENEMY", "move_duration"), CultureInfo.InvariantCulture);
        _fadeInDuration = float.Parse(ConfigFileReader.ReadBattleConfig("ENEMY", "fade_in_duration"), CultureInfo.InvariantCulture);
        _hitAwayDuration = float.Parse(ConfigFileReader.ReadBattleConfig("ENEMY", "hit_away_duration"), CultureInfo.InvariantCulture);
        _hitAwayRange = float.Parse(ConfigFileReader.ReadBattleConfig("ENEMY", "hit_away_range"), CultureInfo.InvariantCulture);

        _hitFXPrefab = Resources.Load<GameObject>("Prefab/FX/FX_SmokePuffs");

        _spriteRender = GetComponent<SpriteRenderer>();

        DOTween.defaultAutoKill = true;
    }

	// Use this for initialization
	private void Start () 
	{
        switch (m_fromDirection)
        {
            case FromDirection.Up:
                _moveDelta = Vector2.up * _moveDist;
                _sprites = m_upSprites;
                break;

            case FromDirection.Down:
                _moveDelta = Vector2.down * _moveDist;
                _sprites = m_downSprites;
                break;

            case FromDirection.Left:
                _moveDelta = Vector2.left * _moveDist;
                _sprites = m_leftSprites;
                break;

            case FromDirection.Right:
                _moveDelta = Vector2.right * _moveDist;
                _sprites = m_rightSprites;
                break;

            default:
                break;
        }

        // Starts four step lengths out along its side, measured from the world origin, so four
        // moves of -_moveDelta end exactly at the origin; e.g. a move distance of 1.5 from Left
        // starts at (-6, 0).
        transform.position = _moveDelta * 4;

        _spriteRender.sprite = _sprites[0];
        _spriteRender.color = new Color(1, 1, 1, 0);
	}

    /// <summary>
    /// 击败敌人
    /// </summary>
    public void Defeat()
    {
        float rand = Random.Range(-_hitAwayRange, _hitAwayRange);
        // Slots are lit only for move counts 1 to 3. Index 3 - count picks the same slot Move lit,
        // e.g. count 2 clears index 1, while counts 0 and 4 clear nothing.
        if (m_moveCount > 0 && m_moveCount < 4)
        {
            int index = 3 - m_moveCount;
            switch (m_fromDirection)
            {
                case FromDirection.Up:
                    Battle_Slot.Up[index].ToggleHighlight(false);
                    break;
                case FromDirection.Down:
                    // Added to the random spread, the offsets (Up 0, Left 90, Down 180, Right 270
                    // degrees) rotate Vector2.up so the fly-away heads back out the enemy's own
                    // side; e.g. Left gives roughly (-8, 0).
                    rand += 180f;
                    Battle_Slot.Down[index].ToggleHighlight(false);
                    break;
                case FromDirection.Left:
                    rand += 90;
                    Battle_Slot.Left[index].ToggleHighlight(false);
                    break;
                case FromDirection.Right:
                    rand += 270f;
                    Battle_Slot.Right[index].ToggleHighlight(false);
                    break;
                default:
                    break;
            }
        }

        //相机震动
        float camMag = 0.2f;
        float twnTime = 0.2f;
        switch (m_fromDirection)
        {
            case FromDirection.Up:
                CameraShaker.ShakeCamera(twnTime, Vector2.up, camMag);
                break;

            case FromDirection.Down:
                CameraShaker.ShakeCamera(twnTime, Vector2.down, camMag);
                break;

            case FromDirection.Left:
                CameraShaker.ShakeCamera(twnTime, Vector2.left, camMag);
                break;

            case FromDirection.Right:
                CameraShaker.ShakeCamera(twnTime, Vector2.right, camMag);
                break;

            default:
                break;
        }

        Instantiate(_hitFXPrefab, transform.position, Quaternion.identity);

        // Stops a move still under way, so it neither fights the fly-away nor completes as a hit.
        transform.DOKill();
        transform.DORotate(new Vector3(0, 0, rand), 0.4f);
        // The target is an absolute point 8 units from the origin, not an offset from the enemy.
        transform.DOMove(Quaternion.Euler(0, 0, rand) * Vector2.up * 8f, _hitAwayDuration);
        // Removed from the manager's list at once so it no longer counts while the fly-away plays;
        // the object itself is destroyed one second after the fly-away ends.
        Battle_Manager.instance._enemies.Remove(this);

        if (On_Beaten != null)
        {
            On_Beaten.Invoke(); 
        }

        Destroy(gameObject, _hitAwayDuration + 1f);
    }
    

    public void Move()
    {
        ++m_moveCount;

        // Count 1 lights slot index 2, count 2 lights 1 and clears 2, and count 3 lights 0 and
        // clears 1. The lit slot thus follows the enemy inward, and the fourth move changes no
        // slot.
        if (m_moveCount >= 1 && m_moveCount < 4)
        {
            switch (m_fromDirection)
            {
                case FromDirection.Up:
                    Battle_Slot.Up[3 - m_moveCount].ToggleHighlight(true);
                    if (m_moveCount >= 2)
                        Battle_Slot.Up[4 - m_moveCount].ToggleHighlight(false);
                    _spriteRender.sprite = m_upSprites[0];
                    break;
                case FromDirection.Down:
                    Battle_Slot.Down[3 - m_moveCount].ToggleHighlight(true);
                    if (m_moveCount >= 2)
                        Battle_Slot.Down[4 - m_moveCount].ToggleHighlight(false);
                    _spriteRender.sprite = m_downSprites[0];
                    break;
                case FromDirection.Left:
                    Battle_Slot.Left[3 - m_moveCount].ToggleHighlight(true);
                    if (m_moveCount >= 2)
                        Battle_Slot.Left[4 - m_moveCount].ToggleHighlight(false);
                    _spriteRender.sprite = m_leftSprites[0];
                    break;
                case FromDirection.Right:
                    Battle_Slot.Right[3 - m_moveCount].ToggleHighlight(true);
                    if (m_moveCount >= 2)
                        Battle_Slot.Right[4 - m_moveCount].ToggleHighlight(false);
                    _spriteRender.sprite = m_rightSprites[0];
                    break;
                default:
                    break;
            }
        }

        if (m_moveCount == 1)
        {
            _spriteRender.DOFade(1f, _fadeInDuration);//淡入效果
        }

        if (m_moveCount == 3)
        {
            // At the third step it is registered as the manager's hittable enemy.
            Battle_Manager.instance._hitableEnemy = this;
        }

        // SetRelative makes each step move by -_moveDelta from the current position, one step
        // closer to the origin.
        transform.DOMove(-_moveDelta, _moveDuration).SetRelative().OnComplete(OnMoveComplete);
    }
    
    private void OnMoveComplete()
    {
        // Only the completion of the fourth step counts as reaching the player.
        if (m_moveCount == 4)
        {
            if (On_HitPlayer != null)
                On_HitPlayer.Invoke(m_fromDirection);
        }

        // Idle time fills the rest of the tick after the move, e.g. a 1 s tick and a 0.3 s move
        // leave 0.7 s; no idle animation starts once the game is over.
        float idleTime = Battle_Manager.instance.m_tickInterval - _moveDuration;

        if (!Battle_Manager.instance._gameOver)
            StartCoroutine(PlayIdleAni(idleTime));
    }

    /// <summary>
    /// 动画持续的时间
    /// </summary>
    public IEnumerator PlayIdleAni(float duration)
    {
        // The duration is split evenly over the frames, e.g. 0.7 s over 4 sprites shows each one
        // for 0.175 s.
        float deltaTime = duration / _sprites.Length;

        for (int i = 0; i < _sprites.Length; i++)
        {
            _spriteRender.sprite = _sprites[i];
            yield return new WaitForSeconds(deltaTime);
        }

        yield return null;
    }
}
