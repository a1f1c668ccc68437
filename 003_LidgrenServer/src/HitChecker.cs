/*
 * Answers whether a screen point lands on geometry: IsHit casts a ray from the camera through that
 * point, as far as its far clip plane, and checks for a collider on the chosen layers. The static
 * Instance returns the registered checker, or builds one on a new GameObject.
 */
using UnityEngine;

public class HitChecker : MonoBehaviour
{

    public Camera targetCamera;
    public LayerMask layerMask;

    private static HitChecker _instance = null;
    public static HitChecker Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("HitChecker");
                _instance = go.AddComponent<HitChecker>();
            }
            return _instance;
        }
    }

    void Awake()
    {
        // The checker whose Awake runs last becomes the shared instance. AddComponent in the
        // getter runs Awake at once, so the new checker gets Camera.main.
        _instance = this;
        if(targetCamera == null)
        {
            targetCamera = Camera.main;
        }
    }

    public bool IsHit(Vector3 screenPos)
    {
        Ray ray = targetCamera.ScreenPointToRay(screenPos);
        return Physics.Raycast(ray, targetCamera.farClipPlane, layerMask.value);
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }
}
