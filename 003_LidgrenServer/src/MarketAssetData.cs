using UnityEngine;

/// <summary>
/// Pairs an asset type with a patch type on a scene object; it has no behaviour of its own.
/// </summary>
public class MarketAssetData : MonoBehaviour {

    public AssetData.AssetType assetType;
    public Patch.PatchType patchType;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
