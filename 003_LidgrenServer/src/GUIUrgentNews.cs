/*
 * Keeps a label that survives scene loads and polls a news endpoint. The first request goes out 10
 * seconds after Start, then one every waitSecond seconds. Each response is decoded as JSON, and
 * its "news" value is shown, or the label is left empty. The static Show and Hide toggle the label
 * of the last started instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameAnalyticsSDK;

public class GUIUrgentNews : MonoBehaviour {

    public UILabel label;
    /// <summary>
    /// Seconds between polls; 600 is ten minutes.
    /// </summary>
    public int waitSecond = 600;
    public string newsUrl = "http://urgentnews.example/play/api_urgent_news.php";

    /// <summary>
    /// Set in Start, so Show and Hide do nothing until an instance has started.
    /// </summary>
    private static GUIUrgentNews instance = null;

    void Start() {
        label.text = string.Empty;

        instance = this;

        GameObject.DontDestroyOnLoad(gameObject);
        Invoke("DelayedCheck", 10);
    }

    void Update() {

    }

    public static void Show() {
        if (instance != null) {
            instance.label.gameObject.SetActive(true);
        }
    }

    public static void Hide() {
        if (instance != null) {
            instance.label.gameObject.SetActive(false);
        }
    }

    public void DelayedCheck() {
        StartCoroutine(Check());
    }

    public IEnumerator Check() {
        while (true) {
            WWW request = new WWW(newsUrl);
            yield return request;

            // Cleared on every poll, so a response without "news" or one that is not a JSON object
            // leaves the label empty.
            label.text = string.Empty;
            // The "as" cast yields null when the decoded value is not a Hashtable.
            Hashtable data = GA_MiniJSON.JsonDecode(request.text) as Hashtable;
            if (data != null && data.ContainsKey("news"))
            {
                string news = data["news"].ToString();
                label.text = news;
            }

            yield return new WaitForSeconds(waitSecond);
        }
    }
}
