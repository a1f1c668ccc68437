/*
 * Moves an arrow marker along a board of 100 patches, indexed 0–99, from a start patch to a finish
 * patch, wrapping past 99. Play builds target positions in InitPath, places both arrows, then
 * PlayTween chains DOTween moves for one path segment. When a wrapping move finishes its first
 * segment, the substitute arrow, already parked on patch 0, runs the second. Each single move
 * turns the arrow along the track and reports the reached patch through onMovedOnePatchCallback,
 * and the last segment hands off to BoardManager.
 */
using UnityEngine;
using DG.Tweening;

public class ArrowMoveAnimation : MonoBehaviour {

    /// <summary>
    /// Called directly with each patch reached except the finish, so it must be assigned before
    /// Play.
    /// </summary>
    public delegate void OnMovedOnePatch(int index);
    #region CALLBACKS
    public OnMovedOnePatch onMovedOnePatchCallback;
    #endregion

    /// <summary>
    /// Used as the DOMove duration, so it is seconds per patch and a larger value is slower.
    /// </summary>
    public float speed = 1f;

    public float timeToLook = 0.5f;

    public Landscape landscape;

    public Board3D board3D;

    [HideInInspector]
    public GameObject arrow;

    [HideInInspector]
    public GameObject arrowSubtitute;

    public float delayDisableMesh = 2f;

    [SerializeField]
    private Vector3 offset = Vector3.zero;

    /// <summary>
    /// One array of positions per segment: one segment normally, two when the move wraps past patch
    /// 99.
    /// </summary>
    private Vector3[][] patchesToMove;
    private GameObject moveObject;
    private MeshRenderer arrowMesh;
    private MeshRenderer arrowSubtituteMesh;

    private bool isUseSubtitute;
    private bool isSurpassMaxPatch;

    void Awake() {
        arrow = transform.FindChild("Arrow").gameObject;
        arrowSubtitute = transform.FindChild("ArrowSubtitute").gameObject;

        arrowMesh = arrow.GetComponentInChildren<MeshRenderer>();
        arrowSubtituteMesh = arrowSubtitute.GetComponentInChildren<MeshRenderer>();

        arrowMesh.enabled = false;
        arrowSubtituteMesh.enabled = false;

        // Autoplay is off here, which is why PlayTween starts each sequence with PlayForward.
        DOTween.Init(true, false, LogBehaviour.Verbose).SetCapacity(120, 2);
        DOTween.defaultAutoPlay = AutoPlay.None;
        DOTween.defaultEaseType = Ease.Unset;
        DOTween.defaultLoopType = LoopType.Restart;
        DOTween.defaultRecyclable = true;
    }

    #region FIELDS

    #region HEIGHT
    /// <summary>
    /// Only later Play calls see a change, since the offset is copied into positions when the path
    /// is built.
    /// </summary>
    public float height {
        get { return offset.y; }
        set {
            if(offset.y != value) { offset.y = value; }
        }
    }
    #endregion

    #region IDX_PATCH_START
    private int _idxPatchStart;
    /// <summary>
    /// Values outside 0–99 are ignored here and in idxPatchFinish, and the old index is kept.
    /// </summary>
    public int idxPatchStart {
        get { return _idxPatchStart; }
        set {
            if(_idxPatchStart != value && value >= 0 && value < 100) { _idxPatchStart = value; }
        }
    }
    #endregion

    #region IDX_PATCH_FINISH
    private int _idxPatchFinish;
    public int idxPatchFinish {
        get { return _idxPatchFinish; }
        set {
            if(_idxPatchFinish != value && value >= 0 && value < 100) { _idxPatchFinish = value; }
        }
    }
    #endregion

    #endregion

    /// <summary>
    /// idxLastVisit is the patch last reached and idxNextVisit the one after, wrapping 99 to 0;
    /// idxPlayingPatch is the segment being tweened.
    /// </summary>
    private int idxLastVisit = -1;
    private int idxNextVisit = -1;
    private int idxPlayingPatch = -1;
    /// <summary>
    /// Does nothing when start equals finish. Game time is switched by move speed here and switched
    /// back only when the last segment completes.
    /// </summary>
    public void Play() {
        if(idxPatchFinish != idxPatchStart) {
            idxPlayingPatch = 0;

            idxNextVisit = idxPatchStart + 1;
            if(idxNextVisit >= 100) { idxNextVisit = 0; }
            idxLastVisit = idxPatchStart;

            isUseSubtitute = false;

            InitPath();

            PrepareArrowPosition();
            PlayTween();

            if(GameManager.instance.moveSpeed == GameManager.MOVE_SPEED.NORMAL) {
                GameManager.instance.TimeChangeToNormal();
            } else if(GameManager.instance.moveSpeed == GameManager.MOVE_SPEED.FAST) {
                GameManager.instance.TimeChangeToFast();
            } else if(GameManager.instance.moveSpeed == GameManager.MOVE_SPEED.INSTANT) {
                GameManager.instance.TimeChangeToInstant();
            }
        }
    }

