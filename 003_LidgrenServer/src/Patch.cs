/*
 * Controls one board patch: its type, state, owner and investment asset, plus the building, label,
 * marker, disaster and cooldown visuals placed on it. BuildAsset and ReinvestAsset set the owner
 * and asset, then run BuildAssetAnimation. That coroutine copies the asset, resets the patch with
 * DestroyAsset, restores the copy and spawns a random building mesh. It then refreshes the UI and
 * landscape data and broadcasts a news message. ReleasePatch either destroys the asset or starts a
 * cooldown. Disaster and cooldown changes add the patch to BoardManager's pending lists, and
 * ProcessDisasterTransformation and ProcessCooldownTransformation apply the matching visuals.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using DG.Tweening;

public class Patch : MonoBehaviour 
{
    [Serializable]
    public class PatchZoomSet
    {
        public GameObject detail;
        public GameObject middle;
        public GameObject far;

        /// <summary>
        /// Index 0 gives detail, 1 gives middle and 2 gives far; any other index, such as -1 or 5,
        /// falls back to middle.
        /// </summary>
        public GameObject GetObject(int index)
        {
            switch (index)
            {
                case 0: return detail;
                case 1: return middle;
                case 2: return far;
            }

            return middle;
        }
    }    

    public enum PatchType
    {
        MOZAIK = 0,
        FOREST_EDGE,
        FOREST_CORE,
        HCVF,
        WET_LAND,
        PEAT_LAND,
        WATER_COMPANY,
        COAL_MINE,
        DISASTER,
        /// <summary>
        /// COUNT follows DISASTER (8), so its value is 9, the number of real patch types.
        /// </summary>
        COUNT
    }    

    public enum PatchState
    {
        EMPTY = 0,
        ACTIVE, 
        MORTAGED,
        COOLINGDOWN
    }

    /// <summary>
    /// Returns the localized title for the type; COUNT or any value not listed leaves the result as
    /// string.Empty.
    /// </summary>
    public static string GetPatchName(PatchType type)
    {
        string patchName = string.Empty;
        switch (type)
        {
            case PatchType.MOZAIK: patchName = Localization.Get("encyclopedia.title.land.mosaic"); break;
            case PatchType.FOREST_EDGE: patchName = Localization.Get("encyclopedia.title.land.forest-edge"); break;
            case PatchType.FOREST_CORE: patchName = Localization.Get("encyclopedia.title.land.forest-core"); break;
            case PatchType.HCVF: patchName = Localization.Get("encyclopedia.title.land.hcvf"); break;
            case PatchType.WET_LAND: patchName = Localization.Get("encyclopedia.title.land.mangrove"); break;
            case PatchType.PEAT_LAND: patchName = Localization.Get("encyclopedia.title.land.peatland"); break;
            case PatchType.WATER_COMPANY: patchName = Localization.Get("encyclopedia.title.land.watercompany"); break;
            case PatchType.COAL_MINE: patchName = Localization.Get("encyclopedia.title.land.coalmine"); break;
            case PatchType.DISASTER: patchName = Localization.Get("encyclopedia.title.land.disaster"); break;
        }
        return patchName;
    }

    [Header("Sound")]
    public AudioReference arefBuildPatch;
    public AudioReference arefDisasterSpawn;

	[Space(10)]
	public int index;

	public bool isBusy;

	public PatchType type;
	public PatchState state;
	public AssetData asset;

    public Player owner;
    public bool isDisasterOverride;
    public bool isInitialDisaster;

    /// <summary>
    /// Filled by InitPatch from the landscape data of the asset matching this patch's asset type
    /// and patch type, or reset with SetData() when no such asset exists.
    /// </summary>
    public Landscape.LandscapeData emptyPatchData = new Landscape.LandscapeData();

	/// <summary>
	/// A 90-degree turn about Y, applied last to the rotation of every building, default and
	/// cooldown mesh spawned on this patch.
	/// </summary>
	private Quaternion offsetRotation = Quaternion.Euler(0f, 90f, 0f);

    public bool isCorner;
    public Vector3 positionEnter;
    public Vector3 positionEnterCorner;
    public Vector3 positionExit;
    public Vector3 positionCorner;

    public Vector3[] playerPosDetail;
    public Vector3[] playerPos;
    public Vector3[] playerPosCorner;

    public Renderer[] patchNumbersPlank;
    public Renderer[] patchNamesPlank;
    public Renderer[] patchOwnerMarker;
    /// <summary>
    /// Slot 0 of materialPatchNumber and materialPatchName is used for unowned patches, and slot 1
    /// + playerColorIndex for owned ones, so each array needs one more entry than there are player
    /// colors.
    /// </summary>
    public Material[] materialPatchNumber;
    public Material[] materialPatchName;
    /// <summary>
    /// Indexed directly by playerColorIndex, with no offset, unlike the two plank material arrays
    /// above.
    /// </summary>
    public Material[] patchOwnerColors;
	public bool isCooldown;
	public int cooldownTurn;

	public bool isOverrided;

    public bool isInvestable = true;

    public GameObject[] views;
    public GameObject[] defaultBuildings;
    public GameObject[] patchNames;

    public GameObject defaultObject;
    public GameObject buildingObject;

    public GameObject[] disasterAccesories;
    public GameObject[] disasterMarks;
    public GameObject[] disasterSirenes;

    public GameObject cooldownMark;

    /// <summary>
    /// Parallel to materialDark: ShowCooldown turns materialLight[m] into materialDark[m], and
    /// HideCooldown turns it back. HideCooldown loops over materialDark and indexes materialLight,
    /// so materialLight must be at least as long.
    /// </summary>
    public Material[] materialLight;
    public Material[] materialDark;

    public PlacementHolder placeholderDefault;
	public PlacementHolder placeholderBuilding;
    public PlacementHolder[] placeholderPatches;

    
	void Awake()
	{
		// Replaces any serialized value with an empty array, so DestroyAsset only spawns a default
		// prefab if defaultBuildings is assigned again after Awake.
		defaultBuildings = new GameObject[0];
    }

	// Use this for initialization
	void Start () {
        // Every disaster accessory, mark and siren and the cooldown mark start hidden;
        // MarkAsDisaster and the cooldown methods show them later.
        for (int i=0;i<disasterAccesories.Length;i++)
        {
            disasterAccesories[i].SetActive(false);
        }

        for (int i = 0; i < disasterMarks.Length; i++)
        {
            disasterMarks[i].SetActive(false);
        }

        for (int i = 0; i < disasterSirenes.Length; i++)
        {
            disasterSirenes[i].SetActive(false);
        }

        HideCooldown();

        // Registers HideSirenes on the enter trigger of the PLAYER_FINISHING_TURN board state, so
        // it runs whenever that trigger's events are invoked.
        BoardManager.instance.onEnterEventTrigger[(int)BoardManager.BoardState.PLAYER_FINISHING_TURN].events.Add( new EventDelegate(HideSirenes) );
    }

    // Update is called once per frame
    void Update () {
	
	}

    /// <summary>
    /// Shared by all patches: it is set on mouse down and cleared when HitChecker reports a hit at
    /// the cursor on press or release. OnMouseUpAsButton focuses the camera only if the flag is
    /// still set.
    /// </summary>
    public static bool pressed = false;
    void OnMouseDown()
    {
        
        pressed = true;
        if ( HitChecker.Instance.IsHit(Input.mousePosition) )
        {
            pressed = false;
        }
    }

    void OnMouseUp()
    {
        if (HitChecker.Instance.IsHit(Input.mousePosition))
        {
            pressed = false;
        }
    }

    /// <summary>
    /// Shows the cooldown mark and darkens the building. Any renderer whose shared material equals
    /// materialLight[m] is switched to materialDark[m]; other renderers keep their material.
    /// </summary>
    public void ShowCooldown()
    {
        cooldownMark.SetActive(true);

        if (placeholderBuilding != null)
        {
            Renderer[] rends = placeholderBuilding.GetComponentsInChildren<Renderer>();
            for (int i = 0; i < rends.Length; i++)
            {
                for (int m = 0; m < materialLight.Length; m++)
                {
                    if (rends[i].sharedMaterial == materialLight[m])
                        rends[i].sharedMaterial = materialDark[m];
                }
            }
        }
    }

    /// <summary>
    /// Reverses ShowCooldown: hides the mark and switches every renderer using materialDark[m] back
    /// to materialLight[m].
    /// </summary>
    public void HideCooldown()
    {
        cooldownMark.SetActive(false);

        if (placeholderBuilding != null)
        {
            Renderer[] rends = placeholderBuilding.GetComponentsInChildren<Renderer>();
            for (int i = 0; i < rends.Length; i++)
            {
                for (int m = 0; m < materialDark.Length; m++)
                {
                    if (rends[i].sharedMaterial == materialDark[m])
                        rends[i].sharedMaterial = materialLight[m];
                }
            }
        }
    }    

    void OnMouseUpAsButton()
    {
        
        if ( pressed )
        {
            pressed = false;
            FocusCamToPatch(); 
        }
    }

    /// <summary>
    /// Always makes this patch the orbit camera's temporary target. It also zooms to detail only
    /// when the camera's current index is 2; at other indices only the target changes.
    /// </summary>
    public void FocusCamToPatch()
    {
        CameraManager camManager = BoardManager.instance.cameraManager;
        camManager.cameraOrbit.SetTemporaryTarget(transform);
        if (camManager.currentIdx == 2)
        {
            camManager.GoZoomDetail();
        }
    }

    public void InitPatch()
    {
        // This local variable hides the asset field; the lookup uses the field's current asset
        // type and the patch type.
        AssetData asset = AssetDataManager.instance.getAsset(this.asset.type, this.type);
        if (asset != null)
        {
            this.emptyPatchData.SetData(asset.landscapeData);
        }
        else
        {
            this.emptyPatchData.SetData();
        }

        // Setting isInitialDisaster before MarkAsDisaster makes it run the disaster transformation
        // at once instead of queueing it, and ProcessDisasterTransformation then skips the spawn
        // sound.
        if (type == PatchType.DISASTER || isDisasterOverride)
        {
            isInitialDisaster = true; 
            MarkAsDisaster();
        }
    }

    public void ChangeZoom(int cameraZoomIndex)
    {
        // An out-of-range index does nothing at all, including no label or material update; with 3
        // views, index 3 or -1 is ignored.
        if ( cameraZoomIndex >= 0 && cameraZoomIndex < views.Length )
        {
            for (int i = 0; i < views.Length; i++)
            {
                views[i].SetActive(false);
            }

            views[cameraZoomIndex].SetActive(true);

            if (placeholderBuilding != null)
            {
                // The same zoom index is passed to every placement holder, so building, default
                // and patch placements all follow the active view.
                placeholderBuilding.idxToBeView = cameraZoomIndex;
            }

            if (placeholderDefault != null)
            {
                placeholderDefault.idxToBeView = cameraZoomIndex;
            }

            if (placeholderPatches != null)
            {
                for (int i = 0; i < placeholderPatches.Length; i++)
                {
                    placeholderPatches[i].idxToBeView = cameraZoomIndex;
                }
            }

            // These start as the unowned materials (slot 0) and are swapped for the owner's slot
            // below.
            Material planknumberMaterial = materialPatchNumber[0];
            Material plankNameMaterial = materialPatchName[0];
            for (int i = 0; i < patchNames.Length; i++)
            {
                TextMesh txtMesh = patchNames[i].GetComponent<TextMesh>();
                // The TextMesh is looked for on the label object first, then on its children.
                if (txtMesh == null) txtMesh = patchNames[i].GetComponentInChildren<TextMesh>();
                // Non-investable patches always show the water title. Investable ones show the
                // patch type's name while unowned and the asset name once owned.
                if (isInvestable)
                {
                    if (owner == null)
                    {
                        txtMesh.text = Patch.GetPatchName(type);
                    }
                    else
                    {
                        txtMesh.text = asset.name;
                    }
                }
                else
                {
                    txtMesh.text = Localization.Get("encyclopedia.title.land.water");
                }
            }

            for (int i = 0; i < patchOwnerMarker.Length; i++)
            {
                patchOwnerMarker[i].gameObject.SetActive( owner != null );
                if (owner != null)
                {
                    // For example, playerColorIndex 2 gives the marker patchOwnerColors[2], and
                    // below both planks get materials from slot 3.
                    patchOwnerMarker[i].sharedMaterial = patchOwnerColors[owner.playerColorIndex];
                }
            }

            if (owner != null)
            {
                planknumberMaterial = materialPatchNumber[1 + owner.playerColorIndex];
                plankNameMaterial = materialPatchName[1 + owner.playerColorIndex];
            }

            for (int i = 0; i < patchNumbersPlank.Length; i++)
            {
                patchNumbersPlank[i].sharedMaterial = planknumberMaterial;
            }

            for(int i = 0; i < patchNamesPlank.Length; i++)
            {
                patchNamesPlank[i].sharedMaterial = plankNameMaterial;
            }
        }
    }

    /// <summary>
    /// BuildAsset and ReinvestAsset differ only in the changeView flag. Both set the owner and
    /// asset type and raise buildCount on asset.original before the coroutine starts; only
    /// BuildAsset moves the camera.
    /// </summary>
    public void BuildAsset(Player builder, AssetData.AssetType assetType)
    {
        this.owner = builder;
        this.asset.setType(assetType, type);
        this.asset.original.buildCount++;

        StartCoroutine(BuildAssetAnimation(builder, assetType, true));
    }

    public void ReinvestAsset(Player builder, AssetData.AssetType assetType)
    {
        this.owner = builder;
        this.asset.setType(assetType, type);
        this.asset.original.buildCount++;

        StartCoroutine(BuildAssetAnimation(builder, assetType, false));
    }

    IEnumerator BuildAssetAnimation(Player builder, AssetData.AssetType assetType, bool changeView)
    {
        // para fokus ng camera
        if (changeView)
        {
            // Zoom is unlocked just long enough to switch to detail view, then locked for the rest
            // of the animation; it is unlocked again after the second delay.
            BoardManager.instance.cameraManager.zoomLocked = false;
            BoardManager.instance.cameraManager.GoZoomDetail();
            BoardManager.instance.cameraManager.zoomLocked = true;
        }

        // para delay onti ng game
        yield return new WaitForSeconds(1.0f);

        // DestroyAsset clears the owner and resets the asset to EMPTY, so the asset is copied
        // first and restored afterward. DestroyAsset also lowers buildCount if the patch is ACTIVE
        // at this point, because state is only set to ACTIVE after it.
        AssetData prevAsset = new AssetData();
        prevAsset.SetData(this.asset);

        DestroyAsset();

        this.owner = builder;
        this.asset.SetData(prevAsset);

        // The patch becomes ACTIVE only after the one-second delay and the reset above.
        this.state = PatchState.ACTIVE;

        if (this.buildingObject != null)
        {
            GameObject.Instantiate(BoardManager.instance.vfxBuildPatch,
                                    transform.position + Vector3.forward * 4.0f,
                                    BoardManager.instance.vfxBuildPatch.transform.rotation);
            Destroy(this.buildingObject);
            this.buildingObject = null;
            this.placeholderBuilding = null;
        }

        GameObject buildingAsset = null;
        // Random.Range with integers excludes its upper bound, so any of the Count prefabs can be
        // chosen; with no prefabs, no building is spawned.
        if (asset.meshPrefabs.Count > 0)
        {
            buildingAsset = asset.meshPrefabs[UnityEngine.Random.Range(0, asset.meshPrefabs.Count)];
        }

        if (buildingAsset != null)
        {
            buildingObject = (GameObject)Instantiate(buildingAsset, transform.position, transform.rotation * buildingAsset.transform.rotation * offsetRotation);
            buildingObject.SetActive(true);
            buildingObject.transform.parent = this.transform;

            placeholderBuilding = buildingObject.GetComponent<PlacementHolder>();
            yield return 0;
            // The new building's placement holder is given the camera's current zoom index one
            // frame after it is created.
            this.placeholderBuilding.idxToBeView = BoardManager.instance.cameraManager.currentIdx;
        }

        GameObject.Instantiate(BoardManager.instance.vfxBuildPatch,
                                        transform.position + Vector3.forward * 4.0f,
                                        BoardManager.instance.vfxBuildPatch.transform.rotation);

        arefBuildPatch.channel.Play();

        // The default object is removed when the building has no placement holder, or when its
        // holder is overriding and a default object exists; otherwise the default stays next to
        // the building.
        if (placeholderBuilding == null || (placeholderBuilding.isOverriding && defaultObject != null))
        {
            Destroy(this.defaultObject);
            this.defaultObject = null;
            this.placeholderDefault = null;
        }

        // para delay onti ng game
        yield return new WaitForSeconds(1.0f);

        // para fokus ng camera
        if (changeView)
        {
            BoardManager.instance.cameraManager.zoomLocked = false;
        }

        // N O T I F Y   T U T O R   M A N A G E R
        if ( TutorialManager.Instance.isTutorPlyEndTurn ) {
            bool isHumanPlayer = !BoardManager.instance.currentPlayer.isAI;
            if (isHumanPlayer)
            {
                TutorialManager.Instance.StartTutorial(TutorialManager.TutorType.PLY_END_TURN);
                yield return new WaitForSeconds(1.0f);
            }
        }
        
        // The UI and landscape data are refreshed only after the new asset, owner and ACTIVE state
        // are in place.
        BoardManager.instance.UpdateUI();

        BoardManager.instance.landscape.RecalculateLandscapeData();

        string newsMesssage = Localization.Get("general.news.build");
        newsMesssage = newsMesssage.Replace("[NAME]", this.owner.playerName);
        newsMesssage = newsMesssage.Replace("[INVESTMENT]", this.asset.name);
        // The patch number in the message is 1-based: index 4 appears as "5".
        newsMesssage = newsMesssage.Replace("[PATCH_NUM]", "" + (this.index + 1));

        // The news record comes from the player source and goes with a one-element array holding
        // the owner.
        NewsFeed.BroadcastMessage(new NewsRecord(NewsRecord.NewsSource.PLAYER, newsMesssage),
                                  new Player[1] { this.owner });
    }

	public void ReleasePatch()
	{
        ReleasePatch(false);
	}

    /// <summary>
    /// A patch goes into cooldown only when avoidCooldown is false and the asset's cooldownTurn is
    /// above zero. Otherwise it is cleared at once and the landscape data is recalculated. The
    /// parameterless overload passes false.
    /// </summary>
    public void ReleasePatch(bool avoidCooldown)
    {
        if (!avoidCooldown && asset.cooldownTurn > 0)
        {
            ChangeToCooldown();
        }
        else
        {
            DestroyAsset();
            BoardManager.instance.landscape.RecalculateLandscapeData();
        }
    }
    
	public void DestroyAsset()
	{
        this.owner = null;
        // buildCount drops only for an ACTIVE patch; MORTAGED, COOLINGDOWN and EMPTY patches leave
        // it unchanged.
        if (state == PatchState.ACTIVE) asset.original.buildCount--;

        asset.setType(AssetData.AssetType.EMPTY, type);
		this.state = PatchState.EMPTY;        

        this.HideCooldown();

        if ( this.buildingObject != null )
        {
            Destroy(this.buildingObject);
            this.buildingObject = null;
            this.placeholderBuilding = null;
        }

        // A random default prefab is spawned only when the patch is not overridden and has no
        // default object yet. A missing PlacementHolder is logged and leaves placeholderDefault
        // null.
        if (!this.isOverrided && this.defaultObject == null)
        {
			if (this.defaultBuildings.Length > 0 )
			{            
				// default city prefabs
				GameObject defaultAsset = this.defaultBuildings[UnityEngine.Random.Range(0, this.defaultBuildings.Length)];
				this.defaultObject = (GameObject)Instantiate(defaultAsset, transform.position, transform.rotation * defaultAsset.transform.rotation * offsetRotation);
				this.defaultObject.SetActive(true);
				this.defaultObject.transform.parent = this.transform;

				this.placeholderDefault = this.defaultObject.GetComponent<PlacementHolder>();
                if ( this.placeholderDefault == null )
                {
                    Debug.LogError("Cannot find PlacementHolder on patch " + index + " prefab of " + defaultAsset.name);
                }
                else
                {
				    this.placeholderDefault.idxToBeView = BoardManager.instance.cameraManager.currentIdx;
                }
			}
			else
			{
				this.placeholderDefault = null;
			}
        }
	}

	/// <summary>
	/// The patch joins BoardManager's pending cooldown list and copies the asset's cooldown length.
	/// It loses its owner but keeps its building and asset data until ProcessCooldownTransformation
	/// runs after the cooldown ends.
	/// </summary>
	public void ChangeToCooldown()
	{
        BoardManager.instance.pendingShowedCooldown.Add(this);
        this.isCooldown = true;
        this.cooldownTurn = this.asset.cooldownTurn;

        this.owner = null;
        this.state = PatchState.COOLINGDOWN;
	}

    /// <summary>
    /// Each call while cooling lowers the counter by one and returns true only when it reaches
    /// zero. For example, starting at 2, the first call gives 1 and false, and the second gives 0
    /// and true and adds the patch to pendingNormalizedCooldown. Later calls return false.
    /// </summary>
    public bool CoolingDown()
    {
        bool returnValue = false;
        if (this.isCooldown)
        {
            cooldownTurn--;
            if (cooldownTurn <= 0)
            {
                this.isCooldown = false;
                BoardManager.instance.pendingNormalizedCooldown.Add(this);
                returnValue = true;
            }
        }
        return returnValue;
    }

    public void MortageAsset()
    {
        // Only the state changes; a mortgaged patch keeps its owner, asset and building.
        state = PatchState.MORTAGED;
    }

    public void UnmortageAsset()
    {
        state = PatchState.ACTIVE;
    }

    public void OnVisit()
    {

    }

    public void OnStoping()
    {

    }

	[ContextMenu("Mark as disaster")]
	public void MarkAsDisaster()
	{
		this.isDisasterOverride = true;
        // isDisasterOverride was just set to true, so this check depends only on
        // isInitialDisaster. An initial disaster transforms at once, and any other disaster is
        // added to BoardManager's pending list.
        if (this.isDisasterOverride && this.isInitialDisaster == true)
        {
            StartCoroutine(ProcessDisasterTransformation());
        }
        else
        {
            BoardManager.instance.pendingShowedDisaster.Add(this);
        }
	}

    [ContextMenu("Unmark as disaster")]
    public void UnmarkAsDisaster()
    {
        // The override is cleared before queueing, so a later ProcessDisasterTransformation or
        // HideSirenes sees the patch as normal.
        this.isDisasterOverride = false;
        BoardManager.instance.pendingNormalizedDisaster.Add(this);
    }

	public IEnumerator ProcessDisasterTransformation()
	{
		// The visuals follow isDisasterOverride: on, it shows the accessories and marks; off, it
		// hides them. Sirens are left to ShowSirenes and HideSirenes.
		if ( this.isDisasterOverride )
		{
            if (!this.isInitialDisaster)
            {
                arefDisasterSpawn.channel.Play();
            }
			for (int i=0;i<this.disasterAccesories.Length;i++)
			{
				this.disasterAccesories[i].SetActive(true);
			}

			for (int i = 0; i < this.disasterMarks.Length; i++)
			{
				this.disasterMarks[i].SetActive(true);
			}
		}
		else
		{
			for (int i=0;i<this.disasterAccesories.Length;i++)
			{
				this.disasterAccesories[i].SetActive(false);
			}

			for (int i = 0; i < this.disasterMarks.Length; i++)
			{
				this.disasterMarks[i].SetActive(false);
			}
		}

		yield return null;
	}

    public IEnumerator ProcessCooldownTransformation()
    {
        // While cooling, the building is replaced by the asset's cooldown mesh when one exists;
        // otherwise the current building is darkened with ShowCooldown. Once the cooldown is over,
        // the asset is cleared and the landscape data is recalculated.
        if (this.isCooldown)
        {
            if (this.asset.meshCooldown != null)
            {
                GameObject buildingAsset = this.asset.meshCooldown;
                if (this.buildingObject != null)
                {
                    Destroy(this.buildingObject);
                }
                this.buildingObject = (GameObject)Instantiate(buildingAsset, transform.position, transform.rotation * buildingAsset.transform.rotation * offsetRotation);
                this.buildingObject.transform.parent = this.transform;

                this.placeholderBuilding = buildingObject.GetComponent<PlacementHolder>();
                if (this.placeholderBuilding != null)
                {
                    this.placeholderBuilding.idxToBeView = BoardManager.instance.cameraManager.currentIdx;
                }
            }
            else
            {
                this.ShowCooldown();
            }
        }
        else
        {
            DestroyAsset();
            BoardManager.instance.landscape.RecalculateLandscapeData();
            this.HideCooldown();
        }

        yield return null;
    }

    /// <summary>
    /// Sirens replace the disaster marks; HideSirenes reverses this and shows the marks again only
    /// while isDisasterOverride is set.
    /// </summary>
    public void ShowSirenes()
    {
        for (int i=0;i<disasterSirenes.Length;i++)
        {
            disasterSirenes[i].SetActive(true);
        }

        for (int i = 0; i < disasterMarks.Length; i++)
        {
            disasterMarks[i].SetActive(false);
        }
    }

    public void HideSirenes()
    {
        for (int i = 0; i < disasterSirenes.Length; i++)
        {
            disasterSirenes[i].SetActive(false);
        }

        for (int i = 0; i < disasterMarks.Length; i++)
        {
            disasterMarks[i].SetActive(isDisasterOverride);
        }
    }

    public void OnDrawGizmos()
    {
        Gizmos.color = Color.gray;
        // Slot offsets are local: each is rotated by the patch's rotation and added to its
        // position. Detail slots are drawn as small spheres for every patch.
        for (int i = 0; i < playerPosDetail.Length; i++)
        {
            Gizmos.DrawSphere(transform.rotation * playerPosDetail[i] + transform.position, 0.1f);
        }

        Gizmos.color = Color.green;
        // Corner patches draw their corner slots, corner entry, exit and corner point. Other
        // patches draw their normal slots, entry and exit.
        if (isCorner)
        {
            for (int i = 0; i < playerPosCorner.Length; i++)
            {
                Gizmos.DrawSphere(transform.rotation * playerPosCorner[i] + transform.position, 1.0f);
            }

            Gizmos.color = Color.blue;
            Gizmos.DrawSphere(transform.rotation * positionEnterCorner + transform.position, 1.0f);

            Gizmos.color = Color.red;
            Gizmos.DrawSphere(transform.rotation * positionExit + transform.position, 1.0f);

            Gizmos.color = Color.yellow;
            Gizmos.DrawSphere(transform.rotation * positionCorner + transform.position, 1.0f);
        }
        else
        {
            for (int i = 0; i < playerPos.Length; i++)
            {
                Gizmos.DrawSphere(transform.rotation * playerPos[i] + transform.position, 1.0f);
            }

            Gizmos.color = Color.blue;
            Gizmos.DrawSphere(transform.rotation * positionEnter + transform.position, 1.0f);

            Gizmos.color = Color.red;
            Gizmos.DrawSphere(transform.rotation * positionExit + transform.position, 1.0f);
        }
    }
}
