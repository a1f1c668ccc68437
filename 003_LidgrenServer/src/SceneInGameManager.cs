/*
 * The component destroys its own GameObject in Awake, so it does nothing at runtime. Its
 * context-menu FixReference adds each stored delegate to the end-turn button's onClick list,
 * skipping any already present.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneInGameManager : MonoBehaviour 
{
	#region Script
	[Header("Script")]
	public BoardManager boardManager;
	#endregion
	
	#region Button
	[Header("Button")]
	public UIButton btnEndTurn;
	#endregion
	
	#region Event Delegate
	[HideInInspector]
	[Header("Event Delegate")]
	public List<EventDelegate> btnEndTurnOnClick;
	#endregion
	
	void Awake()
	{
		DestroyImmediate(gameObject);
	}

	[ContextMenu("Fix Reference")]
	public void FixReference()
	{
		for(int i = 0; i < btnEndTurnOnClick.Count; i++)
		{
		FixReference(btnEndTurn, btnEndTurnOnClick[i]);
		}
	}

	private void FixReference(UIButton button, EventDelegate onClick)
	{
		if(button == null)
		{
			Debug.Log("Button is NULL");
			return;
		}
		
		if(onClick == null)
		{
			Debug.Log("Event OnClick is NULL");
			return;
		}
		
		// This check keeps repeated runs from adding the same delegate twice.
		if(!button.onClick.Contains(onClick))
		{
			button.onClick.Add(onClick);
		}
	}
}
