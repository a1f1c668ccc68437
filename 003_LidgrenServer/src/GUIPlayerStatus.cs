/*
 * Keeps one player's status panel in step with the board. Start wires AutoSetup to exit trigger 2,
 * StartTurn to trigger 3 and the dice to the roll button, then hides the panel. AutoSetup maps
 * this panel's slot to a player index. Initialize binds that player, builds the asset slots and
 * subscribes Refresh to board UI updates. Refresh copies money, asset value and owned patches into
 * the labels and slots, and StartTurn shows turn cues only on the current player's panel.
 */
using UnityEngine;
using System.Collections;

public class GUIPlayerStatus : MonoBehaviour
{
	public UILabel labelName;
	public UILabel labelCash;
	public UILabel labelAsset;
	public UILabel labelTotalNet;
	public UISprite photo;
	public UISprite photoGray;
	public UISprite[] personalizedColorSprites;
	public UIProgressBar timeBar;
	public UIGrid patchGrid;
	public UIWidget myTurnWidget;
	public UIWidget glow;
	public UIButton buttonRollDice;
	public int uiIndex;
	public GameObject playerStatusAssetPrefab;
	public GUIPlayerStatusAsset[] assetsStatus;
	public Player player;
	public EventDelegate savedEventClick;
	
	[System.NonSerialized]
	public bool isAlreadyDarkened;
	[System.NonSerialized]
	public bool isAlreadyBrightened = true;
	
	void Awake()
	{
	}
	
	void Start()
	{
		// Only panels whose slot is below the player count bind a player; the others stay hidden.
		if(uiIndex < GameManager.instance.playerNumber)
		{
			BoardManager.instance.onExitEventTrigger[2].events.Add(new EventDelegate(AutoSetup));
		}
		
		gameObject.SetActive(false);
		
		BoardManager.instance.onExitEventTrigger[3].events.Add(new EventDelegate(StartTurn));
		// Every panel wires its own roll button and dice listener, so any roll hides the button on
		// every panel through DiceRolled.
		buttonRollDice.onClick.Add(new EventDelegate(BoardManager.instance.dice.RollDice));
		BoardManager.instance.dice.onDiceRolling.Add(new EventDelegate(DiceRolled));
		
		buttonRollDice.gameObject.SetActive(false);
		
		if(glow != null)
		{
			glow.gameObject.SetActive(false);
		}
		
		if(myTurnWidget != null)
		{
			myTurnWidget.gameObject.SetActive(false);
		}
	}
	
	public void AutoSetup()
	{
		if(GameManager.instance.playerNumber > uiIndex)
		{
			if(GameManager.instance.isSinglePlayer)
			{
				Player[] players = BoardManager.instance.players;
				int aiCount = 0;
				// Counts the run of joined AI players at the front of the array and stops at the
				// first one that is not joined or not AI. With four players where 0 and 1 are
				// joined AIs, aiCount is 2, so slot 3 becomes 5 and then wraps to 1.
				while(aiCount < players.Length && players[aiCount].isJoinGame && players[aiCount].isAI)
				{
					aiCount++;
				}
				uiIndex += aiCount;
			}
			else if(GameManager.instance.isOnlinePlay)
			{
				int colorIndex = LidgrenNetworkManager.instance.currentUser.colorIndex;
				if(colorIndex < 4)
				{
					// Online, slots shift back by the local user's colour index; with four
					// players, colour 2 turns slot 0 into -2, which the loops below wrap to 2.
					uiIndex -= colorIndex;
				}
			}
			
			while(uiIndex >= GameManager.instance.playerNumber)
			{
				uiIndex -= GameManager.instance.playerNumber;
			}
			
			while(uiIndex < 0)
			{
				uiIndex += GameManager.instance.playerNumber;
			}
			
			Initialize(BoardManager.instance.players[uiIndex]);
			
			// The shared array is created with four entries by whichever panel registers first.
			if(BoardManager.instance.guiPlayerStatusAll.Length == 0)
			{
				BoardManager.instance.guiPlayerStatusAll = new GUIPlayerStatus[4];
			}
			BoardManager.instance.guiPlayerStatusAll[uiIndex] = this;
		}
		else
		{
			Initialize(null);
		}
	}
	
