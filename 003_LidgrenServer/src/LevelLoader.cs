/*
 * Changes scenes by way of a 'Loading' scene: the static call saves the target name in PlayerPrefs
 * and opens that scene, and Start reads the name back and loads it.
 */
using UnityEngine;
using System.Collections;

public class LevelLoader : MonoBehaviour
{
    public static void LoadLevelWithLoading(string levelName)
    {
        PlayerPrefs.SetString("lv_auto_load", levelName);
        Application.LoadLevel("Loading");
    }
	void Awake() {
		if (!Application.runInBackground) {
			Application.runInBackground = true;
		}
	}
	// Use this for initialization
	void Start () {
        string levelToLoad = PlayerPrefs.GetString("lv_auto_load", "Main Menu");
        StartCoroutine(DelayedLoadLevel(levelToLoad));
    }

    IEnumerator DelayedLoadLevel(string levelToLoad)
    {
        // Yielding a plain value delays the load by one frame.
        yield return 1;
        Application.LoadLevel(levelToLoad);
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
