using UnityEngine;
using System;

public class GUIShowOnTrigger : MonoBehaviour {

	[Serializable]
	public class Action {
		public BoardManager.StatePhase statePhase;
		public BoardManager.BoardState state = BoardManager.BoardState.PLAYER_PREPARE_START;

		public bool isConstrainPlayerType;
		public bool isPlayer = true;
		public bool isActionShow = true;
	}

	public Action[] actions;

	// Use this for initialization
	void Start () {
		// Registers for board enter and exit events. The MIDDLE phase is not supported and is only
		// logged.
		for(int i = 0; i < actions.Length; i++){
			Action action = actions[i];

			if(action.statePhase == BoardManager.StatePhase.ENTERING){
				BoardManager.instance.onEnterEventTrigger[(int)action.state].events.Add(new EventDelegate(OnEnter));
			}
			else if(action.statePhase == BoardManager.StatePhase.EXITING){
				BoardManager.instance.onExitEventTrigger[(int)action.state].events.Add(new EventDelegate(OnExit));
			}
			else{
				Debug.LogError("GUIShowOnTrigger not support state phase MIDDLE yet");
			}
		}
	}

	public void OnEnter(){
		for(int i = 0; i < actions.Length; i++){
			Action action = actions[i];

			// Only ENTERING actions matching the current board state apply. With a player-type constraint,
			// isPlayer true fires on player turns and false on government turns.
			if(action.statePhase == BoardManager.StatePhase.ENTERING && action.state == BoardManager.instance.boardState){
				if(action.isConstrainPlayerType){
					if(BoardManager.instance.isGovernmentTurn == !action.isPlayer){
						Trigger(action.isActionShow);
					}
				}
				else{
					Trigger(action.isActionShow);
				}
			}
		}
	}

	/// <summary>
	/// Uses the same matching as OnEnter. Each handler applies only the actions for the current
	/// state that registered for its own phase.
	/// </summary>
	public void OnExit(){
		for(int i = 0; i < actions.Length; i++){
			Action action = actions[i];

			if(action.statePhase == BoardManager.StatePhase.EXITING && action.state == BoardManager.instance.boardState){
				if(action.isConstrainPlayerType){
					if(BoardManager.instance.isGovernmentTurn == !action.isPlayer){
						Trigger(action.isActionShow);
					}
				}
				else{
					Trigger(action.isActionShow);
				}
			}
		}
	}

	private void Trigger(bool value){
		gameObject.SetActive(value);
	}
}
