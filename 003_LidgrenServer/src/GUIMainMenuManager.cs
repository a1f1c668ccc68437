/*
 * On Awake, deactivates every object listed in standAloneOnly. The mobileOnly objects are left
 * untouched.
 */
using UnityEngine;

public class GUIMainMenuManager : MonoBehaviour
{
    public GameObject[] standAloneOnly;
    public GameObject[] mobileOnly;

    void Awake()
    {
        for (int i=0;i<standAloneOnly.Length;i++) standAloneOnly[i].SetActive(false);
    }
}
