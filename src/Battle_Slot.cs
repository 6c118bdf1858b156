/*
 * Lays battle slots out on a cross around the origin and registers each one in static fields: one
 * center slot and three per direction. Show places and records a slot, then flashes its highlight
 * child while revealing the main sprite. ClearStatic destroys every registered slot.
 */
using UnityEngine;
using DG.Tweening;

public class Battle_Slot : MonoBehaviour
{
	private const float FADE_DURATION = 0.2f;
	private const float Y_OFFSET = 0.5f;

	public enum Direction
	{
		Center,
		Up,
		Down,
		Left,
		Right
	};

	public static Battle_Slot Center;
	/// <summary>
	/// Entry i of each direction array holds the slot i + 1 units from the center. Show fills these
	/// entries, and ClearStatic reads all three of each.
	/// </summary>
	public static Battle_Slot[] Up = new Battle_Slot[3];
	public static Battle_Slot[] Down = new Battle_Slot[3];
	public static Battle_Slot[] Left = new Battle_Slot[3];
	public static Battle_Slot[] Right = new Battle_Slot[3];

	private SpriteRenderer _spriteRender;
	private SpriteRenderer _highlightSpriteRender;

	void Awake ()
	{
		_spriteRender = GetComponent<SpriteRenderer> ();
		_highlightSpriteRender = transform.FindChild ("HighLight").GetComponent <SpriteRenderer>();

		// Both renderers start fully transparent, so a slot stays invisible until Show runs.
		_spriteRender.color = new Color (1f, 1f, 1f, 0f);
		_highlightSpriteRender.color = new Color (1f, 1f, 1f, 0f);
	}

	public void Show(Direction dir, int index)
	{
		switch (dir) 
		{
		case Direction.Center:
			transform.position = Vector2.zero + Vector2.down * Y_OFFSET;
			Center = this;
			break;
		case Direction.Up:
			// Each cell is index + 1 units along its axis, then lowered by Y_OFFSET; for example,
			// Up with index 2 ends at (0, 2.5).
			transform.position = Vector2.up * (index + 1) + Vector2.down * Y_OFFSET;
			Up[index] = this;
			break;
		case Direction.Down:
			transform.position = Vector2.down * (index + 1) + Vector2.down * Y_OFFSET;
			Down[index] = this;
			break;
		case Direction.Left:
			transform.position = Vector2.left * (index + 1) + Vector2.down * Y_OFFSET;
			Left[index] = this;
			break;
		case Direction.Right:
			transform.position = Vector2.right * (index + 1) + Vector2.down * Y_OFFSET;
			Right[index] = this;
			break;
		}
		// The highlight fades in over 0.2 s and the main sprite turns opaque when that ends. The
		// second tween fades the highlight out after a 0.2 s delay, so the whole flash lasts 0.4
		// s.
		_highlightSpriteRender.DOFade (1f, FADE_DURATION).OnComplete (()=> 
		{
			_spriteRender.color = Color.white;
		});
		_highlightSpriteRender.DOFade (0f, FADE_DURATION).SetDelay (FADE_DURATION);
	}

	public void ToggleHighlight(bool toggle)
	{
		if (toggle)
			_highlightSpriteRender.color = Color.white;
		else
			_highlightSpriteRender.color = new Color (1f, 1f, 1f, 0f);
	}

	public static void ClearStatic()
	{
		if (Center == null)
			return;
		Destroy (Center.gameObject);
		for(int i = 0; i < 3; i++)
		{
			Destroy (Up[i].gameObject);
			Destroy (Down[i].gameObject);
			Destroy (Left[i].gameObject);
			Destroy (Right[i].gameObject);
		}
	}
}
