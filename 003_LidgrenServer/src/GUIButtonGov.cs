/*
 * Shows this object only during the government turn: Start hooks Initialize to entry 3 of the
 * board's enter-event triggers and hides the object until then.
 */
using UnityEngine;

public class GUIButtonGov : MonoBehaviour 
{
  private void Start() {
    BoardManager.instance.onEnterEventTrigger[3].events.Add(new EventDelegate(this.Initialize));
    gameObject.SetActive(false);
  }

  public void Initialize()
  {
    if(BoardManager.instance.isGovernmentTurn)
    {
      gameObject.SetActive(true);
    }
    else
    {
      gameObject.SetActive(false);
    }
  }
}
