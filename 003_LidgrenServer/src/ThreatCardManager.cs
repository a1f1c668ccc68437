/*
 * Scene-persistent singleton that deals threat cards from a deck of card indices.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ThreatCard
{
	public string title;
	public string description;
	public int penaltyCash;
}

public class ThreatCardManager : MonoBehaviour
{
    //###################
	//Singleton/instance
	static ThreatCardManager _instance = null;
	public static ThreatCardManager instance 
	{
		get
		{
			if(_instance == null)
			{
				Debug.LogWarning("ThreatCardManager not initialized, run initial scene for complete data");
			}
			return _instance;
		}
	}
	//End Singleton/instance

	void Awake()
	{
		_instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public ThreatCard[] threatCard;
	public int[] cardNumOnDeck;
	public List<int> deck = new List<int>();

	// Use this for initialization
	void Start () 
	{

	}

	/// <summary>
	/// Appends cardNumOnDeck[i] copies of index i in index order, so with counts {2, 1} the draws
	/// are 0, 0, 1 before a refill.
	/// </summary>
	public void ShuffleCard()
	{
		int length = cardNumOnDeck.Length;
		for(int i = 0; i < length; i++)
		{
			for(int j = 0; j < cardNumOnDeck[i]; j++)
			{
				deck.Add(i);
			}
		}
	}

	/// <summary>
	/// Draws from the front and refills when empty; the counts must total more than zero or deck[0]
	/// fails.
	/// </summary>
	public ThreatCard getCard()
	{
		if(deck.Count == 0)
			ShuffleCard();

		int idx = deck[0];
		deck.RemoveAt(0);

		return threatCard[idx];
	}
}
