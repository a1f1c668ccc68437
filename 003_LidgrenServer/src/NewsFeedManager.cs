/*
 * NewsRecord is one news message with a source and an optional lifetime. NewsFeed holds a player's
 * records. BroadcastMessage gives each joined, non-bankrupt player, apart from those excluded,
 * their own copy. Step ages each record and then drops the ones no longer active.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class NewsRecord
{
	public enum NewsSource { PLAYER, GOVERNMENT, MARKET, POLICY, FUND };

	public NewsSource sourceType;
	public string message;
	/// <summary>
	/// -1 means no expiry; a positive value counts down once per Step.
	/// </summary>
	private int lifeTime;
	
	public bool isNew;


	private MarketData marketDataLink;
	private GovernmentPolicy policyLink;
	
	public NewsRecord(NewsSource sourceType, string message, int lifeTime = -1)
	{
		this.sourceType = sourceType;
		this.message = message;
		this.lifeTime = lifeTime;
		isNew = true;
	}

	/// <summary>
	/// Copies only the source, message and lifetime, and marks the copy as new.
	/// </summary>
	public NewsRecord(NewsRecord sourceRecord)
	{
		sourceType = sourceRecord.sourceType;
		message = sourceRecord.message;
		lifeTime = sourceRecord.lifeTime;
		isNew = true;
	}
	
	public NewsRecord(MarketData marketData) : this(NewsSource.MARKET, "Market: ", -1)
	{
		marketDataLink = marketData;
	}
	
	public string GetMessage()
	{
		return message;
	}
	
	public void Step()
	{
		if(lifeTime > 0)
		{
			lifeTime--;
		}
	}
	
	public bool IsStillActive()
	{
		bool result = false;
		
		if(marketDataLink != null)
		{
		}
		else if(policyLink != null)
		{
			// A policy record stays while PolicyManager still lists that policy as active.
			result = PolicyManager.Instance.activePolicies.Contains(policyLink);
		}
		else if(lifeTime == -1 || lifeTime > 0)
		{
			// A record created with lifetime 0 is dropped on the first Step.
			result = true;
		}
		
		return result;
	}
}

public class NewsFeed : MonoBehaviour
{
    public List<NewsRecord> records = new List<NewsRecord>();

    void Start()
    {

    }

    void Update()
    {

    }

	/// <summary>
	/// Exclusion compares players by reference. Each recipient gets a separate copy, so lifetime
	/// and isNew are tracked per feed.
	/// </summary>
	public static void BroadcastMessage(NewsRecord record, params Player[] exclude)
	{
		Player[] players = BoardManager.instance.players;

		for (int i = 0; i < players.Length; i++)
		{
			if (players[i].isJoinGame && !players[i].isBankrupt)
			{
				bool bShouldExclude = false;
				for (int j = 0; !bShouldExclude && j < exclude.Length; j++)
				{
					if (players[i] == exclude[j])
					{
						bShouldExclude = true;
					}
				}

				if (!bShouldExclude)
				{
					players[i].newsFeed.AddRecord(new NewsRecord(record));
				}
			}
		}
	}

	public void Step()
	{
		int count = records.Count;
		
		for(int i = 0; i < count; i++)
		{
			records[i].Step();
		}
		
		// Ageing runs before the checks, so a lifetime of 1 drops to 0 and goes in the same Step.
		// Walking backward keeps RemoveAt from shifting unvisited records.
		for(int i = count - 1; i >= 0; --i)
		{
			if(!records[i].IsStillActive())
			{
				records.RemoveAt(i);
			}
		}
	}

    public void AddRecord(NewsRecord record)
    {
        records.Add(record);
    }
}
