/*
 * Plays one ambience sound per landscape type, chosen from serialized AudioReference arrays.
 * PlayAmbience maps a patch type to one of five play methods. Each method ignores a repeat of the
 * current ambience; otherwise it stops the current sound, records the new type and picks one of
 * the first three entries at random. The playedAref setter stops the previous reference and starts
 * the new one. Unlike AudioManager, this singleton is not kept across scene loads.
 */
using System;
using UnityEngine;

public class AudioReferenceInGame : MonoBehaviour {
    /// <summary>
    /// NONE marks that no ambience has been chosen yet; the other values follow on from 0.
    /// </summary>
    private enum PlayedAmbience {
        NONE = -1, FOREST_CORE = 0, FOREST_EDGE, MANGROOVE, MOSSAIC, PEAT_LAND
    }

    private static AudioReferenceInGame _instance;
    private PlayedAmbience playedAmbience = PlayedAmbience.NONE;

    /// <summary>
    /// Each array needs at least three entries, since the play methods index 0 to 2.
    /// </summary>
    [SerializeField]
    private AudioReference[] arefsAmbienceForestCore;
    [SerializeField]
    private AudioReference[] arefsAmbienceForestEdge;
    [SerializeField]
    private AudioReference[] arefsAmbienceMangroove;
    [SerializeField]
    private AudioReference[] arefsAmbienceMossaic;
    [SerializeField]
    private AudioReference[] arefsAmbiencePeatLand;

    public static AudioReferenceInGame Instance {
        get {
            if(_instance == null) {
                _instance = FindObjectOfType<AudioReferenceInGame>();
            }
            return _instance;
        }
    }

    void Awake() {
        if(_instance == null) {
            _instance = this;
        } else {
            if(this != _instance) { Destroy(gameObject); }
        }
    }

    private AudioReference _playedAref;
    /// <summary>
    /// Acts only when the reference changes: stops the old channel if there is one, then plays the
    /// new one.
    /// </summary>
    public AudioReference playedAref {
        get { return _playedAref; }
        set {
            if(_playedAref != value) {
                if(_playedAref != null) { _playedAref.channel.Stop(); }

                _playedAref = value;
                _playedAref.channel.Play();
            }
        }
    }

    public void PlayAmbienceForestCore() {
        if(playedAmbience != PlayedAmbience.FOREST_CORE) {
            StopAmbience();
            playedAmbience = PlayedAmbience.FOREST_CORE;

            // Random.Range with integer bounds excludes the upper bound, so idx is 0, 1 or 2.
            int idx = UnityEngine.Random.Range(0, 3);
            playedAref = arefsAmbienceForestCore[idx];
            playedAref.channel.Play();
        }
    }

    public void PlayAmbienceForestEdge() {
        if(playedAmbience != PlayedAmbience.FOREST_EDGE) {
            StopAmbience();
            playedAmbience = PlayedAmbience.FOREST_EDGE;

            int idx = UnityEngine.Random.Range(0, 3);
            playedAref = arefsAmbienceForestEdge[idx];
            playedAref.channel.Play();
        }
    }

    public void PlayAmbienceMangroove() {
        if(playedAmbience != PlayedAmbience.MANGROOVE) {
            StopAmbience();
            playedAmbience = PlayedAmbience.MANGROOVE;

            int idx = UnityEngine.Random.Range(0, 3);
            playedAref = arefsAmbienceMangroove[idx];
            playedAref.channel.Play();
        }
    }

    public void PlayAmbienceMossaic() {
        if(playedAmbience != PlayedAmbience.MOSSAIC) {
            StopAmbience();
            playedAmbience = PlayedAmbience.MOSSAIC;

            int idx = UnityEngine.Random.Range(0, 3);
            playedAref = arefsAmbienceMossaic[idx];
            playedAref.channel.Play();
        }
    }

    public void PlayAmbiencePeatLand() {
        if(playedAmbience != PlayedAmbience.PEAT_LAND) {
            StopAmbience();
            playedAmbience = PlayedAmbience.PEAT_LAND;

            int idx = UnityEngine.Random.Range(0, 3);
            playedAref = arefsAmbiencePeatLand[idx];
            playedAref.channel.Play();
        }
    }

    /// <summary>
    /// Stops the sound but keeps playedAmbience, so a later request for the same type is still
    /// treated as already playing.
    /// </summary>
    public void StopAmbience() {
        if(playedAref != null) { playedAref.channel.Stop(); }
    }

    /// <summary>
    /// WET_LAND maps to the Mangroove set and MOZAIK to the Mossaic set; any other type stops the
    /// ambience.
    /// </summary>
    public void PlayAmbience(Patch.PatchType patchType) {
        switch(patchType) {
            case Patch.PatchType.FOREST_CORE:
                PlayAmbienceForestCore();
                break;
            case Patch.PatchType.FOREST_EDGE:
                PlayAmbienceForestEdge();
                break;
            case Patch.PatchType.WET_LAND:
                PlayAmbienceMangroove();
                break;
            case Patch.PatchType.MOZAIK:
                PlayAmbienceMossaic();
                break;
            case Patch.PatchType.PEAT_LAND:
                PlayAmbiencePeatLand();
                break;
            default:
                StopAmbience();
                break;
        }
    }
}