	public void Initialize(Player player)
	{
		this.player = player;
		
		if(player == null || !player.isJoinGame)
		{
			gameObject.SetActive(false);
		}
		else
		{
			gameObject.SetActive(true);
			BoardManager.instance.onUpdateUI.Add(new EventDelegate(Refresh));
			Refresh();
			
			if(GameManager.instance.playerPhotoName[player.playerColorIndex] != null)
			{
				photo.spriteName = GameManager.instance.playerPhotoName[player.playerColorIndex];
				photoGray.spriteName = GameManager.instance.playerPhotoName[player.playerColorIndex];
			}
			else
			{
				photo.spriteName = null;
				photoGray.spriteName = null;
			}
			
			Color statusColor = Color.red;
			Color assetColor = Color.red;
			// Colours stay red unless the player is one of the first four board players, and then
			// come from the player's colour index, not from i.
			for(int i=0; i<4; i++)
			{
				if(player == BoardManager.instance.players[i])
				{
					statusColor = GeneralDataManager.instance.playerStatusColors[player.playerColorIndex];
					assetColor = GeneralDataManager.instance.playerAssetColors[player.playerColorIndex];
				}
			}
			
			UIButton button = GetComponent<UIButton>();
			if(button == null)
			{
				Debug.LogError("Found no button on " + name);
			}
			else
			{
				button.onClick.Add(new EventDelegate(FocusCamOnPlayer));
			}
			
			for(int i=0; i<personalizedColorSprites.Length; i++)
			{
				personalizedColorSprites[i].color = statusColor;
			}
			
			int column = 0;
			int row = 0;
			// Twenty slots are placed by hand: column wraps to zero at maxPerLine and rows grow
			// downward, so with maxPerLine 5, slot 7 sits at column 2, row 1.
			for(int i=0; i<20; i++)
			{
				if(column >= patchGrid.maxPerLine)
				{
					column = 0;
					row++;
				}
				
				GameObject assetObject = (GameObject)Instantiate(playerStatusAssetPrefab);
				assetObject.transform.parent = patchGrid.transform;
				assetObject.transform.localPosition = new Vector3(column * patchGrid.cellWidth, row * -patchGrid.cellHeight, 0f);
				assetObject.transform.localScale = Vector3.one;
				column++;
			}
			
			assetsStatus = patchGrid.GetComponentsInChildren<GUIPlayerStatusAsset>();
			for(int i=0; i<assetsStatus.Length; i++)
			{
				assetsStatus[i].gameObject.SetActive(false);
				assetsStatus[i].patch = null;
				for(int j=0; j<assetsStatus[i].personalizedColorSprites.Length; j++)
				{
					assetsStatus[i].personalizedColorSprites[j].color = assetColor;
				}
			}
		}
	}
	
	public void FocusCamOnPlayer()
	{
		Patch currentPatch = BoardManager.instance.landscape.patches[player.currentPatch];
		currentPatch.FocusCamToPatch();
	}
	
	public void StartTurn()
	{
		// Only the current player's panel, outside the government's turn, gets turn cues; the else
		// branch clears them on the others.
		if(!BoardManager.instance.isGovernmentTurn && BoardManager.instance.currentPlayer == player)
		{
			if(!player.isAI && !player.isNetwork)
			{
				buttonRollDice.gameObject.SetActive(true);
				if(GameManager.instance.isOnlinePlay)
				{
					timeBar.gameObject.SetActive(true);
				}
			}
			
			if(glow != null)
			{
				glow.gameObject.SetActive(true);
			}
			
			if(myTurnWidget != null)
			{
				myTurnWidget.gameObject.SetActive(true);
			}
			
			StartCoroutine(StartHideGlow());
			timeBar.value = 1f;
		}
		else
		{
			if(myTurnWidget != null)
			{
				myTurnWidget.gameObject.SetActive(false);
			}
			
			if(glow != null)
			{
				glow.gameObject.SetActive(false);
			}
			
			timeBar.gameObject.SetActive(false);
		}
	}
	
	public void DiceRolled()
	{
		buttonRollDice.gameObject.SetActive(false);
	}
	
	public IEnumerator StartHideGlow()
	{
		// Only the turn widget hides after three seconds; the glow stays on until the next
		// StartTurn.
		yield return new WaitForSeconds(3f);
		
		if(myTurnWidget != null)
		{
			myTurnWidget.gameObject.SetActive(false);
		}
	}
	
	public void Refresh()
	{
		if(player != null)
		{
			labelName.text = player.playerName;
			
			if(player.wallet != null)
			{
				labelCash.text = "" + player.wallet.cash;
			}
			
			labelAsset.text = "" + player.assetValue;
			
			if(labelTotalNet != null)
			{
				labelTotalNet.text = "" + (player.assetValue + player.wallet.cash);
			}
			
			// Slot i mirrors ownedPatch[i]: slots past the owned count are cleared and hidden, and
			// owned patches beyond the slot count are not shown.
			for(int i=0; i<assetsStatus.Length; i++)
			{
				if(i < player.ownedPatch.Count)
				{
					// A null patch marks a hidden slot, so a slot is activated only when it is
					// newly filled.
					if(assetsStatus[i].patch == null)
					{
						assetsStatus[i].gameObject.SetActive(true);
					}
					assetsStatus[i].patch = player.ownedPatch[i];
					assetsStatus[i].Refresh();
				}
				else
				{
					if(assetsStatus[i].patch != null)
					{
						assetsStatus[i].patch = null;
					}
					assetsStatus[i].gameObject.SetActive(false);
				}
			}
		}
	}
}
