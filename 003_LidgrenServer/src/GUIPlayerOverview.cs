/*
 * Drives the player overview panel: per-player tabs with cash, assets, net worth and landscape
 * numbers, plus two line graphs. UpdateCurrentTurnData records one slot per turn into fixed
 * 100-entry history arrays for the landscape and for each player's money. It is hooked to the
 * board's PLAYER_PREPARE_START event in Start and is also called from Refresh. ShowPlayer and
 * ShowLandscapeStatus switch between the player and graph containers and set the tab toggles, with
 * tab 4 as the landscape tab. Refresh then rewrites the labels and resizes and fills both graphs'
 * series from the history up to the current turn.
 */
using UnityEngine;

public class GUIPlayerOverview : MonoBehaviour
{
	public GameObject viewObject;
	public UILabel[] labelTabs;
	public UIButton[] buttonTabs;
	public UISprite[] spriteColored;
	public UISprite[] spriteColoredOff;
	public string[] spriteName;
	public UILabel labelName;
	public UILabel labelCash;
	public UILabel labelAsset;
	public UILabel labelNetWorth;
	public UILabel labelCarbon;
	public UILabel labelBiodiff;
	public UILabel labelFood;
	public UILabel labelAssetNum;
	public UISprite spriteAvatar;

	public int activePlayerIndex;
	public Player activePlayer;

	public UIPlayerPreview uiPlayerPreview;

	public GameObject containerPlayer;
	public GameObject containerGraph;

	public WMG_Axis_Graph graphPlayer;
	public WMG_Axis_Graph graphGov;

	/// <summary>
	/// Indexed by turn minus one, so turns 1 to 100 fit.
	/// </summary>
	public float[] globalDataCarbon;
	public float[] globalDataBiodiff;
	public float[] globalDataFood;
	public float[] globalDataLivelihood;
	public float[] globalDataWelfare;
	
	/// <summary>
	/// The outer index is the seat and the inner index is the turn.
	/// </summary>
	public float[][] playersCash;
	public float[][] playersDebt;
	public float[][] playersAsset;
	public float[][] playersNetWorth;

	public int minGraphLength = 10;

	/// <summary>
	/// Orders the histories as livelihood, carbon, biodiversity, food and welfare; Refresh pairs
	/// entry i with graphGov's series i.
	/// </summary>
	float[][] globalData;
	/// <summary>
	/// Indexed as playersData[series][seat][turn], with series ordered cash, debt, asset and net
	/// worth, paired with graphPlayer's series by position.
	/// </summary>
	float[][][] playersData;

	/// <summary>
	/// Lets InitData build the arrays only once; OnEnable uses it to skip ShowPlayer before Start
	/// has run.
	/// </summary>
	bool inited;

	void Awake()
	{
		if(viewObject == null)
			viewObject = gameObject;

		foreach(GameObject seriesObject in graphGov.lineSeries)
		{
			WMG_Series series = seriesObject.GetComponent<WMG_Series>();
			// Series names hold localization keys and are replaced here by their translations.
			series.seriesName = Localization.Get(series.seriesName);
		}

		foreach(GameObject seriesObject in graphPlayer.lineSeries)
		{
			WMG_Series series = seriesObject.GetComponent<WMG_Series>();
			series.seriesName = Localization.Get(series.seriesName);
		}
	}

	// Use this for initialization
	void Start ()
	{
		activePlayerIndex = 0;

		InitData();

		// From then on, each entry into PLAYER_PREPARE_START records that turn's values.
		BoardManager.instance.onEnterEventTrigger[(int)BoardManager.BoardState.PLAYER_PREPARE_START].events.Add(new EventDelegate(UpdateCurrentTurnData));
	}

	void OnEnable()
	{
		if(inited)
			ShowPlayer();
	}

	void InitData()
	{
		// Called from Start, UpdateCurrentTurnData and Refresh; only the first call allocates.
		if(!inited)
		{
			inited = true;
			
			globalDataCarbon = new float[100];
			globalDataBiodiff = new float[100];
			globalDataFood = new float[100];
			globalDataLivelihood = new float[100];
			globalDataWelfare = new float[100];
			
			globalData = new float[5][];
			globalData[0] = globalDataLivelihood;
			globalData[1] = globalDataCarbon;
			globalData[2] = globalDataBiodiff;
			globalData[3] = globalDataFood;
			globalData[4] = globalDataWelfare;
			
			playersCash = new float[4][];
			playersDebt = new float[4][];
			playersAsset = new float[4][];
			playersNetWorth = new float[4][];
			
			for(int i = 0; i < 4; i++)
			{
				playersCash[i] = new float[100];
				playersDebt[i] = new float[100];
				playersAsset[i] = new float[100];
				playersNetWorth[i] = new float[100];
			}
			
			playersData = new float[4][][];
			playersData[0] = playersCash;
			playersData[1] = playersDebt;
			playersData[2] = playersAsset;
			playersData[3] = playersNetWorth;
		}
	}

	// Update is called once per frame
	void Update ()
	{
		
	}

