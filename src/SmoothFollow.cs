/*
 * Moves the camera toward a target minus an offset. The view is clamped so its world rectangle
 * stays inside the BoxCollider2D of the object tagged "Level", and the camera keeps its z. The
 * move is smoothed with SmoothDamp. It runs in LateUpdate, or in FixedUpdate when UseFixedUpdate
 * is set. With no "Level" object, the component disables itself in Awake.
 */
using UnityEngine;

public class SmoothFollow : MonoBehaviour {

	[HideInInspector]
	public new Transform transform;
	public Transform Target;
	public Vector3 CameraOffset;
	public float SmoothDampTime = 0.2f;
	public bool UseFixedUpdate = false;
	private BoxCollider2D mBound;
	private Vector3 mSmoothDampVelocity;

	void Awake()
	{
		transform = gameObject.transform;
		GameObject level = GameObject.FindWithTag ("Level");
		if(level!=null){
			mBound = level.GetComponent<BoxCollider2D>();
		}else{
			enabled = false;
		}
	}

	void LateUpdate () {
		if(!UseFixedUpdate && !gameObject.isStatic){
			UpdateCameraPosition();
		}
	}

	void FixedUpdate() {
		if(UseFixedUpdate && !gameObject.isStatic){
			UpdateCameraPosition();
		}
	}

	void UpdateCameraPosition(){
		if(Target == null) return;
		
		//snap to character
		Vector3 pos = Target.position-CameraOffset;
		Camera camera = GetComponent<Camera>();
	
		//snap into bound
		Bounds camBound = mBound.bounds;
		// The viewport corners give the current view size in world units, so the clamp follows
		// zoom and aspect ratio.
		Vector3 camMin = camera.ViewportToWorldPoint(new Vector3(0,0));
		Vector3 camMax = camera.ViewportToWorldPoint(new Vector3(1,1));
		float halfWidth = (camMax.x-camMin.x)*0.5f;
		float halfHeight = (camMax.y-camMin.y)*0.5f;
		// Example: bound max.x 20 and halfWidth 8. A target at x 15 would show up to 23, so pos.x
		// becomes 12. If the view is wider than the bound, the max-side branch runs first and
		// wins.
		if(pos.x+halfWidth>camBound.max.x){
			pos.x = camBound.max.x-halfWidth;
		}else if(pos.x-halfWidth<camBound.min.x){
			pos.x = camBound.min.x+halfWidth;
		}
		if(pos.y+halfHeight>camBound.max.y){
			pos.y = camBound.max.y-halfHeight;
		}else if(pos.y-halfHeight<camBound.min.y){
			pos.y = camBound.min.y+halfHeight;
		}
		//restore Z
		pos.z = camera.transform.position.z;

		//smooth
		transform.position = Vector3.SmoothDamp(transform.position, pos, ref mSmoothDampVelocity, SmoothDampTime);
	}
}
