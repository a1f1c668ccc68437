/*
 * Shows one avatar at a time in a preview. RepositioningAvatars moves every assigned avatar under
 * this object with a shared local transform and hides it. ShowPreview then hides the last shown
 * avatar and shows the requested one.
 */
using UnityEngine;

public class UIPlayerPreview : MonoBehaviour {

	[Header("Avatar GameObject")]
	public GameObject[] avatarsPreview;
		
	[Header("Transform")]	
	public Vector3 previewPosition = new Vector3(-3.67f,-1f,1.86f);
	public Vector3 previewEuler = new Vector3(0f,180f,0f);
	public Vector3 previewScale = new Vector3(1f,1f,1f);

	/// <summary>
	/// -1 means no avatar has been shown yet, so ShowPreview has nothing to hide.
	/// </summary>
	private int prevIdx = -1;
	
	public void RepositioningAvatars()
	{
		for(int i=0; i<avatarsPreview.Length; i++)
		{
			if(avatarsPreview[i] != null) {
				avatarsPreview[i].transform.parent = this.transform;
				avatarsPreview[i].transform.localPosition = previewPosition;
				avatarsPreview[i].transform.localEulerAngles = previewEuler;
				avatarsPreview[i].transform.localScale = previewScale;
				
				avatarsPreview[i].SetActive(false);
			}
		}
	}
	
	public void ShowPreview(int idx)
	{
		if(prevIdx >= 0 ) {
			avatarsPreview[prevIdx].SetActive(false);
		}
		prevIdx = idx;
		// idx must point to an assigned avatar.
		avatarsPreview[idx].SetActive(true);
	}
}
