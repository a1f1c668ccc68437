/*
 * Shows the current value of a component field, found by name through reflection. It refreshes
 * once in Start and then on every board UI update.
 */
using UnityEngine;

public class GUILabelVariable : MonoBehaviour
{
    public UILabel label;
    public GameObject target;
    public MonoBehaviour component;
    public string fieldName;

    void Start()
    {
        if (label == null)
        {
            label = gameObject.GetComponent<UILabel>();
            if (label == null) Debug.LogError("Label is not assigned yet at GUILabelVariable on " + name);
        }
        BoardManager.instance.onUpdateUI.Add(new EventDelegate(Refresh));
        Refresh();
    }

    void Refresh()
    {
        // GetField looks up a public field named fieldName. Adding string.Empty turns the boxed
        // value into text, and a null value gives an empty label.
        label.text = component.GetType().GetField(fieldName).GetValue(component) + string.Empty;
    }

}
