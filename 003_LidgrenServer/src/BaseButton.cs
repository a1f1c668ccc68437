using UnityEngine;

/// <summary>
/// Raises OnMouseClick only when press and release both happen on this object's collider.
/// </summary>
public class BaseButton : MonoBehaviour {

	private bool _pressed;

	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	void OnMouseDown()
	{
		_pressed = true;
	}
	
	void OnMouseUp() 
	{
		if(_pressed)
		{
			_pressed = false;
			// SendMessage reaches every component on this GameObject that defines OnMouseClick.
			gameObject.SendMessage("OnMouseClick");
		}
	}
		
	void OnMouseExit()
	{
		// Leaving the collider cancels the press, so releasing elsewhere sends no click.
		_pressed = false;
	}
}
