/*
 * Keeps one persistent instance that carries match settings between scenes: player count and
 * names, game mode flags, avatars, government goals, turn counts and speeds. Awake keeps the first
 * instance alive across scene loads and destroys later copies. On the first run, Start loads the
 * Data scene additively and then the main menu after a two-second delay. The class also holds a
 * stack of saved time scales, a random online name generator and wrappers that forward design
 * events to the analytics API.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; the instance getter only returns it and never creates one.
    /// </summary>
    private static GameManager _instance;
    /// <summary>
    /// Static, so it survives scene loads; Start clears it after the first load, so later Start
    /// calls do not reload the menu.
    /// </summary>
    public static bool loadMainMenu = true;
    
    public bool isSinglePlayer = false;
    /// <summary>
    /// Together with isSinglePlayer this encodes three modes: single player when isSinglePlayer is
    /// set, local multiplayer when both are clear, and online when only this one is set.
    /// </summary>
    bool _isOnlinePlay = false;
    public string[] playerNames;
    public string mainMenuScene = "Main Menu";
    public string gameScene = "Demo";
    
    public string onlineName = string.Empty;
    
    
    [SerializeField]
    int _playerNumber = 4;
    public int onlinePlayerIndex = -1;
    /// <summary>
    /// Five flags, matching the lengths of playerNames and IsConnectedPlayers.
    /// </summary>
    public bool[] multiplayerHumanConfig = new bool[] { true, true, true, true, false };
    public int mapIdx = -1;
    
    public bool isGovInPlay = true;
    public bool[] govGoals = new bool[6];
    public int gameTurn = 15, gameTurnDuration = 30,
        aiDifficulty = 1;
    public int govGoalType = 0;
    
    public int moveSpeed = 0, buildSpeed = 0;
    public static class MOVE_SPEED { public const int NORMAL = 0, FAST = 1, INSTANT = 2; }
    public GameObject[] avatars;
    
    public bool[] IsConnectedPlayers = new bool[] {  true,true,true,true,true, };
    public int[] playerAvatarIndexes = new int[4];
    public Color32[] playerAvatarColors = new Color32[4];
    
    // are players join game yet?
    public bool[] isJoinGame = new bool[] { true, false, false, false };
    public string[] playerPhotoName = new string[4];
    
    public static GameManager instance
    {
        get
        {
            if (_instance == null)
            {
                
            }
            return _instance;
        }
    }
    
    //post: playerNumber is between 2 to 4
    public int playerNumber
    {
        get
        {
            return _playerNumber;
        }
        set
        {
            // Out-of-range values are clamped rather than rejected: setting 5 stores 4 and setting
            // 1 stores 2.
            _playerNumber = Mathf.Clamp(value, 2, 4);
        }
    }

    //time security operation: change control to 0
    public List<float> savedTimeScale = new List<float>();

    //time scale to zero
    [ContextMenu("Change Time To Zero")]
    public void TimeChangeToZero()
    {
        // Each change pushes the current scale first, so TimeChangeBack undoes changes in reverse
        // order. Starting from 1, Fast then Zero leaves the stack at [1, 3]. Two TimeChangeBack
        // calls then restore 3 and then 1, and a third logs an error.
        savedTimeScale.Add(Time.timeScale);
        Time.timeScale = 0;
    }

    //time scale to instant
    [ContextMenu("Change Time To Instant")]
    public void TimeChangeToInstant()
    {
        savedTimeScale.Add(Time.timeScale);
        Time.timeScale = 30;
    }

    //time scale to fast
    [ContextMenu("Change Time To Fast")]
    public void TimeChangeToFast()
    {
        savedTimeScale.Add(Time.timeScale);
        Time.timeScale = 3;
    }

    //time scale to normal
    [ContextMenu("Change Time To Normal")]
    public void TimeChangeToNormal()
    {
        savedTimeScale.Add(Time.timeScale);
        Time.timeScale = 1;
    }

    //restore the last saved time scale
    [ContextMenu("Change Time To Slow Motion")]
    public void TimeChangeBack()
    {
        // Pops the most recent entry; on an empty stack it logs an error and leaves Time.timeScale
        // unchanged.
        int lastIdx = savedTimeScale.Count - 1;
        if (lastIdx < 0)
        {
            Debug.LogError("Don't have any saved time scale");
            return;
        }
        Time.timeScale = savedTimeScale[lastIdx];
        savedTimeScale.RemoveAt(lastIdx);
    }

    //post: isSinglePlayer == !value && _isOnlinePlay == !value
    public bool isMultiplayer
    {
        get
        {
            // True only when neither single player nor online play is set, which means local play.
            return !isSinglePlayer && !_isOnlinePlay;
        }
        set
        {
            // Setting false sets both flags, which reads back as single player; setting true
            // clears both, which reads back as local multiplayer.
            isSinglePlayer = !value;
            _isOnlinePlay = !value;
        }
    }

    //post: isSinglePlayer = (value == false)
    public bool isOnlinePlay
    {
        get
        {
            return !isSinglePlayer && _isOnlinePlay;
        }
        set
        {
            // Setting false selects single player; setting true selects online play.
            isSinglePlayer = !value;
            _isOnlinePlay = value;
        }
    }
    
    
    #region MAIN_MONOS

    //pre: NA
    // post: Singleton instance is made and available for access
    void Awake()
    {
        // Keeps the application running while it does not have focus.
        if (Application.runInBackground == false)
            Application.runInBackground = true;
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
            
            // Default names for the four player slots, with the government in the fifth slot.
            playerNames = new string[] {  "Actor A",  "Actor B",  "Actor C",  "Actor D",  "The Government" };
        }
        else if (this != _instance)
        {
            // Any later copy is destroyed, so only the first instance stays.
            Destroy(gameObject);
        }

        // Runs for every instance, including a duplicate about to be destroyed, and resets all
        // five connection flags to true.
        IsConnectedPlayers = new bool[] {  true,true,true,true,true, };
    }

    void Start()
    {
        // The init listener is registered before Init is called, so FBReady receives the init
        // event.
        if (!SPFacebook.instance.IsInited)
        {
            SPFacebook.instance.addEventListener("facebook_inited", FBReady);
            SPFacebook.instance.Init();
        }


        for (int i = 0; i < playerAvatarIndexes.Length; ++i)
        {
            // Integer Random.Range excludes its upper bound, so each index is a valid avatars slot
            // when avatars is not empty.
            playerAvatarIndexes[i] = Random.Range(0, avatars.Length);
            playerAvatarColors[i] = new Color32(1, 1, 1, 0);
        }

        if (loadMainMenu == true)
        {
            // The Data scene is added on top of the current one, and the menu load waits two
            // seconds in DelayedLoadLevel.
            Application.LoadLevelAdditive("Data");
            StartCoroutine(DelayedLoadLevel());

            loadMainMenu = false;
        }
        // Start resets the turn count to 15.
        gameTurn = 15;
    }
    
    private IEnumerator DelayedLoadLevel()
    {
        yield return new WaitForSeconds(2f);
        LevelLoader.LoadLevelWithLoading(mainMenuScene);
    }
    
    public void FBReady(CEvent e)
    {
        if (SPFacebook.instance.IsInited)
        {
            // The install is reported only once initialisation has finished.
            FB.PublishInstall(null);
        }
    }

    void Update()
    {
    }
    
    #endregion
    /// <summary>
    /// Builds a pronounceable name of 6 to 11 letters by alternating consonant and vowel, starting
    /// with a consonant. It then appends 0 to 3 random digits, so a 6-letter draw with 2 digits has
    /// the shape "bakoti" followed by "42".
    /// </summary>
    public string GetRandomName()
    {
        char[] con = new char[] { 'b','c','d','f','g','h','j','k','l','m','n','p','q','r','s','t','v','w','x','y','z' };
        char[] vow = new char[] { 'a','i','u','e','o' };
        
        int length = Random.Range(6, 12);
        string name = string.Empty;
        for (int i = 0; i < length; ++i)
        {
            if (i % 2 == 0)
                name += con[Random.Range(0, con.Length)];
            else
                name += vow[Random.Range(0, vow.Length)];
        }
        
        length = Random.Range(0, 4);
        for (int i = 0; i < length; ++i)
        {
            // Random.Range(0, 10) gives a digit from 0 to 9, which is appended as text.
            name += Random.Range(0, 10);
        }
        
        return name;
    }
    
    public void InitOnlineName()
    {
        onlineName = GetRandomName();
    }
    
    public void SendAnalytics(string eventName, float eventValue)
    {
        // Forwards a named design event with a numeric value to the analytics API; the overload
        // below sends the name alone.
        GA.API.Design.NewEvent(eventName, eventValue);
    }
    
    public void SendAnalytics(string eventName)
    {
        GA.API.Design.NewEvent(eventName);
    }
}
