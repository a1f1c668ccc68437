/*
 * Fills label text from the shared LanguageManager dictionary, where each LanguageReferenceData
 * entry pairs one key with one or more labels. Start subscribes to the manager's load callback and
 * refreshes once, and OnDestroy unsubscribes. Each later language reload refreshes the labels and
 * then runs onFinishLoadLangList.
 */
using UnityEngine;
using System.Collections.Generic;
public class LanguageReferenceManager : MonoBehaviour
{
    //isi dalam label
    public LanguageReferenceData[] langRef;
    public List<EventDelegate> onFinishLoadLangList = new List<EventDelegate>();
    // Use this for initialization
    void Start()
    {
        // Subscribing keeps the labels in step with later reloads, and the immediate Refresh
        // covers the language that is already loaded.
        LanguageManager.Instance.onFinishLoadLang += OnFinishLoadLanguage;
        Refresh();
    }

    void OnDestroy()
    {
        // The manager survives scene loads, so without this it would keep calling back into a
        // destroyed component.
        LanguageManager.Instance.onFinishLoadLang -= OnFinishLoadLanguage;
    }
    public void Refresh()
    {
        if (langRef == null)
        {
            return;
        }
        for (int i = 0; i < langRef.Length; i++)
        {
            if (langRef[i] != null)
            {
                if (langRef[i].label.Length > 0)
                {
                    for (int j = 0; j < langRef[i].label.Length; j++)
                    {
                        if (langRef[i].label[j] != null)
                        {
                            // Every non-null label in the entry gets the same string, looked up by
                            // that entry's key.
                            langRef[i].label[j].text = LanguageManager.Instance.lang[langRef[i].key];
                        }
                    }
                }
                
            }
        }
    }

    private void OnFinishLoadLanguage()
    {
        Refresh();
        // Labels are updated before these listeners run, so the listeners see the new text.
        EventDelegate.Execute(onFinishLoadLangList);
    }

    [System.Serializable]
    public class LanguageReferenceData
    {
        public string key = string.Empty;
        public UILabel[] label = new UILabel[1];
    }
}