	public void UpdateCurrentTurnData()
	{
		InitData();
		
		// Turn 1 writes slot 0; recording the same turn again overwrites its slot.
		int gameTurnIndex = BoardManager.instance.gameTurn - 1;

		Landscape.LandscapeData landscapeData = BoardManager.instance.landscape.data;
		// Negative emissions are stored as 0.
		globalDataCarbon[gameTurnIndex] = landscapeData.co2Emission > 0 ? landscapeData.co2Emission : 0;
		globalDataBiodiff[gameTurnIndex] = landscapeData.biodifersityRank;
		globalDataFood[gameTurnIndex] = landscapeData.foodSecurityRank;
		globalDataLivelihood[gameTurnIndex] = BoardManager.instance.government.goalValueLivelihood;
		globalDataWelfare[gameTurnIndex] = BoardManager.instance.government.goalValueWelfare;

		// Only the first playerNumber seats are recorded; the arrays hold four.
		int n = GameManager.instance.playerNumber;
		for(int i = 0; i < n; i++)
		{
			Player p = BoardManager.instance.players[i];
			playersCash[i][gameTurnIndex] = p.wallet.cash;
			playersDebt[i][gameTurnIndex] = p.wallet.loanTaken;
			playersAsset[i][gameTurnIndex] = p.assetValue;
			// Net worth is cash plus asset value, as in Refresh's label.
			playersNetWorth[i][gameTurnIndex] = p.wallet.cash + p.assetValue;
		}
	}
	
	public void ShowPlayer()
	{
		// Nothing is shown when there is no current player.
		if(BoardManager.instance.currentPlayer != null)
			ShowPlayer(BoardManager.instance.currentPlayer.playerIndex);
	}
	
	public void ShowPlayer(int index)
	{
		containerPlayer.gameObject.SetActive(true);
		containerGraph.gameObject.SetActive(false);

		// Avatar previews are instantiated once, only for joined seats; entries for seats that did
		// not join stay null.
		if(uiPlayerPreview != null && uiPlayerPreview.avatarsPreview == null || uiPlayerPreview.avatarsPreview.Length == 0)
		{
			int n = BoardManager.instance.players.Length;

			uiPlayerPreview.avatarsPreview = new GameObject[n];

			for(int i = 0; i < n; i++)
			{
				if(BoardManager.instance.players[i].isJoinGame)
				{
					uiPlayerPreview.avatarsPreview[i] = Instantiate(BoardManager.instance.players[i].avatar) as GameObject;
					uiPlayerPreview.avatarsPreview[i].GetComponentInChildren<Renderer>().enabled = true;
				}
			}

			uiPlayerPreview.RepositioningAvatars();
		}

		// All four tabs are cleared and disabled before joined seats are re-enabled with their
		// color sprite.
		for(int i = 0; i < 4; i++)
		{
			labelTabs[i].text = string.Empty;
			buttonTabs[i].isEnabled = false;
			if(spriteColored[i] != null)
				spriteColored[i].spriteName = "bg_btn_player_tab";
			if(spriteColoredOff[i] != null)
				spriteColoredOff[i].spriteName = "bg_btn_player_tab";
		}

		for(int i = 0; i < 4; i++)
		{
			if(BoardManager.instance.players[i].isJoinGame)
			{
				labelTabs[i].text = BoardManager.instance.players[i].playerName;
				buttonTabs[i].isEnabled = true;
				if(spriteColored[i] != null)
					spriteColored[i].spriteName = spriteName [BoardManager.instance.players[i].playerColorIndex];
				if(spriteColoredOff[i] != null)
					spriteColoredOff[i].spriteName = spriteName [BoardManager.instance.players[i].playerColorIndex];
			}
		}

		viewObject.SetActive(true);

		activePlayerIndex = index;
		activePlayer = BoardManager.instance.players[index];
		
		uiPlayerPreview.ShowPreview(index);

		// buttonTabs needs five entries here; index 4 is the landscape tab, which
		// ShowLandscapeStatus selects.
		for(int i = 0; i < 5; i++)
		{
			UIToggle toggle = buttonTabs[i].GetComponent<UIToggle>();
			
			if(toggle != null)
			{
				toggle.value = i == activePlayerIndex;
			}
		}

		Refresh();

		if(TutorialManager.Instance.isTutorPlyPlayerOverview_1)
		{
			TutorialManager.Instance.StartTutorial(TutorialManager.TutorType.PLY_PLAYER_OVERVIEW_1);
		}
	}
	
	public void ShowPlayer1()
	{
		ShowPlayer(0);
	}
	
	public void ShowPlayer2()
	{
		ShowPlayer(1);
	}
	
	public void ShowPlayer3()
	{
		ShowPlayer(2);
	}
	
	public void ShowPlayer4()
	{
		ShowPlayer(3);
	}

