/*
 * Shows the rolled placement as a ranking and closes itself after a countdown. Initialize hides
 * GUIPlacement, sorts joined players by posValues from high to low, fills the rows in that order
 * and activates itself. Update then counts down countDown and calls Done, which reports back to
 * GUIPlacement and deactivates this object.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIPlacementOrder : MonoBehaviour
{
	public GUIPlacement placement;
	
	public UILabel[] labelName;

	public UILabel[] labelPos;
	
	public UISprite[] spriteColored;
	
	public UIButton buttonOk;

	public UILabel labelButtonOk;

	public float countDown = 5f;

	// Use this for initialization
	void Start ()
	{
		if(buttonOk == null)
			buttonOk = GetComponentInChildren<UIButton>();

		if(buttonOk != null && labelButtonOk == null)
			labelButtonOk = buttonOk.GetComponentInChildren<UILabel>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		countDown -= Time.deltaTime;

		if(countDown <= 0)
		{
			countDown = 0;
			Done();
		}

		if(labelButtonOk != null)
			labelButtonOk.text = "Ok (" + (int)Mathf.Ceil(countDown) + ")";
	}
	
	public void Initialize()
	{
		placement.gameObject.SetActive(false);
		
		List<int> ordered = new List<int>();
		List<int> score = new List<int>();

		int n = BoardManager.instance.players.Length;
		
		for (int i = 0; i < n; i++)
		{
			// Every row is blanked and greyed first, so rows past the joined count stay empty.
			labelName[i].text = string.Empty;
			labelPos[i].text = string.Empty;
			spriteColored[i].color = Color.gray;
			
			if(BoardManager.instance.players[i].isJoinGame)
			{
				int k = 0;
				// Descending insertion: a new player goes after every equal or higher score, so
				// ties keep seat order. Values 40, 70, 70 for seats 0–2 give the order 1, 2, 0.
				while(k < score.Count && score[k] >= placement.posValues[i])
				{
					k++;
				}
				ordered.Insert(k, i);
				score.Insert(k, placement.posValues[i]);
			}
		}

		n = ordered.Count;
		for (int i = 0; i < n; i++)
		{
			int index = ordered[i];

			labelName[i].text = GameManager.instance.playerNames[index];
			// Shown one-based, matching GUIPlacement's display.
			labelPos[i].text = string.Empty + (placement.posValues[index] + 1);
			spriteColored[i].color = GeneralDataManager.instance.playerStatusColors[index];
		}
		
		gameObject.SetActive(true);
	}

	public void Done()
	{
		placement.Done();
		gameObject.SetActive(false);
	}
}
