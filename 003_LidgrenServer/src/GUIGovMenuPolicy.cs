/*
 * Shows the active policies in a fixed row of slots and, when close buttons are enabled, lets the
 * player delete one after confirmation. Slots are refilled on enable and whenever PolicyManager
 * signals a change. A deletion edits PolicyManager's lists directly and, in online play, is also
 * sent over the network.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GUIGovMenuPolicy : MonoBehaviour
{
    public GUIGovMenuPolicyElement[] elements;
    public GameObject[] uiEmptyPolicies;

    public bool showCloseButton;

    void Start()
    {  
        for (int i = 0; i < elements.Length; i++)
        {
            // The slot index is what the close callback reports to RemovePolicy, so it must equal
            // the position in activePolicies.
            elements[i].index = i;
            if (showCloseButton )
            {
                elements[i].onCloseCallback += RemovePolicy;
            }
        }

        PolicyManager.Instance.onPolicyChangedCallback += Refresh;
    }

    void OnEnable()
    {
        Refresh();
    }

    void Update()
    {

    }

    public void Refresh()
    {
        List<GovernmentPolicy> activePolicies = PolicyManager.Instance.activePolicies;

        int length = activePolicies.Count;
        // Expects no more active policies than slots.
        for (int i = 0; i < length; i++)
        {
            elements[i].Initialize(activePolicies[i]);
            
            elements[i].buttonClose.gameObject.SetActive(showCloseButton);

            if ( i < uiEmptyPolicies.Length )
            {
                uiEmptyPolicies[i].SetActive(false);
            }
        }

        for (int i = length; i < elements.Length; i++)
        {
            elements[i].Initialize(null);
            
            if ( i < uiEmptyPolicies.Length )
            {
                // Only the first free slot shows its empty placeholder. With 2 policies and 5
                // slots, slot 2 shows it and slots 3 and 4 are hidden.
                uiEmptyPolicies[i].SetActive(i == length);
            }
        }
    }

    public void RemovePolicy(int index)
    {
        if (index >= 0 && index < PolicyManager.Instance.activePolicies.Count)
        {
            StartCoroutine(_RemovePolicy(index));
        }
    }

    IEnumerator _RemovePolicy(int index)
    {
        ConfirmationModule confirm = BoardManager.instance.moduleConfirmation;
        int id = confirm.ShowConfirmation(
            "Delete policy",
            "Are you sure want to delete \"" + PolicyManager.Instance.activePolicies[index].GetMessage() + "\" policy?"
        );
        while (!confirm.IsDone(id))
        {
            yield return null;
        }
        if (confirm.GetResult(id))
        {
            // Both lists are removed at the same index to keep them aligned.
            PolicyManager.Instance.activePolicies.RemoveAt(index);
            PolicyManager.Instance.activePoliciesNew.RemoveAt(index);
            PolicyManager.Instance.SetDirty();
            if ( GameManager.instance.isOnlinePlay )
            {
                // A null policy with an index signals removal.
                LidgrenNetworkManager.instance.SendGovAction(index, null);
            }
            
        }

        

        // The UI is updated and the slots are refilled whether or not the deletion was confirmed.
        BoardManager.instance.UpdateUI();

        Refresh();
    }
}
