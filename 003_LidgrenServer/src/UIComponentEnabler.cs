/*
 * Turns the target button's enabled flag on or off, for calls from event hooks.
 */
using UnityEngine;

public class UIComponentEnabler : MonoBehaviour {
	public UIButton targetComponent;
	
	void Start ()
	{
	}
	
	void Update ()
	{
	}
	
	public void Enable()
	{
		targetComponent.enabled = true;
	}
	
	public void Disable()
	{
		targetComponent.enabled = false;
	}
}
