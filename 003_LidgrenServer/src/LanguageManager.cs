using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Asset type loaded from Resources/Languages; its name is what gets saved as the chosen language.
/// </summary>
[System.Serializable]
public class LanguageData : ScriptableObject
{

    /// <summary>
    /// Unity does not serialize dictionaries, so this table only holds entries filled in at
    /// runtime.
    /// </summary>
    public SortedDictionary<string, string> lang = new SortedDictionary<string, string>();
}

public class LanguageManager : MonoBehaviour
{
    const string KEY_LANG = "key_lang";
    static LanguageManager _instance;

    public static LanguageManager Instance
    {
        get
        {
            if (_instance == null)
            {
                // Throws on the next line if no LanguageManager exists in the scene.
                _instance = GameObject.FindObjectOfType(typeof(LanguageManager)) as LanguageManager;
                GameObject.DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }
    /// <summary>
    /// reference to lang file
    /// </summary>
    public Dictionary<string, string> lang;
    /// <summary>
    /// call back
    /// </summary>
    public delegate void OnFinishLoadLanguage();
    public OnFinishLoadLanguage onFinishLoadLang;
    /// <summary>
    /// current language
    /// </summary>
    [HideInInspector]
    [SerializeField]
    LanguageData _currentLanguage;
    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            GameObject.DontDestroyOnLoad(this.gameObject);
            // Reading currentLanguage rebuilds lang when a serialized language is already
            // assigned; only when none is set is the saved choice loaded.
            if (currentLanguage == null)
                LoadDataLanguage();
        }
        else if (this != _instance)
        {
            GameObject.Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// get or set current language
    /// </summary>
    /// <value>The current language.</value>
    public LanguageData currentLanguage
    {
        get
        {
            if (lang == null && _currentLanguage != null)
            {
                ReloadLanguage();
            }
            return _currentLanguage;
        }
        set
        {
            // Assigning the same or a null asset is ignored, so listeners are not notified.
            if (_currentLanguage != value && value != null)
            {
                _currentLanguage = value;
                ReloadLanguage();
            }
        }
    }

    /// <summary>
    /// Loads the language.
    /// </summary>
    /// <param name="langName">Lang name.</param>
    public void LoadLanguage(string langName)
    {
        currentLanguage = Resources.Load("Languages/" + langName) as LanguageData;

        // Reloads again even when the setter already did, so the callback can fire twice per load;
        // a missing asset leaves _currentLanguage null here and throws.
        ReloadLanguage();

    }

    /// <summary>
    /// Refresh language from memory
    /// </summary>
    public void ReloadLanguage()
    {
        // Copies the table so later edits to lang do not touch the asset.
        lang = new Dictionary<string, string>(_currentLanguage.lang);

        if (onFinishLoadLang != null)
        {
            onFinishLoadLang();
        }
    }

    /// <summary>
    /// Gets the value.
    /// </summary>
    /// <returns>The value.</returns>
    /// <param name="key">Key.</param>
    public string GetValue(string key)
    {

        // Throws KeyNotFoundException for a key absent from the current language.
        return this.lang[key];

    }

    /// <summary>
    /// Saves the data language.
    /// </summary>
    public void SaveDataLanguage()
    {
        PlayerPrefs.SetString(KEY_LANG, currentLanguage.name);
    }

    /// <summary>
    /// Loads the data language.
    /// </summary>
    public void LoadDataLanguage()
    {
        // Falls back to the asset named English when nothing has been saved yet.
        string lang = PlayerPrefs.GetString(KEY_LANG, "English");

        LoadLanguage(lang);
    }


}
