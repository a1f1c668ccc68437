/*
 * Runs the start-of-game roll that decides player placement. Initialize secretly rolls a value
 * from 0 to 99 for each seat and marks seats without a joined player as done. It then either waits
 * for the roll button or, for the online GOV role or a game with no joined human, calls Randomize
 * itself after 0.3 seconds. Each reveal animates for three seconds and marks its seat done. Once
 * all four dones are true, GUIPlacementOrder takes over, and its Done later calls back here to set
 * allDone.
 */
using UnityEngine;
using System.Collections;

public class GUIPlacement : MonoBehaviour
{
	[Header("Sound")]
	public AudioReference arefClick;
	public AudioReference arefRoller;

	[Space(10)]
	public UILabel labelTitle;

	public UILabel[] labelNumbers;

	public UISprite[] spriteBG;

	public UIWidget buttonRoll;

	public int[] posValues;

	public bool[] dones;

	public bool allDone;

	public GUIPlacementOrder placementOrder;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	public void Initialize()
	{
		gameObject.SetActive(true);

		posValues = new int[4];
		dones = new bool[4];
		
		// Loops over labelNumbers.Length while posValues and dones hold four entries, so at most
		// four labels fit.
		for(int i = 0; i < labelNumbers.Length; i++)
		{
			labelNumbers[i].text = string.Empty;

			posValues[i] = Random.Range(0, 100);
			
			// Seats not in the game count as done from the start, so the all-done check can pass.
			dones[i] = !BoardManager.instance.players[i].isJoinGame;

			if(dones[i])
				spriteBG[i].color = Color.gray;
		}

		allDone = false;

		if(GameManager.instance.isOnlinePlay && LidgrenNetworkManager.instance.currentRoom.Members[GameManager.instance.onlinePlayerIndex].colorIndex == (int)LidgrenServer.GameRole.GOV)
		{
			buttonRoll.gameObject.SetActive(false);
			Invoke("Randomize", 0.3f);
		}
		else
		{
			buttonRoll.gameObject.SetActive(true);
			
			// hasPlayer stays true only when every joined player is AI, and then the roll starts
			// without a click.
			bool hasPlayer = true;
			for(int i = 0; i < 4; i++)
			{
				if(BoardManager.instance.players[i].isJoinGame && !BoardManager.instance.players[i].isAI)
				{
					hasPlayer = false;
				}
			}

			if(hasPlayer)
			{
				Invoke("Randomize", 0.3f);
			}
		}
	}

	public void RevealValue(int index)
	{
		Debug.Log("reveal!" + index);
		// Reveals the value already rolled in Initialize rather than drawing a new one.
		int val = posValues[index];
		SetValue(index, val);

		arefClick.channel.Play();
		arefRoller.channel.Play();
	}
	
	public void SetValue(int index, int value)
	{
		SetValue(index, value, 0);
	}
	
	public void SetValue(int index, int value, float animationDelay)
	{
		posValues[index] = value;
		StartCoroutine(Animate(index, animationDelay));
	}
	
	public void Randomize()
	{
		float delay = 0;

		for(int i = 0; i < BoardManager.instance.players.Length; i++)
		{
			if(BoardManager.instance.players[i].isJoinGame)
			{
				// Staggers joined players by 0.5 s; three joined players start at 0, 0.5 and 1.0
				// s.
				SetValue(i, posValues[i], delay);
				delay += 0.5f;
			}
		}

		arefClick.channel.Play();
		arefRoller.channel.Play();

		buttonRoll.gameObject.SetActive(false);
	}

	IEnumerator Animate(int index)
	{
		yield return StartCoroutine(Animate(index, 0));
	}
	
	IEnumerator Animate(int index, float delay)
	{
		if(delay > 0)
			yield return new WaitForSeconds(delay);

		float time = Time.time;
		// Shows random numbers from 1 to 100 every frame for 1.5 s, the same range as the stored
		// 0–99 value shown plus one.
		while(Time.time - time < 1.5f)
		{
			labelNumbers[index].text = string.Empty + Random.Range(1, 101);
			yield return null;
		}
		
		labelNumbers[index].text = string.Empty + (posValues[index] + 1);

		yield return new WaitForSeconds(1.5f);

		// The seat is marked done only after the final number has been held for another 1.5 s.
		dones[index] = true;
		ShowResult();

		arefRoller.channel.Stop();
	}

	public void ShowResult()
	{
		if(dones[0] && dones[1] && dones[2] && dones[3])
		{
			placementOrder.Initialize();
		}
	}

	public void Done()
	{
		if(dones[0] && dones[1] && dones[2] && dones[3])
		{
			allDone = true;
		}
	}
}
