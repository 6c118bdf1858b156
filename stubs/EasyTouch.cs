// Stand-in for the EasyTouch plug-in: one finger from the host's pointer, raising On_Swipe once per drag
// that passes 40 pixels, and On_TouchUp on release.
using System;
using UnityEngine;

public class BaseFinger { }

public class Gesture : BaseFinger
{
	public EasyTouch.SwipeDirection swipe;
}

public class EasyTouch : MonoBehaviour
{
	public enum GestureType { }
	public enum SwipeDirection { None, Left, Right, Up, Down }

	public delegate void SwipeHandler(Gesture gesture);
	public delegate void TouchUpHandler(Gesture gesture);
	public static event SwipeHandler On_Swipe;
	public static event TouchUpHandler On_TouchUp;

	const float SWIPE_THRESHOLD = 40f;
	[NonSerialized] bool _down, _swiped;
	[NonSerialized] Vector2 _start;

	void Update()
	{
		Vector2 pos = Input.mousePosition;
		if (Input.GetMouseButtonDown(0))
		{
			_down = true;
			_swiped = false;
			_start = pos;
		}
		if (!_down) return;
		if (Input.GetMouseButton(0))
		{
			Vector2 d = pos - _start;
			// On_Swipe fires once per press here, while EasyTouch raises it on every frame of a
			// swipe, between On_SwipeStart and On_SwipeEnd.
			if (!_swiped && d.magnitude >= SWIPE_THRESHOLD)
			{
				_swiped = true;
				Gesture g = new Gesture();
				g.swipe = Math.Abs(d.x) > Math.Abs(d.y) ? (d.x > 0 ? SwipeDirection.Right : SwipeDirection.Left)
					: (d.y > 0 ? SwipeDirection.Up : SwipeDirection.Down);
				if (On_Swipe != null) On_Swipe(g);
			}
		}
		else
		{
			_down = false;
			if (On_TouchUp != null) On_TouchUp(new Gesture());
		}
	}
}