    public void Play(int idxPatchStart, int idxPatchFinish) {
        if(idxPatchStart < 0 || idxPatchStart >= 100 || idxPatchFinish < 0 || idxPatchFinish >= 100) { return; }

        this.idxPatchStart = idxPatchStart;
        this.idxPatchFinish = idxPatchFinish;

        if(idxPatchFinish != idxPatchStart) { Play(); }
    }

    public void DisableMesh() {
        arrowMesh.enabled = false;
        arrowSubtituteMesh.enabled = false;
    }

    /// <summary>
    /// For start 5, finish 8: one segment with patches 6, 7, 8. For start 97, finish 2: segment 0
    /// holds 98 and 99, segment 1 holds 1 and 2; patch 0 is left out because the substitute arrow
    /// starts there.
    /// </summary>
    private void InitPath() {
        if(idxPatchFinish > idxPatchStart) {
            isSurpassMaxPatch = false;

            int idxStart = idxPatchStart + 1;
            int arrLenght = idxPatchFinish - idxPatchStart;
            patchesToMove = new Vector3[][] {
                new Vector3[arrLenght]
            };

            int idx = idxStart;
            int l = 0;
            while(idx <= idxPatchFinish) {
                patchesToMove[0][l] = landscape.patches[idx].transform.position + offset;
                ++idx;
                ++l;
            }
        } else if(idxPatchFinish < idxPatchStart) {
            isSurpassMaxPatch = true;

            int idx = idxPatchStart + 1;
            int arr0Length = 99 - idxPatchStart;
            int arr1Length = idxPatchFinish;
            patchesToMove = new Vector3[][] {
                new Vector3[arr0Length],
                new Vector3[arr1Length]
            };

            int l = 0;
            while(idx <= 99) {
                patchesToMove[0][l] = landscape.patches[idx].transform.position + offset;
                ++idx;
                ++l;
            }

            idx = 1;
            l = 0;
            while(idx <= idxPatchFinish) {
                patchesToMove[1][l] = landscape.patches[idx].transform.position + offset;
                ++idx;
                ++l;
            }
        }
    }

    /// <summary>
    /// Maps the moving arrow's x and z to board matrix cells 12 units wide centred on multiples of
    /// 12, e.g. x = 18 gives floor(24 / 12) = 2; returns null before any arrow has moved.
    /// </summary>
    private Patch GetCurrPatch() {
        if(moveObject != null) {
            int idxPatchHoriInMatrix = Mathf.FloorToInt((moveObject.transform.position.x + 6f) / 12f);
            int idxPatchVertInMatrix = Mathf.FloorToInt((moveObject.transform.position.z + 6f) / 12f);
            return board3D.patchesMatrix[idxPatchHoriInMatrix][idxPatchVertInMatrix];
        }

        return null;
    }

    private Vector3 GetLocalEuler(int idx) {
        return new Vector3(-90f, GetLocalEulerY(idx), 0);
    }

