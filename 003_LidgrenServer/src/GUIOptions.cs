/*
 * Runs the options dialog. OnEnable sets the sound and move-speed toggles from AudioManager and
 * GameManager. Close and Confirm both hide this UI and re-enable the previous one, but only
 * Confirm writes the toggle states back.
 */
using UnityEngine;

public class GUIOptions : MonoBehaviour
{
    [Header("UI Utility")]
    public UIUtility uiUtilMe;
    public UIUtility uiUtilPrev;

    [Header("UI Button General")]
    public UIButton btnClose;
    public UIButton btnConfirm;

    [Header("UI SFX")]
    public UIToggle btnSFXOn;
    public UIToggle btnSFXOff;


    [Header("UI BGM")]
    public UIToggle btnBGMOn;
    public UIToggle btnBGMOff;

    [Header("UI Move Speed")]
    public UIToggle btnMoveNormal;
    public UIToggle btnMoveFast;
    public UIToggle btnMoveInstant;

    [Header("UI Building Animation")]
    public UIToggle btnBuildNormal;
    public UIToggle btnBuildFast;
    public UIToggle btnBuildInstant;

    void OnEnable()
    {
        // Each On/Off pair is set from one flag, so exactly one toggle of the pair starts checked.
        btnSFXOn.value = !AudioManager.Instance.isMuteSFX;
        btnSFXOff.value = AudioManager.Instance.isMuteSFX;
        btnBGMOn.value = !AudioManager.Instance.isMuteBGM;
        btnBGMOff.value = AudioManager.Instance.isMuteBGM;

        btnMoveNormal.value = GameManager.instance.moveSpeed == GameManager.MOVE_SPEED.NORMAL;
        btnMoveFast.value = GameManager.instance.moveSpeed == GameManager.MOVE_SPEED.FAST;
        btnMoveInstant.value = GameManager.instance.moveSpeed == GameManager.MOVE_SPEED.INSTANT;
    }

    public void Close()
    {
        uiUtilMe.Disable();
        uiUtilPrev.Enable();
    }

    public void Confirm()
    {
        uiUtilMe.Disable();
        uiUtilPrev.Enable();

        // The mute flags are read from the Off toggles only.
        AudioManager.Instance.isMuteSFX = btnSFXOff.value;
        AudioManager.Instance.isMuteBGM = btnBGMOff.value;

        // The first checked speed wins. If none of the three is checked, moveSpeed stays
        // unchanged.
        if (btnMoveNormal.value) GameManager.instance.moveSpeed = GameManager.MOVE_SPEED.NORMAL;
        else if (btnMoveFast.value) GameManager.instance.moveSpeed = GameManager.MOVE_SPEED.FAST;
        else if (btnMoveInstant.value) GameManager.instance.moveSpeed = GameManager.MOVE_SPEED.INSTANT;
    }
}
