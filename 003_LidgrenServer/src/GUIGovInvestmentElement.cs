/*
 * Empty Unity component: its Start and Update methods do nothing.
 */
using UnityEngine;

public class GUIGovInvestmentElement : MonoBehaviour {

	void Start () {

	}

	void Update () {

	}
}
