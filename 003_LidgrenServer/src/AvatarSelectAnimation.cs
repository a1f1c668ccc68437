/*
 * Loops two idle clips in turn: OnEnable plays a random one from a random time and queues the
 * other, then Update queues the opposite clip whenever the current one is playing.
 */
using UnityEngine;

public class AvatarSelectAnimation : MonoBehaviour
{
	public Animation anim;
	public AnimationClip[] animClipIdleArr;
	private int idxCurr;

	void Update()
	{
		if(idxCurr == 0 && anim.IsPlaying(animClipIdleArr[0].name))
		{
			PlayAnimation(++idxCurr);
		}
		else if(idxCurr == 1 && anim.IsPlaying(animClipIdleArr[1].name))
		{
			PlayAnimation(--idxCurr);
		}
	}
	void OnEnable()
	{
		anim.Stop();
		
		idxCurr = Random.Range(0, 2);
		int idxOther = (idxCurr == 0) ? 1 : 0;

		PlayAnimation(idxCurr, isRandomizeTime:true, isPlayQueued:false);
		PlayAnimation(idxOther, isPlayQueued:true);
	}
	
	
	void PlayAnimation(int idx, bool isRandomizeTime = false, bool isPlayQueued = true)
	{
		anim[animClipIdleArr[idx].name].time =  (isRandomizeTime) ? Random.Range(0, anim[animClipIdleArr[idx].name].length) : 0;
		anim[animClipIdleArr[idx].name].speed = 1.0f;
		// WrapMode.Once ends each clip after one pass, which lets a clip queued with
		// CompleteOthers start.
		anim[animClipIdleArr[idx].name].wrapMode = WrapMode.Once;
		if(isPlayQueued)
		{
			anim.PlayQueued(animClipIdleArr[idx].name, QueueMode.CompleteOthers, PlayMode.StopAll);
		}
		else
		{
			anim.Play(animClipIdleArr[idx].name, PlayMode.StopAll);
		}
	}
}
