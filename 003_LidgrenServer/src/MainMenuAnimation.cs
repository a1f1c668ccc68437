/*
 * Moves a menu camera along a path in an endless loop using iTween. Awake sets
 * placementHolder.idxToBeView to 1.
 */
using UnityEngine;
using System.Collections;

public class MainMenuAnimation : MonoBehaviour
{
	public PlacementHolder placementHolder;
    public Camera animCam;
    public float camSpeed = 1f;
	[HideInInspector]
    public Vector3[] paths = new Vector3[0];

    private void Awake()
    {
		placementHolder.idxToBeView = 1;
    }

    private void Start()
    {

        // Moves animCam along paths in local space at camSpeed, facing the direction of travel,
        // linear and looping. Time scale is ignored, so the flight continues even when the game is
        // paused.
        Hashtable param = new Hashtable();
        param.Add("name", "AnimationFlying");
        param.Add("path", paths);
        param.Add("movetopath", true);
        param.Add("ignoretimescale", true);
        param.Add("speed", camSpeed);
        param.Add("islocal", true);
        param.Add("orienttopath", true);
        param.Add("easetype", iTween.EaseType.linear);
        param.Add("looptype", iTween.LoopType.loop);

        iTween.MoveTo(animCam.gameObject, param);

    }
}
