/*
 * Destroys its own GameObject one second after TutorialManager's intro delay.
 */
using UnityEngine;

public class GUIDisabler : MonoBehaviour {
	void Start () {
		Destroy(this.gameObject, TutorialManager.Instance.delayTutorGenIntro + 1);
	}
}
