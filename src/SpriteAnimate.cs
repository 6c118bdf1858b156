/*
 * Plays a sprite array on the SpriteRenderer at m_frameRate. It loops or destroys its GameObject
 * after the last frame.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class SpriteAnimate: MonoBehaviour {

	public Sprite[] m_sprites;

	public int m_frameRate = 30;

	public bool m_loop = false;
	
	private float _timeInterval;

	private int _index;

	private float _timer;
	
	private SpriteRenderer _spriteRender;
				
	void Awake(){
		_spriteRender = GetComponent<SpriteRenderer>();
		_timeInterval = 1.0f / m_frameRate;
		if (m_sprites.Length != 0) {
			_spriteRender.sprite = m_sprites [0];
		}
	}

	void FixedUpdate(){
		// In FixedUpdate, deltaTime is the fixed step. The timer resets to zero, dropping any
		// overshoot. At 30 fps with a 0.02 s step, a frame advances every 0.04 s, which is 25 fps.
		_timer += Time.deltaTime;

		if (_timer >= _timeInterval) {

			_timer = 0f;
			_index += 1;
			if( _index == m_sprites.Length){
				if(m_loop){
					_index = 0;
				}else{
					Destroy(gameObject);
					return;
				}
			}

			if (m_sprites.Length != 0) {
				_spriteRender.sprite = m_sprites [_index];
			}
		}
	}
}
