using UnityEngine;

/// <summary>
/// Orbits the camera around a target in LateUpdate, so it follows positions already set by this
/// frame's Update calls.
/// </summary>
public class CameraOrbit : MonoBehaviour {
	
	#region class
	
	[System.Serializable]
	public class CameraOrbitData {
		public bool isSkipped = false;					// whether to transit immediately
		public Transform specialTarget = null;			// alternative target where camera points at
		public Vector3 offset = Vector3.zero;
		public float pitch = 25.0f;						// angle between looking direction and x-z plane, degrees
		public float distance = 2.0f;					// distance between camera and target, units
		public float angleSpeed = 3.0f;					// transition speed
		public bool isViewLock = false;
		public float minViewLock = 0f;
		public float maxViewLock = 0;
		
		public float dragSpeed = 5.0f;					// rotaion speed
		public float orthographicSize = 90.0f;			// camera's lens size, may be depreciated
		public bool isOrthographic = false;				// whether to set camera's lens as orthogonal
		public float initialAngle = 0f;					// initial angle of camera, degrees
		public bool isForceNonSmoothed = false;
		public bool isDragable = false;
		public bool isRotateable = true;
		public bool isZoomable = true;
	}


	#endregion

	#region field
	
	private Transform _target;							// target that camera points at
	public Transform specialTarget;						// alternative target that camera points at
	Transform originalTarget;							// traget backup for special cases
	public bool isFocucLocked = false;					// force to focus on specific target
	public bool isTemporaryView = false;				// whether a temporary target is set
	public bool isMoveSmoothed = false;					// smoothing movement/roration when the target has been changed
	public CameraOrbitData data;						// target positioning set
	public bool isIgnoreTimeScale = false;				// whether to use UnityEngine.Time.deltaTime for transition process
	public float moveSmoothing = 5.0f;					// smoothing factor for camera transition
	public float moveThreshold = 0.1f;					// threshold of movement difference to stop camera transition
	public float posSpeed = 3.0f;						// speed to change distance and offset
	public float currentPitch = 0f;						// temporary placeholder to smooth transition
	public float targetAngle = 0f;						// z angle camera currently head to ("real target")
	public float currentAngle = 0f;						// z angle the camera is currently at		("temporary target")
	public float currentDistance = 0f;					// camera distance to it's focus target "real focus target"
	public bool isForceNonSmoothed = false;							// whether to disable transition effect

	public bool isRotateable = true;
	public bool isDragable = false;
	public bool isZoomable = false;
	public float tapThreshold = 3f;						// the pixel distance, that is regarded as tap above that amount of dragging
	public Vector3 offset = Vector3.zero;				// target position's offset
	public float lastThreshold = 0f;					// the TapThreshold last frame
	public UIButton buttonReturn = null;				// select this target button
	public GameObject buttonReturnPrefab = null;		// if not null the prefab is going to be instantiated

	Vector2 lastTouchPos;								// last finger touch/tap position
	private float lastPinchDistance = 0;				// the distance between two fingers last frame

	// original declaration of target
	public Transform target {
		get {
			// While focus is locked the getter returns the original target and ignores any
			// temporary one.
			return isFocucLocked ? originalTarget : _target;
		}
		set {
			// Assigning resets both the current and the original target and clears smoothing, so a
			// direct assignment snaps the camera.
			_target = value;

			originalTarget = value;
			isTemporaryView = false;
			isMoveSmoothed = false;

			// hide the button for reselecting the original target
			if (buttonReturn != null)
				buttonReturn.gameObject.SetActive (false);
		}
	}

	#endregion

	#region function

	void Awake() {
		// Falls back to its own transform so Start and LateUpdate always have a target to read.
		if (target == null)
			target = transform;
	}

	void Start() {
		// initialization
		transform.position = target.position + data.offset;
		transform.eulerAngles = new Vector3 (data.pitch, 0);
		// Starts directly behind the target at the configured pitch, pulled back by data.distance
		// units.
		transform.position += -transform.forward * data.distance;
		
		currentDistance = data.distance;
		currentPitch = data.pitch;

		if (buttonReturn == null && buttonReturnPrefab != null) {
			GameObject g = (GameObject) Instantiate(buttonReturnPrefab);
			buttonReturn = g.GetComponent<UIButton>();
		}

		// initialzie the "reset button"
		if (buttonReturn != null)
		{
			// The return button restores the original target.
			buttonReturn.onClick.Add(new EventDelegate(RemoveTemporaryTarget));
			buttonReturn.gameObject.SetActive(false);
        }
	}

