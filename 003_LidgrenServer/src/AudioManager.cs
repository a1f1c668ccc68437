/*
 * Holds the mute settings for background music and sound effects, saved in PlayerPrefs, and the
 * volume percentages derived from them (0 when muted, 1 otherwise). Setting a mute flag updates
 * its percentage and notifies subscribers through setVolBGM or setVolSFX. AudioReference
 * components subscribe to these delegates. The click and confirm sounds scale by the SFX
 * percentage.
 */
using System;
using UnityEngine;

public class AudioManager : MonoBehaviour {

    #region CONSTS
    public const string TAG_SFX_CLICK = "ButtonClick";
    public const string TAG_SFX_CONFIRM = "ButtonConfirm";

    /// <summary>
    /// Each key stores 1 for muted and 0 otherwise; a missing key reads as unmuted.
    /// </summary>
    private const string KEY_BGM = "key_is_mute_bgm";
    private const string KEY_SFX = "key_is_mute_sfx";
    #endregion

    #region ACTIONS
    public delegate void SetVolBGM(float volPercentage);
    public SetVolBGM setVolBGM;

    public delegate void SetVolSFX(float volPercentage);
    public SetVolSFX setVolSFX;
    #endregion

    #region FIELDS
    [Header("General Sound Clip")]
    public AudioClip clipClick;
    public AudioClip clipConfirm;

    private static AudioManager _instance;
    #endregion

    #region PROPERTIES

    #region INSTANCE
    /// <summary>
    /// Finds an existing AudioManager on first use and keeps it across scene loads; it never
    /// creates one.
    /// </summary>
    public static AudioManager Instance {
        get {
            if(_instance == null) {
                _instance = FindObjectOfType<AudioManager>();
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }
    #endregion

    #region IS_MUTE_BGM
    private bool _isMuteBGM;
    /// <summary>
    /// The getter loads saved settings on first read; the setter acts only on a change, setting the
    /// percentage, notifying subscribers and saving the flag.
    /// </summary>
    public bool isMuteBGM {
        get { 
            if(!isDataLoaded) { LoadData(); }
            return _isMuteBGM; 
        }
        set {
            if(_isMuteBGM != value) {
                _isMuteBGM = value;

                volPercentageBGM = value ? 0f : 1f;
                if(setVolBGM != null) { setVolBGM(volPercentageBGM); }

                PlayerPrefs.SetInt(KEY_BGM, _isMuteBGM ? 1 : 0);
            }
        }
    }
    #endregion

    #region IS_MUTE_SFX
    private bool _isMuteSFX;
    public bool isMuteSFX {
        get { 
            if(!isDataLoaded) { LoadData(); }
            return _isMuteSFX; 
        }
        set {
            if(_isMuteSFX != value) {
                _isMuteSFX = value;

                volPercentageSFX = value ? 0f : 1f;
                if(setVolSFX != null) { setVolSFX(volPercentageSFX); }
                // Sound effects also drive NGUI's global UI sound volume.
                NGUITools.soundVolume = volPercentageSFX;

                PlayerPrefs.SetInt(KEY_SFX, _isMuteSFX ? 1 : 0);
            }
        }
    }
    #endregion

    #endregion

    #region UNITY_METHODS
    /// <summary>
    /// The first instance is kept; later copies destroy their own object, so one manager survives
    /// scene changes.
    /// </summary>
    void Awake() {
        if(_instance == null) {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        } else {
            if(this != _instance) { Destroy(gameObject); }
        }
    }
    #endregion

    #region METHODS
    [Header("Master Volume")]
    [Range(0f, 1f)]
    public float volPercentageBGM = 1f;
    [Range(0f, 1f)]
    public float volPercentageSFX = 1f;

    #region PLAYABLE_AUDIO
    [Header("General Sound Volume")]
    [Range(0f, 1f)]
    public float volClick = 1f;
    [Range(0f, 1f)]
    public float volConfirm = 1f;

    public void PlayClick() {
        // Volume is the per-clip volume times the SFX percentage, played at the world origin.
        if(!isMuteSFX) { AudioSource.PlayClipAtPoint(clipClick, Vector3.zero, volClick * volPercentageSFX); }
    }

    public void PlayConfirm() {
        if(!isMuteSFX) { AudioSource.PlayClipAtPoint(clipConfirm, Vector3.zero, volConfirm * volPercentageSFX); }
    }
    #endregion

    #region IO
    [HideInInspector]
    public bool isDataLoaded = false;

    /// <summary>
    /// Notifies no subscribers; AudioReference reads the percentages itself when it subscribes.
    /// </summary>
    public void LoadData() {
        _isMuteBGM = PlayerPrefs.GetInt(KEY_BGM, 0) == 0 ? false : true;
        _isMuteSFX = PlayerPrefs.GetInt(KEY_SFX, 0) == 0 ? false : true;

        volPercentageBGM = _isMuteBGM ? 0f : 1f;
        volPercentageSFX = _isMuteSFX ? 0f : 1f;

        isDataLoaded = true;
    }
    #endregion
    #endregion
}
