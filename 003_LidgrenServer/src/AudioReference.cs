/*
 * Keeps one AudioSource's volume in step with AudioManager's BGM or SFX mute setting. Awake loads
 * settings if needed, stores the source's starting volume as its base and subscribes to the
 * matching delegate. Each notification sets volume to base times percentage, so a base of 0.8
 * becomes 0 when muted and stays 0.8 otherwise. OnDestroy unsubscribes.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AudioReference : MonoBehaviour {
    public enum AudioType {
        BGM, SFX
    }

    public AudioType audioType;
    public AudioSource channel;
    public bool isPlayFromStart = false;

    private float channelVol;

    void Awake() {
        if(!AudioManager.Instance.isDataLoaded) { AudioManager.Instance.LoadData(); }

        channelVol = channel.volume;
        if(audioType == AudioType.BGM) {
            AudioManager.Instance.setVolBGM += SetVolBGM;
            SetVolBGM(AudioManager.Instance.volPercentageBGM);
        } else {
            AudioManager.Instance.setVolSFX += SetVolSFX;
            SetVolSFX(AudioManager.Instance.volPercentageSFX);
        }

        if(isPlayFromStart) { channel.Play(); }
    }

    void OnDestroy() {
        if(audioType == AudioType.BGM) {
            AudioManager.Instance.setVolBGM -= SetVolBGM;
        } else {
            AudioManager.Instance.setVolSFX -= SetVolSFX;
        }
    }

    private void SetVolBGM(float volPercentage) {
        channel.volume = channelVol * volPercentage;
    }

    private void SetVolSFX(float volPercentage) {
        channel.volume = channelVol * volPercentage;
    }
}
