/*
 * Hides its object at start and offers a method that quits the application.
 */
using UnityEngine;

public class GUIQuitAplication : MonoBehaviour
{
	void Start()
	{
		gameObject.SetActive(false);
	}
	
	public void QuitApplication()
	{
		Application.Quit();
	}
}
