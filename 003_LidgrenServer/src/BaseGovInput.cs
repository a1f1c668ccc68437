/*
 * Player input base that also holds a Government and an empty turn-check hook.
 */
using UnityEngine;

public class BaseGovInput : BasePlayerInput
{
	public Government gov;
	
	public virtual void CheckWillTakeTurn()
	{
	}
}