	public void SetTemporaryTarget(Transform tempTarget) {
		// no temporary target is being set whenever isFocucLocked has been applied
		if (isFocucLocked)
			return;

		// revert the target back to original
		if(tempTarget == null) {
			target = originalTarget;
			
			// Must follow the target assignment above, because the setter clears isMoveSmoothed.
			isMoveSmoothed = !isForceNonSmoothed;
			
			if(buttonReturn != null)
				buttonReturn.gameObject.SetActive(false);
		}
		else {				
			// Re-selecting the current target does nothing, so smoothing is not restarted.
			if(_target != tempTarget) {
				isTemporaryView = true;
				isMoveSmoothed = !isForceNonSmoothed;
				
				// Only the current target changes; originalTarget is kept so the view can return
				// to it.
				_target = tempTarget;

				// show this button for reselecting the original target
				if(buttonReturn != null) {
					// Shown only outside the government turn, and only when there is an original
					// target different from the temporary one.
					buttonReturn.gameObject.SetActive (!BoardManager.instance.isGovernmentTurn && originalTarget != null && _target != originalTarget);
				}
			}
		}
	}

	public void RemoveTemporaryTarget() {
		SetTemporaryTarget (null);
	}

	void LateUpdate() {
		// "timescale" value is set to 0 to pause the game
		// however, the transition process of camera movement should not cease
		float time = Time.deltaTime / (isIgnoreTimeScale ? (Time.timeScale == 0 ? 0.001f : Time.timeScale) : 1f);
		
		Transform myTransform = this.gameObject.transform;
		
        // if the target is the original one(but the player has selected a different target from the original one)
        // press Escape will trigger a return of the original target
        if (isTemporaryView && Input.GetKeyDown(KeyCode.Escape)) {
            RemoveTemporaryTarget();
        }


		// dirty hack: when the tow is single of multi touch, it will be considered as the previous state
		// for example, the first finger was the only touch, and the second finger arrived, camera will ignore
		// the translation made by the first finger
		if(Input.touchCount == 0)
			lastThreshold = 0f;

		// Rotation takes precedence, so dragging applies only when rotation is off.
		if (isRotateable) {
			float angleOffset = 0;
			
			if(Input.touchCount > 0) {		
				Touch touch = Input.GetTouch(0);
				if(touch.phase == TouchPhase.Began)
					lastTouchPos = touch.position;				
				else if(touch.phase == TouchPhase.Moved) {
					// Horizontal finger movement only, e.g. 100 px with dragSpeed 5 turns 5
					// degrees.
					angleOffset = (touch.position.x - lastTouchPos.x) * data.dragSpeed * 0.01f;
					lastTouchPos = touch.position;
				}
			}
			
			// Accumulates movement since touches began; past tapThreshold the touch no longer
			// counts as a tap on a patch.
			lastThreshold += Mathf.Abs(angleOffset);
			
			if(lastThreshold > tapThreshold) {
				Patch.pressed = false;
			}
			
			targetAngle += angleOffset;
			
		}
		else if (isDragable) {
			Vector2 angleOffset = Vector2.zero;
			
			if(Input.touchCount > 0) {		
				Touch touch = Input.GetTouch(0);
				if(touch.phase == TouchPhase.Began)
					lastTouchPos = touch.position;				
				else if(touch.phase == TouchPhase.Moved) {
					angleOffset = (touch.position - lastTouchPos) * data.dragSpeed * 0.01f;
					lastTouchPos = touch.position;
				}
			}
			
			// Doubled so that dragging cancels a tap sooner than rotating does.
			lastThreshold += Mathf.Abs(angleOffset.x + angleOffset.y) * 2;
			
			if(lastThreshold > tapThreshold) {
				Patch.pressed = false;
			}
			
			// Subtracting moves the view opposite the finger; vertical screen movement maps to
			// world z.
			offset.x -= angleOffset.x;
			offset.z -= angleOffset.y;
		}

		if (isZoomable) {
			float pinchOffset = 0;

			if(Input.touchCount == 2) {		
				Touch touch1 = Input.GetTouch(0);
				Touch touch2 = Input.GetTouch(1);

				// A newly placed finger resets the reference distance so the zoom does not jump on
				// the first frame.
				if(touch1.phase == TouchPhase.Began || touch2.phase == TouchPhase.Began) {
					lastPinchDistance = (touch1.position - touch2.position).magnitude;
				}
				else if(touch1.phase == TouchPhase.Moved || touch2.phase == TouchPhase.Moved) {
					float pinchDistance = (touch1.position - touch2.position).magnitude;

					// Spreading the fingers gives a negative offset and a smaller lens size, e.g.
					// 100 px wider gives -1.
					pinchOffset = -(pinchDistance - lastPinchDistance) * 0.01f;

					lastPinchDistance = pinchDistance;
				}

				if(touch1.phase == TouchPhase.Stationary)
					lastTouchPos = touch2.position;

				if(touch2.phase == TouchPhase.Stationary)
					lastTouchPos = touch1.position;
			}

			if(pinchOffset != 0)
				lastThreshold = 0;

			// Applied to orthographicSize whether or not the lens is orthographic; only a lower
			// bound of 30 is enforced.
			camera.orthographicSize += pinchOffset;

			if(camera.orthographicSize < 30) {
				camera.orthographicSize = 30;
			}
		}

		// check the angle and clamp it if it is out of view lock angles
		if (data.isViewLock) {
			float angleLock = data.maxViewLock - data.minViewLock;
			
			// Equal limits pin the angle to minViewLock.
			if (angleLock == 0) {
				targetAngle = data.minViewLock;
			}
			else {
				if(targetAngle < data.minViewLock)
					targetAngle = data.minViewLock;
				
				if(targetAngle > data.maxViewLock)
					targetAngle = data.maxViewLock;
			}
		}
		
		// Each frame closes a fraction of the gap, e.g. 3 * 0.016 = 0.048; Lerp clamps the factor
		// at 1, where it snaps.
		currentAngle = Mathf.Lerp (currentAngle, targetAngle, data.angleSpeed * time);
		currentPitch = Mathf.Lerp (currentPitch, data.pitch, data.angleSpeed * time);
		currentDistance = Mathf.Lerp (currentDistance, data.distance, posSpeed * time);
		
		// specialTarget overrides both the original and any temporary target.
		Transform focusTarget = (specialTarget == null ? target : specialTarget);
		
		// Places the camera currentDistance back from the focus point along the current pitch and
		// angle.
		Vector3 targetPosition = focusTarget.position + offset - (Quaternion.Euler (currentPitch, currentAngle, 0) * Vector3.forward * currentDistance); 
		
		// move the camera to the target in real time or in smoothed way
        float distanceCurrent = (targetPosition - myTransform.position).magnitude;

		// stop smoothing once the camera is close enough to the target position
		if (isMoveSmoothed && distanceCurrent < moveThreshold) {
			// Below moveThreshold smoothing ends and the camera follows the computed position
			// exactly.
			isMoveSmoothed = false;
		}
        
        if (isMoveSmoothed) {

			targetPosition = Vector3.Lerp(myTransform.position, targetPosition, moveSmoothing * time);
		}
		
		
		// rotate the camera to the target in real time or in smoothed way
		Quaternion targetRotation = Quaternion.LookRotation (focusTarget.position + offset-targetPosition);
		
		if (isMoveSmoothed) {
			targetRotation = Quaternion.Slerp(myTransform.rotation, targetRotation, moveSmoothing * time);
		}
		
		// apply movement and rotation
		myTransform.position = targetPosition;
		myTransform.rotation = targetRotation;

	}
	
	// only for debugging
	void OnDrawGizmos() {
		if (target != null) {	
			Transform focusTarget = (specialTarget == null ? target : specialTarget);
			
			// Shows the resting position from data and targetAngle, not the current interpolated
			// one.
			Vector3 focusPos = focusTarget.position + offset -
				(Quaternion.Euler (data.pitch, targetAngle, 0) * Vector3.forward * data.distance);
			
			Gizmos.DrawSphere (focusPos, 0.3f);
		}
	}
	
	#endregion

}
