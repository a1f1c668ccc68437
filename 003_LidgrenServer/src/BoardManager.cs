/*
 * Runs a four-seat board game turn by turn inside Unity through a state machine of BoardState
 * values. Play moves from preparation to map generation to player setup, then repeats a per-turn
 * cycle of prepare, in-game, walking, visiting, mortgaging, landing and finishing. ChangeState
 * runs an exit handler and an enter handler, each with Inspector-assigned delegate lists, while
 * coroutines such as GenerateMap, PlayerSetup, PlayerPrepareStart and the visit and mortgage
 * chains move to the next state when their waits finish. StartTurn picks the next seat or a
 * government turn, pays per-round fund awards and decides when play stops; GameEnd then fills
 * ResultManager's static arrays and loads the result scene. Dice, animation, player and module
 * objects call back through the public entry points and the static instance, and
 * ProcessPatchVisualUpdate drains the pending patch lists while isBusy keeps the end-turn button
 * off.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LidgrenServer;
using DG.Tweening;

//Manage board's state, what happens when player press end turn button etc.
public class BoardManager : MonoBehaviour
{
    /// <summary>
    /// Status widgets indexed by a player's playerIndex; DeclareBancrupt greys out the slot of the
    /// bankrupt player, so each seat index in use needs an entry here.
    /// </summary>
    public GUIPlayerStatus[] guiPlayerStatusAll = new GUIPlayerStatus[4];

    //Initialize complex lists
    [SerializeField]
    public List<EventDelegateList> onEnterEventTrigger = new List<EventDelegateList>();
    /// <summary>
    /// Indexed by (int)BoardState like onEnterEventTrigger; Awake pads both lists to COUNT + 1
    /// entries so every state value, the COUNT sentinel included, can be looked up without a range
    /// error.
    /// </summary>
    public List<EventDelegateList> onExitEventTrigger = new List<EventDelegateList>();
    /// <summary>
    /// Run by UpdateUI, which ChangeState calls on every call, including calls that ask for the
    /// state already active.
    /// </summary>
    public List<EventDelegate> onUpdateUI = new List<EventDelegate>();

    /// <summary>
    /// Four public queues of patches that ProcessPatchVisualUpdate drains in a fixed order: showed
    /// cooldown, normalized cooldown, normalized disaster, then showed disaster. This class only
    /// removes from them.
    /// </summary>
    public List<Patch> pendingShowedDisaster = new List<Patch>();
    public List<Patch> pendingNormalizedDisaster = new List<Patch>();
    public List<Patch> pendingShowedCooldown = new List<Patch>();
    public List<Patch> pendingNormalizedCooldown = new List<Patch>();

    //Board state machine (Alur game)
    public enum BoardState
    {
        /// <summary>
        /// The numeric order matters: Update compares states with &gt; to decide when game time
        /// runs and when Escape works, and NextState steps to value + 1, wrapping back to 0 after
        /// PLAYER_MORTAGING.
        /// </summary>
        GAME_PREPARATION = 0,
        MAP_GENERATION = 1,
        PLAYER_SETUP = 2,
        PLAYER_PREPARE_START = 3,
        PLAYER_INGAME = 4,
        PLAYER_WALKING = 5,
        PLAYER_VISITING = 6,
        PLAYER_LANDING = 7,
        PLAYER_LANDING_EFFECT = 8,
        PLAYER_FINISHING_TURN = 9,
        PLAYER_MORTAGING = 10,
		/// <summary>
		/// Sentinel rather than a real phase; Start sets boardState to it so that the first
		/// ChangeState(GAME_PREPARATION) is not dropped as "same state", and OnStateExit has no
		/// case for it.
		/// </summary>
		COUNT = 11,
    };

    /// <summary>
    /// Written only by ChangeState: EXITING while the old state's exit handler runs, ENTERING while
    /// the new state's enter handler runs, and MIDDLE once both have returned.
    /// </summary>
    public enum StatePhase
    {
        ENTERING = 0,
        MIDDLE = 1,
        EXITING = 2,
    };

    public BoardState boardState;
    public StatePhase boardStatePhase;
    
    [Header("Sound")]
    public AudioReference arefBGM;
    public AudioReference arefDisasterStepOn;

    /// <summary>
    /// Logs an error but still returns null before Awake has run or after OnDestroy has cleared the
    /// field, so callers in those windows get a null reference.
    /// </summary>
    public static BoardManager instance
    {
        get
        {
            if (_instance == null)
                Debug.LogError("Calling BoardManager instance when instance is not initialized");
            return _instance;
        }
    }
    
    [Space(10)]
    public int tileNumX = 10;
    public int tileNumY = 10;

    /// <summary>
    /// With the default 10 by 10 grid this is 100; GetImportantPatchIndexes and AnimateMoveStart
    /// use a literal 100-patch ring for their wrap-around.
    /// </summary>
    public int tileNum
    {
        get
        {
            return tileNumX * tileNumY;
        }
    }
    //current game state

    public int gameTurn = 1;
    private bool isPaused;

    public Landscape landscape;
    /// <summary>
    /// Seat index of the player whose turn it is; PlayerSetup sets it to -1 so the first seat
    /// search in StartTurn begins at seat 0.
    /// </summary>
    public int playerIdx; //0,1,2,3    
    public Player[] players; //4 elemen
    public Player currentPlayer;
    public Government government;
    /// <summary>
    /// Request flag read and cleared by the next StartTurn that chooses a fresh turn; set by
    /// GovernmentTakeTurn, by the network variant, and by StartTurn itself after the last seat is
    /// chosen.
    /// </summary>
    public bool isGovernmentTakeOver;
    public bool isGovernmentTakeOverByNetwork;
    public bool isGovernmentTurn;
    public GameObject buttonGovTurn;

    public PolicyManager policyManager;
    public MarketManager marketManager;
    public Wallet communityWallet;

    public bool forcedEndGame;
    public float gameTime;
    public bool lastTurn;

    public CameraManager cameraManager;
    public CameraOrbit gameCamera;
    public GUIGovActivePolicy guiGovActivePolicy;
    public DiceModule dice;
    public BuyModule moduleBuy;
    public RentModule moduleRent;
    public InvestationModule moduleInvest;
    public MortageModule moduleMortage;
    public GUIPlacement modulePlacement;
    public EndGameModule moduleEndGame;
    public FundCardModule moduleFundCard;
    public ThreatCardModule moduleThreatCard;
    public PayOnInvestModule modulePayOnInvest;
    public DisasterModule moduleDisaster;
    public GovInfluenceModule moduleGovInf;
    public WhiteboardModule moduleWhiteboard;
    public LoanModule moduleLoan;
    public NewsFeedModule moduleNewsFeed;
    public ConfirmationModule moduleConfirmation;
    public PlayerActionModule modulePlayerAction;
    public GUISellInvestment moduleSellInvestment;
    public GUIPlayerOverview modulePlayerOverview;
    public GUIMarqueText moduleMarqueText;
    public GUIVoteToEnd moduleVoteToEnd;
    public GUIAward moduleAward;
    public GUISuggestPolicy moduleSuggestPolicy;
    public GUIGameMenu moduleGameMenu;
    /// <summary>
    /// Widgets that are enabled for a player turn and disabled for a human government turn;
    /// uiSpecificGov is switched the opposite way.
    /// </summary>
    public UIUtility[] uiSpecificPlayer;
    public UIUtility[] uiSpecificGov;
    public UIButton buttonEndTurn;
    public UITexture texturePass;
    public UITexture textureExtraTurn;
    public UIButton buttonInvest;
    public UIButton buttonSuggestPolicy;
    public UIAssetInfo uiAssetInfo;
    public TweenPosition playerTurnTween;
    public UILabel playerTurnLabel;
    public GameObject uiModule;
    public UIRoot loadingScreen;
    public UIProgressBar loadingProgress;
    public UILabel loadingMessage;

    //--Placement
    private bool initPosition;
    /// <summary>
    /// Filled only on the online host, with the four placement values it sends to clients.
    /// </summary>
    private List<int> playerInitPos;
    //--

    public ArrowMoveAnimation animationPlayer;
    /// <summary>
    /// Each warp effect is placed six units above its patch before playing; index 0 plays when a
    /// move starts and index 1 when it finishes.
    /// </summary>
    public ParticleSystem[] vfxWarp; //0=movestart; 1=movefinish    
    public ParticleSystem vfxBuildPatch;
    /// <summary>
    /// Culling mask saved in Awake before the camera is set to render nothing; PlayerSetup restores
    /// it once the players are placed.
    /// </summary>
    private int layerMaskMainCam;
    public Shader shaderGrayscale;

    /// <summary>
    /// Distinct patch types found on the generated map, in the order GenerateMap first meets them.
    /// </summary>
    public List<Patch.PatchType> existPatchTypes;

    /// <summary>
    /// The end-turn button is enabled only when all three hold: no patch visuals running (_isBusy
    /// false), passing allowed (_isEnablePass), and a human acting locally. For example, an online
    /// turn of a remote non-AI player gives isHumanTurn false because isNetwork is true, so the
    /// button stays disabled even after the landing state enables passing.
    /// </summary>
    private void RefreshButtonEndTurn()
    {
        bool isHumanTurn = false;
        if (isGovernmentTurn)
        {
            if (!government.isAI)
                isHumanTurn = true;
        }
        else
        {
            // Single-player and local multiplayer test only isAI; the remaining branch, online
            // play, also requires isNetwork to be false.
            if (GameManager.instance.isSinglePlayer)
            {
                if (!currentPlayer.isAI)
                    isHumanTurn = true;
            }
            else if (GameManager.instance.isMultiplayer)
            {
                if (!currentPlayer.isAI)
                    isHumanTurn = true;
            }
            else
            {
                if (!currentPlayer.isNetwork && !currentPlayer.isAI)
                    isHumanTurn = true;                
            }            
        }

        buttonEndTurn.isEnabled = !_isBusy && _isEnablePass && isHumanTurn;
    }

    /// <summary>
    /// Written directly, without a refresh, in Start and on entering GAME_PREPARATION; elsewhere it
    /// is written through isEnablePass so the button follows it.
    /// </summary>
    private bool _isEnablePass; //for blocking purpose
    private bool _isBusy;

    public bool isEnablePass
    {
        get
        {
            return _isEnablePass;
        }
        set
        {
            _isEnablePass = value;
            // Every write re-evaluates the button, so assigning the same value is a valid way to
            // refresh it.
            RefreshButtonEndTurn();
        }
    }

    public bool isBusy
    {
        get
        {
            return _isBusy;
        }
        set
        {
            // The comparison only guards the store; the refresh below runs on every assignment.
            if (_isBusy != value)
            {
                _isBusy = value;
            }            
            RefreshButtonEndTurn();
        }
    }

    void Awake()
    {
        // Keeps Update and coroutines running while the application window is not focused.
        if (!Application.runInBackground)
            Application.runInBackground = true;

        // Assigned before any other setup so the instance getter stops logging errors from this
        // point on.
        _instance = this;
        if(cameraManager == null)
            cameraManager = Camera.main.GetComponent<CameraManager>();

        // The mask is saved and the camera blanked so the board is not drawn during map
        // generation; PlayerSetup writes the saved value back.
        layerMaskMainCam = Camera.main.cullingMask;
        Camera.main.cullingMask = 0;

        // Zoom changes on the camera reposition avatars and patches through CameraZoomChanged.
        cameraManager.onZoomChangeCallback = CameraZoomChanged;

        if(gameCamera == null)
            gameCamera = Camera.main.GetComponent<CameraOrbit>();

        // Expand list to make sure all index are accessible
        int maxIndex = (int)BoardState.COUNT;

        // Pads both trigger lists to index COUNT so OnStateEnter and OnStateExit can index them by
        // any state without checking the length; entries set in the Inspector are kept.
        while (onEnterEventTrigger.Count <= maxIndex)
            onEnterEventTrigger.Add(new EventDelegateList());

        while (onExitEventTrigger.Count <= maxIndex)
            onExitEventTrigger.Add(new EventDelegateList());

        // Only logs; GAME_PREPARATION is what waits for the asset manager to appear.
        if (AssetDataManager.instance == null)
        {
            Debug.Log("Loading AssetDataManager");
        }
    }

    //Initial method
    void Start()
    {
        // The urgent-news overlay is visible only in online play.
        if (GameManager.instance.isOnlinePlay)
        { 
            GUIUrgentNews.Show(); 
        }
        else
        {
            GUIUrgentNews.Hide();
        }

        // -1 is Unity's SleepTimeout.NeverSleep, keeping the device screen on during play; Pause
        // switches it to the system setting.
        Screen.sleepTimeout = -1;
        // A map index of -1 selects the default map type; any other value looks up the type in
        // AssetDataManager.mapDatas.
        if (GameManager.instance.mapIdx == -1)
            AssetDataManager.instance.SetMapType(MapData.MapType.DEFAULT);
        else
            AssetDataManager.instance.SetMapType(AssetDataManager.instance.mapDatas[GameManager.instance.mapIdx].type);
        // Placement positions cached from an earlier game are discarded before this board is
        // built.
        PlacementHolder.ClearCache();

        for (int i = 0; i < 4; i++)
        {
            // Blank names get a letter by seat: "Actor A", "Actor B" and so on. The player, whose
            // Awake has already copied the blank name, gets it too.
            if (GameManager.instance.playerNames[i].Trim().Length == 0)
                GameManager.instance.playerNames[i] = players[i].playerName = "Actor " + (char)((int)'A' + i);
        }

        if (buttonSuggestPolicy == null)
            Debug.LogError("Please assign buttonSuggestPolicy on BoardManager. It is on UI Root ingame/GUI_Ingame/UI_Player/btn_suggest_policy");

        // The arrow animation reports each patch it passes, so intermediate patches are visited
        // during the move.
        animationPlayer.onMovedOnePatchCallback = MoveOnePatch;

        // Both are written directly instead of through isEnablePass, which would run
        // RefreshButtonEndTurn before currentPlayer is assigned.
        buttonEndTurn.isEnabled = false;
        _isEnablePass = false;

        // count build asset
        AssetDataManager.instance.ResetBuildCount();
        gameTurn = 1;
        // Forces a real transition below; GAME_PREPARATION has value 0, so without this the
        // default field value would equal the target state and ChangeState would return early.
        boardState = BoardState.COUNT;

        // Entering GAME_PREPARATION chains through NextState into map generation, which then
        // chains into player setup.
        ChangeState(BoardState.GAME_PREPARATION);
    }

    void OnDestroy()
    {
        // Clearing the static reference lets the instance getter report a destroyed board, and all
        // running DOTween tweens are killed together with the scene.
        _instance = null;
        DOTween.KillAll();
    }

    /// <summary>
    /// Each call toggles the pause. Offline, time is stopped through GameManager and screen sleep
    /// set to -2, Unity's SleepTimeout.SystemSetting; online, only the flag changes, and Update
    /// then stops calling UpdateState while the flag is set.
    /// </summary>
    public void Pause()
    {
        if (!isPaused)
        {
            isPaused = true;
            // NOTE: Saat multiplay pause ga boleh di freeze, cukup ilangin ui jadi player ga bisa input
            if (!GameManager.instance.isOnlinePlay)
            {
                GameManager.instance.TimeChangeToZero();

                Screen.sleepTimeout = -2;
            }
        }
        else
        {
            isPaused = false;

            if (!GameManager.instance.isOnlinePlay)
            {
                GameManager.instance.TimeChangeBack();

                Screen.sleepTimeout = -1;
            }
        }
    }
        
    /// <summary>
    /// The indicies are sorted by visit time.
    /// </summary>
    /// <param name="stepCount"></param>
    /// <returns></returns>
    public int[] GetImportantPatchIndexes(Player player, int stepCount)
    {        
        List<int> places = new List<int>();

        List<int> patchIndices = new List<int>();
        List<int> patchIndicesDurationLeft = new List<int>();
        for (int i = 0, count = player.ownedPatch.Count; i < count; i++)
        {            
            // Only owned investments that mature within this move and are neither rent nor
            // pay-on-invest assets are tracked; patchIndices and patchIndicesDurationLeft stay
            // parallel lists.
            if (player.ownedPatch[i].asset.currentInvestationDuration <= stepCount &&
                player.ownedPatch[i].asset.isRent == false && player.ownedPatch[i].asset.isPayOnInvest == false)
            {
                patchIndices.Add(i);
                patchIndicesDurationLeft.Add(player.ownedPatch[i].asset.currentInvestationDuration);
            }
        }

        for (int i = 1; i <= stepCount; i++)
        {
            int curIdx = player.currentPatch + i;
            // The ring is treated as 100 patches; passing the end records patch 99 and wraps the
            // index, so a move from 98 by 3 reaches 99, then 0, then 1.
            if (curIdx >= 100)
            {
                if (!places.Contains(99)) places.Add(99);
                curIdx %= 100;
            }

            int patchCount = patchIndices.Count;
            // Iterates backwards so RemoveAt on a matured entry does not shift the entries still
            // to be checked.
            for (int j = patchCount - 1; j >= 0; j--)
            {
                // Every pending duration drops by one per step, so a duration of 1, or of 0 or
                // less, matures on the first step and a duration of 3 on the third.
                patchIndicesDurationLeft[j]--;
                if (patchIndicesDurationLeft[j] <= 0)
                {
                    if (!places.Contains(curIdx)) places.Add(curIdx);

                    patchIndices.RemoveAt(j);
                    patchIndicesDurationLeft.RemoveAt(j);
                }
            }

            Patch thisPatch = landscape.patches[curIdx];

            // Asset type 0 is the value OnLanding treats as "nothing built yet"; only a built,
            // rented patch with a different owner is recorded, not the player's own rented
            // patches.
            if (thisPatch.asset.type != 0 &&
                thisPatch.asset.isRent && thisPatch.owner != player &&
                !places.Contains(curIdx))
            {
                places.Add(curIdx);
            }

            // The last patch is added whether or not anything else marked it, so a non-empty move
            // yields at least one index; stepCount 0 or less returns an empty array.
            if (i == stepCount &&
                !places.Contains(curIdx))
            {
                places.Add(curIdx);
            }
        }

        return places.ToArray();
    }
    /// <summary>
    /// Action when user click back to main menu button
    /// </summary>
    public void BackToMainMenu()
    {
        // Time scale is restored first because pause, the reinvest slow-motion and the disconnect
        // popup can leave it at or near zero, which would carry into the next scene.
        Time.timeScale = 1f;
        LevelLoader.LoadLevelWithLoading("Main Menu");
    }

    ///<summary>
    /// method buat set sate=> handle teardown dan set ke state baru
    ///
    /// off-board (0)->generate map(1)->player setup(2)->start counting(3)->change turn->ingame(4)
    ///</summary>
    public void ChangeState(BoardState state)
    {
        // UI delegates run before the same-state check, so ChangeState with the active state acts
        // as a UI refresh.
        UpdateUI();

        // Repeated requests for the active state run neither exit nor enter handlers.
        if (state == boardState) return;

        Debug.Log("change state: " + state);

        // The exit handler runs while boardState still holds the old state and the enter handler
        // after it holds the new one. An enter handler may call ChangeState again, as
        // GAME_PREPARATION does through NextState, and that nested call finishes before this one
        // sets the phase to MIDDLE.
        boardStatePhase = StatePhase.EXITING;
        OnStateExit(boardState);

        boardStatePhase = StatePhase.ENTERING;
        boardState = state;
        OnStateEnter(boardState);

        boardStatePhase = StatePhase.MIDDLE;
    }
    public void NextState()
    {
        // Advances by one state value; from PLAYER_MORTAGING (10) the sum is 11, equal to COUNT,
        // so it wraps to GAME_PREPARATION (0). Only the setup chain uses it, stepping 0 to 1 and 1
        // to 2.
        int value = (int)boardState  + 1;        
        if (value >= (int)BoardState.COUNT)
            value -= (int)BoardState.COUNT;
        ChangeState((BoardState)value);
    }

    /// <summary>
    /// This method is called every frame, the main control unit of the game.
    /// </summary>
    void Update()
    {
        // Game time only counts from PLAYER_PREPARE_START onward; PlayerSetup also resets it to
        // zero just before the first turn.
        if (boardState > BoardState.PLAYER_SETUP)
        {
            gameTime += Time.deltaTime;
        }
        
        // While the map is generated, the loading bar and message mirror the board generator's
        // progress each frame.
        if (boardState == BoardState.MAP_GENERATION)
        {
            loadingProgress.value = landscape.board.generationProgress;
            loadingMessage.text = landscape.board.generateMessage;
        }

        // Escape toggles the pause and shows the game menu exactly while paused; it is ignored
        // until map generation is over.
        if (boardState > BoardState.MAP_GENERATION)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Pause();
                if (moduleGameMenu != null)
                    moduleGameMenu.gameObject.SetActive(isPaused);
            }
        }

        if (boardState > BoardState.MAP_GENERATION)
        {
            if (!isPaused) UpdateState();
        }
    }
    void OnStateEnter(BoardState state)
    {
        // Inspector-assigned delegates for the entered state run before the built-in handling
        // below.
        EventDelegate.Execute(onEnterEventTrigger[(int)state].events);

        switch (state)
        {
            // Hides both player and government UI and blocks passing before the map exists.
            case BoardState.GAME_PREPARATION:
                {                    
                    for (int i = 0; i < uiSpecificPlayer.Length; i++)
                        uiSpecificPlayer[i].Disable();
                    for (int i = 0; i < uiSpecificGov.Length; i++)
                        uiSpecificGov[i].Disable();
                    _isEnablePass = false;
                    buttonInvest.isEnabled = false;
					buttonSuggestPolicy.isEnabled = false;
                    
                    // When the asset manager is not yet present, the step to map generation is
                    // retried after one second through Invoke, which looks the method up by its
                    // name string, so renaming NextState would silently stop this.
                    if (AssetDataManager.instance == null)
                    {
                        Invoke("NextState", 1f);
                    }
                    else
                    {
                        NextState();
                    }
                }
                break;
            case BoardState.MAP_GENERATION:
                {
                    // Fund status is reset before each new map, so awards from an earlier game do
                    // not carry over.
                    FundDataManager.instance.ResetFundStatus();
                    //Generate map based on map type
                    StartCoroutine(GenerateMap());
                }
                break;
            case BoardState.PLAYER_SETUP:
                {
                    //Placement, deal card, ready vfx1
                    StartCoroutine(PlayerSetup());
                }
                break;
            case BoardState.PLAYER_PREPARE_START:
                {
                    //start turn for player/AI/Network
                    texturePass.gameObject.SetActive(true);
                    textureExtraTurn.gameObject.SetActive(false);

                    // Market prices and new policies are recalculated once per round, at the start
                    // of the first seat's turn; PlayerSetup ordered the seats so playerIdx 0 is
                    // the first placed player.
                    if (!isGovernmentTurn)
                    {
                        if (playerIdx == 0)
                        {
                            //note : current market updated per round begin
                            marketManager.Calculate();

                            //Check policy period update
                            policyManager.CheckNew();
                        }
                    }

					buttonSuggestPolicy.gameObject.SetActive (true);
                    // In single-player and local multiplayer, government UI appears only for a
                    // human government; online, the government must also not be remote, otherwise
                    // the player UI set is shown.
                    if (GameManager.instance.isSinglePlayer || GameManager.instance.isMultiplayer)
                    {
                        // NOTE: PENTING! Soalnya disini set ui berdasarkan government turn or not
						if (isGovernmentTurn && !government.isAI)
						{
							for (int i = 0; i < uiSpecificPlayer.Length; i++)
								uiSpecificPlayer[i].Disable();
							for (int i = 0; i < uiSpecificGov.Length; i++)
								uiSpecificGov[i].Enable();
						}
						else
						{
							for (int i = 0; i < uiSpecificPlayer.Length; i++)
								uiSpecificPlayer[i].Enable();
							for (int i = 0; i < uiSpecificGov.Length; i++)
								uiSpecificGov[i].Disable();
						}

                      
                    }
                    else if(isGovernmentTurn && !government.isAI && !government.isNetwork)
                    {
                        for (int i = 0; i < uiSpecificPlayer.Length; i++)
                            uiSpecificPlayer[i].Disable();
                        for (int i = 0; i < uiSpecificGov.Length; i++)
                            uiSpecificGov[i].Enable();
                    }
                    else
                    {
                        for (int i = 0; i < uiSpecificPlayer.Length; i++)
                            uiSpecificPlayer[i].Enable();
                        for (int i = 0; i < uiSpecificGov.Length; i++)
                            uiSpecificGov[i].Disable();
                    }

                    // A local human government can pass right away, since its turn has no dice
                    // roll or landing step to wait for.
                    if (isGovernmentTurn && !government.isAI && !government.isNetwork)
                    {
                        isEnablePass = true;
                    }

                    cameraManager.zoomLocked = false;
                    // Zoom level 3 is reachable only during a government turn, and only when the
                    // camera defines more than three levels.
                    if (cameraManager.zoomLevel.Length > 3)
                        cameraManager.zoomLevel[3].isSkipped = !isGovernmentTurn;

                    if (isGovernmentTurn)
                        cameraManager.GoZoomGov();
                    else
                        cameraManager.GoZoomNormal();

                    // The coroutine waits, announces the turn and then moves to PLAYER_INGAME.
                    StartCoroutine(PlayerPrepareStart()); //Note : a little bit messy.
                }
                break;
            case BoardState.PLAYER_INGAME:
                {
                    // Control passes to the government or the current player, whose StartTurn is
                    // expected to lead to a dice roll or the government's own actions.
                    if (isGovernmentTurn)
                        government.StartTurn();
                    else
                        currentPlayer.StartTurn();
                }
                break;
            case BoardState.PLAYER_WALKING:
                {
                    // Zoom level 0 is skipped while walking and allowed again on entering
                    // PLAYER_LANDING.
                    cameraManager.zoomLocked = false;
                    cameraManager.zoomLevel[0].isSkipped = true;

                }
                break;
            case BoardState.PLAYER_MORTAGING:
                {
                    // Passing is blocked until the mortgage check either reaches PLAYER_LANDING or
                    // ends the turn through bankruptcy.
                    isEnablePass = false;
                    cameraManager.zoomLocked = false;
                    OnMortaging();
                }
                break;
            case BoardState.PLAYER_LANDING:
                {
                    cameraManager.zoomLocked = false;
                    cameraManager.zoomLevel[0].isSkipped = false;

                    // The three branches enable passing and policy suggestion for local humans;
                    // the isEnablePass write after them runs for every actor, and
                    // RefreshButtonEndTurn still keeps the button off for AI and remote players.
                    if (GameManager.instance.isSinglePlayer)
                    {
                    	if (!(currentPlayer.isAI))
                    	{
							isEnablePass = true;
							buttonSuggestPolicy.isEnabled = true;
                    	}
                    }
                    else if (GameManager.instance.isMultiplayer)
                    {
						if (!(currentPlayer.isAI))
						{
							isEnablePass = true;
							buttonSuggestPolicy.isEnabled = true;
						}
						
                    }
                    else
                    {
                        if (!currentPlayer.isNetwork && !currentPlayer.isAI)
                        {
                            buttonEndTurn.gameObject.SetActive(true);
                            isEnablePass = true;
							buttonSuggestPolicy.isEnabled = true;
                        }
                    }
                    isEnablePass = true;
					
                    // Only when the button is live does the label show pass or extra turn, based
                    // on whether the dice granted another roll.
                    if (buttonEndTurn.isEnabled)
                    {
                        texturePass.gameObject.SetActive(!dice.isRollAgain);
                        textureExtraTurn.gameObject.SetActive(dice.isRollAgain);
                    }

                    OnLanding();
                    UpdateUI();
                }
                break;
            case BoardState.PLAYER_LANDING_EFFECT:
                {
                    UpdateUI();
                }
                break;
            case BoardState.PLAYER_FINISHING_TURN:
                {
                    // Passing, investing and suggesting stay off until the next PLAYER_LANDING or
                    // PLAYER_PREPARE_START re-enables them.
                    isEnablePass = false;
                    buttonInvest.isEnabled = false;
                    buttonSuggestPolicy.isEnabled = false;

                    // Clearing the flag here means OnDoneFinish, started right after this state
                    // change in IEOnFinishTurn, takes its player branch.
                    isGovernmentTurn = false;

                    UpdateUI();
                }
                break;
        }
    }
    /// <summary>
    /// Called per state to handle state exit
    /// </summary>
    /// <param name="state"></param>
    void OnStateExit(BoardState state)
    {
        // Exit delegates run before the built-in teardown, while boardState still names the state
        // being left.
        EventDelegate.Execute(onExitEventTrigger[(int)state].events);

        switch (state)
        {
            case BoardState.GAME_PREPARATION:
                {}
                break;
            case BoardState.MAP_GENERATION:
                {
                    // The loading screen stays up for the whole generation and is removed only
                    // when leaving that state.
                    loadingScreen.gameObject.SetActive(false);
                }
                break;
            case BoardState.PLAYER_INGAME:
                {}
                break;
            case BoardState.PLAYER_LANDING:
                {}
                break;
            case BoardState.PLAYER_FINISHING_TURN:
                {
                    // The loan panel is closed as the finishing state is left, at the next turn's
                    // PLAYER_PREPARE_START.
                    moduleLoan.HideUI();
                }
                break;
        }
    }
    void UpdateState()
    {
        switch (boardState)
        {
            case BoardState.GAME_PREPARATION:
                {}
                break;
            case BoardState.MAP_GENERATION:
                {}
                break;
        }
    }
    /// <summary>
    /// For every joined player, zoom 0 uses the detailed per-player position and normal avatar,
    /// zoom 1 the coarse position and enlarged avatar, and any other index hides the avatar; each
    /// faces against its patch's forward vector. Every patch then gets the same index.
    /// </summary>
    public void CameraZoomChanged(int cameraZoomIndex)
    {
        for (int i = 0; i < players.Length; i++)
        {
            if (players[i].isJoinGame)
            {
                Patch patch = landscape.patches[players[i].currentPatch];
                if (cameraZoomIndex == 0)
                {
                    players[i].ShowNormalizedAvatar();
                    players[i].transform.position = landscape.board.getPositionDetail(players[i].currentPatch, players[i].playerIndex);
                    players[i].transform.rotation = Quaternion.LookRotation(-patch.transform.forward);
                }
                else if (cameraZoomIndex == 1)
                {
                    players[i].ShowScaledUpAvatar();
                    players[i].transform.position = landscape.board.getPosition(players[i].currentPatch, players[i].playerIndex);
                    players[i].transform.rotation = Quaternion.LookRotation(-patch.transform.forward);

                }
                else
                {
                    players[i].HideAvatar();
                    players[i].transform.position = landscape.board.getPosition(players[i].currentPatch, players[i].playerIndex);
                    players[i].transform.rotation = Quaternion.LookRotation(-patch.transform.forward);
                }
            }
        }

        for (int i = 0; i < landscape.patches.Length; i++)
        {
            landscape.patches[i].ChangeZoom(cameraZoomIndex);
        }
    }

    //refresh ui manual.
    public void UpdateUI()
    {        
        // Runs the delegates in onUpdateUI immediately; ChangeState calls this on every call, and
        // several states call it again after their changes.
        EventDelegate.Execute(onUpdateUI);
    }
    /// <summary>
    /// Initializes the landscape and generates the map
    /// </summary>
    /// <returns></returns>
    IEnumerator GenerateMap()
    {
        // Generation runs outside this coroutine; completion is polled once per frame, since any
        // non-special yield value just waits a frame.
        landscape.InitializeLandscape();
        
        while (!landscape.IsMapGenerated)
            yield return 1;        

        // NOTE: Get list of patch type that exists on map
        existPatchTypes = new List<Patch.PatchType>();
        // Collects each patch type once, in board order, using a linear IndexOf check.
        for (int i = 0; i < landscape.patches.Length; i++)
		{
            Patch.PatchType type = landscape.patches[i].type;
            if(existPatchTypes.IndexOf(type) == -1)
            {
                existPatchTypes.Add(type);
            }
		}

        // Moves on to PLAYER_SETUP.
        NextState();

    }

    /// <summary>
    /// Online, the request is sent to the other peers first; locally it only sets the flag, which
    /// takes effect at the next StartTurn that chooses a fresh turn.
    /// </summary>
    public void GovernmentTakeTurn()
    {
        if (GameManager.instance.isOnlinePlay)
        {
            LidgrenNetworkManager.instance.SendStartGovTurn();
        }
        isGovernmentTakeOver = true;
    }

    /// <summary>
    /// Network counterpart of GovernmentTakeTurn: it disables the local government-turn button,
    /// sends nothing, and also marks the takeover as coming from the network.
    /// </summary>
    public void GovermentTakeTurnOverNetwork()
    {
        if (buttonGovTurn != null)
        {
            // NOTE: PENTING! Fix loading ga jalan waktu client pencet ini jadi host dapet error
            buttonGovTurn.GetComponent<UIUtility>().Disable();
        }

        isGovernmentTakeOver = true;
        isGovernmentTakeOverByNetwork = true;
    }    

    IEnumerator PlayerSetup()
    {
        cameraManager.GoZoomNormal();

        // currentPlayer starts at seat 0 so code reading it during setup has a player; playerIdx
        // -1 makes the first seat search begin at seat 0.
        currentPlayer = players[0];
        playerIdx = -1;

        for(int i=0;i<players.Length;i++)
            players[i].playerIndex = i;
        

        // Local modes copy join flags from GameManager and mark a seat AI when its human flag is
        // off; index 4 of multiplayerHumanConfig belongs to the government.
        if (GameManager.instance.isSinglePlayer)
        {
            int len = Mathf.Min(players.Length, GameManager.instance.playerNumber);
            for(int i=0;i<players.Length; i++)
            {
                players[i].isJoinGame = GameManager.instance.isJoinGame[i];
                players[i].isAI = !GameManager.instance.multiplayerHumanConfig[i];
                players[i].isNetwork = false;
            }
            government.isJoinGame = GameManager.instance.isGovInPlay;
			government.isAI = !GameManager.instance.multiplayerHumanConfig[4];
            government.isNetwork = false;

        }
        else if (GameManager.instance.isMultiplayer)
        {


            int len = Mathf.Min(players.Length, GameManager.instance.playerNumber);
            for (int i=0;i<players.Length; i++)
            {
                players[i].isJoinGame = GameManager.instance.isJoinGame[i];
                players[i].isAI = !GameManager.instance.multiplayerHumanConfig[i];
                players[i].isNetwork = false;
            }
            government.isJoinGame = GameManager.instance.isGovInPlay;
			government.isAI = !GameManager.instance.multiplayerHumanConfig[4];
            government.isNetwork = false;

        }
        else if (GameManager.instance.isOnlinePlay)
        {
            int len = Mathf.Min(players.Length, GameManager.instance.playerNumber);
            for (int i=0;i<players.Length; i++)
            {
				players[i].isJoinGame = GameManager.instance.isJoinGame[i];
				players[i].isAI = !GameManager.instance.multiplayerHumanConfig[i];
				// The host runs AI seats itself; every other seat is remote unless its index
				// equals the colour index of this client's room member, which is the seat played
				// on this machine.
				if (LidgrenNetworkManager.instance.IsHost() && players[i].isAI)
				{
					players[i].isNetwork = false;
				}
				else
				{
					//NOTE: konfigisnisasi pertama dr gamemanager trs di overwrite if online
					players[i].isNetwork = !(i == LidgrenNetworkManager.instance.currentRoom.Members[GameManager.instance.onlinePlayerIndex].colorIndex);	
				}
                
            }

			

			//Gov always need to be in game in online and in multiplayer
            government.isJoinGame = true;
            // Online, the government always joins; a human government is local only on the client
            // whose colour index is 4, and a computer government is run by the host.
            government.isAI = (LidgrenNetworkManager.instance.currentRoom.govtype == LidgrenServer.GovType.computer);            
            if (!government.isAI)
            { 
                government.isNetwork = !(LidgrenNetworkManager.instance.currentUser.colorIndex == 4);
            }
            else
                government.isNetwork = !LidgrenNetworkManager.instance.IsHost();

            // Online games take round count and round duration from the room, overwriting the
            // local GameManager settings.
            GameManager.instance.gameTurn = LidgrenNetworkManager.instance.currentRoom.gameTurn;
            GameManager.instance.gameTurnDuration = LidgrenNetworkManager.instance.currentRoom.gameTurnDuration;
        }

        government.UpdateInput();

        modulePlacement.Initialize();        
        // A client whose colour index is below 4 takes that seat as currentPlayer; colour index 4,
        // the government, leaves it at seat 0.
        if (GameManager.instance.isOnlinePlay)
        {
            int id = LidgrenNetworkManager.instance.currentRoom.Members[GameManager.instance.onlinePlayerIndex].colorIndex;
            if (id < 4)
                currentPlayer = players[id];
            
            // The host sends the four placement values it generated; clients hide the roll button
            // and wait until SetModulePlacement delivers the host's values.
            if (LidgrenNetworkManager.instance.IsHost())
            {
                playerInitPos = new List<int>();
				initPosition = true;
                for (int i = 0; i < 4; i++)
                {
                    playerInitPos.Add (modulePlacement.posValues[i]);
                }

                LidgrenNetworkManager.instance.SendInitPosition(playerInitPos);
            }
            else
            {
                modulePlacement.buttonRoll.gameObject.SetActive(false);
                while (!initPosition)
                    yield return 0;

                // After the values arrive, the government's client keeps the roll button hidden
                // and player clients get it back.
                if (GameManager.instance.isOnlinePlay && LidgrenNetworkManager.instance.currentRoom.Members [GameManager.instance.onlinePlayerIndex].colorIndex == 4) {
                    modulePlacement.buttonRoll.gameObject.SetActive (false);
                } else {
                    modulePlacement.buttonRoll.gameObject.SetActive (true);
                }
            }
        }

		for (int i=0;i<players.Length;i++)
		{
			// Each joined player's input randomizes its placement; setup continues once the
			// placement module reports that all are done.
			if (players[i].isJoinGame)
			{
				players[i].UpdateInput();
				players[i].playerInput.OnRandomizePosition();
			}
			
		}

		

        while (!modulePlacement.allDone)
        {
            yield return null;
        }

        modulePlacement.gameObject.SetActive(false);

        //Sort the player by placing position
        List<int> valueList = new List<int>();
        List<Player> joinList = new List<Player>();
        List<Player> idleList = new List<Player>();
        // Joined players are ordered by placement value, highest first; equal values keep their
        // earlier seat order. Example: seats 0, 1, 2 with values 12, 40, 12 become seat 1, seat 0,
        // seat 2. Non-joined players go after them in their old order.
        for (int i = 0; i < players.Length; i++)
        {
            if (players[i].isJoinGame)
            {
                players[i].currentPatch = modulePlacement.posValues[i];
                players[i].WarpTo(modulePlacement.posValues[i]);
                players[i].gameObject.SetActive(true);

                int idx = 0, len = valueList.Count;
                while (idx < len && valueList[idx] >= modulePlacement.posValues[i])
                    idx++;

                joinList.Insert(idx, players[i]);
                valueList.Insert(idx, modulePlacement.posValues[i]);
            }
            else
                idleList.Add(players[i]);
        }
        // Maps each player's colour index to the new seat index; colours without a joined player
        // stay -1.
        colorIndexToIndex = new int[]{-1,-1,-1,-1};
        int joinNum = joinList.Count;
        for(int i=0;i<joinNum;i++)
        {
            // players is rewritten in the new order, so a seat index from here on no longer
            // matches the original slot; playerIndex and input are reinitialized to the new seat.
            players[i] = joinList[i];
            players[i].playerIndex = i;
		players[i].UpdateInput();
            players[i].playerInput.Initialize(i);
            colorIndexToIndex[players[i].playerColorIndex] = i;
        }
        for(int i=0;i<idleList.Count;i++)
        {
            int idx = joinNum + i;
            players[idx] = idleList[i];
            players[idx].playerIndex = idx;
        }

        // Restores the culling mask saved in Awake so the board becomes visible, aimed at the
        // first seat's patch.
        Camera.main.cullingMask = layerMaskMainCam;
        gameCamera.target = landscape.patches[players[0].currentPatch].transform;        
        gameTime = 0f;
        moduleEndGame.ShowUI();
        UpdateUI();
        
		// In single-player the goal tutorial runs when the government slot is not flagged human;
		// otherwise it checks whether the first seat is human.
		if ((TutorialManager.Instance.isTutorPlyGoal))
		{
			bool isSinglePlayer = (GameManager.instance.isSinglePlayer);
			bool isHumanPlayer = false;			
			if (isSinglePlayer)
			{
				isHumanPlayer = (!GameManager.instance.multiplayerHumanConfig[4]);
			}
			else
			{
				isHumanPlayer = (!players[0].isAI);
			}

			if (isHumanPlayer)
			{
				TutorialManager.Instance.StartTutorial(TutorialManager.TutorType.PLY_GOAL);//tutorial ply 3 goal
                yield return new WaitForSeconds(1);
			}
		}

		// Government goals: livelihood and welfare targets start at 0, cash at 200, and the
		// environmental targets come from the landscape's initial data.
		government.goalTargetLivelihood		= 0;
		government.goalTargetWelfare			= 0;
		government.goalTargetCarbon				= (int)landscape.initialData.co2Emission;
		government.goalTargetBiodiff			= landscape.initialData.biodifersityRank;
		government.goalTargetFood				= landscape.initialData.foodSecurityRank;
		government.goalTargetCash				= 200;

        if (moduleVoteToEnd != null)
        {
            moduleVoteToEnd.Initialize();
        }

        StartTurn();
    }
    public void StartTurn()
    {
        // Once lastTurn is set, the next call only schedules GameEnd.
        if (!lastTurn)
        {
            // A fresh turn is chosen after a government turn or when the dice gave no extra roll;
            // otherwise playerIdx stays and the same player plays again.
            if (isGovernmentTurn || !dice.isRollAgain)
            {
                dice.Reset();
                // A takeover request turns into a government turn here and is consumed.
                isGovernmentTurn = isGovernmentTakeOver;
                isGovernmentTakeOver = false;
                if (isGovernmentTurn)
                {
					if (TutorialManager.Instance.isTutorGovTurn && gameTurn == 1 && GameManager.instance.multiplayerHumanConfig[4])
					{
						TutorialManager.Instance.StartTutorial(TutorialManager.TutorType.GOV_TURN);//tutorial GOV 1 turn
					}
					if (TutorialManager.Instance.isTutorGovCreatePolicy_1 && gameTurn == 1 && GameManager.instance.multiplayerHumanConfig[4])
					{
						TutorialManager.Instance.StartTutorial(TutorialManager.TutorType.GOV_CREATE_POLICY_1);//tutorial GOV 2 policy
					}
					if (TutorialManager.Instance.isTutorGovLandscapeStatus && gameTurn == 4 && GameManager.instance.multiplayerHumanConfig[4])
					{
						TutorialManager.Instance.StartTutorial(TutorialManager.TutorType.GOV_LANDSCAPE_STATUS);//tutorial GOV 3 landscape status
					}
					if (TutorialManager.Instance.isTutorGovGoal && gameTurn == 5 && GameManager.instance.multiplayerHumanConfig[4])
					{
						TutorialManager.Instance.StartTutorial(TutorialManager.TutorType.GOV_GOAL);//tutorial GOV 4 goal
					}

                    // During the government turn currentPlayer points at seat 0 so code reading it
                    // still has a player.
                    currentPlayer = players[0];
                }
                else
                {
                    // A player turn clears the network-takeover mark, and the government's input
                    // may request a takeover for a later turn.
                    isGovernmentTakeOverByNetwork = false;

                    if (government.isJoinGame)
                    {
                        government.playerInput.CheckWillTakeTurn();
                    }

					// NEXT TURN
                    bool found = false;
                    // Searches forward from the seat after the last one, skipping non-joined and
                    // bankrupt seats. Passing the end wraps to seat 0 and starts a new round:
                    // gameTurn increases, patches cool down and that round's fund awards are
                    // settled. Example: with four seats and playerIdx 3, id 4 becomes 0 and the
                    // round count rises by one.
                    int id = playerIdx + 1;
                    while (!found)
                    {

                        if (id >= players.Length)
                        {
                            id = 0;
                            gameTurn++;
                            landscape.CooldownPatch();

                            List<FundTurnData> fundTurns = FundDataManager.instance.GetFundTurns(gameTurn);
                            for (int i = fundTurns.Count, j = 0; j < i; j++)
                            {
                                FundTurnData fundTurn = fundTurns[j];

                                int winplayerId = -1;
                                float value = float.MinValue;
                                bool needVillage = false;
                                List<int> playerVillages = new List<int>();

                                // Only joined, non-bankrupt players compete; each gets a score
                                // from the fund's type, the investment type counting either all
                                // owned patches (assetType 0) or only patches of the fund's asset
                                // type.
                                for (int k = 0; k < players.Length; k++)
                                {
                                    Player player = players[k];

                                    if (player.isJoinGame && !player.isBankrupt)
                                    {
                                        float val = 0;
                                        switch (fundTurn.type)
                                        {
                                            case FundTurnData.FundTurnType.Carbon:
                                                val = player.landscapeInfluenceData.carbonStock;
                                                break;
                                            case FundTurnData.FundTurnType.Biodiffersity:
                                                val = player.landscapeInfluenceData.biodifersity;
                                                break;
                                            case FundTurnData.FundTurnType.Food:
                                                val = player.landscapeInfluenceData.foodSecurity;
                                                break;
                                            case FundTurnData.FundTurnType.Investment:
                                                if (fundTurn.assetType == 0)
                                                {
                                                    val = player.ownedPatch.Count;
                                                }
                                                else
                                                {
                                                    for (int count = player.ownedPatch.Count, l = 0; l < count; l++)
                                                    {
                                                        if (player.ownedPatch[l].asset.type == fundTurn.assetType)
                                                        {
                                                            val++;
                                                        }
                                                    }
                                                }
                                                break;
                                        }

                                        // A tie list is cleared when someone beats the current
                                        // best. It holds the current leader and every later equal
                                        // player.
                                        if (val == value)
                                        {
                                            needVillage = true;
                                            playerVillages.Add(k);
                                        }
                                        else if (val > value)
                                        {
                                            needVillage = false;
                                            playerVillages.Clear();
                                            playerVillages.Add(k);

                                            winplayerId = k;
                                            value = val;
                                        }
                                    }
                                }

                                #region Tie breaker
                                // Tie breaking first removes, one at a time, the candidate with
                                // the fewest owned patches until all remaining owned-patch counts
                                // match. Example: tied candidates owning 3, 5 and 5 patches lose
                                // the one with 3. A second pass repeats while any candidate's
                                // carbonStock differs from the first remaining one's, removing one
                                // candidate chosen by the same owned-patch comparison. The first
                                // candidate left wins.
                                if (needVillage)
                                {
                                    bool done = playerVillages.Count == 1;
                                    while (!done)
                                    {
                                        done = true;

                                        int minIndex = 0;
                                        for (int k = 1; k < playerVillages.Count && done; k++)
                                        {
                                            if (players[playerVillages[minIndex]].ownedPatch.Count != players[playerVillages[k]].ownedPatch.Count)
                                            {
                                                done = false;

                                                minIndex = (players[playerVillages[minIndex]].ownedPatch.Count < players[playerVillages[k]].ownedPatch.Count) ? minIndex : k;
                                            }
                                        }

                                        if (!done)
                                        {
                                            playerVillages.RemoveAt(minIndex);
                                        }
                                    }

                                    done = playerVillages.Count == 1;
                                    while (!done)
                                    {
                                        done = true;

                                        int minIndex = 0;
                                        for (int k = 1; k < playerVillages.Count && done; k++)
                                        {
                                            if (players[playerVillages[minIndex]].landscapeInfluenceData.carbonStock != players[playerVillages[k]].landscapeInfluenceData.carbonStock)
                                            {
                                                done = false;

                                                minIndex = (players[playerVillages[minIndex]].ownedPatch.Count < players[playerVillages[k]].ownedPatch.Count) ? minIndex : k;
                                            }
                                        }

                                        if (!done)
                                        {
                                            playerVillages.RemoveAt(minIndex);
                                        }
                                    }

                                    winplayerId = playerVillages[0];
                                }
                                #endregion

                                // winplayerId stays -1 only when no joined, non-bankrupt player
                                // was scored, and then the award is skipped.
                                if (winplayerId >= 0)
                                {
                                    // The winner is recorded with the fund manager, paid the
                                    // reward from the bank, sent a personal news item and
                                    // announced to the other players; both texts fill the
                                    // [PLAYER], [VALUE] and [AWARD] placeholders.
                                    FundDataManager.instance.TakeFundTurn(players[winplayerId], fundTurn);

                                    players[winplayerId].wallet.ReceiveFromBank(fundTurn.rewardCash);

                                    Player thisWinPlayer = players[winplayerId];

                                    string newsMessage = Localization.Get("news.award.self");
                                    newsMessage = newsMessage.Replace("[PLAYER]", thisWinPlayer.playerName);
                                    newsMessage = newsMessage.Replace("[VALUE]", "" + fundTurn.rewardCash);
                                    newsMessage = newsMessage.Replace("[AWARD]", fundTurn.title);
                                    thisWinPlayer.newsFeed.AddRecord(new NewsRecord(NewsRecord.NewsSource.FUND, newsMessage, 1));

                                    newsMessage = Localization.Get("news.award.other");
                                    newsMessage = newsMessage.Replace("[PLAYER]", thisWinPlayer.playerName);
                                    newsMessage = newsMessage.Replace("[VALUE]", "" + fundTurn.rewardCash);
                                    newsMessage = newsMessage.Replace("[AWARD]", fundTurn.title);

                                    NewsFeed.BroadcastMessage(new NewsRecord(NewsRecord.NewsSource.FUND, newsMessage, 1), thisWinPlayer);
                                }
                            }
                        }

                        // A seat qualifies when it joined and is not bankrupt.
                        if (players[id].isJoinGame && !players[id].isBankrupt)
                        {
                            found = true;
                            playerIdx = id;
                            currentPlayer = players[playerIdx];
                        }
                        else
                        {
                            id++;
                        }

                    }

                    // Once the seat playerNumber - 1 has been chosen, the government is queued to
                    // take the turn after it.
                    if (id == GameManager.instance.playerNumber - 1)
                    {
                        isGovernmentTakeOver = true;
                    }

                }
            }
            // forcedEndGame is set by DeclareBancrupt when fewer than two players are still
            // active.
            if (forcedEndGame)
            {
                Invoke("GameEnd", 1f);
            }
            else
            {
                // When the government turn after the last seat falls on or after the configured
                // final round, it is played as the last turn. The next StartTurn call then goes to
                // GameEnd.
                if (isGovernmentTurn && playerIdx == GameManager.instance.playerNumber - 1 && gameTurn >= GameManager.instance.gameTurn)
                {
                    lastTurn = true;
                    ChangeState(BoardState.PLAYER_PREPARE_START);
                }
                else if (gameTurn <= GameManager.instance.gameTurn)
				{
                    ChangeState(BoardState.PLAYER_PREPARE_START);
                }
                else
                {

                    // GameEnd runs after one second through Invoke, which looks the method up by
                    // its name string.
                    Invoke("GameEnd", 1f);
                }
            }
        }
        else
        {
            Invoke("GameEnd", 1f);
        }
    }
    IEnumerator PlayerPrepareStart()
    {
        // One second passes before the turn is announced and before any tutorial starts.
        yield return new WaitForSeconds(1);
        if (!isGovernmentTurn)
        {
            AudioReferenceInGame.Instance.PlayAmbience(landscape.patches[currentPlayer.currentPatch].type);
            #region Tutorial
			//tutorial PLAYER 2			
			if (TutorialManager.Instance.isTutorPlyStats)
			{
				bool isRightTurn = (gameTurn == 3);
				bool isHumanPlayer = (!currentPlayer.isAI);
				
				if (isRightTurn && isHumanPlayer)
				{
					TutorialManager.Instance.StartTutorial(TutorialManager.TutorType.PLY_STATS);
                    yield return new WaitForSeconds(1);
				}
			}
			//tutorial PLAYER 4			
			if (TutorialManager.Instance.isTutorPlyPolicy)
			{
				bool isPolicyActive = (policyManager.activePolicies.Count > 0);
				bool isHumanPlayer = (!currentPlayer.isAI);
				
				if (isPolicyActive && isHumanPlayer)
				{
					TutorialManager.Instance.StartTutorial(TutorialManager.TutorType.PLY_POLICY);
                    yield return new WaitForSeconds(1);
				}
			}
			//tutorial PLAYER 6			
			if (TutorialManager.Instance.isTutorPlyDynamicMarket)
			{
				bool isMarketChange = (marketManager.activeMarketDatas.Count > 0);
				bool isHumanPlayer = (!currentPlayer.isAI);
				
				if (isMarketChange && isHumanPlayer)
				{
					TutorialManager.Instance.StartTutorial(TutorialManager.TutorType.PLY_DYNAMIC_MARKET);
                    yield return new WaitForSeconds(1);
				}
			}
            #endregion
            string turnText = Localization.Get("ui.general.label.turnname");
            string processedName = players[playerIdx].playerName;
            // English names get a possessive suffix: a name ending in 's', in either case, gets
            // only an apostrophe ("James'"), any other gets "'s" ("Ana's").
            if (Localization.language == "English")
            {
                string lowered = processedName.ToLower();
                if (lowered[lowered.Length - 1] == 's')
                    processedName += "'";
                else
                    processedName += "'s";
            }
            playerTurnLabel.text = turnText.Replace("[NAME]", processedName);
            playerTurnTween.PlayForward();            

            // Loan, sale and news panels are rebound to the player whose turn it is, the camera is
            // aimed at their patch and the dice unlocked; the government branch clears the news
            // feed and opens the influence module instead.
            moduleLoan.init(currentPlayer);
            moduleSellInvestment.init(currentPlayer);
            moduleNewsFeed.Init(currentPlayer.newsFeed);
            gameCamera.target = this.landscape.patches[currentPlayer.currentPatch].transform;
            cameraManager.GoZoomNormal();
            dice.canRoll = true;
        }
        else
        {
            playerTurnLabel.text = Localization.Get("ui.general.label.turngovname");
            playerTurnTween.PlayForward();
            
            moduleNewsFeed.Init(null);
            moduleGovInf.init();
        }

        // Hands control to the actor's own StartTurn through the PLAYER_INGAME handler.
        ChangeState(BoardState.PLAYER_INGAME);
    }
    void GameEnd()
    {
        // The result arrays have four slots indexed by colour index, not by seat, since setup
        // reordered the seats.
        int count = 4;

        ResultManager.names = new string[count];
        ResultManager.avatarIndexes = new int[count];
        ResultManager.colorIndexes = new int[count];
        ResultManager.cashes = new int[count];
        ResultManager.assets = new int[count];
        ResultManager.loans = new int[count];
        ResultManager.carbons = new int[count];
        ResultManager.carbonsBonus = new int[count];
        ResultManager.biodiffs = new int[count];
        ResultManager.biodiffsBonus = new int[count];
        ResultManager.foods = new int[count];
        ResultManager.foodsBonus = new int[count];
        ResultManager.totalScores = new int[count];

        int best = -1;
        for (int i=0;i<count;i++)
        {
            if (players[i].isJoinGame)
            {
                int id = players[i].playerColorIndex;

                ResultManager.names[id] = players[i].playerName;
                ResultManager.avatarIndexes[id] = players[i].avatarType;
                ResultManager.colorIndexes[id] = players[i].playerColorIndex;
                ResultManager.cashes[id] = players[i].wallet.cash;
                ResultManager.assets[id] = players[i].assetValue;
                ResultManager.loans[id] = players[i].wallet.loanTaken;
                ResultManager.carbons[id] = (int)players[i].landscapeInfluenceData.carbonStock;
                ResultManager.carbonsBonus[id] = 0;
                ResultManager.biodiffs[id] = (int)players[i].landscapeInfluenceData.biodifersity;
                ResultManager.biodiffsBonus[id] = 0;
                ResultManager.foods[id] = (int)players[i].landscapeInfluenceData.foodSecurity;
                ResultManager.foodsBonus[id] = 0;
                // The total adds cash, asset value and the three landscape values, then subtracts
                // loans; bonuses are 0 here. Example: cash 500, assets 300, loans 200, carbon 40,
                // biodiversity 10, food 5 gives 655.
                ResultManager.totalScores[id] = ResultManager.cashes[id] + ResultManager.assets[id] - ResultManager.loans[id] + 
                    ResultManager.carbons[id] + ResultManager.carbonsBonus[id] + 
                    ResultManager.biodiffs[id] + ResultManager.biodiffsBonus[id] + 
                    ResultManager.foods[id] + ResultManager.foodsBonus[id];

                // best holds a colour index; a later player replaces it only with a strictly
                // higher total, so on equal totals the earlier scanned player keeps the lead.
                if (best < 0 || ResultManager.totalScores[best] < ResultManager.totalScores[id])
                {
                    best = id;
                }
            }
        }

        // Government goal values and targets go in a fixed order: livelihood, welfare, carbon,
        // biodiversity, food.
        ResultManager.govGoalValues = new int[5];
        ResultManager.govGoalTargets = new int[5];
        
        ResultManager.govGoalValues[0] = government.goalValueLivelihood;
        ResultManager.govGoalValues[1] = government.goalValueWelfare;
        ResultManager.govGoalValues[2] = government.goalValueCarbon;
        ResultManager.govGoalValues[3] = government.goalValueBiodiff;
        ResultManager.govGoalValues[4] = government.goalValueFood;

        ResultManager.govGoalTargets[0] = government.goalTargetLivelihood;
        ResultManager.govGoalTargets[1] = government.goalTargetWelfare;
        ResultManager.govGoalTargets[2] = government.goalTargetCarbon;
        ResultManager.govGoalTargets[3] = government.goalTargetBiodiff;
        ResultManager.govGoalTargets[4] = government.goalTargetFood;

        // Online, the host sends one flag per room member in member order: 1 for the member whose
        // colour index equals best, 0 for the rest.
        if (GameManager.instance.isOnlinePlay && LidgrenNetworkManager.instance.IsHost())
        {
            List<int> status = new List<int>();
            for (int i = 0; i < LidgrenNetworkManager.instance.currentRoom.GetMembersSize(); i++ )
            {
                // best is a colour index, compared here with each member's colour index.
                if (LidgrenNetworkManager.instance.currentRoom.Members[i].colorIndex == best)
                {
                    status.Add(1);
                }
                else
                {
                    status.Add(0);
                }
            }
            LidgrenNetworkManager.instance.SendStatisticEnd(status);
        }

        // Background music is stopped before the result scene replaces this one.
        arefBGM.channel.Stop();
        
        Application.LoadLevel("Result Screen");
    }

    //------------------------------
    public void OnDiceRolled()
    {
        // The start warp effect plays six units above the player before the arrow starts moving.
        vfxWarp[0].transform.position = currentPlayer.transform.position + Vector3.up * 6;
        vfxWarp[0].Play();

        // The destination is the start plus the roll modulo the board's tile count, and it can
        // exceed 99; for example from patch 97 a roll of 5 gives 102. AnimateMoveStart keeps 102
        // as targetPatch but animates to patch 2.
        StartCoroutine(AnimateMoveStart(currentPlayer.currentPatch, currentPlayer.currentPatch + (dice.diceResult % currentPlayer.board.boardData.tileNum)));

        // The state changes now, while the move itself starts a quarter second later in
        // AnimateMoveStart.
        ChangeState(BoardState.PLAYER_WALKING);
    }
    IEnumerator AnimateMoveStart(int patchStart, int patchEnd)
    {
        yield return new WaitForSeconds(0.25f);
        currentPlayer.targetPatch = patchEnd;
        // The camera follows the moving arrow until AnimateMoveFinish points it back at the
        // player's patch.
        gameCamera.target = animationPlayer.arrow.transform;

        if (patchEnd >= 100)
            patchEnd -= 100;
        
        animationPlayer.Play(patchStart, patchEnd);
    }
    /// <summary>
    /// Warps the player onto the final patch with the finish effect, waits two seconds, stops both
    /// warp effects, hides the arrow, waits another second, then visits the patch and refocuses the
    /// camera on it.
    /// </summary>
    public IEnumerator AnimateMoveFinish(int patchEnd)
    {
        vfxWarp[1].transform.position = landscape.board.getPosition(patchEnd, currentPlayer.playerIndex) + Vector3.up * 6;
        vfxWarp[1].Play();

        currentPlayer.WarpTo(patchEnd);

        yield return new WaitForSeconds(2);
        vfxWarp[0].Stop();
        vfxWarp[1].Stop();

        animationPlayer.DisableMesh();
        yield return new WaitForSeconds(1);

        BeginVisitPatch(patchEnd);

        gameCamera.target = landscape.patches[currentPlayer.currentPatch].transform;
    }

    //MoveOnePatch adalah anonymous method yang digunakan j ArrowMoveAnimation.onPatchMoveFinish
    public void MoveOnePatch(int index)
    {
        if (index != animationPlayer.idxPatchFinish)
        {
            BeginVisitPatch(index);
        }
    }

    public void BeginVisitPatch(int index)
    {
        // The player's VisitPatch decides what the visit does; OnVisit is the entry that brings
        // the visit back into this class.
        currentPlayer.VisitPatch(landscape.patches[index]);
    }

    public void OnVisit(Patch patch, Patch[] reinvestPatches)
    {
		StartCoroutine(HandleReinvest(patch, reinvestPatches));
    }
    /// <summary>
    /// Without reinvestment the visit is handled at once. Otherwise time slows to near zero while
    /// matured investments pay out and prompts are shown, then normal speed returns, the queued
    /// patch visuals play, and the visit is handled only if the player is still on that patch.
    /// </summary>
    IEnumerator HandleReinvest(Patch patch, Patch[] reinvestPatches)
	{

		if (reinvestPatches.Length == 0)
		{
            HandleVisiting(patch);
		}
		else
		{
			// The current time scale is pushed onto GameManager's saved list before the
			// slow-motion starts.
			GameManager.instance.savedTimeScale.Add(Time.timeScale);

			float time = 0f;
			while (time < 0.1f)
			{
				// Dividing by timeScale turns the scaled frame time back into real seconds, so the
				// ramp from 1 to 0.01 takes about 0.1 real seconds however slow time already is;
				// at scale 0.5 a frame of 0.008 counts as 0.016.
				time += Time.deltaTime / Time.timeScale;
				Time.timeScale = Mathf.Lerp(1f, 0.01f, time * 10);

				yield return null;
			}
			Time.timeScale = 0.0001f;

			// The camera ignores the time scale and drops its focus lock during the prompts; the
			// previous lock is restored after the visuals.
			bool prevLocked = gameCamera.isFocucLocked;
			gameCamera.isFocucLocked = false;
			gameCamera.isIgnoreTimeScale = true;
			AssetOnPolicy[] reinvestOnPolicy = new AssetOnPolicy[reinvestPatches.Length];
			// All payouts are settled before any prompt: the player receives finalInvestation from
			// the bank, and the negated investationDelta goes to the community wallet or the
			// government wallet depending on isToCommunity.
			for (int i=0;i<reinvestPatches.Length; i++)
			{
				AssetOnPolicy onPolicy = AssetOnPolicy.Calculate(reinvestPatches[i].asset);
				currentPlayer.wallet.ReceiveFromBank(onPolicy.finalInvestation);
				if (onPolicy.isToCommunity)
				{
					communityWallet.ReceiveFromBank(-onPolicy.investationDelta);
				}
				else
				{
					government.wallet.ReceiveFromBank(-onPolicy.investationDelta);
				}
				reinvestOnPolicy[i] = onPolicy;
			}

			for (int i=0;i<reinvestPatches.Length;i++)
			{
				// A patch not yet reinvested opens the investment panel and waits until it is no
				// longer busy; later returns only show a five-second confirmation, and only to a
				// local human player.
				if (reinvestPatches[i].asset.reinvestCount == 0)
				{
					moduleInvest.init(reinvestPatches[i], currentPlayer);
					reinvestPatches[i].FocusCamToPatch();
                    currentPlayer.playerInput.OnStartReinvest();
                    UpdateUI();
					while (moduleInvest.busy)
						yield return null;
				}
				else
				{
					if (!currentPlayer.isAI && !currentPlayer.isNetwork)
					{
						string message = Localization.Get("window.popup.return.message");
						message = message.Replace("[PLAYER]", currentPlayer.playerName);
						message = message.Replace("[VALUE]", "" + reinvestOnPolicy[i].finalInvestation);
						message = message.Replace("[ASSET]", reinvestPatches[i].asset.name);
						int id = moduleConfirmation.ShowMessage(Localization.Get("window.reinvest.title"), message);

						moduleConfirmation.SetCountdown(5);

						while (!moduleConfirmation.IsDone(id))
							yield return null;
					}
				}
			}
			gameCamera.isIgnoreTimeScale = false;
			GameManager.instance.TimeChangeBack();

			gameCamera.RemoveTemporaryTarget();

			// Visual updates queued during the payouts play before the visit continues.
			yield return StartCoroutine(ProcessPatchVisualUpdate());

			gameCamera.isFocucLocked = prevLocked;

			yield return null;

			// The arrow walks on while the visuals play; a visit the player has already left is not handled again.
			if (currentPlayer.currentPatch == patch.index) HandleVisiting(patch);
		}

		yield return null;

	}
    void HandleVisiting(Patch patch)
	{
		// Entering VISITING comes first; only a built, rented asset owned by another player starts
		// the rent module, and every other case finishes the visit at once. The rent branch does
		// not call OnVisitDone itself.
		ChangeState(BoardState.PLAYER_VISITING);
		if (patch.asset.type != 0 && patch.asset.type != AssetData.AssetType.WATER_COMPANY)
		{
			if (patch.asset.isRent)
			{
				if (patch.owner != currentPlayer)
				{
					moduleRent.init(patch, currentPlayer);
                    currentPlayer.playerInput.OnStartRent();
				}
				else
				{
					OnVisitDone();
				}
			}
			else if (patch.asset.isPayOnInvest)
			{
				OnVisitDone();
			}
			else
			{
				OnVisitDone();
			}
		}
		else
		{
			OnVisitDone();
		}
	}
    public void OnVisitDone()
    {
        currentPlayer.OnVisitDone();
    }
    /// <summary>
    /// Plays the landing patch's ambience, plays the disaster sound on a disaster patch or an
    /// overridden one, runs PreLanding, then enters PLAYER_MORTAGING, which begins the cash check.
    /// </summary>
    public void OnLandingStart()
    {
        AudioReferenceInGame.Instance.PlayAmbience(landscape.patches[currentPlayer.currentPatch].type);

        //play sound if step on disaster        
        if (landscape.patches[currentPlayer.currentPatch].isDisasterOverride || landscape.patches[currentPlayer.currentPatch].type == Patch.PatchType.DISASTER)
        {
            arefDisasterStepOn.channel.Play();            
        }

        PreLanding();
        ChangeState(BoardState.PLAYER_MORTAGING);
    }
    public void PreLanding()
    {
        int idx = currentPlayer.currentPatch;
        Patch patch = landscape.patches[idx];
        // The patch is told the player stopped on it; disaster patches also show sirens and start
        // the disaster module for the current player before the mortgage check.
        patch.OnStoping();
        if (patch.type == Patch.PatchType.DISASTER || patch.isDisasterOverride)
        {
            patch.ShowSirenes();
            moduleDisaster.init(patch, currentPlayer);
            currentPlayer.playerInput.OnDisaster();
            #region Tutorial
            if (TutorialManager.Instance.isTutorPlyDisaster_2)
            {
				TutorialManager.Instance.StartTutorial(TutorialManager.TutorType.PLY_DISASTER_2);
            }
            #endregion
        }
    }
    /// <summary>
    /// Same as the delayed overload with no delay, plus one extra frame at the end.
    /// </summary>
    IEnumerator ProcessPatchVisualUpdate()
    {
        yield return StartCoroutine(ProcessPatchVisualUpdate(0));
        yield return 0;
    }
    /// <summary>
    /// isBusy is held for the whole run, so the end-turn button stays disabled. Each queued patch
    /// becomes the camera's temporary target and plays its transformation; cooldowns wait 3 seconds
    /// before and 2 after, disasters 1 and 0.5, all in scaled time. Example: two showed cooldowns
    /// and one showed disaster take about 10 seconds plus the three animations.
    /// </summary>
    IEnumerator ProcessPatchVisualUpdate(float delay)
    {
        isBusy = true;
        yield return new WaitForSeconds(delay);
        // Waits while the camera's focus is locked by another sequence before taking it over.
        while (gameCamera.isFocucLocked)
            yield return null;

        bool changedToNormal = false;

        while (pendingShowedCooldown.Count > 0)
        {
            // The camera goes to normal zoom once per run, and only when some queue has an entry.
            if (!changedToNormal)
            {
                changedToNormal = true;
                cameraManager.GoZoomNormal();
            }

            Patch patch = pendingShowedCooldown[0];
            pendingShowedCooldown.RemoveAt(0);

            gameCamera.SetTemporaryTarget(patch.transform);

            yield return new WaitForSeconds(3);

            yield return StartCoroutine(patch.ProcessCooldownTransformation());

            yield return new WaitForSeconds(2);
            #region Tutorial
            //TutorCooldown1
            if (TutorialManager.Instance.isTutorPlyCooldown_1)
            {
                TutorialManager.Instance.StartTutorial(TutorialManager.TutorType.PLY_COOLDOWN_1);
                yield return new WaitForSeconds(.25f);
            }
            #endregion
        }
        pendingShowedCooldown.Clear();

        while (pendingNormalizedCooldown.Count > 0)
        {
            if (!changedToNormal)
            {
                changedToNormal = true;
                cameraManager.GoZoomNormal();
            }

            Patch patch = pendingNormalizedCooldown[0];
            pendingNormalizedCooldown.RemoveAt(0);

            gameCamera.SetTemporaryTarget(patch.transform);

            yield return new WaitForSeconds(3);

            yield return StartCoroutine(patch.ProcessCooldownTransformation());

            yield return new WaitForSeconds(2);
        }
        pendingNormalizedCooldown.Clear();

        while (pendingNormalizedDisaster.Count > 0)
        {
            if (!changedToNormal)
            {
                changedToNormal = true;
                cameraManager.GoZoomNormal();
            }

            Patch patch = pendingNormalizedDisaster[0];
            pendingNormalizedDisaster.RemoveAt(0);

            gameCamera.SetTemporaryTarget(patch.transform);

            yield return new WaitForSeconds(1);

            yield return StartCoroutine(patch.ProcessDisasterTransformation());

            yield return new WaitForSeconds(.5f);
        }
        pendingNormalizedDisaster.Clear();

        while (pendingShowedDisaster.Count > 0)
        {
            if (!changedToNormal)
            {
                changedToNormal = true;
                cameraManager.GoZoomNormal();
            }

            Patch patch = pendingShowedDisaster[0];
            pendingShowedDisaster.RemoveAt(0);

            gameCamera.SetTemporaryTarget(patch.transform);

            yield return new WaitForSeconds(1);

            yield return StartCoroutine(patch.ProcessDisasterTransformation());

            yield return new WaitForSeconds(.5f);

            #region Tutorial
            //TutorDisaster1
            if (TutorialManager.Instance.isTutorPlyDisaster_1)
            {
                TutorialManager.Instance.StartTutorial(TutorialManager.TutorType.PLY_DISASTER_1);
                yield return new WaitForSeconds(1);
            }
            #endregion
        }
        pendingShowedDisaster.Clear();

        // Releases the camera's temporary target once every queue is empty.
        gameCamera.RemoveTemporaryTarget();

        yield return null;

        isBusy = false;
    }

    /// <summary>
    /// This method is called when player want to mortage their asset to get money
    /// </summary>
    public void OnMortaging()
    {
        // Queued patch visuals finish before the cash check, so any change they bring is applied
        // first.
        StartCoroutine(PrepareOnMortaging());
    }
    IEnumerator PrepareOnMortaging()
    {
        yield return StartCoroutine(ProcessPatchVisualUpdate());

        yield return null;

        yield return StartCoroutine(DoOnMortaging());
    }
    IEnumerator DoOnMortaging()
    {
        // Negative cash with the loan limit reached and no patches left to mortgage means
        // bankruptcy, and the turn is ended directly. Otherwise the check waits for the disaster
        // popup to close and lets the player's input handle mortgaging, which returns through
        // OnMortagingDone. Zero or positive cash goes straight to landing.
        if (currentPlayer.wallet.cash < 0)
        {
            int len = currentPlayer.ownedPatch.Count;
            if (currentPlayer.wallet.loanTaken >= LoanModule.MAX_LOAN && len == 0)
            {
                yield return StartCoroutine(DeclareBancrupt(currentPlayer));
                OnFinishTurn(); // as the inputs do after a bankruptcy; else the turn never ends
            }
            else
            {
                while (moduleDisaster.popUpDisaster.isShowed())
                    yield return null;

                currentPlayer.playerInput.OnMortaging();
				#region Tutorial
				if (TutorialManager.Instance.isTutorPly_0_Money)
				{
					bool isHumanPlayer = (!currentPlayer.isAI);

					if (isHumanPlayer)
					{
						TutorialManager.Instance.StartTutorial(TutorialManager.TutorType.PLY_0_MONEY);//tutorial ply 0 money
                        yield return new WaitForSeconds(1);
					}
				}
				#endregion
            }
        }
        else
        {
            ChangeState(BoardState.PLAYER_LANDING);
        }
    }
    public void OnMortagingDone()
    {
        ChangeState(BoardState.PLAYER_LANDING);
    }
    /// <summary>
    /// Marks the player bankrupt and greys the status panel. Widgets other than labels have their
    /// colour halved at 0.7 alpha, so white (1,1,1,1) becomes (0.5,0.5,0.5,0.7), and the button's
    /// default colour is halved at full alpha.
    /// </summary>
    public IEnumerator DeclareBancrupt(Player player)
    {
        modulePlayerAction.HideUI();
        player.isBankrupt = true;
        guiPlayerStatusAll[player.playerIndex].photo.gameObject.SetActive(false);
        guiPlayerStatusAll[player.playerIndex].photoGray.gameObject.SetActive(true);
        UIWidget[] widgets = guiPlayerStatusAll[player.playerIndex].GetComponentsInChildren<UIWidget>(true);

        for (int i = 0; i < widgets.Length; i++)
        {
            if (!((widgets[i] as UILabel) is UILabel))
            {
                Color c = widgets[i].color;
                c /= 2;
                c.a = 0.7f;
                widgets[i].color = c;
            }
        }

        UIButton buttonUI = guiPlayerStatusAll[player.playerIndex].GetComponent<UIButton>();
        Color cButton = buttonUI.defaultColor;
        cButton /= 2;
        cButton.a = 1;
        buttonUI.defaultColor = cButton;

        // The owned list is copied to an array first, so the loop does not depend on ReleasePatch
        // leaving ownedPatch unchanged while it runs.
        Patch[] ownedPatch = player.ownedPatch.ToArray();
        for (int i = 0; i < ownedPatch.Length; i++)
        {
            player.ReleasePatch(ownedPatch[i], true);
        }


        // Fewer than two joined, non-bankrupt players left sets forcedEndGame, which the next
        // StartTurn turns into GameEnd.
        int numPlayerAvailable = 0;
        for (int i = 0; i < players.Length; i++)
        {
            if (players[i].isJoinGame && !players[i].isBankrupt)
            {
                numPlayerAvailable++;
            }
        }
        if (numPlayerAvailable < 2) {
			forcedEndGame = true;
		}
        

        // Setting the shader on sharedMaterials changes the material assets themselves, so any
        // other renderer using them turns grey too.
        Material[] mats = player.avatarRenderer.sharedMaterials;
        for (int i = 0; i < mats.Length; i++)
            mats[i].shader = shaderGrayscale;

        player.markerRotator.enabled = false;
        AvatarAnimation avatarAnim = player.GetComponentInChildren<AvatarAnimation>();
        if (avatarAnim != null)
        {
            avatarAnim.Stop();
            avatarAnim.enabled = false;
        }
        string message = Localization.Get("news.bankrup.other");
        message = message.Replace("[PLAYER]", player.playerName);
        NewsFeed.BroadcastMessage(new NewsRecord(NewsRecord.NewsSource.PLAYER, message, 1), player);


        // Visuals queued by the released patches play before the caller continues.
        yield return StartCoroutine(ProcessPatchVisualUpdate());
    }
    /// <summary>
    /// This method is called when a player landed on a patch. 
    /// But this method only called when the patch did not have any effect like threat, fund or travel.
    /// This correspond with Step 5 - Landing in the document.
    /// </summary>
    public void OnLanding()
    {
		#region Tutorial
		int idx = currentPlayer.currentPatch;
		Patch patch = landscape.patches[idx];

		//tutorial ply cooldown 1 click patch cooldown
		if (patch.isCooldown && TutorialManager.Instance.isTutorPlyCooldown_2)
		{
			bool isHumanPlayer = (!currentPlayer.isAI);

			if (isHumanPlayer)
			{
				TutorialManager.Instance.StartTutorial(TutorialManager.TutorType.PLY_COOLDOWN_2);//tutorial ply cooldown 2
			}
		}
		#endregion

        // A disaster patch gets no buy or landing handling here because PreLanding already started
        // the disaster module; an empty patch opens the buy module before the player's landing
        // handler.
        if (patch.type == Patch.PatchType.DISASTER || patch.isDisasterOverride)
        { }
        else if (patch.asset.type == 0)
        {
            moduleBuy.init(patch, currentPlayer);
            currentPlayer.OnLanding();            
        }
        else
        {
            //if buying another asset that the player own, then that is save and no effect
            currentPlayer.OnLanding();
        }

		#region Tutorial
		if (TutorialManager.Instance.isTutorPlyReturn)
		{
			bool isRightTurn = (gameTurn == 10);
			bool isHumanPlayer = (!currentPlayer.isAI);

			if (isRightTurn && isHumanPlayer)
			{
				TutorialManager.Instance.StartTutorial(TutorialManager.TutorType.PLY_RETURN);
			}


		}
		#endregion
    }
    public void OnPlayerBuyAsset()
    {
        // Hides the action panel, then starts the fund and pay-on-invest chain and the delayed
        // visual update as two coroutines that run side by side.
        instance.modulePlayerAction.HideUI();
        StartCoroutine(CheckProgressiveFund());
        moduleMortage.UpdateUI();
        StartCoroutine(ProcessPatchVisualUpdate(1));
    }
    IEnumerator CheckProgressiveFund()
    {


        // Each fund that the manager lets the player take pays its reward and shows a fund card,
        // and the next fund waits until that card reports done; the pay-on-invest search follows.
        List<FundData> funds = FundDataManager.instance.GetFunds(currentPlayer);

        for (int i=0,len = funds.Count;i<len;i++)
        {
            if (FundDataManager.instance.TakeFund(currentPlayer, funds[i]))
            {
                currentPlayer.wallet.ReceiveFromBank(funds[i].rewardCash);
                moduleFundCard.init(currentPlayer, funds[i]);
                currentPlayer.playerInput.OnFundCard();

                while (!moduleFundCard.isDone)
                {
                    yield return 1;
                }
            }
        }
        yield return StartCoroutine(SearchForPayOnInvest());
    }
    IEnumerator SearchForPayOnInvest()
    {
        Patch[] patches = landscape.patches;

        for (int i=0,len = patches.Length; i<len; i++)
        {
            Patch patch = patches[i];
            // Every active pay-on-invest asset owned by someone else charges the current player in
            // turn, each waiting until it has been paid.
            if (patch.asset.isPayOnInvest && patch.owner != currentPlayer && patch.state == Patch.PatchState.ACTIVE)
            {
                modulePayOnInvest.init(patches[players[playerIdx].currentPatch], patch, currentPlayer, patch.owner);
                currentPlayer.playerInput.OnPayOnInvest();
                while (!modulePayOnInvest.isBeenPayed)
                {
                    yield return true;
                }
            }
        }

        moduleMortage.UpdateUI();
        // Waits until the landing patch is no longer busy; only a local human player gets
        // OnLandingDone from here.
        while (patches[players[playerIdx].currentPatch].isBusy)
        {
            yield return 0;
        }

        if (!currentPlayer.isAI && !currentPlayer.isNetwork)
        {
            OnLandingDone();
        }            
    }
    /// <summary>
    /// This method is called when a player is done Invest or Buy a patch. Buy is not Done, Invest is done. 
    /// This method have to be called by panel and give information about the patch asset(might have houses).
    /// This correspond with Step 5 - Landing in the document.
    /// In case of visiting disaster patch, 'moduleDisaster' is choosing asset to disaster.
    /// </summary>
    public void OnLandingDone()
    {
        // Clears the player's busy flag and enters PLAYER_LANDING_EFFECT, which refreshes the UI.
        currentPlayer.busy = false;
        ChangeState(BoardState.PLAYER_LANDING_EFFECT);
    }

    /// <summary>
    /// This method is called when a player select to finish their turn    
    /// </summary>
    public void OnClickButtonEndTurn()
    {
        // Clicks count only when the actor whose turn it is, government or player, is a local
        // human; AI and remote actors reach OnFinishTurn by other routes.
        if(isGovernmentTurn && !government.isAI && !government.isNetwork || 
           (!isGovernmentTurn && !currentPlayer.isAI && !currentPlayer.isNetwork))
        {
            OnFinishTurn();
        }
    }
    public void OnFinishTurn()
    {
        // Passing and investing are disabled at once, so a second click cannot start a second
        // finish sequence.
        isEnablePass = false;
        buttonInvest.isEnabled = false;

        StartCoroutine(IEOnFinishTurn());
    }
    IEnumerator IEOnFinishTurn()
    {        
        // After half a second, at most one of the two tutorials runs, end-turn taking priority
        // over policy suggestion.
        yield return new WaitForSeconds(.5f);
        #region Tutorial
        if (TutorialManager.Instance.isTutorPlyEndTurn)
        {
			bool isHumanPlayer = (!currentPlayer.isAI);
			
			if (isHumanPlayer)
			{
				TutorialManager.Instance.StartTutorial(TutorialManager.TutorType.PLY_END_TURN);
				yield return new WaitForSeconds(1);
			}
        }
        else if (TutorialManager.Instance.isTutorPlySuggestPolicy_1)
        {
			bool isHumanPlayer = (!currentPlayer.isAI);

			if (isHumanPlayer)
			{
				TutorialManager.Instance.StartTutorial(TutorialManager.TutorType.PLY_SUGGEST_POLICY_1, new object[] { guiGovActivePolicy.isMaximize });
				yield return new WaitForSeconds(1);
			}
        }
        #endregion
        modulePlayerAction.HideUI();
        moduleFundCard.HideUI();

        if (isGovernmentTurn)
        {
            government.playerInput.OnFinishTurn();
        }
        else
        {
            currentPlayer.playerInput.OnFinishTurn();
        }

        // Buy and government-influence panels are closed only when the player's cash is not
        // negative.
        if (currentPlayer.wallet.cash >= 0)
        {
            moduleBuy.HideUI();
            moduleGovInf.HideUI();
        }
        // The state change clears isGovernmentTurn before OnDoneFinish starts.
        ChangeState(BoardState.PLAYER_FINISHING_TURN);

        StartCoroutine(OnDoneFinish());
    }
    IEnumerator OnDoneFinish()
    {
        // A government turn may show its end tutorial; a player turn calls the player's EndTurn.
        // After one more second the next turn begins.
        if (isGovernmentTurn)
        {
            #region Tutorial
            if (TutorialManager.Instance.isTutorGovEndTurn && GameManager.instance.multiplayerHumanConfig[4])
            {
					TutorialManager.Instance.StartTutorial(TutorialManager.TutorType.GOV_END_TURN);//tutorial GOV end turn
					yield return new WaitForSeconds(1);
            }
            #endregion
        }
        else
        {
            currentPlayer.EndTurn();
        }        

        yield return new WaitForSeconds(1f);
        StartTurn();
    }
    public void OnGovTurnDone()
    {
        OnFinishTurnGov();
    }
    /// <summary>
    /// Unlike OnFinishTurn, no state change happens here, so isGovernmentTurn is still set when
    /// OnDoneFinish and StartTurn run, and StartTurn then chooses the next seat.
    /// </summary>
    public void OnFinishTurnGov()
    {
        moduleBuy.HideUI();
        moduleGovInf.HideUI();
        StartCoroutine(OnDoneFinish());
    }
    
    /// <summary>
    /// Closes the buy, overview, award and policy-suggestion panels together.
    /// </summary>
    public void HideAllUI()
    {
        moduleBuy.HideUI();
        modulePlayerOverview.HideUI();
        moduleAward.HideUI();
        moduleSuggestPolicy.HideUI();
    }

    /// <summary>
    /// Backing field for the instance getter; written in Awake and cleared in OnDestroy.
    /// </summary>
    private static BoardManager _instance = null;

    //Buat Placement
    public void SetModulePlacement(List<int> pos)
    {
        // Client side of the host's placement broadcast: setting initPosition releases the waiting
        // PlayerSetup coroutine. Values go into posValues in order, so a list of four fills slots
        // 0 to 3.
        initPosition = true;
		for (int i=0;i<pos.Count;i++)
		{
			modulePlacement.posValues[i] = pos[i];
		}
    }

    /// <summary>
    /// Rebuilt in PlayerSetup as colour index to seat index, with -1 for colours that did not join.
    /// </summary>
    public int[] colorIndexToIndex = new int[4];

    public void OnServerDisconnect()
    {
        // NOTE: PENTING! Buat lobby yg lobby gudang dc biar jgn muncul popup
        OnServerDisconnect(true);
    }

    /// <summary>
    /// With showMessage false the popup is skipped and the scene returns to the main menu right
    /// away.
    /// </summary>
    public void OnServerDisconnect(bool showMessage)
    {
        StartCoroutine(_OnServerDisconnect(showMessage));
    }

    private IEnumerator _OnServerDisconnect(bool showMessage)
    {
        if(showMessage)
        {
            int id = moduleConfirmation.ShowMessage(Localization.Get("window.popup.hostdc.title"), Localization.Get("window.popup.hostdc.message"));
            // Time is nearly frozen while the host-disconnect popup waits for confirmation;
            // BackToMainMenu resets the scale to 1 before loading.
            Time.timeScale = 0.0001f;
            while (!moduleConfirmation.IsDone(id))
            {
                yield return null;
            }
        }

        BackToMainMenu();
    }
}
