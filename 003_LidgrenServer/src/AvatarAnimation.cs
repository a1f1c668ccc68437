/*
 * Keeps an avatar cycling between the two idle clips at indices 0 and 1 of animClips. OnEnable
 * starts a random one at a random point within the clip and queues the other. Update then flips
 * idxCurr between the two and queues the other clip whenever the current one is reported playing.
 */
using UnityEngine;

public class AvatarAnimation : MonoBehaviour {

    public Animation anim;

    public AnimationClip[] animClips;

    private int idxCurr;
    private const int ANIM_IDLE_01 = 0;
    private const int ANIM_IDLE_02 = 1;
    private const int ANIM_LOSE = 2;
    private const int ANIM_VICTORY = 3;

    void Update() {
        if(idxCurr == ANIM_IDLE_01 && anim.IsPlaying(animClips[ANIM_IDLE_01].name)) {
            PlayAnimation(++idxCurr, false, true);
        } else if(idxCurr == ANIM_IDLE_02 && anim.IsPlaying(animClips[ANIM_IDLE_02].name)) {
            PlayAnimation(--idxCurr, false, true);
        }
    }

    void OnEnable() {
        anim.Stop();
        PlayAnimIdle();
    }

    public void Stop() {
        anim.Stop();
    }

    private void PlayAnimIdle() {
        idxCurr = UnityEngine.Random.Range(0, 2);
        PlayAnimation(idxCurr, true, false);
        int nextClip = idxCurr == ANIM_IDLE_01 ? ANIM_IDLE_02 : ANIM_IDLE_01;
        PlayAnimation(nextClip, false, true);
    }

    /// <summary>
    /// Resets the clip to play once at normal speed. Queued playback waits for the other clips to
    /// finish; otherwise the clip starts at once and stops all others.
    /// </summary>
    private void PlayAnimation(int idx, bool isRandomizeTime = false, bool isPlayQueued = true) {
        anim[animClips[idx].name].time = isRandomizeTime ? UnityEngine.Random.Range(0f, anim[animClips[idx].name].length) : 0f;
        anim[animClips[idx].name].speed = 1;
        anim[animClips[idx].name].wrapMode = WrapMode.Once;
        if(isPlayQueued) {
            anim.PlayQueued(animClips[idx].name, QueueMode.CompleteOthers, PlayMode.StopAll);
        } else {
            anim.Play(animClips[idx].name, PlayMode.StopAll);
        }
    }
}
