/*
 * Coroutine-driven super attack: it plays its start animation, locks player control and waits
 * m_delay. It then runs three waves that each defeat all enemies and spawn a ring of sprites
 * flying outward, before restoring control and destroying itself.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;
using DG.Tweening;

public class FX_Super : MonoBehaviour 
{
	public int m_superType;
	public Sprite[] m_objectSprite;
	public float m_delay;
	public float m_moveDistance;
	public float m_moveDuration;
	public float m_deltaAngle;
	public float m_spawnDistance;

	private float _timeCounter;
	private float _defeatAllEnemyInterval;

	IEnumerator Start ()
	{
		_defeatAllEnemyInterval = float.Parse (ConfigFileReader.ReadBattleConfig ("SUPER", "all_defeat_interval"), CultureInfo.InvariantCulture);
		_timeCounter = 0f;
		GetComponent<Animator> ().SetTrigger ("BeginAni");
		Battle_Player.instance.Disablecontrol ();
		yield return new WaitForSeconds(m_delay);
		// _timeCounter counts waves 0 to 2, not seconds. Waits of _defeatAllEnemyInterval follow
		// only the first two waves, and the third wave also turns the tick off.
		while(_timeCounter < 3f)
		{
			Battle_Manager.instance.DefeatAllEnemies ();
			if (_timeCounter == 2f)
				Battle_Manager.instance.ToggleTick (false);
			// Spawns one sprite per m_deltaAngle degrees, so 30 gives 12 objects. Each starts
			// m_spawnDistance out, tweens to m_moveDistance, and is destroyed 0.1 s after its move
			// ends.
			for(int i = 0; i < 360f / m_deltaAngle; i++)
			{
				Quaternion theta = Quaternion.Euler (0f, 0f, i * m_deltaAngle);
				
				GameObject go = new GameObject ();
				go.name = "Super object";
				go.transform.rotation = theta;
				go.transform.position = theta * Vector2.up * m_spawnDistance;
				SpriteRenderer sRender = go.AddComponent<SpriteRenderer> ();
				if (m_superType == 0)
					sRender.sprite = m_objectSprite [0];
				sRender.sortingOrder = 11;
				
				go.transform.DOMove (theta * Vector2.up * m_moveDistance, m_moveDuration);
				Destroy (go, m_moveDuration + 0.1f);
			}
			if (_timeCounter < 2f)
				yield return new WaitForSeconds (_defeatAllEnemyInterval);
			_timeCounter++;
		}
		Battle_Player.instance.EnableControl ();
		yield return null;
		Destroy (gameObject, 0.5f);
	}
}
