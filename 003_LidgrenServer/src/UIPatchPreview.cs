/*
 * Builds one hidden 3D preview object per asset, stores it in a table by patch type and asset
 * type, and shows one at a time through a camera. GenerateAllPreviewPatches must run first: for
 * each asset, it makes a parent holding a copy of the patch prefab and of the asset's first mesh,
 * set to combine its child meshes when it first starts. GetPatchPreview hides the last preview,
 * picks the requested entry, and applies the camera rect and transform for the chosen preview
 * type; the caller activates the returned object. DisablePreview hides the current preview.
 */
using UnityEngine;

public class UIPatchPreview : MonoBehaviour {
	
	[Header("Reference")]
	public Camera camera;
	/// <summary>
	/// Indexed as [patch type][asset type]; a slot stays null when no asset has that pair.
	/// </summary>
	private GameObject[][] patchesPreview;
	/// <summary>
	/// The last preview handed out, hidden again before the next one is chosen.
	/// </summary>
	private GameObject patchSelected;
		
	/// <summary>
	/// Each block below holds the camera viewport and the preview's local transform for one
	/// PatchPreviewType.
	/// </summary>
	[Header("GUI Build Investment")]
	public Vector3 previewPositionInvest = new Vector3(0.625f, -0.17f, 1.38f);
	public Vector3 previewEulerInvest = new Vector3(339.3255f, 310.9066f, 22.17029f);
	public Vector3 previewScaleInvest = new Vector3(0.1f,0.1f,0.1f);
	/// <summary>
	/// Viewport in normalized screen units: x 0, y 0.46, full width, and 0.246 of the height.
	/// </summary>
	public Rect previewRectInvest = new Rect(0f, 0.46f, 1f, 0.246f);
	
	[Header("GUI Asset")]
	public Vector3 previewPositionAsset = new Vector3(0.625f,-0.17f,1.38f);
	public Vector3 previewEulerAsset = new Vector3(339.3255f, 310.9066f, 22.17029f);
	public Vector3 previewScaleAsset = new Vector3(0.12f,0.12f,0.12f);
	public Rect previewRectAsset = new Rect(0f, 0.42f, 1f, 0.246f);
	
	[Header("GUI Auction")]
	public Vector3 previewPositionAuction = new Vector3(-0.2f,-0.1f,1.38f);
	public Vector3 previewEulerAuction = new Vector3(339.3255f, 310.9066f, 22.17029f);
	public Vector3 previewScaleAuction = new Vector3(0.1f,0.1f,0.1f);
	public Rect previewRectAuction = new Rect(0f, 0.42f, 1f, 0.246f);
	
	[Header("GUI Reinvest")]
	public Vector3 previewPositionReinvest = new Vector3(0.4328f,0.15f,1.38f);
	public Vector3 previewEulerReinvest = new Vector3(339.3255f, 310.9066f, 22.17029f);
	public Vector3 previewScaleReinvest = new Vector3(0.1f,0.1f,0.1f);
	public Rect previewRectReinvest = new Rect(0f, 0.42f, 1f, 0.246f);

	public int patchesPreviewLength {
		// Number of patch types; valid only after GenerateAllPreviewPatches has built the table.
		get { return patchesPreview.Length; }
	}
	
	public void DisablePreview()
	{
		if(patchSelected != null) {
			patchSelected.SetActive(false);
		}
	}
	
	/// <summary>
	/// idxElm_1 is the patch type and idxElm_2 is the asset type, matching the table built by
	/// GenerateAllPreviewPatches.
	/// </summary>
	public GameObject GetPatchPreview(int idxElm_1, int idxElm_2, PatchPreviewType patchPreviewType)
	{
		if(patchSelected != null) {
			patchSelected.SetActive(false);
		}
		
		patchSelected = patchesPreview[idxElm_1][idxElm_2];
		
		switch(patchPreviewType) {
		// An unlisted preview type uses the investment settings.
		default:
		case PatchPreviewType.INVEST:
			camera.rect = previewRectInvest;
			patchSelected.transform.localPosition = previewPositionInvest;
			patchSelected.transform.localEulerAngles = previewEulerInvest;
			patchSelected.transform.localScale = previewScaleInvest;
			break;
		case PatchPreviewType.ASSET:
			camera.rect = previewRectAsset;
			patchSelected.transform.localPosition = previewPositionAsset;
			patchSelected.transform.localEulerAngles = previewEulerAsset;
			patchSelected.transform.localScale = previewScaleAsset;
			break;
		case PatchPreviewType.AUCTION:
			camera.rect = previewRectAuction;
			patchSelected.transform.localPosition = previewPositionAuction;
			patchSelected.transform.localEulerAngles = previewEulerAuction;
			patchSelected.transform.localScale = previewScaleAuction;
			break;
		case PatchPreviewType.REINVEST:
			camera.rect = previewRectReinvest;
			patchSelected.transform.localPosition = previewPositionReinvest;
			patchSelected.transform.localEulerAngles = previewEulerReinvest;
			patchSelected.transform.localScale = previewScaleReinvest;
			break;
		}
		
		// The object is returned still inactive; showing it is up to the caller.
		return patchesPreview[idxElm_1][idxElm_2];
	}
	
