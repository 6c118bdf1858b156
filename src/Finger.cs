using UnityEngine;

/// <summary>
/// Finger info.
/// </summary>
public class Finger : BaseFinger
{

	/// <summary>
	/// Per-finger touch state kept alongside the BaseFinger data.
	/// </summary>
	public float		startTimeAction;
	public Vector2 		oldPosition;
	public int			tapCount;
	public TouchPhase 	phase;
	
	//Last gesture
	public EasyTouch.GestureType 	gesture;
	
	//If swipe
	public EasyTouch.SwipeDirection	oldSwipeType;
}
