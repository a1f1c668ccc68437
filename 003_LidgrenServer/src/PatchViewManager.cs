/*
 * Every 0.2 seconds, after a random start delay, measures the main camera's distance to this
 * object and shows the child ViewParts flagged for the band it falls in. Bands are tested nearest
 * first, and a cached band index means parts are toggled only when the band changes.
 */
using UnityEngine;
using System.Collections;

public class PatchViewManager : MonoBehaviour {
	public ViewPart[] viewParts;
	public Camera mainCamera;
	
	/// <summary>
	/// 999 matches none of the band indices 0 to 3, so the first pass always applies a band.
	/// </summary>
	private int distanceState = 999;
	
	// Use this for initialization
	void Start () {
		if(mainCamera == null)
			mainCamera = Camera.main;
		
		// Collected once, so parts deactivated later stay in the array and can be switched back
		// on.
		viewParts = gameObject.GetComponentsInChildren<ViewPart>();
		
		StartCoroutine(TimedUpdate());
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	IEnumerator TimedUpdate () {
		// Random delay spreads managers started together across different frames.
		yield return new WaitForSeconds(Random.Range(0f, 1f));
		
		while(true) {
			float distance = Vector3.Distance (transform.position, mainCamera.transform.position);
			
			Board3D board = BoardManager.instance.landscape.board;
			
			float distanceDetail = board.distanceDetail;
			float distanceClose = board.distanceClose;
			float distanceIcon = board.distanceIcon;
					
			// With distanceDetail 10 and the camera 15 away, this test fails and the close band is
			// tried next.
			if( distance < distanceDetail ) {
				if(distanceState != 0) {
					distanceState = 0;
					
					for (int i = 0; i < viewParts.Length; i++) {
						viewParts[i].gameObject.SetActive(viewParts[i].isDetailView);
					}	
				}	
			}
			else if( distance < distanceClose ) {
				if(distanceState != 1) {
					distanceState = 1;
					
					for (int i = 0; i < viewParts.Length; i++) {
						viewParts[i].gameObject.SetActive(viewParts[i].isCloseView);
					}		
				}		
			}
			else if( distance < distanceIcon ) {
				if(distanceState != 2) {
					distanceState = 2;
					
					for (int i = 0; i < viewParts.Length; i++) {
						viewParts[i].gameObject.SetActive(viewParts[i].isDistanceView);
					}		
				}		
			}
			else {
				if(distanceState != 3) {
					distanceState = 3;
					
					for (int i = 0; i < viewParts.Length; i++) {
						viewParts[i].gameObject.SetActive(viewParts[i].isIconView);
					}		
				}			
			}
			
			yield return new WaitForSeconds(0.2f);
		}		
	}
}