    /// <summary>
    /// Gives the arrow's facing in degrees. Finish ranges are shifted up by one from passing
    /// ranges, so patch 9 faces 0 when passed but 90 as the finish; indices outside 0–99 fall
    /// through to 0.
    /// </summary>
    private float GetLocalEulerY(int idx) {
        if(idx == idxPatchFinish) {
            if((idx >= 0 && idx <= 9) || (idx >= 36 && idx <= 43) || (idx >= 64 && idx <= 69) || (idx >= 84 && idx <= 87) || (idx >= 96 && idx <= 97)) {
                return 90;
            } else if((idx >= 10 && idx <= 18) || (idx >= 44 && idx <= 50) || (idx >= 70 && idx <= 74) || (idx >= 88 && idx <= 90) || (idx == 98)) {
                return 0;
            } else if((idx >= 19 && idx <= 27) || (idx >= 51 && idx <= 57) || (idx >= 75 && idx <= 79) || (idx >= 91 && idx <= 93) || (idx == 99)) {
                return 270;
            } else if((idx >= 28 && idx <= 35) || (idx >= 58 && idx <= 63) || (idx >= 80 && idx <= 83) || (idx >= 94 && idx <= 95)) {
                return 180;
            }
        } else {
            if(idx >= 0 && idx <= 8 || (idx >= 35 && idx <= 42) || (idx >= 63 && idx <= 68) || (idx >= 83 && idx <= 86) || (idx >= 95 && idx <= 96)) {
                return 90;
            } else if(idx >= 9 && idx <= 17 || (idx >= 43 && idx <= 49) || (idx >= 69 && idx <= 73) || (idx >= 87 && idx <= 89) || (idx == 97)) {
                return 0;
            } else if(idx >= 18 && idx <= 26 || (idx >= 50 && idx <= 56) || (idx >= 74 && idx <= 78) || (idx >= 90 && idx <= 92) || (idx == 98)) {
                return 270;
            } else if(idx >= 27 && idx <= 34 || (idx >= 57 && idx <= 62) || (idx >= 79 && idx <= 82) || (idx >= 93 && idx <= 94) || idx == 99) {
                return 180;
            }
        }
        return 0;
    }

    private void PrepareArrowPosition() {
        arrow.transform.position = landscape.patches[idxPatchStart].transform.position + offset;
        arrow.transform.GetChild(0).transform.localEulerAngles = GetLocalEuler(idxPatchStart);

        arrowSubtitute.transform.position = landscape.patches[0].transform.position + offset;
        arrowSubtitute.transform.GetChild(0).transform.localEulerAngles = GetLocalEuler(0);
    }

    /// <summary>
    /// An empty segment goes straight to the segment-complete handler; otherwise every position
    /// becomes a DOMove appended to one sequence, so the moves run in turn.
    /// </summary>
    private void PlayTween() {
        if(idxPlayingPatch < patchesToMove.Length) {
            if(isUseSubtitute) {
                arrowMesh.enabled = false;
                arrowSubtituteMesh.enabled = true;
                moveObject = arrowSubtitute;
            } else {
                arrowMesh.enabled = true;
                arrowSubtituteMesh.enabled = false;
                moveObject = arrow;
            }
        }

        BoardManager.instance.gameCamera.target = moveObject.transform;

        if(patchesToMove[idxPlayingPatch].Length == 0) {
            OnCompleteMoveAllPatch();
            return;
        }

        Sequence seq = DOTween.Sequence();
        seq.SetId(idxPlayingPatch);
        seq.SetUpdate(UpdateType.Normal, false);
        seq.OnComplete(OnCompleteMoveAllPatch);
        for(int i = 0, len = patchesToMove[idxPlayingPatch].Length; i < len; ++i) {
            seq.Append(moveObject.transform.DOMove(patchesToMove[idxPlayingPatch][i], speed).SetEase(Ease.Unset).SetRecyclable(true).SetRelative(false).OnComplete(OnCompleteMoveOnePatch));
        }
        // True only as the wrapped segment starts: patch 0 counts as reached at once, so the arrow
        // is turned to it and it is reported before the move to patch 1.
        if(idxNextVisit == 0) {
            idxLastVisit = idxNextVisit++;
            moveObject.transform.GetChild(0).localEulerAngles = GetLocalEuler(idxLastVisit);
            onMovedOnePatchCallback(idxLastVisit);
        }
        seq.PlayForward();
    }

    /// <summary>
    /// For start 5, finish 8, reaching 6 and 7 turns the arrow and reports them; reaching 8 only
    /// advances the counters.
    /// </summary>
    private void OnCompleteMoveOnePatch() {
        idxLastVisit = idxNextVisit++;
        if(idxNextVisit >= 100) { idxNextVisit = 0; }

        if(idxLastVisit != idxPatchFinish) {
            moveObject.transform.GetChild(0).localEulerAngles = GetLocalEuler(idxLastVisit);
            onMovedOnePatchCallback(idxLastVisit);
        }
    }

    /// <summary>
    /// Segment 0 of a wrapping move switches to the substitute and plays segment 1; otherwise game
    /// time is restored and BoardManager animates the finish.
    /// </summary>
    private void OnCompleteMoveAllPatch() {
        if(idxPlayingPatch == 0 && isSurpassMaxPatch) {
            isUseSubtitute = true;
            ++idxPlayingPatch;
            PlayTween();
        } else {
            GameManager.instance.TimeChangeBack();
            BoardManager.instance.StartCoroutine(BoardManager.instance.AnimateMoveFinish(idxPatchFinish));
        }
    }
}
