/*
 * Activates every GameObject in objects, in array order, when EnableAfterAnim is called.
 */
using UnityEngine;

public class TutorialComponentController : MonoBehaviour {

    public GameObject[] objects;

    public void EnableAfterAnim() {
        for (int i = 0; i < objects.Length; ++i) {
            objects[i].SetActive(true);
        }
    }

}
