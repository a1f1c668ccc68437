/*
 * Orbits a camera around a target every LateUpdate using touch input. A two-finger pinch changes
 * one zoom value, and a one-finger horizontal drag changes the yaw. The zoom value alone sets the
 * orbit distance, the pitch and a vertical lift. Each of these is eased with SmoothDamp, and the
 * final position is eased once more. Start seeds the smoothed values from the current pose, so the
 * first frames do not sweep in from zero.
 */
using UnityEngine;

public class GameCamera : MonoBehaviour {
	
	public Transform target;
	public float zoomValue = 1;
	public float maxZoomValue = 1, minZoomValue = 0;
	public float distance = 10.0f;
	public float xSpeed = 250.0f;
	public float ySpeed = 120.0f;
	
	public float yMinLimit = -20;
	public float yMaxLimit = 80;
	public Vector3 offset = Vector3.zero;
		
	public float smoothTime = 0.3f;
	
	public float x;
	public float y;
	private float distanceSmooth, offsetSmooth;
	
	private float xSmooth, ySmooth;
	private float xVelocity, yVelocity, distanceVelocity, offsetVelocity;
	private Vector3 posSmooth = Vector3.zero, posVelocity = Vector3.zero;
	
	// -- FOR MOBILE
	private Vector2 lastTouchPos;
	private float lastPinchDistance;
	// -- END FOR MOBILE
	
	// Use this for initialization
	void Start () 
	{	
		Vector3 angles = transform.eulerAngles;
	    x = angles.y;
	    y = angles.x;
		
		xSmooth = x;
		ySmooth = y;
		
		if (target) {
			posSmooth.x = target.position.x;
			posSmooth.y = target.position.y;
			posSmooth.z = target.position.z;
		}
		
		distanceSmooth = distance;
		
		// Make the rigid body not change rotation
	   	if (rigidbody)
			rigidbody.freezeRotation = true;
	}
	
	/// <summary>
	/// Runs after every Update, so the target has already moved this frame when the camera follows
	/// it.
	/// </summary>
	void LateUpdate() 
	{
		if (target) {
			// -- FOR MOBILE
			if (Input.touchCount == 2)
			{
				Touch t0 = Input.GetTouch(0);
				Touch t1 = Input.GetTouch(1);
				
				// A finger landing resets the reference spread, so the first moved frame does not
				// cause a zoom jump.
				if (t0.phase == TouchPhase.Began || t1.phase == TouchPhase.Began)
					lastPinchDistance = (t0.position - t1.position).magnitude;
				else if (t0.phase == TouchPhase.Moved || t1.phase == TouchPhase.Moved)
				{
					float dist = (t0.position - t1.position).magnitude;
					// Spreading the fingers zooms in: a spread growing from 200 to 300 pixels
					// lowers zoomValue by 1.0, before the clamp below.
					zoomValue -= (dist - lastPinchDistance) * 0.01f;
					lastPinchDistance = dist;
				}
				
				// When one finger lifts, the remaining finger becomes the drag reference, so
				// carrying on with one finger does not jump the yaw.
				if (t0.phase == TouchPhase.Ended)      lastTouchPos = t1.position;
				if (t1.phase == TouchPhase.Ended)	   lastTouchPos = t0.position;
			}
			else if (Input.touchCount > 0)
			{
				Touch currT = Input.GetTouch(0);
				
				if (currT.phase == TouchPhase.Began) {
					lastTouchPos = currT.position;
				} else if (currT.phase == TouchPhase.Moved) {
					// Only horizontal drag rotates: with xSpeed 250, a 100 pixel move to the right
					// lowers x by 25 degrees.
					x -= (currT.position.x - lastTouchPos.x) * xSpeed * 0.001f;
					
					lastTouchPos = currT.position;
				}
			}
			// -- END FOR MOBILE
			
		    // zoom in and out of SceneView
			zoomValue = Mathf.Clamp(zoomValue, minZoomValue, maxZoomValue);
			// With the default zoom range of 0 to 1, distance runs from 2 to 4, pitch from 45 to
			// 50 degrees and lift from 0 to 3 units.
			distance = 2f + zoomValue * 2f;
			
			//rotate 
			y = 45f + zoomValue * 5f;
			float offsetY = zoomValue * 3f;
			
			
			xSmooth = Mathf.SmoothDamp(xSmooth, x, ref xVelocity, smoothTime);
			ySmooth = Mathf.SmoothDamp(ySmooth, y, ref yVelocity, smoothTime);
			distanceSmooth = Mathf.SmoothDamp(distanceSmooth, distance, ref distanceVelocity, smoothTime);
			offsetSmooth = Mathf.SmoothDamp(offsetSmooth, offsetY, ref offsetVelocity, smoothTime);
			
			// calculate rotation
			ySmooth = ClampAngle(ySmooth, yMinLimit, yMaxLimit);
			Quaternion rotation = Quaternion.Euler(ySmooth, xSmooth, 0);
			
			// update location
			Vector3 calculateTarget = target.position + offset;
			calculateTarget.y += offsetSmooth;
			
			
			// calculate location based on rotation and distance
			Vector3 calculateDistance = new Vector3(0.0f, 0.0f, -distanceSmooth);
			Vector3 position = rotation * calculateDistance + calculateTarget;
			
			// The final position is eased a second time over half the smoothTime, which also
			// smooths the target's own movement.
			posSmooth = Vector3.SmoothDamp(posSmooth, position, ref posVelocity, smoothTime/2f);
			
			//apply
			transform.rotation = rotation;
			transform.position = posSmooth;
		}
	}
		
	/// <summary>
	/// Wraps an angle by one turn when it lies beyond ±360 degrees, then clamps it: 400 becomes 40
	/// and -370 becomes -10, and both pass the default -20 to 80 range.
	/// </summary>
	static float ClampAngle (float angle, float min, float max) 
	{
		if (angle < -360F)
			angle += 360F;
		if (angle > 360F)
			angle -= 360F;
		return Mathf.Clamp (angle, min, max);
	}
}
