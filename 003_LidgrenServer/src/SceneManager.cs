/*
 * Rebuilds the click handlers of buttons from serialized group and button references, on Awake or
 * from the context menu. For each reference, the button's onClick list is cleared and the stored
 * delegates are added back, skipping any already present. Each button therefore ends with exactly
 * its stored handlers. A null button or a null delegate is logged and skipped.
 */
using UnityEngine;
using System.Collections.Generic;



public class SceneManager : MonoBehaviour
{
    [System.Serializable]
    public class ButtonReference
    {
        public UIButton button;
        /// <summary>
        /// Hidden in the inspector but still serialized as a public field; holds the handlers
        /// copied into the button.
        /// </summary>
        [HideInInspector]
        public List<EventDelegate> buttonOnClick = new List<EventDelegate>();
    }
    
    [System.Serializable]
    public class GroupReference
    {
        public int sizeButtonReference;
        public string groupName = string.Empty;
        public ButtonReference[] buttonReferences = new ButtonReference[0];
    }
    
    //  ==================== VARIABLE =========================
    // =================== INITIALIZE =========================
    public int sizeGroupReference = 0;
    public GroupReference[] groupReferences = new GroupReference[0];
    
    
    // ================== METHOD -- UNITY =======================
    
    void Awake()
    {
        FixReference();
    }
    
    // ================== METHOD -- OTHER =======================
    
    [ContextMenu("Fix Reference")]
    public void FixReference()
    {
        for (int i=0; i<groupReferences.Length; ++i) {
            for (int j=0; j<groupReferences[i].buttonReferences.Length; ++j) {
                FixReference(groupReferences[i].buttonReferences[j]);
            }
        }
    }
    
    private void FixReference(ButtonReference buttonReference)
    {
        FixReference(buttonReference.button, buttonReference.buttonOnClick);
    }
    private void FixReference(UIButton button, List<EventDelegate> onClickList)
    {
        if (button == null) {
            Debug.LogError("Button is NULL");
            return;
        }
        // Clearing first means repeated calls give the same result, and any handler added
        // elsewhere at run time is dropped.
        button.onClick.Clear();
        for (int i=0; i<onClickList.Count; ++i) {
            FixReference(button, onClickList[i]);
        }
    }
    private void FixReference(UIButton button, EventDelegate onClick)
    {
        if (onClick == null) {
            Debug.LogError("Event OnClick is NULL");
            return;
        }
        
        // Keeps a delegate from being added twice when the stored list repeats it.
        if (!button.onClick.Contains(onClick)) {
            button.onClick.Add(onClick);
        }
    }
}
