/*
 * Flags the distance bands this object is shown in; if combined, adds a CombineChildrenExtended
 * with shadows off and a random wait of 0 to 9 frames.
 */
using UnityEngine;

public class ViewPart : MonoBehaviour {
	public bool isCloseView;
	public bool isDistanceView;
	public bool isIconView;
	public bool isCombined;
	public bool isDetailView = true;
	
	// Use this for initialization
	void Start () {
		if(isCombined) {
			CombineChildrenExtended combined = gameObject.AddComponent<CombineChildrenExtended>();
			combined.castShadow = false;
			combined.receiveShadow = false;
			
			combined.frameToWait = Random.Range(0, 10);
		}
	}
}
