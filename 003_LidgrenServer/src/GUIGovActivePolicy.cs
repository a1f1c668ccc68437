/*
 * Drives a collapsible panel that lists the government's active policies. Start attaches Refresh
 * and CheckNewPolicy to the board's state triggers and UI updates, then collapses the panel and
 * fills it once. Minimize and Maximize tween three things together over animationTime: the
 * background height, the list clip offset and the arrow icon rotation. Each also sets
 * isMinimizing, which ToggleMinimize reads to decide the next direction. Refresh copies
 * PolicyManager's active policies into the fixed pool of item rows and blanks the rows left over.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.Schema;
using ProtoBuf;
using ProtoBuf.Meta;

using DG.Tweening;

//Button Active Policy
//--- Controlling dropdown list of active policy

public class GUIGovActivePolicy : MonoBehaviour
{
    [Header("Widget Background")]
    [SerializeField]
    private UISprite bgActivePolicy;

    [Header("Panel List")]
    [SerializeField]
    private UIPanel lstActivePolicy;
    [SerializeField]
    private UIWidget iconButton;

    [Header("Drop Down List Animation")]
    public bool isMinimizing = true;

    [SerializeField]
    private float animationTime = 0.25f;

    [SerializeField]
    private int heightBGDefMax = 180;
    [SerializeField]
    private int heightBGDefMin = 78;

    [SerializeField]
    private Vector2 offYLstDefMax = new Vector2();
    [SerializeField]
    private Vector2 offYLstDefMin = new Vector2(0f, 112);

    public GUIGovActivePolicyItem[] items;
    public bool isMaximize { get { return !isMinimizing; } }
    public bool isMinimize { get { return isMinimizing; } }

    /// <summary>
    /// DOTween is static, so these settings apply to every tween in the application, not just this
    /// panel.
    /// </summary>
    void Awake()
    {
        //--- Override default tween settings
        DOTween.Init(recycleAllByDefault: true, useSafeMode: false, logBehaviour: LogBehaviour.Verbose)
           .SetCapacity(tweenersCapacity: 120, sequencesCapacity: 2);

        // With AutoPlay.None no tween starts by itself, which is why every DOTween.To below ends
        // in PlayForward.
        DOTween.defaultAutoPlay = AutoPlay.None;
        DOTween.defaultEaseType = Ease.Unset;
        DOTween.defaultLoopType = LoopType.Restart;
        DOTween.defaultRecyclable = true;
    }


    void Start()
    {
        // Both handlers go on the same PLAYER_PREPARE_START trigger. CheckNewPolicy is added
        // first, and its coroutine waits a frame before it reads the new-policy flag.
        BoardManager.instance.onEnterEventTrigger[(int)BoardManager.BoardState.PLAYER_PREPARE_START].events.Add(new EventDelegate(CheckNewPolicy));
        BoardManager.instance.onEnterEventTrigger[(int)BoardManager.BoardState.PLAYER_PREPARE_START].events.Add(new EventDelegate(Refresh));
        BoardManager.instance.onEnterEventTrigger[(int)BoardManager.BoardState.COUNT].events.Add(new EventDelegate(Refresh));
        BoardManager.instance.onUpdateUI.Add(new EventDelegate(Refresh));

        Minimize();
        Refresh();
    }

    //--- Minimizing menu pane
    public void ToggleMinimize()
    {
        if (isMinimizing) Maximize();
        else Minimize();
    }

    [ContextMenu("Minimize")]
    public void Minimize()
    {
        //---Animating UI resize
        DOTween.To(() => bgActivePolicy.height, _bgH => bgActivePolicy.height = _bgH, heightBGDefMin, animationTime).PlayForward();
        // Collapsing shrinks the background to heightBGDefMin (78) and moves the list clip offset
        // to offYLstDefMin (y 112) at the same time, so the list area shifts along with the
        // shorter frame.
        DOTween.To(() => lstActivePolicy.clipOffset, _clipOffset => lstActivePolicy.clipOffset = _clipOffset, offYLstDefMin, animationTime).PlayForward();

        //--- Turn icon to 180
        DOTween.To(() => iconButton.transform.eulerAngles, _angle => iconButton.transform.eulerAngles = _angle, new Vector3(0f, 0f, 180f), animationTime).PlayForward();

        // The flag is set before the tweens finish. Calling ToggleMinimize mid-animation starts
        // opposite tweens on the same properties.
        isMinimizing = true;
    }

    [ContextMenu("Maximize")]
    public void Maximize()
    {
        //---Animating UI resize
        DOTween.To(() => bgActivePolicy.height, _bgH => bgActivePolicy.height = _bgH, heightBGDefMax, animationTime).PlayForward();
        DOTween.To(() => lstActivePolicy.clipOffset, _clipOffset => lstActivePolicy.clipOffset = _clipOffset, offYLstDefMax, animationTime).PlayForward();

        //--- Turn icon back to original pos
        DOTween.To(() => iconButton.transform.eulerAngles, _angle => iconButton.transform.eulerAngles = _angle, Vector3.zero, animationTime).PlayForward();

        isMinimizing = false;
    }

    public void CheckNewPolicy()
    {
        StartCoroutine(_CheckNewPolicyDelayed());
    }

    /// <summary>
    /// The one-frame wait means the flag is read after the rest of the current frame's work.
    /// Clearing it makes the panel open automatically only once for each new policy, and collapse
    /// on later prepare phases.
    /// </summary>
    private System.Collections.IEnumerator _CheckNewPolicyDelayed()
    {
        yield return null;
        if (PolicyManager.Instance.isThereNewPolicy)
        {
            PolicyManager.Instance.isThereNewPolicy = false;
            Maximize();
        }
        else
        {
            Minimize();
        }
    }

    [ContextMenu("Refresh")]
    public void Refresh()
    {
        // Every slot is first marked inactive so that rows past the new policy count get blanked.
        for (int i = 0; i < items.Length; i++)
            items[i].isActive = false;

        int j = 0;
        int count = PolicyManager.Instance.activePolicies.Count;
        for (int i = 0; i < count; i++)
        {
            // Policies beyond the pool size are dropped. For example, 5 active policies with 3
            // items shows only the first 3.
            if (j < items.Length)
            {
                items[j].isActive = true;
                items[j].policy = PolicyManager.Instance.activePolicies[i];
                j++;
            }
        }

        // Every row refreshes, not only the filled ones, because an inactive row clears its labels
        // in its own Refresh.
        for (int i = 0; i < items.Length; i++)
            items[i].Refresh();
    }
}
