/*
 * Runs a tutorial as a chain of tween callbacks. The avatar tweens in, then the label background,
 * and then the first localized text appears. Each tap shows the next text and moves the glow
 * highlights from the previous step to the current one. After the last text, the background and
 * then the avatar tween out, the avatar is hidden and TutorialManager stops the tutorial.
 * isFromStartCallback switches both callbacks from the opening sequence to the closing one.
 */
using UnityEngine;

public class TutorialController : MonoBehaviour {

    [System.Serializable]
    public class GlowsObject {
        public GameObject[] glowsObject;
    }

    [Header("UIs")]
    public TweenScale tweenAva;
    public TweenScale tweenBGLbl;
    public UILabel lblTutor;

    [Header("Contents")]
    public string[] tutorTexts;
    public GlowsObject[] glowsObject;

    int currIdxTutor;
    bool isFromStartCallback = true;
    /// <summary>
    /// Taps are ignored while this is true: during the opening tweens and from Finish onward.
    /// </summary>
    bool isAnimating = true;

    void Awake() {
        tweenAva.gameObject.SetActive(false);
        tweenBGLbl.gameObject.SetActive(false);
        lblTutor.gameObject.SetActive(false);

        if (glowsObject.Length > 0) {
            for (int i = 0; i < glowsObject.Length; ++i) {
                if (glowsObject[i].glowsObject.Length > 0) {
                    for (int j = 0; j < glowsObject[i].glowsObject.Length; ++j) {
                        if (glowsObject[i].glowsObject[j] != null) {
                            glowsObject[i].glowsObject[j].SetActive(false);
                        }
                    }
                }
            }
        }
    }

    void Start() {
        tweenAva.gameObject.SetActive(true);
        tweenAva.PlayForward();
    }

    void Finish() {

        isAnimating = true;

        tweenBGLbl.PlayReverse();
        lblTutor.gameObject.SetActive(false);
    }

    void ActivateTutorial() {

        // This turns off the glows of the step shown last, which is currIdxTutor - 1 because the
        // index is advanced after each text is displayed.
        if (currIdxTutor > 0 && glowsObject.Length > 0 && currIdxTutor <= glowsObject.Length) {
            int i = currIdxTutor - 1;
            for (int j = 0; j < glowsObject[i].glowsObject.Length; ++j) {
                if (glowsObject[i].glowsObject[j] != null) {
                    glowsObject[i].glowsObject[j].SetActive(false);
                }
            }
        }

        // glowsObject may be shorter than tutorTexts, and steps beyond it show text without glows.
        // For example, with 3 texts the third tap finds currIdxTutor at 3, clears step 2's glows
        // and calls Finish.
        if (currIdxTutor < tutorTexts.Length) {
            if (glowsObject.Length > 0 && currIdxTutor < glowsObject.Length) {
                for (int i = 0; i < glowsObject[currIdxTutor].glowsObject.Length; ++i) {
                    if (glowsObject[currIdxTutor].glowsObject[i] != null) {
                        glowsObject[currIdxTutor].glowsObject[i].SetActive(true);
                    }
                }
            }

            lblTutor.text = Localization.Get(tutorTexts[currIdxTutor++]);
        } else {
            Finish();
        }

    }

    public void OnFinishAnimAva() {
        if (isFromStartCallback) {
            tweenBGLbl.gameObject.SetActive(true);
            tweenBGLbl.PlayForward();
        } else {
            isAnimating = false;
            tweenAva.gameObject.SetActive(false);
            TutorialManager.Instance.StopTutorial();
        }
    }

    /// <summary>
    /// On the first call the background has finished opening, so the label is shown along with step
    /// 0 and taps are allowed. Later calls come after the background has reversed, so it is hidden
    /// and the avatar is sent back.
    /// </summary>
    public void OnFinishAnimOther() {

        if (isFromStartCallback) {
            isAnimating = false;
            isFromStartCallback = false;
            lblTutor.gameObject.SetActive(true);

            ActivateTutorial();
        } else {
            tweenBGLbl.gameObject.SetActive(false);
            tweenAva.PlayReverse();
        }
    }

    public void OnTap() {

        if (isAnimating) return;

        ActivateTutorial();
    }

}
