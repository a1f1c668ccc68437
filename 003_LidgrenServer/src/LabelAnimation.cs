/*
 * Reveals a label's text one character at a time. Init saves the label's text and blanks the
 * label. Play starts Animate, which appends the next character and then waits ten seconds of real
 * time before adding another. Stop cancels the coroutine and puts back the full saved text.
 */
using UnityEngine;
using System.Collections;

public class LabelAnimation : MonoBehaviour {

    public bool isPlayOnStart = true;
    public UILabel lbl;
    public UISprite lblBG;
    public bool isAnimatingBG;

    [HideInInspector]
    public bool isPlaying;

    private string lblText;
    private char[] charsLbl;
    private bool isInitialized;
    private IEnumerator animateRoutine;

    void Start() {
        if (!isInitialized) Init();
        if (isPlayOnStart) Play();
    }

    public void Play() {
        if (!isInitialized) Init();
        // Animate sets isPlaying before its first yield, so a second Play call in the same frame
        // does not start another coroutine.
        if (!isPlaying) {
            animateRoutine = Animate();
            StartCoroutine(animateRoutine);
        }
    }

    public void Stop() {
        if (isPlaying) {
            if (animateRoutine != null) StopCoroutine(animateRoutine);
            lbl.text = lblText;
            isPlaying = false;
        }
    }

    void Init() {
        isInitialized = true;

        if (!isAnimatingBG) lblBG.SetAnchor((Transform)null);

        // Init runs only once because of isInitialized, so the saved text is the label's text at
        // that moment, and later label contents are never read.
        lblText = lbl.text;
        charsLbl = lblText.ToCharArray();

        lbl.text = string.Empty;
    }

    IEnumerator Animate() {
        isPlaying = true;

        float tick = 0f;
        float timeLimit = 10f;
        // This holds the previous realtimeSinceStartup reading, not a frame delta. Using real time
        // means Time.timeScale does not change the speed of the reveal.
        float deltaTime = Time.realtimeSinceStartup;

        int idx = 0;
        while (idx < charsLbl.Length) {
            
            lbl.text += charsLbl[idx];

            while (tick < timeLimit) {
                tick += Time.realtimeSinceStartup - deltaTime;
                deltaTime = Time.realtimeSinceStartup;
                yield return null;
            }
            // The overshoot carries over to the next character: if tick reaches 10.3, the next
            // wait starts at 0.3.
            tick -= timeLimit;

            idx++;
        }

        isPlaying = false;
    }


}
