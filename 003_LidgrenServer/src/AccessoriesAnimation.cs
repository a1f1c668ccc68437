/*
 * Plays an accessory's animation clips: a single clip loops, while several clips chain in random
 * order with no clip repeated back to back. With isFlying set, enabling also starts a looping
 * iTween move along paths, which disabling stops by name.
 */
using UnityEngine;
using System.Collections;

public class AccessoriesAnimation : MonoBehaviour {
	public bool isFlying;
	public Animation	anim;
	public AnimationClip[] clips;

	int			idxCurr;
	int			idxPrev;
	int			idxNext;

	bool		isSingleClip;

	[HideInInspector]
	public float flyingSpeed = 1.0f;
	[HideInInspector]
	public Vector3[] paths = new Vector3[0];

	bool 		isDestroyed;

	void Awake() {
		// One clip loops by itself; with more, each plays once so Update can queue the next.
		isSingleClip = clips.Length == 1;
		if (isSingleClip) {
			anim[clips[0].name].time = 0.0f;
			anim[clips[0].name].speed = 1.0f;
			anim[clips[0].name].wrapMode = WrapMode.Loop;
		} else {
			for (int i = 0; i < clips.Length; i++) {
				anim[clips[i].name].time = 0.0f;
				anim[clips[i].name].speed = 1.0f;
				anim[clips[i].name].wrapMode = WrapMode.Once;
			}
		}
	}

	void OnEnable () {
		if (isSingleClip) {
			idxPrev = idxNext = idxCurr = 0;
			anim.Play(clips[0].name, PlayMode.StopAll);
		} else {
			// All three indices start equal, so Update sees this clip playing and queues a
			// successor.
			idxPrev = idxNext = idxCurr = Random.Range(0, clips.Length);
			anim.Play(clips[idxCurr].name, PlayMode.StopAll);
		}
		if(isFlying){
			Hashtable hash = new Hashtable();
			hash.Add( "name", "AnimationFlying" );
			hash.Add( "path", paths);
			hash.Add( "movetopath", false );
			hash.Add( "ignoretimescale", false );
			hash.Add( "speed", flyingSpeed );
			hash.Add( "islocal", true );
			hash.Add( "orienttopath", true );
			hash.Add( "easetype", iTween.EaseType.linear );
			hash.Add( "looptype", iTween.LoopType.loop );
			
			iTween.MoveTo( gameObject, hash );
		}
	}

	void OnDisable() {
		if(!isDestroyed){
			iTween.StopByName(gameObject, "AnimationFlying");
		}
	}

	void OnDestroy(){
		isDestroyed = true;
	}
	
	// Update is called once per frame
	void Update () {
		if (isSingleClip) return;
		// Once the queued clip starts, it becomes current and another is queued behind it.
		if (anim.IsPlaying(clips[idxNext].name)) {
			idxCurr = idxNext;
			PlayAnimationQueued();
		}
	}
	
	void PlayAnimationQueued() {
		idxPrev = idxCurr;
		// Rerolls until the pick differs, e.g. with three clips and current 1, only 0 or 2 is
		// kept.
		do {
			idxNext = Random.Range(0, clips.Length);
		} while (idxNext == idxPrev);
		anim.PlayQueued(clips[idxNext].name, QueueMode.CompleteOthers, PlayMode.StopAll);
	}
}
