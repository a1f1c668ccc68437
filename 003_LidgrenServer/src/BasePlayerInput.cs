/*
 * Base for player input whose virtual turn and board event hooks do nothing until a subclass
 * overrides them; Start and Initialize both fill player from this GameObject's Player component.
 */
using UnityEngine;

public class BasePlayerInput : MonoBehaviour
{
	public	Player	player;

	// Use this for initialization
	void Start () 
	{
		// Only fills when unassigned, so a player set in the Inspector is kept.
		if(player == null)
		{
			player = gameObject.GetComponent<Player>();
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	public virtual void Initialize(int playerIndex)
	{
		if(player == null)
		{
			player = gameObject.GetComponent<Player>();
		}
	}

	public virtual void OnRandomizePosition()
	{
		
	}

	public virtual void StartTurn()
	{
		
	}
	
	public virtual void EndTurn()
	{
		
	}
	
	public virtual void OnMortaging()
	{
		
	}
	
	public virtual void OnLanding()
	{

    }
	
	public virtual void OnPayOnInvest()
	{
		
	}
	
	public virtual void OnStartRent()
	{
		
	}
	
	public virtual void OnStartReinvest()
	{
		
	}

	public virtual void OnDisaster()
	{
		
	}

	public virtual void OnFundCard()
	{

    }

    public virtual void OnAuctionStartBidding()
    {

    }

    public virtual void OnFinishTurn()
    {

    }
}
