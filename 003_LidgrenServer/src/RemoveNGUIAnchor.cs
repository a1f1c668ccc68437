/*
 * Detaches an NGUI widget from its anchors. Each lifecycle flag that is set calls RemoveAnchor,
 * which starts a coroutine. The coroutine waits delay seconds when delay is positive, then clears
 * the left, right, top and bottom anchor targets of the target UIRect.
 */
using UnityEngine;
using System.Collections;

public class RemoveNGUIAnchor : MonoBehaviour
{

    public bool removeOnAwake;
    public bool removeOnStart;
    public bool removeOnEnable;
    public bool removeOnUpdate;
    public bool removeOnLateUpdate;
    public float delay;
    public UIRect target;

    // Use this for initialization
    void Awake()
    {
        if (removeOnAwake)
        {
            RemoveAnchor();
        }
    }

    void OnEnable()
    {
        if (removeOnEnable)
        {
            RemoveAnchor();
        }
    }
    void Start()
    {
        // Awake and OnEnable run before this fallback. Removing from them with no delay therefore
        // needs target set in the inspector, otherwise the error is logged.
        if (target == null)
        {
            target = GetComponent<UIRect>();
        }
        if (removeOnStart)
        {
            RemoveAnchor();
        }
    }

    void Update()
    {
        // The Update and LateUpdate flags start a new coroutine every frame.
        if (removeOnUpdate)
        {
            RemoveAnchor();
        }
    }

    void LateUpdate()
    {
        if (removeOnLateUpdate)
        {
            RemoveAnchor();
        }
    }

    private void RemoveAnchor()
    {
        StartCoroutine(DelayedRemoveAnchor());
    }

    IEnumerator DelayedRemoveAnchor()
    {
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }
        if (target != null)
        {
            target.leftAnchor.target = null;
            target.rightAnchor.target = null;
            target.topAnchor.target = null;
            target.bottomAnchor.target = null;
        }
        else
        {
            Debug.LogError("Failed on remove anchor for " + name + "; target is null");
        }
    }
}
