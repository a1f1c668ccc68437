/*
 * Picks one camera preset from the ordered zoomLevel array and pushes its settings into
 * cameraOrbit and the camera. currentIdx is the shared state: each public zoom method moves or
 * sets it, then ApplyZoom copies that preset, fires onZoomChangeCallback and plays the switch
 * sound. Every public zoom method does nothing while zoomLocked is true.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour
{
    [Header("Sound")]
    public AudioReference arefSwitchCamera;

	[Space(10)]
	private bool _isZoomLocked;

	public CameraOrbit cameraOrbit;
	public CameraOrbit.CameraOrbitData[] zoomLevel;
	public int currentIdx;

    public delegate void ZoomChangedDelegate(int index);

    public ZoomChangedDelegate onZoomChangeCallback;
	/// <summary>
	/// Setting the lock also sets the orbit's focus lock to the same value.
	/// </summary>
	public bool zoomLocked {
		get {
			return _isZoomLocked;
		}
		set {
			_isZoomLocked = value;
			cameraOrbit.isFocucLocked = value;
		}
	}

	/// <summary>
	/// Clamps an inspector-set index into the array range but only assigns the preset data, without
	/// the other fields ApplyZoom sets.
	/// </summary>
	void Start () {
		if (currentIdx < 0)
			currentIdx = 0;
		if (currentIdx >= zoomLevel.Length)
			currentIdx = zoomLevel.Length - 1;
		cameraOrbit.data = zoomLevel[currentIdx];
	}

	void Update () {
	}

	/// <summary>
	/// An out-of-range index or a skipped preset changes nothing, though currentIdx keeps the value
	/// the caller gave it.
	/// </summary>
	void ApplyZoom () {
        if (currentIdx >= 0 && currentIdx < zoomLevel.Length)
        {
            CameraOrbit.CameraOrbitData zoom = zoomLevel[currentIdx];
            if (!zoom.isSkipped){
                // The closest preset, index 0, gets a far clip of 24; every other preset gets 150.
                camera.farClipPlane = (currentIdx == 0) ? 24f : 150f;
                cameraOrbit.data = zoom;
                cameraOrbit.targetAngle = cameraOrbit.data.initialAngle;
                cameraOrbit.specialTarget = cameraOrbit.data.specialTarget;
                cameraOrbit.offset = cameraOrbit.data.offset;
                cameraOrbit.isForceNonSmoothed = cameraOrbit.data.isForceNonSmoothed;
                cameraOrbit.isDragable = cameraOrbit.data.isDragable;
                cameraOrbit.isRotateable = cameraOrbit.data.isRotateable;
                cameraOrbit.isZoomable = cameraOrbit.data.isZoomable;
                cameraOrbit.isMoveSmoothed = false;
                camera.isOrthoGraphic = cameraOrbit.data.isOrthographic;
                camera.orthographicSize = cameraOrbit.data.orthographicSize;
                if (onZoomChangeCallback != null)
                    onZoomChangeCallback(currentIdx);

                if(arefSwitchCamera != null)
                    arefSwitchCamera.channel.Play();
            }
        }
	}

	public void ZoomOut () {
		if (!zoomLocked) {
			currentIdx ++;
			if (currentIdx >= zoomLevel.Length)
				currentIdx = zoomLevel.Length - 1;
			ApplyZoom();
		}
	}

	public void ZoomIn () {
		if (!zoomLocked) {
			currentIdx --;
			if (currentIdx < 0)
				currentIdx = 0;
			ApplyZoom();
		}
	}

	public void ToggleView () {
		if(!zoomLocked){
            if (TutorialManager.Instance.isTutorPlyChangeView)
                TutorialManager.Instance.StartTutorial(TutorialManager.TutorType.PLY_CHANGE_VIEW);
			// Steps forward and wraps past skipped presets; with four presets and index 3, it goes
			// to 4, then wraps to 0.
			do{
				currentIdx ++;
				if (currentIdx >= zoomLevel.Length)
					currentIdx %= zoomLevel.Length;
			} while (zoomLevel[currentIdx].isSkipped);
			ApplyZoom();
		}
	}

	public void GoZoomDetail () {
		if (!zoomLocked) {
			currentIdx = 0;
			ApplyZoom();
		}
	}

	/// <summary>
	/// Fixed indices 1, 2 and 3 do nothing in ApplyZoom when the array is shorter than that.
	/// </summary>
	public void GoZoomNormal () {
		if (!zoomLocked) {
			currentIdx = 1;
			ApplyZoom();
		}
	}

	public void GoZoomBirdView () {
		if (!zoomLocked) {
			currentIdx = 2;
			ApplyZoom();
		}
	}

	public void GoZoomGov () {
		if (!zoomLocked) {
			currentIdx = 3;
			ApplyZoom();
		}
	}
}
