using UnityEngine;

// GamePlay Camera
// Example Camera script
//
// The GamePlay Camera script is responsible for handling
// all gameplay Camera operation such as rotation around target,
// zooming, etc.
//
// Should only be attached to gameplay Camera (only in 3D game play)

public class GameCameraOrtho : MonoBehaviour {
	
	public Transform target;
	public float zoomValue = 1;
	public float distance = 10.0f;
	public bool enableRorataion = true;
	public float xSpeed = 250.0f;
	public float ySpeed = 120.0f;
	
	public float yMinLimit = -20;
	public float yMaxLimit = 80;
	public Vector3 offset = Vector3.zero;
	
	public Camera camera;
	public float smoothTime = 0.3f;
	
	public float x;
	public float y;
	private float distanceSmooth, offsetSmooth;
	
	private float xSmooth, ySmooth;
	private float xVelocity, yVelocity, distanceVelocity, offsetVelocity;
	private Vector3 posSmooth = Vector3.zero, posVelocity = Vector3.zero;
	
	// Use this for initialization
	void Start () 
	{
		if (camera == null)
			camera = gameObject.GetComponent<Camera>();
			
		Vector3 angles = transform.eulerAngles;
	    x = angles.y;
	    y = angles.x;
		
		xSmooth = x;
		ySmooth = y;
		
		distanceSmooth = distance;
		
		// Make the rigid body not change rotation
	   	if (rigidbody)
			rigidbody.freezeRotation = true;
	}
	
	void LateUpdate() 
	{
		// Scroll up lowers zoomValue, giving a smaller orthographic size.
		zoomValue -= Input.GetAxis("Mouse ScrollWheel");
		zoomValue = Mathf.Clamp(zoomValue, 0, 1);
		// Zoom maps to orthographic size from 2 to 4.5, not to camera distance.
		distance = 2f + zoomValue * 2.5f;
		
		float offsetY = zoomValue * 3f;
		
		if (target) {
			if (enableRorataion && Input.GetMouseButton(0))
				x += Input.GetAxis("Mouse X") * xSpeed * 0.02f;
		
		    // zoom in and out of SceneView
			
			xSmooth = Mathf.SmoothDamp(xSmooth, x, ref xVelocity, smoothTime);
			ySmooth = Mathf.SmoothDamp(ySmooth, y, ref yVelocity, smoothTime);
			distanceSmooth = Mathf.SmoothDamp(distanceSmooth, distance, ref distanceVelocity, smoothTime);
			offsetSmooth = Mathf.SmoothDamp(offsetSmooth, offsetY, ref offsetVelocity, smoothTime);
			
			// calculate rotation
			ySmooth = ClampAngle(ySmooth, yMinLimit, yMaxLimit);
			Quaternion rotation = Quaternion.Euler(ySmooth, xSmooth, 0);
			
			// update location
			posSmooth = target.position + offset;
			posSmooth.y += offsetSmooth;
			
			// calculate location based on rotation and distance
			Vector3 calculateDistance = new Vector3(0.0f, 0.0f, -10);
			Vector3 position = rotation * calculateDistance + posSmooth;
			
			//apply
			transform.rotation = rotation;
			transform.position = position;
			if (camera)
				camera.orthographicSize = distanceSmooth;
		}
	}
		
	static float ClampAngle (float angle, float min, float max) 
	{
		if (angle < -360F)
			angle += 360F;
		if (angle > 360F)
			angle -= 360F;
		return Mathf.Clamp (angle, min, max);
	}
}
