/*
 * Plays a sprite-sheet attack effect. Play aims the object along an attack direction and starts
 * the frames. Update then steps through m_sprites at m_frameRate and, if m_autoDestroy is set,
 * destroys the object once the last frame has shown.
 */
using UnityEngine;

public class FX_Attack : MonoBehaviour 
{
	public int m_frameRate = 30;
	public bool m_autoDestroy = true;
	public Sprite[] m_sprites;
	public float m_positionOffset;
	public float m_shakeStrength;

	private bool _isPlaying;
	private float _timeInterval;
	private float _timeCounter;
	private int _spriteIndex;
	private SpriteRenderer _spriteRender;

	void Awake ()
	{
		_spriteRender = GetComponent<SpriteRenderer> ();
	}

	void Update ()
	{
		// When not playing and m_autoDestroy is set, the object is destroyed on the next Update,
		// so Play must be called before its first Update.
		if (_isPlaying)
		{
			// A frame is shown once more than 1/m_frameRate seconds have built up; at 30 fps that
			// is about 0.033 s per sprite. Playback stops after the last sprite.
			if (_timeCounter > _timeInterval)
			{ 
				_spriteRender.sprite = m_sprites [_spriteIndex];
				_spriteIndex++;
				_timeCounter = 0f;
				if (_spriteIndex == m_sprites.Length)
					_isPlaying = false;
			}
			_timeCounter += Time.deltaTime;
		}
		else if(m_autoDestroy)
		{
			Destroy (gameObject);
		}
	}

	public void Play(Battle_Player.AttackDirection direction, float strength, float offset)
	{
		switch (direction) 
		{
		case Battle_Player.AttackDirection.Up:
			transform.localPosition = Vector2.up * offset;
			transform.localRotation = Quaternion.Euler (0, 0, 0);
			break;
		case Battle_Player.AttackDirection.Down:
			transform.localPosition = -Vector2.up * offset;
			transform.localRotation = Quaternion.Euler (0, 0, 180f);
			break;
		case Battle_Player.AttackDirection.Left:
			transform.localPosition = -Vector2.right * offset;
			transform.localRotation = Quaternion.Euler (0, 0, 90f);
			break;
		case Battle_Player.AttackDirection.Right:
			transform.localPosition = Vector2.right * offset;
			transform.localRotation = Quaternion.Euler (0, 0, 270f);
			break;
		}
		_spriteIndex = 0;
		_timeInterval = 1f / m_frameRate;
		_isPlaying = true;
	}

	public void Play(Battle_Player.AttackDirection direction)
	{
		Play (direction, m_shakeStrength, m_positionOffset);
	}
}