	public void ShowLandscapeStatus()
	{
		containerPlayer.gameObject.SetActive(false);
		containerGraph.gameObject.SetActive(true);

		for(int i = 0; i < 5; i++)
		{
			UIToggle toggle = buttonTabs[i].GetComponent<UIToggle>();
				
			if(toggle != null)
			{
				toggle.value = i == 4;
			}
		}

		Refresh();

		if(TutorialManager.Instance.isTutorPlyPlayerOverview_2)
		{
			TutorialManager.Instance.StartTutorial(TutorialManager.TutorType.PLY_PLAYER_OVERVIEW_2);
		}

		for(int i = 0; i < 4; i++)
		{
			UIToggle toggle = buttonTabs[i].GetComponent<UIToggle>();

			if(toggle != null)
			{
				toggle.value = false;
			}
		}

		UIToggle toggle4 = buttonTabs[4].GetComponent<UIToggle>();
		
		if(toggle4 != null)
		{
			toggle4.value = true;
		}
	}

	public void HideUI()
	{
		viewObject.SetActive(false);
	}

	public void OnGraphFocusChanged()
	{
		// Delays the refresh by 0.1 s.
		Invoke("Refresh", 0.1f);
	}

	public void Refresh()
	{
		InitData();
		
		labelName.text = activePlayer.playerName;
		labelCash.text = string.Empty + activePlayer.wallet.cash;
		labelAsset.text = string.Empty + activePlayer.assetValue;
		labelNetWorth.text = string.Empty + (activePlayer.assetValue + activePlayer.wallet.cash);
		labelCarbon.text = string.Empty + (int)activePlayer.landscapeInfluenceData.carbonStock;
		labelBiodiff.text = string.Empty + activePlayer.landscapeInfluenceData.biodifersityRank;
		labelFood.text = string.Empty + activePlayer.landscapeInfluenceData.foodSecurityRank;
		labelAssetNum.text = string.Empty + activePlayer.ownedPatch.Count;

		// Records the current turn again so the graphs include its latest values.
		UpdateCurrentTurnData();

		// Unlike UpdateCurrentTurnData, this uses the full turn count as the number of points: at
		// turn 5, points 0 to 4 are drawn.
		int gameTurnIndex = BoardManager.instance.gameTurn;

		for(int i = 0; i < globalData.Length; i++)
		{
			WMG_Series series = graphGov.lineSeries[i].GetComponent<WMG_Series>();
			
			// Trims points from the front or appends empty ones until the count equals the turn.
			// For example, 3 points at turn 5 gives n = -2, so two points are added.
			int n = series.pointValues.Count - gameTurnIndex;
			for(;n > 0; n--)
			{
				series.pointValues.RemoveAt(0);
			}
			
			for(;n < 0; n++)
			{
				series.pointValues.Add(new Vector2());
			}
			
			// Series with up to minGraphLength points are spaced from the axis length and
			// minGraphLength; longer series space themselves automatically.
			if(series.pointValues.Count <= minGraphLength)
			{
				series.AutoUpdateXDistBetween = false;
				series.xDistBetweenPoints =  graphGov.xAxisLength / (minGraphLength - 1);
			}
			else
			{
				series.AutoUpdateXDistBetween = true;
			}
			
			for(int j = 0; j < gameTurnIndex; j++)
			{
				Vector2 v = series.pointValues[j];
				v.x = j;

				float realValue = 0;
				// Negative history values are drawn as 0.
				if(globalData[i][j] > 0)
				{
					realValue = globalData[i][j];
				}

				// Series 2 and 3, the biodiversity and food ranks, are scaled by a fifth of the
				// axis maximum: with yAxisMaxValue 100, rank 3 plots at 60.
				if(i == 2 || i == 3)
				{
					realValue *= graphGov.yAxisMaxValue/5;
				}

				// Adds a random offset of 0.00001 to 0.00002 to every point.
				realValue += Random.Range(0.00001f, 0.00002f);

				v.y = realValue;
				series.pointValues[j] = v;
			}
		}

		graphGov.forceRefreshGraph();

		if(activePlayerIndex >= 0 && activePlayerIndex < 4)
		{
			for(int i = 0; i < playersData.Length; i++)
			{
				WMG_Series series = graphPlayer.lineSeries[i].GetComponent<WMG_Series>();
				
				int n = series.pointValues.Count - gameTurnIndex;
				for(;n > 0; n--)
				{
					series.pointValues.RemoveAt(0);
				}
				
				for(;n < 0; n++)
				{
					series.pointValues.Add(new Vector2());
				}
				
				if(series.pointValues.Count <= minGraphLength)
				{
					series.AutoUpdateXDistBetween = false;
					series.xDistBetweenPoints =  graphPlayer.xAxisLength / minGraphLength;
				}
				else
				{
					series.AutoUpdateXDistBetween = true;
				}
				
				for(int j = 0; j < gameTurnIndex; j++)
				{
					Vector2 v = series.pointValues[j];
					v.x = j;
					// Reads the active player's history for this series and adds a random 0.001 to
					// 0.002.
					v.y = playersData[i][activePlayerIndex][j] + Random.Range(0.001f, 0.002f);
					series.pointValues[j] = v;
				}
			}

			graphPlayer.forceRefreshGraph();
		}
	}
}