	public void GenerateAllPreviewPatches(GameObject[] patchPrefabs)
	{	
		int assetCount = AssetDataManager.instance.assetDatas.Length;
		const int patchPreviewTypeCount = (int)Patch.PatchType.COUNT;
		const int assetTypeCount = (int)AssetData.AssetType.COUNT;
	
		patchesPreview = new GameObject[patchPreviewTypeCount][];
		for(int i=0; i<patchPreviewTypeCount; i++) {
			patchesPreview[i] = new GameObject[assetTypeCount];
		}
		
		for(int i=0; i<assetCount; i++)
		{
			AssetData assetData = AssetDataManager.instance.assetDatas[i];
			int cPatchType = (int)assetData.patchType;
			int cAssetType = (int)assetData.type;
			
			// When two assets share a patch type and asset type, the later one replaces the
			// earlier in the table, and the earlier object stays under this transform.
			patchesPreview[cPatchType][cAssetType] = new GameObject(assetData.type.ToString() + " - " + assetData.patchType.ToString());
			patchesPreview[cPatchType][cAssetType].transform.parent = transform;
			patchesPreview[cPatchType][cAssetType].layer = 17;
			
			// patchPrefabs is indexed by patch type, so it needs an entry for every patch type
			// that an asset uses.
			GameObject prefabPatch = patchPrefabs[(int)assetData.patchType];
			GameObject cObj = (GameObject) GameObject.Instantiate(prefabPatch, Vector3.zero, prefabPatch.transform.rotation);
			cObj.transform.parent = patchesPreview[cPatchType][cAssetType].transform;
		
			if(assetData.meshPrefabs.Count > 0 && assetData.meshPrefabs[0] != null) {
				// Takes the second child of the first mesh prefab and activates it on the prefab
				// itself, so the copy is created active.
				prefabPatch = assetData.meshPrefabs[0].transform.GetChild(1).gameObject;
				prefabPatch.SetActive(true);
				cObj = (GameObject) GameObject.Instantiate(prefabPatch, Vector3.zero, prefabPatch.transform.rotation);
				cObj.transform.parent = patchesPreview[cPatchType][cAssetType].transform;
			}
			else {
				// An asset without a mesh gets an empty placeholder child instead.
				cObj = new GameObject("Empty Patch");
				cObj.transform.parent = patchesPreview[cPatchType][cAssetType].transform;
			}
			
			// New previews start with the investment transform; GetPatchPreview applies the
			// transform for the requested type.
			patchesPreview[cPatchType][cAssetType].transform.localPosition = previewPositionInvest;
			patchesPreview[cPatchType][cAssetType].transform.localEulerAngles = previewEulerInvest;
			patchesPreview[cPatchType][cAssetType].transform.localScale = previewScaleInvest;
			
			// Hidden until picked; because the object is inactive, the combine component below
			// does not start until the preview is first shown.
			patchesPreview[cPatchType][cAssetType].SetActive(false);
			
			CombineChildrenExtended combine = patchesPreview[cPatchType][cAssetType].GetComponent<CombineChildrenExtended>();
			
			if(combine == null) {
				combine = patchesPreview[cPatchType][cAssetType].AddComponent<CombineChildrenExtended>();
			}
			
			// Combining therefore runs on first display, with shadows off.
			combine.combineOnStart = true;
			combine.castShadow = false;
			combine.receiveShadow = false;
			combine.destroyAfterOptimized = true;
		}
	}
}
/// <summary>
/// Selects which block of camera and transform settings GetPatchPreview applies.
/// </summary>
public enum PatchPreviewType { INVEST, ASSET, AUCTION, REINVEST }
