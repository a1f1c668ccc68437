/*
 * Builds a scrollable NGUI grid of GUIPatchListElement objects, one per AssetData, optionally
 * backed by Patch objects, and tracks which elements are selected. The public Initialize overloads
 * all lead to the private Initialize(patches, assets), which runs Setup once to empty the grid and
 * then calls Refresh. Refresh grows a reusable element pool as needed, places new elements by grid
 * cell, fills every element from its asset or patch and hides the spare ones. Selection goes
 * through SetFocus in single or multiple mode, updates the active fields and fires
 * onElementChangeEvents. Lists with the same non-negative groupId share a static registry, so
 * focusing an element in one clears the selection in the others.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIPatchList : MonoBehaviour
{	
    /// <summary>
    /// Registry shared by every instance: lists join in Start, leave in OnDestroy, and a group's
    /// entry is dropped once its last list leaves.
    /// </summary>
    private static Dictionary<int, List<GUIPatchList>> patchListGroups = new Dictionary<int, List<GUIPatchList>>();

    public string namePrefix = string.Empty;
    public string namePostfix = string.Empty;

    public PatchPreviewType patchPreviewType;

    public UIGrid grid;
    public UIScrollView scrollView;
    public GameObject elementPrefab;
    /// <summary>
    /// Templates copied onto each newly created element's UIButton, each copy made as a fresh
    /// EventDelegate with the same target, method name and oneShot flag.
    /// </summary>
    public EventDelegate[] onClickElementCallbacks;
    public bool calculatePolicyEffect;
    public UICenterOnChild uiCenterOnChild;

    /// <summary>
    /// Invoked at the end of every SetFocus call, including calls that clear the selection.
    /// </summary>
    public List<EventDelegate> onElementChangeEvents;
    public bool showElementAditionalStatus = false;

    /// <summary>
    /// Pool of created elements; it can be longer than assets, and the surplus is kept but
    /// deactivated.
    /// </summary>
    public GUIPatchListElement[] elements;
    public AssetData[] assets;
    public Patch[] patches;
    public GUIPatchListElement activeElement;
    public Patch activePatch;
    public AssetData activeAsset;
    /// <summary>
    /// -1 means nothing is selected.
    /// </summary>
    public int activeIndex;

    public bool isMultipleSelection = false;
    /// <summary>
    /// In multiple mode lists every focused element's index in ascending order, e.g. focused 1 and
    /// 3 give {1, 3}; in single mode gives {activeIndex}, or an empty array when activeIndex is -1.
    /// </summary>
    public int[] activeIndexes
    {
        get
        {
            int[] result;
            if(isMultipleSelection)
            {
                List<int> temp = new List<int>();

                for (int index = 0; index < elements.Length; index++ )
                {
                    if (elements[index].isFocused)
                    {
                        temp.Add(index);
                    }
                }

                result = temp.ToArray();
            }
            else
            {
                if(activeIndex == -1)
                {
                    result = new int[0];
                }
                else
                {
                    result = new int[1] { activeIndex };
                }
            }

            return result;
        }
    }

    /// <summary>
    /// A negative id keeps the list out of every group.
    /// </summary>
    public int groupId = -1;
    private bool initialized = false;
    /// <summary>
    /// Set by Reposition so the next Refresh re-places the existing elements as well as adding new
    /// ones.
    /// </summary>
    private bool isRepositioning;
    private Wallet wallet;
    UIWidget myWidget;

    void Start()
    {
        // Another script may already have called Initialize with data; calling the parameterless
        // Initialize again would replace that data with null.
        if (!initialized)
        {
            Initialize();
        }

        isRepositioning = false;

        AddToGroup();
    }

    void OnDestroy()
    {
        RemoveFromGroup();
    }

    protected void AddToGroup()
    {
        if (groupId >= 0)
        {
            List<GUIPatchList> group;
            if (!patchListGroups.ContainsKey(groupId))
            {
                group = new List<GUIPatchList>();
                patchListGroups.Add(groupId, group);
            }
            else
            {
                group = patchListGroups[groupId];
            }

            group.Add(this);
        }
    }

    protected void RemoveFromGroup()
    {
        if (groupId >= 0)
        {
            if (patchListGroups.ContainsKey(groupId))
            {
                List<GUIPatchList> group = patchListGroups[groupId];
                group.Remove(this);
                if (group.Count == 0)
                {
                    patchListGroups.Remove(groupId);
                }
            }
            else
            {
                Debug.LogWarning("Removing patch list group with unregistered group id " + groupId);
            }
        }
    }

    void DisableOtherGroupSelection()
    {
        if (groupId >= 0)
        {
            // The group entry is created in Start, so this lookup needs the list to have been
            // registered there first.
            List<GUIPatchList> group = patchListGroups[groupId];

            int count = group.Count;
            for (int i = 0; i < count; i++)
            {
                if (group[i] != this)
                    group[i].SetFocus(-1, true);
            }
        }
    }

    void OnEnable()
    {
        if (scrollView != null)
        {
            scrollView.ResetPosition();
        }
    }
    
    void Setup()
    {
        if(uiCenterOnChild == null)
            uiCenterOnChild = GetComponentInChildren<UICenterOnChild>();
        
        if(uiCenterOnChild == null)
            Debug.Log(name + " does not have UICenterOnChild");

        if (grid == null)
        {
            grid = GetComponentInChildren<UIGrid>();
        }

        if (grid == null || elementPrefab == null)
        {
            Debug.LogError("GUIPatchList on " + name + " is not initialized correctly");
        }
        else if (elementPrefab.GetComponent<GUIPatchListElement>() == null)
        {
            Debug.LogError("Prefab of " + elementPrefab.name + " on " + name + " is does not have GUIPatchListElement");
        }
        else //clear the grid's element first
        {
            // Destroy takes effect at the end of the frame, so childCount and GetChild(index) stay
            // valid for the whole loop.
            int childCount = grid.transform.childCount;

            elements = new GUIPatchListElement[0];

            for (int index = 0; index < childCount; index++)
            {
                Destroy(grid.transform.GetChild(index).gameObject);
            }
        }

        // The parameterless SetFocus is attached here, so each grid reposition focuses the first
        // element.
        grid.onReposition += SetFocus;

        if (scrollView == null)
        {
            scrollView = GetComponent<UIScrollView>();

            if (scrollView == null)
            {
                Debug.LogError("Cannot get UIScrollView for GUIPatchList on " + name);
            }
        }
    }

    /// <summary>
    /// Only existing elements are updated here; elements created later receive the stored wallet in
    /// Refresh.
    /// </summary>
    public void SetWallet(Wallet wallet)
    {
        this.wallet = wallet;

        for(int i=0; i<elements.Length; i++)
        {
            elements[i].SetWallet(wallet);
        }
    }

    public void Initialize()
    {
        AssetData[] assets = null;
        Initialize(assets);
    }

    /// <summary>
    /// Each patch's asset becomes the asset at the same index, so patches and assets stay aligned
    /// by index.
    /// </summary>
    public void Initialize(Patch[] patches)
    {
        if (patches == null)
        {
            AssetData[] assets = null;
            Initialize(patches, assets);
        }
        else
        {
            AssetData[] assets = new AssetData[patches.Length];
            for (int index = 0; index < patches.Length; index++)
            {
                assets[index] = patches[index].asset;
            }
            Initialize(patches, assets);
        }
    }

    public void Initialize(AssetData[] assets)
    {
        Initialize(null, assets);
    }

    private void Initialize(Patch[] patches, AssetData[] assets)
    {
        if (myWidget == null)
            myWidget = GetComponent<UIWidget>();
        
        // Setup runs only on the first Initialize; later calls just swap the data and rebuild.
        if (!initialized)
        {
            initialized = true;
            Setup();
        }

        this.patches = patches;
        this.assets = assets;

        Refresh();

        // Focus is cleared on every pooled element before the first one is focused, so no old
        // selection remains.
        for (int index = 0; index < elements.Length; index++)
        {
            elements[index].SetFocus(false, true);
        }

        if (assets == null || assets.Length == 0)
        {
            SetFocus(-1);
        }
        else
        {
            SetFocus(0);
        }

        // ResetPosition is called again after 0.2 seconds via Invoke, which looks the method up by
        // name on the scroll view.
        scrollView.Invoke("ResetPosition", .2f);
    }

    public void Refresh()
    {
        if (assets != null)
        {
            int assetsLength = assets.Length;
            // The pool is rebuilt only when it is too small or a reposition was requested;
            // otherwise the existing elements are reused as they are.
            if (elements.Length < assetsLength || isRepositioning)
            {
                scrollView.ResetPosition();

                GUIPatchListElement[] previousElements = elements;
                elements = new GUIPatchListElement[assetsLength];

                // Layout example: horizontal grid with maxPerLine 3, element 4 starts at currentX
                // 4, which wraps to currentX 1 and currentY 1, giving position (cellWidth,
                // -cellHeight); a vertical grid swaps the axes.
                int currentX = 0, currentY = 0;
                int index;
                // Existing elements are copied into the new array and moved only when a reposition
                // was requested.
                for (index = 0; index < previousElements.Length; index++)
                {
                    elements[index] = previousElements[index];

                    if (isRepositioning)
                    {
                        while (grid.maxPerLine != 0 && currentX >= grid.maxPerLine)
                        {
                            currentX -= grid.maxPerLine;
                            currentY++;
                        }

                        if (grid.arrangement == UIGrid.Arrangement.Vertical)
                        {
                            elements[index].transform.localPosition = Vector3.right * (float) currentY * grid.cellWidth - Vector3.up * (float) currentX * grid.cellHeight;
                        }
                        else
                        {
                            elements[index].transform.localPosition = Vector3.right * (float) currentX * grid.cellWidth - Vector3.up * (float) currentY * grid.cellHeight;
                        }

                        currentX ++;
                    }
                }

                isRepositioning = false;

                // New elements continue the count after the existing ones so they fill the next
                // grid cells.
                currentX = previousElements.Length;
                currentY = 0;
                for (; index < assetsLength; index++)
                {
                    while (grid.maxPerLine != 0 && currentX >= grid.maxPerLine)
                    {
                        currentX -= grid.maxPerLine;
                        currentY++;
                    }
                    
                    GameObject elementGameObject = (GameObject) Instantiate(elementPrefab);
                    elementGameObject.transform.parent = grid.transform;
                    elementGameObject.transform.localScale = Vector3.one;
                    elementGameObject.name = "patch element " + index;
                    elements[index] = elementGameObject.GetComponent<GUIPatchListElement>();
                    elements[index].showAdditionalStatus = showElementAditionalStatus;
                    // In multiple mode the elements toggle on click instead of acting as a single
                    // selection.
                    elements[index].isToggle = isMultipleSelection;
                    elements[index].SetWallet(wallet);
                    elements[index].index = index;
                    // A click on an element calls back into SetFocus(int) with that element's
                    // index.
                    elements[index].onClickCallback = SetFocus;
                    elements[index].namePrefix = namePrefix;
                    elements[index].namePostfix = namePostfix;

                    if (grid.arrangement == UIGrid.Arrangement.Vertical)
                    {
                        elements[index].transform.localPosition = Vector3.right * (float)currentY * grid.cellWidth - Vector3.up * (float)currentX * grid.cellHeight;
                    }
                    else
                    {
                        elements[index].transform.localPosition = Vector3.right * (float)currentX * grid.cellWidth - Vector3.up * (float)currentY * grid.cellHeight;
                    }

                    for (int callbackIndex = 0; callbackIndex < onClickElementCallbacks.Length; callbackIndex++)
                    {
                        EventDelegate eventDelegate = onClickElementCallbacks[callbackIndex];
                        UIButton button = elementGameObject.GetComponent<UIButton>();
                        EventDelegate callback = new EventDelegate(eventDelegate.target, eventDelegate.methodName);
                        callback.oneShot = eventDelegate.oneShot;
                        button.onClick.Add(callback);
                    }

                    if (myWidget != null)
                    {
                        UIWidget widget = elementGameObject.GetComponent<UIWidget>();
                        if (widget != null)
                        {
                            // One above the list's own widget depth so the elements draw over it.
                            widget.depth = myWidget.depth + 1;
                        }
                    }

                    currentX ++;
                }
            }

            for (int index = 0; index < assetsLength; index++)
            {
                elements[index].gameObject.SetActive(true);

                if (calculatePolicyEffect)
                {
                    if (patches != null)
                    {
                        // With patches the element also receives the patch's index, and the policy
                        // adjustment is computed for the current player.
                        elements[index].Initialize(patches[index], patches[index].index, AssetOnPolicy.Calculate(assets[index], BoardManager.instance.currentPlayer));
                    }
                    else
                    {
                        elements[index].Initialize(assets[index], AssetOnPolicy.Calculate(assets[index], BoardManager.instance.currentPlayer));
                    }
                }
                else
                {
                    if (patches != null)
                    {
                        elements[index].Initialize(patches[index]);
                    }
                    else
                    {
                        elements[index].Initialize(assets[index]);
                    }
                }
            }

            // Elements beyond the current asset count stay in the pool but are hidden.
            for (int index = assetsLength; index < elements.Length; index++)
            {
                elements[index].gameObject.SetActive(false);
            }
        }
    }

    public void Reposition()
    {
        isRepositioning = true;
        Refresh();
    }

    /// <summary>
    /// Calls SetFocus(index, false) for every pooled element in order, so onElementChangeEvents
    /// fires once per element.
    /// </summary>
    public void Reset()
    {
        for (int index = 0; index < elements.Length; index++)
        {
            SetFocus(index, false);
        }
    }

    public void SetFocus()
    {
        SetFocus(0);
    }
	
	public void SetFocus(int index)
	{
        SetFocus(index, false);
	}

	/// <summary>
	/// Fires onElementChangeEvents on every path; GUIPatchDetailData subscribes its Refresh here.
	/// </summary>
	public virtual void SetFocus(int index, bool forceFocus)
	{
        // With no elements or no assets the selection is cleared and a warning is logged.
        if(elements.Length > 0 && assets != null && assets.Length > 0)
        {
            // An index out of range for either array, including -1, clears the selection.
            if (index >= 0 && index < elements.Length && index < assets.Length)
            {
                if (isMultipleSelection)
                {
                    // forceFocus sets focus; otherwise a click toggles the element.
                    if (forceFocus)
                    {
                        elements[index].SetFocus(true);
                    }
                    else
                    {
                        elements[index].SetFocus(!elements[index].isFocused);
                    }

                    if (elements[index].isFocused)
                    {
                        activeElement = elements[index];
                        activeAsset = assets[index];
                        activeIndex = index;
                        activePatch = patches == null ? null : patches[index];
                    }
                    else
                    {
                        // When an element loses focus, the active fields fall back to the lowest
                        // index still focused, or are cleared when none is.
                        int[] activeIndexes = this.activeIndexes;
                        if (activeIndexes.Length > 0)
                        {
                            activeElement = elements[activeIndexes[0]];
                            activeAsset = assets[activeIndexes[0]];
                            activeIndex = activeIndexes[0];
                            activePatch = patches == null ? null : patches[activeIndexes[0]];
                        }
                        else
                        {
                            activeElement = null;
                            activeAsset = null;
                            activePatch = null;
                            activeIndex = -1;
                        }
                    }
                }
                else
                {
                    // Choosing the already active index just re-applies its focus; a new index
                    // unfocuses the old element, focuses the new one and clears the other lists in
                    // the group.
                    bool changeFocus = (activeIndex != index);

                    if (assets.Length <= index)
                    {
                        Debug.LogError("ERROR, PAK!!!!\nassets.Length <= index");
                    }

                    activeAsset = assets[index];
                    activeIndex = index;
                    activePatch = patches == null ? null : patches[index];

                    if (!changeFocus)
                    {
                        if (activeElement == null)
                            activeElement = elements[index];
                        activeElement.SetFocus(true, true);
                    }
                    else
                    {
                        if (activeElement != null)
                            activeElement.SetFocus(false);

                        if (index < 0)
                        {
                            index = 0;
                        }
                        else if (index >= elements.Length)
                        {
                            index = elements.Length - 1;
                        }

                        activeElement = elements[index];
                        activeElement.SetFocus();
                        DisableOtherGroupSelection();
                    }
                }
            }
            else
            {
                if (activeElement != null)
                    activeElement.SetFocus(false, true);

                activeElement = null;
                activeAsset = null;
                activePatch = null;
                activeIndex = -1;
            }
        }
        else
        {
            Debug.LogWarning("Try to focus on GUIPatchList with no element - " + this.name);
            activeElement = null;
            activeAsset = null;
            activePatch = null;
            activeIndex = -1;
        }

		EventDelegate.Execute(onElementChangeEvents);
    }
}
