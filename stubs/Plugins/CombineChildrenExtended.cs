// Stand-in for CombineChildrenExtended (mesh combiner): meshes are not drawn here, so combining is only its state: once enabled
// and started it waits frameToWait frames, then (with combineOnStart) marks itself processed.
using UnityEngine;

public class CombineChildrenExtended : MonoBehaviour
{
	public bool castShadow = true;
	public bool receiveShadow = true;
	public bool destroyAfterOptimized;
	public bool combineOnStart = true;
	public int frameToWait;
	public bool processed;
	int mWaited;

	void Update()
	{
		if (processed || !combineOnStart) return;
		if (mWaited++ < frameToWait) return;
		processed = true;
	}
}
