/*
 * Builds the 3D game board as a coroutine spread over several frames, and then answers position
 * and route queries on the finished board. The host or an offline game randomizes or loads the
 * map. An online client waits for the host's map and its special-patch indices. Patch objects are
 * then laid out ring by ring, typed from the generator's tiles, and given their building views.
 * Road parts are merged, previews are built, and in online play the coroutine waits for every
 * player before it calls the landscape's done hook. Start must run before generatePatch, because
 * the coordinate lookup tables it allocates are filled during generation.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class Board3D : MonoBehaviour {
	/// <summary>
	/// Set to true near the end of generation, before the online wait for other players; until then
	/// the position queries below return Vector3.zero.
	/// </summary>
	public  bool			ready 			= false;
	public	BoardManager	boardData;
	
	public 	bool			mapGenerated 	= false;
	public 	string			generateMessage	= string.Empty;
	/// <summary>
	/// Starts at 1 so that generationProgress never divides by zero before Start sets the fixed
	/// total.
	/// </summary>
	protected int			generationTotalProgress	= 1;
	public int				generationCurProgress	= 0;
	/// <summary>
	/// Current step count divided by the fixed total, as a 0..1 style fraction for a loading
	/// display; the total does not depend on the board size.
	/// </summary>
	public float			generationProgress {
		get {
			return (float)generationCurProgress / (float)generationTotalProgress;
		}
	}

	[Space(10f)]
	public int				tileSizeX 	= 1;
	public int 				tileSizeY	= 1;
	

	
	public float			distanceDetail	= 20f;
	public float			distanceClose 	= 60f;
	public float			distanceIcon	= 200f;
	/// <summary>
	/// Seconds of real time the generator may work before it yields a frame.
	/// </summary>
	private 	float		timeQuota		= 0.33f;

	
	[Header("Sound")]
	
	public AudioReference	arefBuildPatch;
	public AudioReference	arefDisasterSpawn;
	
	/// <summary>
	/// Reads boardData, so the board manager must already be assigned (in the inspector or through
	/// initBoard) before Unity calls Start.
	/// </summary>
	void Start () {
		// build slot for the coordinate to index lookup
		int tileNum = boardData.tileNumX * boardData.tileNumY;
		coordinateToIdx = new int[boardData.tileNumX][];
		for (int i=0; i<boardData.tileNumX; i++) {
			coordinateToIdx[i] = new int[boardData.tileNumY];
		}
		indexToCoordinateX	= new int[tileNum];
		indexToCoordinateY	= new int[tileNum];
		
		// Fixed denominator for generationProgress.
		generationTotalProgress	= 445;
		
		if (patchPreview == null) {
			Debug.LogError("Board3D - UIPatchPreview not assigned on " + name);
		}
	}
	
	void Update () {
		
	}
	
	float	lastTime;
	public void		initBoard (BoardManager boardData) {
		this.boardData		= boardData;
	}
	/// <summary>
	/// Sets lastTime before the coroutine starts, so the first quota check measures from this call.
	/// </summary>
	public void		generatePatch () {
		Debug.Log("Start generate Map: " + Time.realtimeSinceStartup);
		
		lastTime	= Time.time;
		StartMapGeneration();
	}
	
	private void		StartMapGeneration () {
		StartCoroutine(GenerateMap());
	}
	
	/// <summary>
	/// Returns true at most once per quota window and restarts the window at that point; each
	/// caller yields a frame on true, so the loading screen can redraw roughly every 0.33 seconds.
	/// </summary>
	private	bool		isTimeQuotaExeeded () {
		if (Time.realtimeSinceStartup - lastTime > timeQuota) {
			lastTime	= Time.realtimeSinceStartup;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Each ++generationCurProgress marks one unit of work, and each "if (isTimeQuotaExeeded())
	/// yield return null" is a point where the work can pause until the next frame.
	/// </summary>
	private	IEnumerator 		GenerateMap () {
		generateMessage = "Initializing generator";
		
		// create container
		GameObject containerPatch	= new GameObject("Container Patch");
		containerPatch.transform.parent	= transform;
		
		GameObject containerBuilding	= new GameObject("Container Building");
		containerBuilding.transform.parent	= transform;

		GameObject containerRoad 		= new GameObject("Container Road");
		containerRoad.transform.parent	= transform;
		
		// Four child containers under the road container; each of them later gets its own mesh
		// combiner.
		GameObject[]	containerRoadPart	= new GameObject[4]; 
		for (int i = 0; i < 4; ++i) {
			containerRoadPart[i]	= new GameObject("Part " + i);
			containerRoadPart[i].transform.parent	= containerRoad.transform;
		}
		++generationCurProgress;
		
		if (isTimeQuotaExeeded()) yield return null;

		List<int> uniquePatch = new List<int>();
		
		// 1. generate map
		if (!GameManager.instance.isOnlinePlay || LidgrenNetworkManager.instance.IsHost()) {
			// Only an offline game or the online host decides the map; clients take it from the
			// network in the else branch.
			generateMessage = "Randomizing map";

			// generate 7 unique patch 
			for (int i = 0; i < 7; ++i) {
				int randVal = 0;
				// Draws again until the value is new, so the seven values are distinct integers
				// from 40 to 89 (Random.Range with int arguments excludes the upper bound); they
				// index landscape.patches later, so the board needs at least 90 patches.
				do {
					randVal = Random.Range(40, 90);
				} while (uniquePatch.IndexOf(randVal) != -1);
				uniquePatch.Add(randVal);
			}

			// A map index outside the asset list means a random map; the coroutine polls
			// generator.refresh each frame until randomizing finishes.
			if (GameManager.instance.mapIdx < 0 || GameManager.instance.mapIdx >= AssetDataManager.instance.mapDatas.Length) {
				generator.RandomizeMap();
				while (generator.refresh) yield return null;
			} else {
				generator.LoadMap(AssetDataManager.instance.mapDatas[GameManager.instance.mapIdx]);
			}

			// The host sends both the tiles and the unique indices, so clients assign the same
			// special patches.
			if (GameManager.instance.isOnlinePlay) {
				LidgrenNetworkManager.instance.SendMapInfo(generator.tiles, uniquePatch);
			}
		} else {
			// Polls once per frame until the host's map has arrived.
			generateMessage = "Waiting map from host";

			while (!LidgrenNetworkManager.instance.MapReady) yield return 0;

			// The room's map index -1 selects the tile list sent by the host; any other value
			// loads the same stored map asset the host used.
			GameManager.instance.mapIdx = LidgrenNetworkManager.instance.currentRoom.map;
			if (GameManager.instance.mapIdx == -1) {
				generator.LoadMapFromList(LidgrenNetworkManager.instance.MapInfo);
			} else {
				generator.LoadMap(AssetDataManager.instance.mapDatas[GameManager.instance.mapIdx]);
			}
			uniquePatch = LidgrenNetworkManager.instance.UniquePatch;
		}

		++generationCurProgress;


		generateMessage = "Clean up map";
		if (isTimeQuotaExeeded()) yield return null;
		
		// 2. clear the patches
		for (int i=0; i < landscape.patches.Length; ++i) {
			// Destroys any patches from an earlier generation before the array is replaced with
			// one sized to the board.
			Destroy(landscape.patches[i].gameObject);
		}
		int tileNum = boardData.tileNumX * boardData.tileNumY;
		landscape.patches = new Patch[tileNum];
		++generationCurProgress;
		
		// build the board (center to bottom-left)
		generateMessage = "Creating patches";
		if (isTimeQuotaExeeded()) yield return null;
		// Leg lengths for the outer ring; each ring walks four legs of xSide, ySide, xSide and
		// ySide tiles, so a 10x10 board gives rings of 36, 28, 20, 12 and 4 tiles, 100 in all.
		int		xSide	= boardData.tileNumX-1;
		int		ySide	= boardData.tileNumY-1;
		int		idx		= 0;
		Vector3 currentPos = transform.position;

		patchesMatrix	= new Patch[boardData.tileNumX][];
		for (int i=0; i<boardData.tileNumX; ++i) {
			patchesMatrix[i]	= new Patch[boardData.tileNumY];
		}
		++generationCurProgress;

		if (isTimeQuotaExeeded()) yield return null;
		
		// Grid coordinates of the tile being placed; idx is its position in walking order, which
		// is the order of landscape.patches.
		int patchIdxX = 0;
		int	patchIdxY = 0;
		Quaternion boardRotation = Quaternion.LookRotation(Vector3.forward);
		Quaternion patchRotation = Quaternion.Euler(0f, 180f, 0f);

		// After the four legs both the grid coordinates and currentPos are back at the ring's
		// starting corner; the end of the loop body steps them one tile diagonally inward and
		// shrinks both legs by two.
		while (xSide > 0 && ySide > 0) {
			for (int i=0; i<xSide; ++i) {
				coordinateToIdx[patchIdxX][patchIdxY]	= idx;
				indexToCoordinateX[idx]					= patchIdxX;
				indexToCoordinateY[idx]					= patchIdxY;
				GameObject	go	= GameObject.Instantiate(patchPrefab, currentPos + new Vector3(0,0,0), patchRotation * boardRotation) as GameObject;
				Patch	patch	= go.GetComponent<Patch>();
				patch.index			= idx;
				patch.arefBuildPatch	= arefBuildPatch;
				patch.arefDisasterSpawn	= arefDisasterSpawn;
				landscape.patches[idx++]	= patch;
				patchesMatrix[patchIdxX++][patchIdxY]	= patch;
				currentPos.x += tileSizeX;
				++generationCurProgress;
				if (isTimeQuotaExeeded()) yield return null;
			}
			
			// Turns boardRotation by 90 degrees per leg, so after four legs it faces the same way
			// again; only the first leg's instantiate call uses it.
			boardRotation	*= Quaternion.LookRotation(-Vector3.right);
			for (int i=0; i<ySide; ++i) {
				coordinateToIdx[patchIdxX][patchIdxY]	= idx;
				indexToCoordinateX[idx]					= patchIdxX;
				indexToCoordinateY[idx]					= patchIdxY;
				GameObject	go	= GameObject.Instantiate(patchPrefab, currentPos + new Vector3(0,0,0), patchRotation) as GameObject;
				Patch	patch	= go.GetComponent<Patch>();
				patch.index			= idx;
				patch.arefBuildPatch	= arefBuildPatch;
				patch.arefDisasterSpawn	= arefDisasterSpawn;
				landscape.patches[idx++]	= patch;
				// The first tile of the second, third and fourth legs sits on a ring corner and is
				// flagged so that player positions and routes use its corner points.
				if (i == 0)	patch.isCorner	= true;
				patchesMatrix[patchIdxX][patchIdxY++]	= patch;
				currentPos.z += tileSizeY;
				++generationCurProgress;
				if (isTimeQuotaExeeded()) yield return null;
			}
			
			boardRotation	*= Quaternion.LookRotation(-Vector3.right);
			for (int i=0; i<xSide; ++i) {
				coordinateToIdx[patchIdxX][patchIdxY]	= idx;
				indexToCoordinateX[idx]					= patchIdxX;
				indexToCoordinateY[idx]					= patchIdxY;
				GameObject	go	= GameObject.Instantiate(patchPrefab, currentPos + new Vector3(0,0,0), patchRotation) as GameObject;
				Patch	patch	= go.GetComponent<Patch>();
				patch.index			= idx;
				patch.arefBuildPatch	= arefBuildPatch;
				patch.arefDisasterSpawn	= arefDisasterSpawn;
				landscape.patches[idx++]	= patch;
				if (i == 0)	patch.isCorner	= true;
				patchesMatrix[patchIdxX--][patchIdxY]	= patch;
				currentPos.x -= tileSizeX;
				++generationCurProgress;
				if (isTimeQuotaExeeded()) yield return null;
			}
			
			boardRotation	*= Quaternion.LookRotation(-Vector3.right);
			for (int i=0; i<ySide; ++i) {
				coordinateToIdx[patchIdxX][patchIdxY]	= idx;
				indexToCoordinateX[idx]					= patchIdxX;
				indexToCoordinateY[idx]					= patchIdxY;
				GameObject	go	= GameObject.Instantiate(patchPrefab, currentPos + new Vector3(0,0,0), patchRotation) as GameObject;
				Patch	patch	= go.GetComponent<Patch>();
				patch.index			= idx;
				patch.arefBuildPatch	= arefBuildPatch;
				patch.arefDisasterSpawn	= arefDisasterSpawn;
				landscape.patches[idx++]	= patch;
				if (i == 0)	patch.isCorner	= true;
				patchesMatrix[patchIdxX][patchIdxY--]	= patch;
				currentPos.z -= tileSizeY;
				++generationCurProgress;
				if (isTimeQuotaExeeded()) yield return null;
			}
			
			boardRotation	*= Quaternion.LookRotation(-Vector3.right);
			// Also flags the ring's last tile, the one just before the ring's starting tile in
			// walking order.
			landscape.patches[idx - 1].isCorner	= true;
			currentPos.x += tileSizeX;
			currentPos.z += tileSizeY;
			++patchIdxX;
			++patchIdxY;
			xSide -= 2;
			ySide -= 2;
		}
		// Clears the corner flag that the last ring set on the board's final tile.
		landscape.patches[tileNum - 1].isCorner	= false;
		++generationCurProgress;
		
		// rearrange the patches for easier access
		generateMessage = "Rearrange pathes";
		if (isTimeQuotaExeeded()) yield return null;
		// Names each patch by its walking-order index and moves it under the patch container.
		for (int i=0; i<tileNum; ++i) {
			landscape.patches[i].gameObject.name	= "patch " + i;
			landscape.patches[i].transform.parent	= containerPatch.transform;
		}
		++generationCurProgress;
		
		// generate ornaments
		generateMessage = "Adding ornaments";
		if (isTimeQuotaExeeded()) yield return null;
		GameObject ornamentGroup = new GameObject("Ornaments");
		ornamentGroup.transform.parent = this.transform;
		for (int x = 0; x < boardData.tileNumX; ++x) {
			for (int y = 0; y < boardData.tileNumY; ++y) {
				// Copies the generator data into each patch by grid coordinate, using the
				// patchesMatrix filled during the ring walk.
				Patch patch	= patchesMatrix[x][y];
				
				patch.type	= (Patch.PatchType)generator.tiles[x][y].type;
				if (generator.tiles[x][y].overrideTile.Length == 0) {
					// Default buildings come from the EMPTY asset of the tile's type, and only
					// when the tile has no override prefabs.
					AssetData	asset	= AssetDataManager.instance.getAsset(AssetData.AssetType.EMPTY, patch.type);
					if (asset != null) {
						patch.defaultBuildings	= asset.meshPrefabs.ToArray();
					}
				}
				
				// Peatland replaces the tile type unless the tile is a water company or coal mine.
				if (generator.tiles[x][y].isPeatland) {
					if (patch.type != Patch.PatchType.WATER_COMPANY && patch.type != Patch.PatchType.COAL_MINE) {
						patch.type	= Patch.PatchType.PEAT_LAND;
					}
				}
				
				patch.isInvestable	= generator.tiles[x][y].isInvestable;
				// Raises the patch by the tile height times 12; the view step below uses this
				// height to stretch non-override views.
				patch.transform.position += Vector3.up * generator.tiles[x][y].position.y * 12;
				
				++generationCurProgress;
				if (isTimeQuotaExeeded()) yield return null;
			}
		}
		++generationCurProgress;
		yield return null;
		
		// 2.5 define special patch
		// water company and coal patch
		++generationCurProgress;
		generateMessage = "Generate special patches";
		if (isTimeQuotaExeeded()) yield return null;
		// Runs after the per-tile typing above, so these assignments overwrite it: with map index
		// -1 the first unique index becomes the water company and the next two become coal mines.
		// The fourth unique index gets the disaster override on every map.
		if (GameManager.instance.mapIdx == -1) {
			landscape.patches[uniquePatch[0]].type	= Patch.PatchType.WATER_COMPANY;
			AssetData	assetData	= AssetDataManager.instance.getAsset(AssetData.AssetType.EMPTY, Patch.PatchType.WATER_COMPANY);
			if (assetData != null) {
				landscape.patches[uniquePatch[0]].defaultBuildings	= assetData.meshPrefabs.ToArray();
			}
			
			// factory
			landscape.patches[uniquePatch[1]].type	= Patch.PatchType.COAL_MINE;
			assetData	= AssetDataManager.instance.getAsset(AssetData.AssetType.EMPTY, Patch.PatchType.COAL_MINE);
			if (assetData != null) {
				landscape.patches[uniquePatch[1]].defaultBuildings	= assetData.meshPrefabs.ToArray();
			}
			
			landscape.patches[uniquePatch[2]].type	= Patch.PatchType.COAL_MINE;
			assetData	= AssetDataManager.instance.getAsset(AssetData.AssetType.EMPTY, Patch.PatchType.COAL_MINE);
			if (assetData != null) {
				landscape.patches[uniquePatch[2]].defaultBuildings	= assetData.meshPrefabs.ToArray();
			}
		}
		
		// disaster override
		landscape.patches[uniquePatch[3]].isDisasterOverride	= true;

		++generationCurProgress;
		
		// 3. reset the landscape
		generateMessage = "Reset the landscape";
		if (isTimeQuotaExeeded()) yield return null;
		// Called after all patch types are final and before the patch views are built.
		landscape.ResetData();
		++generationCurProgress;
		
		// 4. create every patch
		generateMessage = "Creating patch";
		if (isTimeQuotaExeeded()) yield return null;


		GameObject[]	roads	= new GameObject[tileNum];
		for (int i=0; i<tileNum; ++i) {
			Patch patch	= landscape.patches[i];
			
			// Walking-order index i is turned back into grid coordinates to find its generator
			// tile.
			LandscapeGenerator.Tile	tileData	= generator.tiles[indexToCoordinateX[i]][indexToCoordinateY[i]];
			bool overrided	= false;
			GameObject[]	prefabView = null;
			if (tileData.overrideTile.Length > 0) {
				overrided	= true;
				prefabView	= tileData.overrideTile;
				patch.isOverrided	= true;
				
				// If any override prefab is null the list is replaced with an empty one; the loop
				// then ends, because its bound is read again, and the patch gets no view.
				for (int j=0; j<prefabView.Length; ++j) {
					if (prefabView[j] == null) {
						Debug.LogError("Map data contain null override tile in patch num: " + i);
						prefabView	= new GameObject[0];	// prevent play to be blocked
					}
				}
				
			} else {
				// patchPrefabs is indexed by the PatchType value, so its order must follow the
				// enum.
				prefabView	= new GameObject[] {patchPrefabs[(int)landscape.patches[i].type]};
			}

			List<PlacementHolder>	viewPlaceholder	= new List<PlacementHolder>();
			for(int patchIdx = 0; patchIdx < prefabView.Length; ++patchIdx){
				// Places each view on the patch and combines the patch rotation with the prefab's
				// own rotation; views are parented under the building container.
				GameObject	patchView		= GameObject.Instantiate(prefabView[patchIdx], patch.transform.position, patch.transform.rotation * prefabView[patchIdx].transform.rotation) as GameObject;
					patchView.transform.parent	= containerBuilding.transform;
				// additionally offset
				if (!overrided) {
					// Stretches non-override views along local z by a quarter of their height, so
					// a tile height of 0.5 raised by 6 units adds 1.5 to scale z.
					patchView.transform.localScale	+= Vector3.forward * (patchView.transform.position.y / 4.0f);
				}
				
				PlacementHolder	holder = patchView.GetComponent<PlacementHolder>();
				if (holder != null) {
					viewPlaceholder.Add(holder);
				}
			}
			// Only views that carry a PlacementHolder are kept; these must be assigned before
			// InitPatch.
			patch.placeholderPatches	= viewPlaceholder.ToArray();	

			
			patch.InitPatch();
			patch.DestroyAsset();
			
			++generationCurProgress;
			if (isTimeQuotaExeeded()) yield return null;
		}

		// test compatibility
		for (int i=0; i<tileNum; ++i) {
			// Sets each default placeholder's view index to 0, then 1, then 2, then back to 1,
			// with one frame between each change; every patch ends on index 1.
			if (landscape.patches[i].placeholderDefault != null) {
				landscape.patches[i].placeholderDefault.idxToBeView = 0;
			}
		}
		++generationCurProgress;
		yield return null;
		for (int i=0; i<tileNum; ++i) {
			if (landscape.patches[i].placeholderDefault != null) {
				landscape.patches[i].placeholderDefault.idxToBeView = 1;
			}
		}
		++generationCurProgress;
		yield return null;

		for (int i=0; i<tileNum; ++i) {
			if (landscape.patches[i].placeholderDefault != null) {
				landscape.patches[i].placeholderDefault.idxToBeView = 2;
			}
		}
		++generationCurProgress;
		yield return null;

		for (int i=0; i<tileNum; ++i) {
			if (landscape.patches[i].placeholderDefault != null) {
				landscape.patches[i].placeholderDefault.idxToBeView = 1;
			}
		}
		++generationCurProgress;
		yield return null;

		// 6. optimize roads
		for (int i = 0; i < 4; ++i) {
			// Each road part gets a combiner with shadows off, set to combine on start and to
			// destroy the source objects afterwards; the yield lets a frame pass after it is
			// added.
			CombineChildrenExtended	combComp	= containerRoadPart[i].AddComponent<CombineChildrenExtended>();
			combComp.castShadow 	= false;
			combComp.receiveShadow	= false;
			
			combComp.destroyAfterOptimized	= true;
			combComp.combineOnStart			= true;
			
			++generationCurProgress;
			yield return null;
			++generationCurProgress;
			if (isTimeQuotaExeeded()) yield return null;
		}
		
		++generationCurProgress;
		generateMessage = "Generating patch preview";
		// Waits across frames until the asset data manager instance exists before previews are
		// built from patchPrefabs.
		while (AssetDataManager.instance == null) {
			yield return null;
		}
		
		// generate patch preview
		patchPreview.GenerateAllPreviewPatches(patchPrefabs);
		
		++generationCurProgress;
		
		if (isTimeQuotaExeeded()) yield return null;

		if (isTimeQuotaExeeded()) yield return null;
		
		// done
		generationCurProgress	= 0;
		// ready becomes true here, so position queries work during the online wait, while
		// mapGenerated stays false until the very end.
		ready 		= true;
		mapGenerated	= false;
		
		// Online, this client reports that it has finished loading and then polls each frame until
		// all players have loaded.
		if (GameManager.instance.isOnlinePlay) {
			LidgrenNetworkManager.instance.SendLoadingDone();
			generateMessage = "Waiting other player(s)";
			while (!LidgrenNetworkManager.instance.AllLoaded) yield return 0;
		}
		
		generateMessage = "Done";
		Debug.Log("Done generate Map: " + Time.realtimeSinceStartup + " (" + generationCurProgress + ")");
		// Called only after every player is loaded (online) or at once (offline); mapGenerated is
		// set just after it.
		landscape.DoneGenerateMap();
		mapGenerated	= true;
	}
	
	public GameObject[]	patchPrefabs;
	public GameObject   patchPrefab;
	public GameObject 	roadPrefab;
	public GameObject	roadTurnPrefab;
	public GameObject	ornamentPrefab;
	public Patch.PatchType helper;
	public LandscapeGenerator	generator;
	public Landscape	landscape;
	
	
	public Patch[][]	patchesMatrix;
	public int[][]		coordinateToIdx;
	public int[]		indexToCoordinateX;
	public int[]		indexToCoordinateY;
	
	public int			patchLayer		= 0;
	public int			ornamentLayer	= 0;
	public int			roadLayer		= 0;
	public UIPatchPreview	patchPreview;
	
	/// <summary>
	/// Returns the world position of a player's spot on a patch, using the corner spot set on
	/// corner patches; patchIdx must be a valid walking-order index and playerIdx must fit the
	/// patch's spot arrays.
	/// </summary>
	public Vector3 getPosition(int patchIdx, int playerIdx)
	{
		// if player is not ready return zero
		if (!ready){
			return Vector3.zero;
		}

		Patch	patch	= landscape.patches[patchIdx];
		if (patch.isCorner){
			return GetGlobalPos(patch, patch.playerPosCorner[playerIdx]);
		}else{
			return GetGlobalPos(patch, patch.playerPos[playerIdx]);
		}
	}
	
	/// <summary>
	/// Gets the position near the camera.
	/// </summary>
	/// <returns>
	/// The position near the camera.
	/// </returns>
	/// <param name='patchIdx'>
	/// Patch indx.
	/// </param>
	/// <param name='playerIdx'>
	/// Player indx.
	/// </param>
	public Vector3 getPositionDetail(int patchIdx, int playerIdx)
	{
		// if player is not ready return zero
		if (!ready){
			return Vector3.zero;
		}

		Patch	patch	= landscape.patches[patchIdx];
		return GetGlobalPos(patch, patch.playerPosDetail[playerIdx]);
	}
	
	/// <summary>
	/// Builds the waypoints for a player entering patchIdx from the patch before it in walking
	/// order: the previous patch's exit, the new patch's entry, then either the player's spot
	/// (isDestination) or a pass-through point.
	/// </summary>
	public List<Vector3>	getRoute(int patchIdx, int playerIdx, bool isDestination){
		List<Vector3>	points	= new List<Vector3>();
		
		// Index 0 wraps to 99, so the route assumes a 100-patch track.
		Patch	prevPatch	= landscape.patches[(patchIdx == 0) ? 99 : patchIdx - 1];
		Patch	patch		= landscape.patches[patchIdx];
		
		// exit from prev patch
		// if prevPatch is corner, player crossing the road, use corner point otherwise not.
		if (prevPatch.isCorner && playerIdx < 2){
			points.Add(GetGlobalPos(prevPatch, prevPatch.positionCorner));
		}
		points.Add(GetGlobalPos(prevPatch, prevPatch.positionExit));
		
		
		// enter the patch
		points.Add(GetGlobalPos(patch, patch.isCorner ? patch.positionEnterCorner : patch.positionEnter));
		
		// go to the specified space
		if (patch.isCorner){
			// corner
			if (isDestination){
				// if player index < 2  use different lane that is possible only for corner patch
				// otherwise (isDestination == true) player want to vist the corner.
				if (playerIdx < 2){
					// On a corner destination, players 0 and 1 go straight to their spot; players
					// 2 and up pass the corner point first. For example, player 3 gets the entry,
					// then positionCorner, then playerPosCorner[3].
					points.Add(GetGlobalPos(patch, patch.playerPosCorner[playerIdx]));
				}else{
					points.Add(GetGlobalPos(patch, patch.positionCorner));
					points.Add(GetGlobalPos(patch, patch.playerPosCorner[playerIdx]));
				}
			}else{
				// just pass the corner
				points.Add(GetGlobalPos(patch, patch.positionCorner));	
			}
		}else{
			// A non-corner patch ends the route at the player's spot when it is the destination,
			// and otherwise at its exit, which is also where the next patch's route begins.
			if (isDestination){
				// destination is the space
				points.Add(GetGlobalPos(patch, patch.playerPos[playerIdx]));
			}else{
				// just pass
				points.Add(GetGlobalPos(patch, patch.positionExit));
			}
		}
	
		
		return points;
	}
	
	private Vector3 GetGlobalPos(Patch patch, Vector3 localPos){
		// Rotates the local offset by the patch rotation and adds the patch position; unlike
		// Transform.TransformPoint, it ignores the patch's scale.
		return patch.transform.rotation * localPos + patch.transform.position;
	}
	
	
}
