/*
 * Applies each listed UIUtility's initialActiveState once, one frame after Start. ACTIVATED
 * objects are switched on and DEACTIVATE ones off, while UNCHANGED and null entries are left
 * alone. RefreshList, run from the context menu, rebuilds the list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIUtilityManager : MonoBehaviour {

    public List<UIUtility> uiList;
	// Use this for initialization
    void Start() {
        StartCoroutine(Execute());
    }

    IEnumerator Execute() {
        yield return null; //wait first so other any script can start before this script
        int len = uiList.Count;
        for (int i = 0; i < len; i++) {
            if (uiList[i] != null) {
                if (uiList[i].initialActiveState == UIUtility.ActiveState.ACTIVATED)
                    uiList[i].gameObject.SetActive(true);
                else if (uiList[i].initialActiveState == UIUtility.ActiveState.DEACTIVATE)
                    uiList[i].gameObject.SetActive(false);
            }
        }
    }

    // Update is called once per frame
    void Update() {
    }

    [ContextMenu("Refresh List")]
    void RefreshList() {
        uiList = new List<UIUtility>();
        // FindObjectsOfTypeAll also returns inactive objects and loaded assets. The checks skip
        // only objects whose hideFlags exactly equal one of the two values, and only the first
        // UIUtility on each object is added.
        GameObject[] arrObjects = (GameObject[])Resources.FindObjectsOfTypeAll(typeof(GameObject));
        foreach (GameObject obj in arrObjects) {
            if (obj.hideFlags == HideFlags.NotEditable || obj.hideFlags == HideFlags.HideAndDontSave) continue;
            UIUtility uiUtility = obj.GetComponent<UIUtility>();
            if (uiUtility != null) {
                uiList.Add(uiUtility);
            }
        }
    }
}
