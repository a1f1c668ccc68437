/*
 * Activates splashAgate when the scene starts; GoToLanguageSelection loads the "Languages" scene.
 */
using UnityEngine;

public class SplashScreenManager : MonoBehaviour {

    public GameObject splashWelrotro;
    public GameObject splashWelrotroComplete;
    public GameObject splashAgate;

    void Awake() {
    }

    void Start() {
        splashAgate.SetActive(true);
    }

    void Update() {
    }

    public void GoToLanguageSelection () {
        Application.LoadLevel("Languages");
    }

}
