/*
 * Shows one-off tutorial popups and remembers in PlayerPrefs which ones are still pending, as one
 * persisted boolean per popup. Callers ask for a popup through StartTutorial, which picks a prefab
 * by tutorial type and instantiates it now or after a short coroutine delay. It also stops game
 * time through GameManager, and requests made while a popup is open wait in a first-in, first-out
 * queue. StopTutorial destroys the popup, clears the persisted flag for the type that was shown,
 * restores time and starts the next queued request. The flags load lazily from PlayerPrefs on
 * first read, and requests are ignored entirely while the scene is in online play.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialManager : MonoBehaviour
{
	// Tag
	const string TAG_TUTOR_BG_REF = "TutorialUIReference";

	/// <summary>
	/// Backing field of the Instance singleton; it is set by Awake or, failing that, by the first
	/// Instance lookup, and is shared by every scene because its object is kept with
	/// DontDestroyOnLoad.
	/// </summary>
	static TutorialManager _instance;

	// Player Preferences
	const string KEY_IS_TUTOR_GEN_INTRO = "key_is_tutorial_general_introduction";
	const string KEY_IS_TUTOR_GOV_TURN = "key_is_tutorial_goverment_turn";
	const string KEY_IS_TUTOR_GOV_CREATE_POLICY_1 = "key_is_tutorial_goverment_create_policy_1";
	const string KEY_IS_TUTOR_GOV_CREATE_POLICY_2 = "key_is_tutorial_goverment_create_policy_2";
	const string KEY_IS_TUTOR_GOV_SELECT_POLICY_1 = "key_is_tutorial_goverment_select_policy_1";
	const string KEY_IS_TUTOR_GOV_SELECT_POLICY_2 = "key_is_tutorial_goverment_select_policy_2";
	const string KEY_IS_TUTOR_GOV_ACTIVE_POLICY = "key_is_tutorial_goverment_active_policy";
	const string KEY_IS_TUTOR_GOV_END_TURN = "key_is_tutorial_goverment_end_turn";
	const string KEY_IS_TUTOR_GOV_LANDSCAPE_STATUS = "key_is_tutorial_goverment_landscape_status";
	const string KEY_IS_TUTOR_GOV_GOAL = "key_is_tutorial_goverment_goal";
	const string KEY_IS_TUTOR_GOV_ADVISORS = "key_is_tutorial_goverment_advisors";
	const string KEY_IS_TUTOR_GOV_WHITEBOARD = "key_is_tutorial_goverment_whiteboard";
	const string KEY_IS_TUTOR_GOV_RESULT = "key_is_tutorial_goverment_result";

	/// <summary>
	/// Key for the summary flag that TurnOffTrigger derives from all the others; unlike the
	/// per-tutorial keys, it defaults to 0 when absent.
	/// </summary>
	const string KEY_IS_TUTOR_ALREADY_SHOWED = "key_is_tutorial_already_showed";
	const string KEY_IS_TUTOR_PLY_GOAL = "key_is_tutorial_player_goal";
	const string KEY_IS_TUTOR_PLY_ROLL_DICE = "key_is_tutorial_player_roll_dice";
	const string KEY_IS_TUTOR_PLY_INVEST_1 = "key_is_tutorial_player_invest_1";
	const string KEY_IS_TUTOR_PLY_INVEST_2 = "key_is_tutorial_player_invest_2";
	const string KEY_IS_TUTOR_PLY_END_TURN = "key_is_tutorial_player_end_turn";
	const string KEY_IS_TUTOR_PLY_STATS = "key_is_tutorial_player_stats";
	const string KEY_IS_TUTOR_PLY_RETURN = "key_is_tutorial_player_return";
	const string KEY_IS_TUTOR_PLY_REINVEST = "key_is_tutorial_player_reinvest";
	const string KEY_IS_TUTOR_PLY_0_MONEY = "key_is_tutorial_player_0_money";
	const string KEY_IS_TUTOR_PLY_MONEY_LOAN = "key_is_tutorial_player_money_loan";
	const string KEY_IS_TUTOR_PLY_AUCTION_1 = "key_is_tutorial_player_auction_1";
	const string KEY_IS_TUTOR_PLY_AUCTION_2 = "key_is_tutorial_player_auction_2";
	const string KEY_IS_TUTOR_PLY_DISASTER_1 = "key_is_tutorial_player_disaster_1";
	const string KEY_IS_TUTOR_PLY_DISASTER_2 = "key_is_tutorial_player_disaster_2";
	const string KEY_IS_TUTOR_PLY_AWARDS_1 = "key_is_tutorial_player_awards_1";
	const string KEY_IS_TUTOR_PLY_AWARDS_2 = "key_is_tutorial_player_awards_2";
	const string KEY_IS_TUTOR_PLY_POLICY = "key_is_tutorial_player_policy";
	const string KEY_IS_TUTOR_PLY_DYNAMIC_MARKET = "key_is_tutorial_player_dynamic_market";
	const string KEY_IS_TUTOR_PLY_SUGGEST_POLICY_1 = "key_is_tutorial_player_suggest_policy_1";
	const string KEY_IS_TUTOR_PLY_SUGGEST_POLICY_2 = "key_is_tutorial_player_suggest_policy_2";
	const string KEY_IS_TUTOR_PLY_CHANGE_VIEW = "key_is_tutorial_player_change_view";
	const string KEY_IS_TUTOR_PLY_ASSET = "key_is_tutorial_player_asset";
	const string KEY_IS_TUTOR_PLY_PLAYER_OVERVIEW_1 = "key_is_tutorial_player_player_overview_1";
	const string KEY_IS_TUTOR_PLY_PLAYER_OVERVIEW_2 = "key_is_tutorial_player_player_overview_2";
	const string KEY_IS_TUTOR_PLY_WINNER = "key_is_tutorial_player_winner";
	const string KEY_IS_TUTOR_PLY_COOLDOWN_1 = "key_is_tutorial_cooldown_1";
	const string KEY_IS_TUTOR_PLY_COOLDOWN_2 = "key_is_tutorial_cooldown_2";

	#region Tutor Prefab Attributes
	/// <summary>
	/// Identifies which popup StartTutorial should build and which persisted flag TurnOffTrigger
	/// clears afterwards. Real values start at 0 with GEN_INTRO and follow declaration order, so
	/// inserting a member shifts the numeric value of every member after it.
	/// </summary>
	public enum TutorType
	{
		/// <summary>
		/// Used as the idle value of the type field once StopTutorial has nothing left in the
		/// queue.
		/// </summary>
		NONE = -1,				// Invalid

		GEN_INTRO,				// General Intro
		GOV_TURN,				// Government Turn
		GOV_CREATE_POLICY_1,	// Government Create Policy - 1
		GOV_CREATE_POLICY_2,	// Government Create Policy - 2
		GOV_SELECT_POLICY_1,	// Government Select Policy - 1
		GOV_SELECT_POLICY_2,	// Government Select Policy - 2
		GOV_ACTIVE_POLICY,		// Government Active Policy
		GOV_END_TURN, 			// Government End Turn
		GOV_LANDSCAPE_STATUS,	// Government Landscape Status
		GOV_GOAL, 				// Government Goal
		GOV_ADVISORS,			// Government Advisors
		GOV_WHITEBOARD,			// Government Whiteboard
		GOV_RESULT,				// Government Result

		PLY_GOAL,				// Player Goal
		PLY_ROLL_DICE,			// Player Roll Dice
		PLY_INVEST_1, 			// Player Invest-1
		PLY_INVEST_2, 			// Player Invest-2
		PLY_END_TURN,			// Player End Turn
		PLY_STATS,				// Player Stats
		PLY_RETURN,				// Player Return
		PLY_REINVEST,			// Player Reinvest
		PLY_0_MONEY,			// Player 0 Money
		PLY_MONEY_LOAN,			// Player Money Loan
		PLY_AUCTION_1, 			// Player Auction-1
		PLY_AUCTION_2, 			// Player Auction-2

		PLY_DISASTER_1,			// Player Disaster-1
		PLY_DISASTER_2, 		// Player Disaster-2
		PLY_AWARDS_1,			// Player Awards
		PLY_AWARDS_2,			// Player Awards 2

		PLY_POLICY,				// Player Policy
		PLY_DYNAMIC_MARKET,		// Player Dynamic Market

		PLY_SUGGEST_POLICY_1,	// Player Suggest Policy - 1
		PLY_SUGGEST_POLICY_2, 	// Player Suggest Policy - 2

		PLY_CHANGE_VIEW,		// Player Change View
		PLY_ASSET,				// Player Asset
		PLY_PLAYER_OVERVIEW_1,	// Player Overview - 1
		PLY_PLAYER_OVERVIEW_2,	// Player Overview - 2
		PLY_WINNER,				// Player Winner
		PLY_COOLDOWN_1,         // Commodity Cooldown 1		
		PLY_COOLDOWN_2,         // Commodity Cooldown 2		

		SIZE = 38
	}

	#region Initial Variable
	/// <summary>
	/// Seconds to wait before showing the popups that StartTutorial routes through
	/// StartTutorialDelayed; PLY_CHANGE_VIEW uses a fixed 0.5 instead of a field here.
	/// </summary>
	[Header("Initial Variable")]
	public float delayTutorGenIntro = 1f;
	public float delayTutorPlyGoal = 0.5f;
	public float delayTutorPlyInvest_2 = 0.25f;
	#endregion

	#region Prefab Tutorial Popup General
	/// <summary>
	/// Prefabs are assigned in the Inspector; a prefab left null makes the matching tutorial a
	/// silent no-op in the private StartTutorial.
	/// </summary>
	[Header("Prefab Tutorial Popup General")]
	public GameObject prefabTutorGenIntro = null;
	[Header("Prefab Tutorial Popup General")]
	public GameObject prefabTutorGovTurn = null;
	public GameObject prefabTutorGovCreatePolicy_1 = null;
	public GameObject prefabTutorGovCreatePolicy_2 = null;
	public GameObject prefabTutorGovSelectPolicy_1 = null;
	public GameObject prefabTutorGovSelectPolicy_2 = null;
	public GameObject prefabTutorGovActivePolicy = null;
	public GameObject prefabTutorGovEndTurn = null;
	public GameObject prefabTutorGovLandscapeStatus = null;
	public GameObject prefabTutorGovGoal = null;
	public GameObject prefabTutorGovAdvisors = null;
	public GameObject prefabTutorGovWhiteboard = null;
	public GameObject prefabTutorGovResult = null;
	#endregion

	#region Prefab Tutorial Popup Player
	/// <summary>
	/// Player-side prefabs; most tutorial types map to exactly one of these, but disaster 2 and
	/// suggest policy 1 choose between an A and a B variant at show time.
	/// </summary>
	[Header("Prefab Tutorial Popup Player")]
	public GameObject prefabTutorPlyGoal = null;
	public GameObject prefabTutorPlyRollDice = null;
	public GameObject prefabTutorPlyInvest_1 = null;
	public GameObject prefabTutorPlyInvest_2 = null;
	public GameObject prefabTutorPlyEndTurn = null;
	public GameObject prefabTutorPlyStats = null;
	public GameObject prefabTutorPlyReturn = null;
	public GameObject prefabTutorPlyReinvest = null;
	public GameObject prefabTutorPly_0_Money = null;
	public GameObject prefabTutorPlyMoneyLoan = null;
	public GameObject prefabTutorPlyAuction_1 = null;
	public GameObject prefabTutorPlyAuction_2 = null;

	public GameObject prefabTutorPlyDisaster_1 = null;
	/// <summary>
	/// Disaster 2 has two variants: B is chosen during the government turn or an AI player's turn,
	/// and A otherwise.
	/// </summary>
	public GameObject prefabTutorPlyDisaster_2_A = null;
	public GameObject prefabTutorPlyDisaster_2_B = null;
	public GameObject prefabTutorPlyAwards_1 = null;
	public GameObject prefabTutorPlyAwards_2 = null;

	public GameObject prefabTutorPlyPolicy = null;
	public GameObject prefabTutorPlyDynamicMarket = null;

	/// <summary>
	/// Suggest policy 1 has two variants, chosen by the bool the caller passes as the first extra
	/// argument to StartTutorial.
	/// </summary>
	public GameObject prefabTutorPlySuggestPolicy_1_A = null;
	public GameObject prefabTutorPlySuggestPolicy_1_B = null;
	public GameObject prefabTutorPlySuggestPolicy_2 = null;

	public GameObject prefabTutorPlyChangeView = null;
	public GameObject prefabTutorPlyAsset = null;
	public GameObject prefabTutorPlyPlayerOverview_1 = null;
	public GameObject prefabTutorPlyPlayerOverview_2 = null;
	public GameObject prefabTutorPlyWinner = null;
	public GameObject prefabTutorPlyCooldown_1 = null;
	public GameObject prefabTutorPlyCooldown_2 = null;
	#endregion
	#endregion

	#region Tutor Reference
	[Header("Tutorial Reference")]
	public TutorType type = TutorType.NONE;
	/// <summary>
	/// Assigned only in the Inspector or by other classes; nothing in this class reads or writes
	/// it.
	/// </summary>
	public TutorialUIReference tutorUIRef = null;
	/// <summary>
	/// The queued tutor popup. Need to be a queue system because of the time scale can't be change while animation playing.
	/// </summary>
	public List<TutorType> queuedTutorPopup = new List<TutorType>();
	/// <summary>
	/// The live popup instance, or null when none is shown; StopTutorial uses null here to mean
	/// there is nothing to stop.
	/// </summary>
	public GameObject currTutorPopup = null;
	#endregion

	// Internal Flag Variable
	bool isHasActiveTutor = false;
	/// <summary>
	/// Set only by LoadData; every property getter checks it so the first read of any flag loads
	/// all of them at once.
	/// </summary>
	bool isDataLoaded = false;
	/// <summary>
	/// While true, StartTutorial drops requests without queueing them; it is set from GameManager
	/// when the "Demo" scene loads and cleared on "Main Menu".
	/// </summary>
	bool isOnline = false;

	// Tutorial Attributes
	bool _isTutorAlreadyShowed = false;
	/// <summary>
	/// In-memory copies of the persisted flags, true meaning the tutorial is still pending; the
	/// initial false values matter only until LoadData runs.
	/// </summary>
	bool _isTutorGenIntro = false;
	bool _isTutorGovTurn = false;
	bool _isTutorGovCreatePolicy_1 = false;
	bool _isTutorGovCreatePolicy_2 = false;
	bool _isTutorGovSelectPolicy_1 = false;
	bool _isTutorGovSelectPolicy_2 = false;
	bool _isTutorGovActivePolicy = false;
	bool _isTutorGovEndTurn = false;
	bool _isTutorGovLandscapeStatus = false;
	bool _isTutorGovGoal = false;
	bool _isTutorGovAdvisors = false;
	bool _isTutorGovWhiteboard = false;
	bool _isTutorGovResult = false;
	bool _isTutorPlyGoal = false;
	bool _isTutorPlyRollDice = false;
	bool _isTutorPlyInvest_1 = false;
	bool _isTutorPlyInvest_2 = false;
	bool _isTutorPlyEndTurn = false;
	bool _isTutorPlyStats = false;
	bool _isTutorPlyReturn = false;
	bool _isTutorPlyReinvest = false;
	bool _isTutorPly_0_Money = false;
	bool _isTutorPlyMoneyLoan = false;
	bool _isTutorPlyAuction_1 = false;
	bool _isTutorPlyAuction_2 = false;
	bool _isTutorPlyDisaster_1 = false;
	bool _isTutorPlyDisaster_2 = false;
	bool _isTutorPlyAwards_1 = false;
	bool _isTutorPlyAwards_2 = false;
	bool _isTutorPlyPolicy = false;
	bool _isTutorPlyDynamicMarket = false;
	bool _isTutorPlySuggestPolicy_1 = false;
	bool _isTutorPlySuggestPolicy_2 = false;
	bool _isTutorPlyChangeView = false;
	bool _isTutorPlyAsset = false;
	bool _isTutorPlyPlayerOverview_1 = false;
	bool _isTutorPlyPlayerOverview_2 = false;
	bool _isTutorPlyWinner = false;
	bool _isTutorPlyCooldown_1 = false;
	bool _isTutorPlyCooldown_2 = false;

	/// <summary>
	/// Lazy singleton accessor: when no instance has registered yet, it searches the loaded scene
	/// for one and marks it to survive scene loads, the same as Awake would have done.
	/// </summary>
	public static TutorialManager Instance
	{
		get {
			if(_instance == null)
			{
				_instance = FindObjectOfType<TutorialManager>();
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}

	/// <summary>
	/// Keeps the first instance alive across scene loads and destroys any later copy, such as the
	/// one found again when the scene that holds this object is reloaded.
	/// </summary>
	void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else if (this != _instance)
		{
			Destroy(gameObject);
		}
	}

	#region Tutor Property
	/// <summary>
	/// Pattern shared by every flag property below: the getter loads all flags on first use, and
	/// the setter writes PlayerPrefs only when the value really changes, storing true as 1 and
	/// false as 0.
	/// </summary>
	public bool isTutorAlreadyShowed {
		get {
			if (!isDataLoaded)  LoadData();
			return _isTutorAlreadyShowed;
		}
		set {
			// The comparison is against the in-memory field, so a setter used before any load
			// compares against the initial false; callers that set flags in bulk, such as
			// SetTriggerTutorial, load first for this reason.
			if (_isTutorAlreadyShowed != value) {
				_isTutorAlreadyShowed = value;
				PlayerPrefs.SetInt(KEY_IS_TUTOR_ALREADY_SHOWED, (_isTutorAlreadyShowed == true ? 1 : 0));
			}
		}
	}

	/// <summary>
	/// Same lazy-load getter and write-on-change setter as above; the only thing that differs from
	/// one property to the next is the field and key each one uses.
	/// </summary>
	public bool isTutorGenIntro {
		get {
			if (!isDataLoaded)  LoadData();
			return _isTutorGenIntro;
		}
		set {
			if (_isTutorGenIntro != value) {
				_isTutorGenIntro = value;
				PlayerPrefs.SetInt(KEY_IS_TUTOR_GEN_INTRO, (_isTutorGenIntro == true ? 1 : 0));
			}
		}
	}

	public bool isTutorGovTurn {
		get {
			if (!isDataLoaded)  LoadData();
			return _isTutorGovTurn;
		}
		set {
			if (_isTutorGovTurn != value) {
				_isTutorGovTurn = value;
				PlayerPrefs.SetInt(KEY_IS_TUTOR_GOV_TURN, (_isTutorGovTurn == true ? 1 : 0));
			}
		}
	}

	public bool isTutorGovCreatePolicy_1 {
		get {
			if (!isDataLoaded)  LoadData();
			return _isTutorGovCreatePolicy_1;
		}
		set {
			if (_isTutorGovCreatePolicy_1 != value) {
				_isTutorGovCreatePolicy_1 = value;
				PlayerPrefs.SetInt(KEY_IS_TUTOR_GOV_CREATE_POLICY_1, (_isTutorGovCreatePolicy_1 == true ? 1 : 0));
			}
		}
	}

	public bool isTutorGovCreatePolicy_2 {
		get {
			if (!isDataLoaded)  LoadData();
			return _isTutorGovCreatePolicy_2;
		}
		set {
			if (_isTutorGovCreatePolicy_2 != value) {
				_isTutorGovCreatePolicy_2 = value;
				PlayerPrefs.SetInt(KEY_IS_TUTOR_GOV_CREATE_POLICY_2, (_isTutorGovCreatePolicy_2 == true ? 1 : 0));
			}
		}
	}

	public bool isTutorGovSelectPolicy_1 {
		get {
			if (!isDataLoaded)  LoadData();
			return _isTutorGovSelectPolicy_1;
		}
		set {
			if (_isTutorGovSelectPolicy_1 != value) {
				_isTutorGovSelectPolicy_1 = value;
				PlayerPrefs.SetInt(KEY_IS_TUTOR_GOV_SELECT_POLICY_1, (_isTutorGovSelectPolicy_1 == true ? 1 : 0));
			}
		}
	}

	public bool isTutorGovSelectPolicy_2 {
		get {
			if (!isDataLoaded)  LoadData();
			return _isTutorGovSelectPolicy_2;
		}
		set {
			if (_isTutorGovSelectPolicy_2 != value) {
				_isTutorGovSelectPolicy_2 = value;
				PlayerPrefs.SetInt(KEY_IS_TUTOR_GOV_SELECT_POLICY_2, (_isTutorGovSelectPolicy_2 == true ? 1 : 0));
			}
		}
	}

	public bool isTutorGovActivePolicy {
		get {
			if (!isDataLoaded)  LoadData();
			return _isTutorGovActivePolicy;
		}
		set {
			if (_isTutorGovActivePolicy != value) {
				_isTutorGovActivePolicy = value;
				PlayerPrefs.SetInt(KEY_IS_TUTOR_GOV_ACTIVE_POLICY, (_isTutorGovActivePolicy == true ? 1 : 0));
			}
		}
	}

	public bool isTutorGovEndTurn {
		get {
			if (!isDataLoaded)  LoadData();
			return _isTutorGovEndTurn;
		}
		set {
			if (_isTutorGovEndTurn != value) {
				_isTutorGovEndTurn = value;
				PlayerPrefs.SetInt(KEY_IS_TUTOR_GOV_END_TURN, (_isTutorGovEndTurn == true ? 1 : 0));
			}
		}
	}

	public bool isTutorGovLandscapeStatus {
		get {
			if (!isDataLoaded)  LoadData();
			return _isTutorGovLandscapeStatus;
		}
		set {
			if (_isTutorGovLandscapeStatus != value) {
				_isTutorGovLandscapeStatus = value;
				PlayerPrefs.SetInt(KEY_IS_TUTOR_GOV_LANDSCAPE_STATUS, (_isTutorGovLandscapeStatus == true ? 1 : 0));
			}
		}
	}

	public bool isTutorGovGoal {
		get {
			if (!isDataLoaded)  LoadData();
			return _isTutorGovGoal;
		}
		set {
			if (_isTutorGovGoal != value) {
				_isTutorGovGoal = value;
				PlayerPrefs.SetInt(KEY_IS_TUTOR_GOV_GOAL, (_isTutorGovGoal == true ? 1 : 0));
			}
		}
	}

	public bool isTutorGovAdvisors {
		get {
			if (!isDataLoaded)  LoadData();
			return _isTutorGovAdvisors;
		}
		set {
			if (_isTutorGovAdvisors != value) {
				_isTutorGovAdvisors = value;
				PlayerPrefs.SetInt(KEY_IS_TUTOR_GOV_ADVISORS, (_isTutorGovAdvisors == true ? 1 : 0));
			}
		}
	}

	public bool isTutorGovWhiteboard {
		get {
			if (!isDataLoaded)  LoadData();
			return _isTutorGovWhiteboard;
		}
		set {
			if (_isTutorGovWhiteboard != value) {
				_isTutorGovWhiteboard = value;
				PlayerPrefs.SetInt(KEY_IS_TUTOR_GOV_WHITEBOARD, (_isTutorGovWhiteboard == true ? 1 : 0));
			}
		}
	}

	public bool isTutorGovResult {
		get {
			if (!isDataLoaded)  LoadData();
			return _isTutorGovResult;
		}
		set {
			if (_isTutorGovResult != value) {
				_isTutorGovResult = value;
				PlayerPrefs.SetInt(KEY_IS_TUTOR_GOV_RESULT, (_isTutorGovResult == true ? 1 : 0));
			}
		}
	}

	public bool isTutorPlyGoal {
		get {
			if (!isDataLoaded)  LoadData();
			return _isTutorPlyGoal;
		}
		set {
			if (_isTutorPlyGoal != value) {
				_isTutorPlyGoal = value;
				PlayerPrefs.SetInt(KEY_IS_TUTOR_PLY_GOAL, (_isTutorPlyGoal == true ? 1 : 0));
			}
		}
	}

	public bool isTutorPlyRollDice {
		get {
			if (!isDataLoaded)  LoadData();
			return _isTutorPlyRollDice;
		}
		set {
			if (_isTutorPlyRollDice != value) {
				_isTutorPlyRollDice = value;
				PlayerPrefs.SetInt(KEY_IS_TUTOR_PLY_ROLL_DICE, (_isTutorPlyRollDice == true ? 1 : 0));
			}
		}
	}

	public bool isTutorPlyInvest_1 {
		get {
			if (!isDataLoaded)  LoadData();
			return _isTutorPlyInvest_1;
		}
		set {
			if (_isTutorPlyInvest_1 != value) {
				_isTutorPlyInvest_1 = value;
				PlayerPrefs.SetInt(KEY_IS_TUTOR_PLY_INVEST_1, (_isTutorPlyInvest_1 == true ? 1 : 0));
			}
		}
	}

	public bool isTutorPlyInvest_2 {
		get {
			if (!isDataLoaded)  LoadData();
			return _isTutorPlyInvest_2;
		}
		set {
			if (_isTutorPlyInvest_2 != value) {
				_isTutorPlyInvest_2 = value;
				PlayerPrefs.SetInt(KEY_IS_TUTOR_PLY_INVEST_2, (_isTutorPlyInvest_2 == true ? 1 : 0));
			}
		}
	}

	public bool isTutorPlyEndTurn {
		get {
			if (!isDataLoaded)  LoadData();
			return _isTutorPlyEndTurn;
		}
		set {
			if (_isTutorPlyEndTurn != value) {
				_isTutorPlyEndTurn = value;
				PlayerPrefs.SetInt(KEY_IS_TUTOR_PLY_END_TURN, (_isTutorPlyEndTurn == true ? 1 : 0));
			}
		}
	}

	public bool isTutorPlyStats {
		get {
			if (!isDataLoaded)  LoadData();
			return _isTutorPlyStats;
		}
		set {
			if (_isTutorPlyStats != value) {
				_isTutorPlyStats = value;
				PlayerPrefs.SetInt(KEY_IS_TUTOR_PLY_STATS, (_isTutorPlyStats == true ? 1 : 0));
			}
		}
	}

	public bool isTutorPlyReturn {
		get {
			if (!isDataLoaded)  LoadData();
			return _isTutorPlyReturn;
		}
		set {
			if (_isTutorPlyReturn != value) {
				_isTutorPlyReturn = value;
				PlayerPrefs.SetInt(KEY_IS_TUTOR_PLY_RETURN, (_isTutorPlyReturn == true ? 1 : 0));
			}
		}
	}

	public bool isTutorPlyReinvest {
		get {
			if (!isDataLoaded)  LoadData();
			return _isTutorPlyReinvest;
		}
		set {
			if (_isTutorPlyReinvest != value) {
				_isTutorPlyReinvest = value;
				PlayerPrefs.SetInt(KEY_IS_TUTOR_PLY_REINVEST, (_isTutorPlyReinvest == true ? 1 : 0));
			}
		}
	}

	public bool isTutorPly_0_Money {
		get {
			if (!isDataLoaded)  LoadData();
			return _isTutorPly_0_Money;
		}
		set {
			if (_isTutorPly_0_Money != value) {
				_isTutorPly_0_Money = value;
				PlayerPrefs.SetInt(KEY_IS_TUTOR_PLY_0_MONEY, (_isTutorPly_0_Money == true ? 1 : 0));
			}
		}
	}

	public bool isTutorPlyMoneyLoan {
		get {
			if (!isDataLoaded)  LoadData();
			return _isTutorPlyMoneyLoan;
		}
		set {
			if (_isTutorPlyMoneyLoan != value) {
				_isTutorPlyMoneyLoan = value;
				PlayerPrefs.SetInt(KEY_IS_TUTOR_PLY_MONEY_LOAN, (_isTutorPlyMoneyLoan == true ? 1 : 0));
			}
		}
	}

	public bool isTutorPlyAuction_1 {
		get {
			if (!isDataLoaded)  LoadData();
			return _isTutorPlyAuction_1;
		}
		set {
			if (_isTutorPlyAuction_1 != value) {
				_isTutorPlyAuction_1 = value;
				PlayerPrefs.SetInt(KEY_IS_TUTOR_PLY_AUCTION_1, (_isTutorPlyAuction_1 == true ? 1 : 0));
			}
		}
	}

	public bool isTutorPlyAuction_2 {
		get {
			if (!isDataLoaded)  LoadData();
			return _isTutorPlyAuction_2;
		}
		set {
			if (_isTutorPlyAuction_2 != value) {
				_isTutorPlyAuction_2 = value;
				PlayerPrefs.SetInt(KEY_IS_TUTOR_PLY_AUCTION_2, (_isTutorPlyAuction_2 == true ? 1 : 0));
			}
		}
	}

	public bool isTutorPlyDisaster_1 {
		get {
			if (!isDataLoaded)  LoadData();
			return _isTutorPlyDisaster_1;
		}
		set {
			if (_isTutorPlyDisaster_1 != value) {
				_isTutorPlyDisaster_1 = value;
				PlayerPrefs.SetInt(KEY_IS_TUTOR_PLY_DISASTER_1, (_isTutorPlyDisaster_1 == true ? 1 : 0));
			}
		}
	}

	public bool isTutorPlyDisaster_2 {
		get {
			if (!isDataLoaded)  LoadData();
			return _isTutorPlyDisaster_2;
		}
		set {
			if (_isTutorPlyDisaster_2 != value) {
				_isTutorPlyDisaster_2 = value;
				PlayerPrefs.SetInt(KEY_IS_TUTOR_PLY_DISASTER_2, (_isTutorPlyDisaster_2 == true ? 1 : 0));
			}
		}
	}

	public bool isTutorPlyAwards_1 {
		get {
			if (!isDataLoaded)  LoadData();
			return _isTutorPlyAwards_1;
		}
		set {
			if (_isTutorPlyAwards_1 != value) {
				_isTutorPlyAwards_1 = value;
				PlayerPrefs.SetInt(KEY_IS_TUTOR_PLY_AWARDS_1, (_isTutorPlyAwards_1 == true ? 1 : 0));
			}
		}
	}

	public bool isTutorPlyAwards_2 {
		get {
			if (!isDataLoaded)  LoadData();
			return _isTutorPlyAwards_2;
		}
		set {
			if (_isTutorPlyAwards_2 != value) {
				_isTutorPlyAwards_2 = value;
				PlayerPrefs.SetInt(KEY_IS_TUTOR_PLY_AWARDS_2, (_isTutorPlyAwards_2 == true ? 1 : 0));
			}
		}
	}

	public bool isTutorPlyPolicy {
		get {
			if (!isDataLoaded)  LoadData();
			return _isTutorPlyPolicy;
		}
		set {
			if (_isTutorPlyPolicy != value) {
				_isTutorPlyPolicy = value;
				PlayerPrefs.SetInt(KEY_IS_TUTOR_PLY_POLICY, (_isTutorPlyPolicy == true ? 1 : 0));
			}
		}
	}

	public bool isTutorPlyDynamicMarket {
		get {
			if (!isDataLoaded)  LoadData();
			return _isTutorPlyDynamicMarket;
		}
		set {
			if (_isTutorPlyDynamicMarket != value) {
				_isTutorPlyDynamicMarket = value;
				PlayerPrefs.SetInt(KEY_IS_TUTOR_PLY_DYNAMIC_MARKET, (_isTutorPlyDynamicMarket == true ? 1 : 0));
			}
		}
	}

	public bool isTutorPlySuggestPolicy_1 {
		get {
			if (!isDataLoaded)  LoadData();
			return _isTutorPlySuggestPolicy_1;
		}
		set {
			if (_isTutorPlySuggestPolicy_1 != value) {
				_isTutorPlySuggestPolicy_1 = value;
				PlayerPrefs.SetInt(KEY_IS_TUTOR_PLY_SUGGEST_POLICY_1, (_isTutorPlySuggestPolicy_1 == true ? 1 : 0));
			}
		}
	}

	public bool isTutorPlySuggestPolicy_2 {
		get {
			if (!isDataLoaded)  LoadData();
			return _isTutorPlySuggestPolicy_2;
		}
		set {
			if (_isTutorPlySuggestPolicy_2 != value) {
				_isTutorPlySuggestPolicy_2 = value;
				PlayerPrefs.SetInt(KEY_IS_TUTOR_PLY_SUGGEST_POLICY_2, (_isTutorPlySuggestPolicy_2 == true ? 1 : 0));
			}
		}
	}

	public bool isTutorPlyChangeView {
		get {
			if (!isDataLoaded)  LoadData();
			return _isTutorPlyChangeView;
		}
		set {
			if (_isTutorPlyChangeView != value) {
				_isTutorPlyChangeView = value;
				PlayerPrefs.SetInt(KEY_IS_TUTOR_PLY_CHANGE_VIEW, (_isTutorPlyChangeView == true ? 1 : 0));
			}
		}
	}

	public bool isTutorPlyAsset {
		get {
			if (!isDataLoaded)  LoadData();
			return _isTutorPlyAsset;
		}
		set {
			if (_isTutorPlyAsset != value) {
				_isTutorPlyAsset = value;
				PlayerPrefs.SetInt(KEY_IS_TUTOR_PLY_ASSET, (_isTutorPlyAsset == true ? 1 : 0));
			}
		}
	}

	public bool isTutorPlyPlayerOverview_1 {
		get {
			if (!isDataLoaded)  LoadData();
			return _isTutorPlyPlayerOverview_1;
		}
		set {
			if (_isTutorPlyPlayerOverview_1 != value) {
				_isTutorPlyPlayerOverview_1 = value;
				PlayerPrefs.SetInt(KEY_IS_TUTOR_PLY_PLAYER_OVERVIEW_1, (_isTutorPlyPlayerOverview_1 == true ? 1 : 0));
			}
		}
	}

	public bool isTutorPlyPlayerOverview_2 {
		get {
			if (!isDataLoaded)  LoadData();
			return _isTutorPlyPlayerOverview_2;
		}
		set {
			if (_isTutorPlyPlayerOverview_2 != value) {
				_isTutorPlyPlayerOverview_2 = value;
				PlayerPrefs.SetInt(KEY_IS_TUTOR_PLY_PLAYER_OVERVIEW_2, (_isTutorPlyPlayerOverview_2 == true ? 1 : 0));
			}
		}
	}

	public bool isTutorPlyWinner {
		get {
			if (!isDataLoaded)  LoadData();
			return _isTutorPlyWinner;
		}
		set {
			if (_isTutorPlyWinner != value) {
				_isTutorPlyWinner = value;
				PlayerPrefs.SetInt(KEY_IS_TUTOR_PLY_WINNER, (_isTutorPlyWinner == true ? 1 : 0));
			}
		}
	}

	public bool isTutorPlyCooldown_1 {
	    get {
	        if (!isDataLoaded)  LoadData();
	        return _isTutorPlyCooldown_1;
	    }
	    set {
	        if (_isTutorPlyCooldown_1 != value) {
	            _isTutorPlyCooldown_1 = value;
	            PlayerPrefs.SetInt(KEY_IS_TUTOR_PLY_COOLDOWN_1, (_isTutorPlyCooldown_1 == true ? 1 : 0));
	        }
	    }
	}

	public bool isTutorPlyCooldown_2 {
	    get {
	        if (!isDataLoaded)  LoadData();
	        return _isTutorPlyCooldown_2;
	    }
	    set {
	        if (_isTutorPlyCooldown_2 != value) {
	            _isTutorPlyCooldown_2 = value;
	            PlayerPrefs.SetInt(KEY_IS_TUTOR_PLY_COOLDOWN_2, (_isTutorPlyCooldown_2 == true ? 1 : 0));
	        }
	    }
	}
	#endregion

	#region Tutorial Functionality
	/// <summary>
	/// Called when a level is loaded (useful because OnLevelLoaded is not called by Unity.
	/// </summary>
	/// <param name="level"></param>
	void OnLevelWasLoaded(int level)
	{
	    // Duplicate instances that Awake has scheduled for destruction can still get this message,
	    // so only the registered singleton reacts.
	    if (_instance != this) return;

		// Scene names are compared as literal strings, so renaming either scene silently disables
		// this reset; the queue, type and currTutorPopup are left untouched here.
		if (Application.loadedLevelName == "Main Menu")
		{            
            isOnline = false;
            // Clearing this lets the next StartTutorial show a popup at once instead of queueing
            // it behind a popup that belonged to the previous scene.
            isHasActiveTutor = false;
		}
		else if (Application.loadedLevelName == "Demo")
		{
            // Online state is read once per load of this scene, so a change to
            // GameManager.instance.isOnlinePlay after the load is not seen until the scene loads
            // again.
            isOnline = GameManager.instance.isOnlinePlay;
        }
	}
	#endregion

	/// <summary>
	/// Starts the tutorial.
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="args">Arguments.</param>
	public void StartTutorial(TutorType type, params object[] args)
	{
		// Return when online
		if (isOnline)	return;
        
        // Queued when other tutor still active
        if (isHasActiveTutor) {
            // The request is appended as is, with no check for duplicates and without its extra
            // arguments; StopTutorial later replays it through this method with no arguments.
            queuedTutorPopup.Add(type);
            return;
        }

        // Recorded before the switch so TurnOffTrigger knows which flag to clear; this method
        // never checks whether that flag is still pending, as callers decide that.
        this.type = type;

        // Each case either shows the popup immediately or starts a delay coroutine; for delayed
        // cases isHasActiveTutor stays false until the delay ends, so requests arriving during the
        // wait are not queued behind it.
        switch (type)
        {
			#region Tutorial View General
			// Waits delayTutorGenIntro seconds (1 by default) before instantiating, through the
			// coroutine in IEStartTutorialDelayed.
			case TutorType.GEN_INTRO:
				StartTutorialDelayed(prefabTutorGenIntro, delayTutorGenIntro);
				break;
			#endregion

			#region Tutorial View Goverment

			case TutorType.GOV_TURN:				StartTutorial (prefabTutorGovTurn);				break;
			case TutorType.GOV_CREATE_POLICY_1:		StartTutorial (prefabTutorGovCreatePolicy_1);	break;
			case TutorType.GOV_CREATE_POLICY_2:		StartTutorial (prefabTutorGovCreatePolicy_2);	break;
			case TutorType.GOV_SELECT_POLICY_1:		StartTutorial (prefabTutorGovSelectPolicy_1);	break;
			case TutorType.GOV_SELECT_POLICY_2:		StartTutorial (prefabTutorGovSelectPolicy_2);	break;
			case TutorType.GOV_ACTIVE_POLICY:		StartTutorial (prefabTutorGovActivePolicy);		break;
			case TutorType.GOV_END_TURN:			StartTutorial (prefabTutorGovEndTurn);			break;
			case TutorType.GOV_LANDSCAPE_STATUS:	StartTutorial (prefabTutorGovLandscapeStatus);	break;
			case TutorType.GOV_GOAL:				StartTutorial (prefabTutorGovGoal);				break;
			case TutorType.GOV_ADVISORS:			StartTutorial (prefabTutorGovAdvisors);			break;
			case TutorType.GOV_WHITEBOARD:			StartTutorial (prefabTutorGovWhiteboard);		break;
			case TutorType.GOV_RESULT:				StartTutorial (prefabTutorGovResult);			break;

			#endregion

			#region Tutorial View Player
			// Only the player goal, invest 2 and change view popups are delayed: by
			// delayTutorPlyGoal (0.5), delayTutorPlyInvest_2 (0.25) and a fixed 0.5 seconds.
			case TutorType.PLY_GOAL:		StartTutorialDelayed(prefabTutorPlyGoal, delayTutorPlyGoal);	break;
			case TutorType.PLY_ROLL_DICE:	StartTutorial(prefabTutorPlyRollDice);							break;
			case TutorType.PLY_INVEST_1:	StartTutorial(prefabTutorPlyInvest_1);							break;
			case TutorType.PLY_INVEST_2:	StartTutorialDelayed(prefabTutorPlyInvest_2, delayTutorPlyInvest_2);	break;
			case TutorType.PLY_END_TURN:	StartTutorial(prefabTutorPlyEndTurn);							break;
			case TutorType.PLY_STATS:		StartTutorial(prefabTutorPlyStats);								break;
			case TutorType.PLY_RETURN:		StartTutorial(prefabTutorPlyReturn);							break;
			case TutorType.PLY_REINVEST:	StartTutorial(prefabTutorPlyReinvest);							break;
			case TutorType.PLY_0_MONEY:		StartTutorial(prefabTutorPly_0_Money);							break;
			case TutorType.PLY_MONEY_LOAN:	StartTutorial(prefabTutorPlyMoneyLoan);							break;
			case TutorType.PLY_AUCTION_1:	StartTutorial(prefabTutorPlyAuction_1);							break;
			case TutorType.PLY_AUCTION_2:	StartTutorial(prefabTutorPlyAuction_2);							break;
			case TutorType.PLY_DISASTER_1:	StartTutorial(prefabTutorPlyDisaster_1);						break;
			// Reads BoardManager at show time, so the variant reflects whose turn it is when the
			// request is processed, which for a queued request may be later than when it was made.
			case TutorType.PLY_DISASTER_2:
				if (BoardManager.instance.isGovernmentTurn || BoardManager.instance.currentPlayer.isAI)
				{
					StartTutorial(prefabTutorPlyDisaster_2_B);
				}
				else
				{
					StartTutorial(prefabTutorPlyDisaster_2_A);
				}
				break;
                
			case TutorType.PLY_AWARDS_1:	StartTutorial(prefabTutorPlyAwards_1);		break;
			case TutorType.PLY_AWARDS_2:	StartTutorial(prefabTutorPlyAwards_2);		break;
			// The 0.5 second delay is a literal rather than one of the Inspector delay fields, so
			// it cannot be tuned from the Inspector.
			case TutorType.PLY_CHANGE_VIEW:	StartTutorialDelayed(prefabTutorPlyChangeView, 0.5f);	break;
			case TutorType.PLY_POLICY:		StartTutorial(prefabTutorPlyPolicy);						break;
			case TutorType.PLY_DYNAMIC_MARKET:	StartTutorial(prefabTutorPlyDynamicMarket);				break;
			// Requires a bool as the first extra argument: true picks variant A and false picks B.
			// A missing argument throws IndexOutOfRangeException, which also happens when this
			// type is replayed from the queue without arguments.
			case TutorType.PLY_SUGGEST_POLICY_1:
				if ((bool)args[0])	StartTutorial(prefabTutorPlySuggestPolicy_1_A);
				else				StartTutorial(prefabTutorPlySuggestPolicy_1_B);
				break;
			case TutorType.PLY_SUGGEST_POLICY_2:	StartTutorial(prefabTutorPlySuggestPolicy_2);				break;
			case TutorType.PLY_ASSET:			StartTutorial(prefabTutorPlyAsset);							break;
			case TutorType.PLY_PLAYER_OVERVIEW_1:	StartTutorial(prefabTutorPlyPlayerOverview_1);				break;
			case TutorType.PLY_PLAYER_OVERVIEW_2:	StartTutorial(prefabTutorPlyPlayerOverview_2);				break;
			case TutorType.PLY_WINNER:			StartTutorial(prefabTutorPlyWinner);						break;
			case TutorType.PLY_COOLDOWN_1:     StartTutorial(prefabTutorPlyCooldown_1);						break;
			case TutorType.PLY_COOLDOWN_2:     StartTutorial(prefabTutorPlyCooldown_2);						break;
			#endregion

			// NONE and any value without a case leave type set but show nothing, so
			// isHasActiveTutor stays false and the next request is shown directly.
			case TutorType.NONE:
				break;

			default:
				break;
		}        
	}

	/// <summary>
	/// Shows a popup immediately: it marks a tutorial as active, asks GameManager to stop time, and
	/// instantiates the prefab at the prefab's own position and rotation without a parent.
	/// </summary>
	void StartTutorial (GameObject prefab)
	{
		// With no prefab assigned, nothing becomes active and currTutorPopup stays null, so
		// StopTutorial will return early and this type's flag is never cleared.
		if (prefab == null)	return;

		// Set before instantiating, so any StartTutorial call made while the popup exists goes
		// into the queue.
		isHasActiveTutor = true;
        GameManager.instance.TimeChangeToZero();
		currTutorPopup = Instantiate(prefab, prefab.transform.position, prefab.transform.rotation) as GameObject;
	}

	/// <summary>
	/// The coroutine runs on this persistent object, so scene changes do not stop a pending delay.
	/// </summary>
	void StartTutorialDelayed (GameObject prefab, float delay) {
        StartCoroutine(IEStartTutorialDelayed(prefab, delay));
	}

	IEnumerator IEStartTutorialDelayed (GameObject prefab, float delay) {
        // WaitForSeconds follows scaled time, so if time has been stopped when this starts, the
        // popup waits until time runs again.
        yield return new WaitForSeconds(delay);
		StartTutorial(prefab);
	}

	/// <summary>
	/// Stops the tutorial.
	/// </summary>
	public void StopTutorial ()
	{
		// Without a live popup this returns at once, leaving the type, the flags and the queue
		// unchanged.
		if (currTutorPopup == null)	return;

        // Cleared before the queue is replayed below so the dequeued request is shown instead of
        // being queued again.
        isHasActiveTutor = false;
        Destroy(currTutorPopup.gameObject);
        // Must run while type still names the popup being closed; the queue handling below
        // replaces type.
        TurnOffTrigger();
		currTutorPopup = null;
        // Restores time before the next popup starts, and that popup then stops time again through
        // the private StartTutorial.
        GameManager.instance.TimeChangeBack();

		// First-in, first-out: queuedTutorPopup[0] is the oldest request. For example, if
		// PLY_STATS and then PLY_RETURN were queued while a popup was open, closing it shows
		// PLY_STATS, and closing that shows PLY_RETURN.
		if (queuedTutorPopup.Count > 0) {
			TutorType t = queuedTutorPopup [0];
			queuedTutorPopup.RemoveAt (0);
			StartTutorial(t);
		}
        else
        {
        	// Back to the idle value when nothing is waiting, so a later StopTutorial with no
        	// popup does not clear a stale flag.
        	type = TutorType.NONE;
        }
	}

	/// <summary>
	/// Records that the popup for the current type has been seen, by persisting its flag as false,
	/// after updating the summary flag.
	/// </summary>
	void TurnOffTrigger()
	{
		// Reading isTutorAlreadyShowed loads all flags first if needed, so the setters below
		// compare against stored values.
		if (!isTutorAlreadyShowed)
		{
			// Evaluated before the switch below clears the current type's flag, so the flag of the
			// popup that is closing still counts. Once stored as true, this summary is not
			// recomputed by this method.
			isTutorAlreadyShowed = (
				   isTutorGenIntro
				&& isTutorGovTurn
				&& isTutorGovCreatePolicy_1	
				&& isTutorGovCreatePolicy_2	
				&& isTutorGovSelectPolicy_1	
				&& isTutorGovSelectPolicy_2	
				&& isTutorGovActivePolicy	
				&& isTutorGovEndTurn
				&& isTutorGovLandscapeStatus
				&& isTutorGovGoal
				&& isTutorGovAdvisors
				&& isTutorGovWhiteboard
				&& isTutorGovResult
				&& isTutorPlyGoal
				&& isTutorPlyRollDice
				&& isTutorPlyInvest_1
				&& isTutorPlyInvest_2
				&& isTutorPlyEndTurn
				&& isTutorPlyStats
				&& isTutorPlyReturn
				&& isTutorPlyReinvest
				&& isTutorPly_0_Money
				&& isTutorPlyMoneyLoan
				&& isTutorPlyAuction_1
				&& isTutorPlyAuction_2
				&& isTutorPlyDisaster_1
				&& isTutorPlyDisaster_2
				&& isTutorPlyAwards_1
				&& isTutorPlyAwards_2
				&& isTutorPlyPolicy
				&& isTutorPlyDynamicMarket
				&& isTutorPlySuggestPolicy_1
				&& isTutorPlySuggestPolicy_2
				&& isTutorPlyChangeView
				&& isTutorPlyAsset
				&& isTutorPlyPlayerOverview_1
				&& isTutorPlyPlayerOverview_2
				&& isTutorPlyWinner
			    && isTutorPlyCooldown_1
			    && isTutorPlyCooldown_2
			);
		}

        // A single flag per type is cleared even where two prefab variants exist, so seeing either
        // disaster 2 variant or either suggest policy 1 variant clears the same flag.
        switch (type)
		{
			#region General
            // Each assignment goes through the property setter, which writes 0 to PlayerPrefs only
            // if the flag was still true.
            case TutorType.GEN_INTRO:                 isTutorGenIntro = false;                 break;
			#endregion

			#region Government
            case TutorType.GOV_TURN:                 isTutorGovTurn = false;                  break;
            case TutorType.GOV_CREATE_POLICY_1:      isTutorGovCreatePolicy_1 = false;        break;
            case TutorType.GOV_CREATE_POLICY_2:      isTutorGovCreatePolicy_2 = false;        break;
            case TutorType.GOV_SELECT_POLICY_1:      isTutorGovSelectPolicy_1 = false;        break;
            case TutorType.GOV_SELECT_POLICY_2:      isTutorGovSelectPolicy_2 = false;        break;
            case TutorType.GOV_ACTIVE_POLICY:        isTutorGovActivePolicy = false;          break;
            case TutorType.GOV_END_TURN:             isTutorGovEndTurn = false;                    break;
            case TutorType.GOV_LANDSCAPE_STATUS:     isTutorGovLandscapeStatus = false;       break;
            case TutorType.GOV_GOAL:                 isTutorGovGoal = false;                  break;
            case TutorType.GOV_ADVISORS:             isTutorGovAdvisors = false;              break;
            case TutorType.GOV_WHITEBOARD:           isTutorGovWhiteboard = false;            break;
            case TutorType.GOV_RESULT:               isTutorGovResult = false;                    break;
			#endregion

			#region Player
            case TutorType.PLY_GOAL:	             isTutorPlyGoal = false;	            break;
            case TutorType.PLY_ROLL_DICE:	         isTutorPlyRollDice = false;	            break;
            case TutorType.PLY_INVEST_1:	         isTutorPlyInvest_1 = false;	            break;
            case TutorType.PLY_INVEST_2:	         isTutorPlyInvest_2 = false;	            break;
            case TutorType.PLY_END_TURN:	         isTutorPlyEndTurn = false;	                break;
            case TutorType.PLY_STATS:		         isTutorPlyStats = false;	            break;
            case TutorType.PLY_RETURN:		         isTutorPlyReturn = false;	            break;
            case TutorType.PLY_REINVEST:	         isTutorPlyReinvest = false;	            break;
            case TutorType.PLY_0_MONEY:	             isTutorPly_0_Money = false;	            break;
            case TutorType.PLY_MONEY_LOAN:	         isTutorPlyMoneyLoan = false;	            break;
            case TutorType.PLY_AUCTION_1:	         isTutorPlyAuction_1 = false;	            break;
            case TutorType.PLY_AUCTION_2:	         isTutorPlyAuction_2 = false;	            break;
            case TutorType.PLY_DISASTER_1:	         isTutorPlyDisaster_1 = false;	            break;
            case TutorType.PLY_DISASTER_2:	         isTutorPlyDisaster_2 = false;	            break;
            case TutorType.PLY_AWARDS_1:	         isTutorPlyAwards_1 = false;	            break;
            case TutorType.PLY_AWARDS_2:	         isTutorPlyAwards_2 = false;	            break;

            case TutorType.PLY_POLICY:	             isTutorPlyPolicy = false;	            break;
            case TutorType.PLY_DYNAMIC_MARKET:	     isTutorPlyDynamicMarket = false;	            break;
            case TutorType.PLY_SUGGEST_POLICY_1:	 isTutorPlySuggestPolicy_1 = false;	            break;
            case TutorType.PLY_SUGGEST_POLICY_2:	 isTutorPlySuggestPolicy_2 = false;	            break;

            case TutorType.PLY_CHANGE_VIEW:	         isTutorPlyChangeView = false;	            break;
            case TutorType.PLY_ASSET:	             isTutorPlyAsset = false;	            break;
            case TutorType.PLY_PLAYER_OVERVIEW_1:	 isTutorPlyPlayerOverview_1 = false;    break;
            case TutorType.PLY_PLAYER_OVERVIEW_2:	 isTutorPlyPlayerOverview_2 = false;    break;
            case TutorType.PLY_WINNER:	             isTutorPlyWinner = false;	            break;
            case TutorType.PLY_COOLDOWN_1:	         isTutorPlyCooldown_1 = false;	            break;
            case TutorType.PLY_COOLDOWN_2:	         isTutorPlyCooldown_2 = false;	            break;
			#endregion

			// NONE and unlisted values clear nothing, which is what happens when a popup closes
			// after its type was overwritten to NONE.
			case TutorType.NONE:
				break;

			default:
				break;
		}
	}

	/// <summary>
	/// Sets every per-tutorial flag to the given value, with true making all of them pending again
	/// and false marking all of them as seen; the summary flag is left as it is.
	/// </summary>
	public void SetTriggerTutorial(bool isActive)
	{
		// Loads first so that each setter compares against the stored value; otherwise a setter
		// that sees an initial false would skip writing false, and a later load would bring back
		// the stored 1.
		if (!isDataLoaded) LoadData();
		#region General
		isTutorGenIntro = isActive;
		#endregion

		#region Government
		isTutorGovTurn = isActive;
		isTutorGovCreatePolicy_1 = isActive;
		isTutorGovCreatePolicy_2 = isActive;
		isTutorGovSelectPolicy_1 = isActive;
		isTutorGovSelectPolicy_2 = isActive;
		isTutorGovActivePolicy = isActive;
		isTutorGovEndTurn = isActive;
		isTutorGovLandscapeStatus = isActive;
		isTutorGovGoal = isActive;
		isTutorGovAdvisors = isActive;
		isTutorGovWhiteboard = isActive;
		isTutorGovResult = isActive;
		#endregion

		#region Player
		isTutorPlyGoal = isActive;
		isTutorPlyRollDice = isActive;
		isTutorPlyInvest_1 = isActive;
		isTutorPlyInvest_2 = isActive;
		isTutorPlyEndTurn = isActive;
		isTutorPlyStats = isActive;
		isTutorPlyReturn = isActive;
		isTutorPlyReinvest = isActive;
		isTutorPly_0_Money = isActive;
		isTutorPlyMoneyLoan = isActive;
		isTutorPlyAuction_1 = isActive;
		isTutorPlyAuction_2 = isActive;
		isTutorPlyDisaster_1 = isActive;
		isTutorPlyDisaster_2 = isActive;
		isTutorPlyAwards_1 = isActive;
		isTutorPlyAwards_2 = isActive;
		isTutorPlyPolicy = isActive;
		isTutorPlyDynamicMarket = isActive;
		isTutorPlySuggestPolicy_1 = isActive;
		isTutorPlySuggestPolicy_2 = isActive;
		isTutorPlyChangeView = isActive;
		isTutorPlyAsset = isActive;
		isTutorPlyPlayerOverview_1 = isActive;
		isTutorPlyPlayerOverview_2 = isActive;
		isTutorPlyWinner = isActive;
        isTutorPlyCooldown_1 = isActive;
        isTutorPlyCooldown_2 = isActive;
        #endregion
    }

    /// <summary>
    /// Reads every flag from PlayerPrefs into its field and marks the data as loaded, overwriting
    /// any in-memory value that a setter changed before the first load.
    /// </summary>
    void LoadData()
	{
		// Any stored value other than 0 reads as true, so a stray value such as 2 behaves like 1.
		_isTutorAlreadyShowed = PlayerPrefs.GetInt(KEY_IS_TUTOR_ALREADY_SHOWED, 0) == 0 ? false : true;
		// Per-tutorial flags default to 1 when their key is absent, so on a fresh install every
		// tutorial starts as pending.
		_isTutorGenIntro = PlayerPrefs.GetInt(KEY_IS_TUTOR_GEN_INTRO, 1) == 0 ? false : true;
		_isTutorGovTurn = PlayerPrefs.GetInt(KEY_IS_TUTOR_GOV_TURN, 1) == 0 ? false : true;
		_isTutorGovCreatePolicy_1 = PlayerPrefs.GetInt(KEY_IS_TUTOR_GOV_CREATE_POLICY_1, 1) == 0 ? false : true;
		_isTutorGovCreatePolicy_2 = PlayerPrefs.GetInt(KEY_IS_TUTOR_GOV_CREATE_POLICY_2, 1) == 0 ? false : true;
		_isTutorGovSelectPolicy_1 = PlayerPrefs.GetInt(KEY_IS_TUTOR_GOV_SELECT_POLICY_1, 1) == 0 ? false : true;
		_isTutorGovSelectPolicy_2 = PlayerPrefs.GetInt(KEY_IS_TUTOR_GOV_SELECT_POLICY_2, 1) == 0 ? false : true;
		_isTutorGovActivePolicy = PlayerPrefs.GetInt(KEY_IS_TUTOR_GOV_ACTIVE_POLICY, 1) == 0 ? false : true;
		_isTutorGovEndTurn = PlayerPrefs.GetInt(KEY_IS_TUTOR_GOV_END_TURN, 1) == 0 ? false : true;
		_isTutorGovLandscapeStatus = PlayerPrefs.GetInt(KEY_IS_TUTOR_GOV_LANDSCAPE_STATUS, 1) == 0 ? false : true;
		_isTutorGovGoal = PlayerPrefs.GetInt(KEY_IS_TUTOR_GOV_GOAL, 1) == 0 ? false : true;
		_isTutorGovAdvisors = PlayerPrefs.GetInt(KEY_IS_TUTOR_GOV_ADVISORS, 1) == 0 ? false : true;
		_isTutorGovWhiteboard = PlayerPrefs.GetInt(KEY_IS_TUTOR_GOV_WHITEBOARD, 1) == 0 ? false : true;
		_isTutorGovResult = PlayerPrefs.GetInt(KEY_IS_TUTOR_GOV_RESULT, 1) == 0 ? false : true;
		_isTutorPlyGoal = PlayerPrefs.GetInt(KEY_IS_TUTOR_PLY_GOAL, 1) == 0 ? false : true;
		_isTutorPlyRollDice = PlayerPrefs.GetInt(KEY_IS_TUTOR_PLY_ROLL_DICE, 1) == 0 ? false : true;
		_isTutorPlyInvest_1 = PlayerPrefs.GetInt(KEY_IS_TUTOR_PLY_INVEST_1, 1) == 0 ? false : true;
		_isTutorPlyInvest_2 = PlayerPrefs.GetInt(KEY_IS_TUTOR_PLY_INVEST_2, 1) == 0 ? false : true;
		_isTutorPlyEndTurn = PlayerPrefs.GetInt(KEY_IS_TUTOR_PLY_END_TURN, 1) == 0 ? false : true;
		_isTutorPlyStats = PlayerPrefs.GetInt(KEY_IS_TUTOR_PLY_STATS, 1) == 0 ? false : true;
		_isTutorPlyReturn = PlayerPrefs.GetInt(KEY_IS_TUTOR_PLY_RETURN, 1) == 0 ? false : true;
		_isTutorPlyReinvest = PlayerPrefs.GetInt(KEY_IS_TUTOR_PLY_REINVEST, 1) == 0 ? false : true;
		_isTutorPly_0_Money = PlayerPrefs.GetInt(KEY_IS_TUTOR_PLY_0_MONEY, 1) == 0 ? false : true;
		_isTutorPlyMoneyLoan = PlayerPrefs.GetInt(KEY_IS_TUTOR_PLY_MONEY_LOAN, 1) == 0 ? false : true;
		_isTutorPlyAuction_1 = PlayerPrefs.GetInt(KEY_IS_TUTOR_PLY_AUCTION_1, 1) == 0 ? false : true;
		_isTutorPlyAuction_2 = PlayerPrefs.GetInt(KEY_IS_TUTOR_PLY_AUCTION_2, 1) == 0 ? false : true;
		_isTutorPlyDisaster_1 = PlayerPrefs.GetInt(KEY_IS_TUTOR_PLY_DISASTER_1, 1) == 0 ? false : true;
		_isTutorPlyDisaster_2 = PlayerPrefs.GetInt(KEY_IS_TUTOR_PLY_DISASTER_2, 1) == 0 ? false : true;
		_isTutorPlyAwards_1 = PlayerPrefs.GetInt(KEY_IS_TUTOR_PLY_AWARDS_1, 1) == 0 ? false : true;
		_isTutorPlyAwards_2 = PlayerPrefs.GetInt(KEY_IS_TUTOR_PLY_AWARDS_2, 1) == 0 ? false : true;
		_isTutorPlyPolicy = PlayerPrefs.GetInt(KEY_IS_TUTOR_PLY_POLICY, 1) == 0 ? false : true;
		_isTutorPlyDynamicMarket = PlayerPrefs.GetInt(KEY_IS_TUTOR_PLY_DYNAMIC_MARKET, 1) == 0 ? false : true;
		_isTutorPlySuggestPolicy_1 = PlayerPrefs.GetInt(KEY_IS_TUTOR_PLY_SUGGEST_POLICY_1, 1) == 0 ? false : true;
		_isTutorPlySuggestPolicy_2 = PlayerPrefs.GetInt(KEY_IS_TUTOR_PLY_SUGGEST_POLICY_2, 1) == 0 ? false : true;
		_isTutorPlyChangeView = PlayerPrefs.GetInt(KEY_IS_TUTOR_PLY_CHANGE_VIEW, 1) == 0 ? false : true;
		_isTutorPlyAsset = PlayerPrefs.GetInt(KEY_IS_TUTOR_PLY_ASSET, 1) == 0 ? false : true;
		_isTutorPlyPlayerOverview_1 = PlayerPrefs.GetInt(KEY_IS_TUTOR_PLY_PLAYER_OVERVIEW_1, 1) == 0 ? false : true;
		_isTutorPlyPlayerOverview_2 = PlayerPrefs.GetInt(KEY_IS_TUTOR_PLY_PLAYER_OVERVIEW_2, 1) == 0 ? false : true;
		_isTutorPlyWinner = PlayerPrefs.GetInt(KEY_IS_TUTOR_PLY_WINNER, 1) == 0 ? false : true;
        _isTutorPlyCooldown_1 = PlayerPrefs.GetInt(KEY_IS_TUTOR_PLY_COOLDOWN_1, 1) == 0 ? false : true;
        _isTutorPlyCooldown_2 = PlayerPrefs.GetInt(KEY_IS_TUTOR_PLY_COOLDOWN_2, 1) == 0 ? false : true;
        // Set last, after all fields are filled; no getter reloads the data after this.
        isDataLoaded = true;
	}
}
