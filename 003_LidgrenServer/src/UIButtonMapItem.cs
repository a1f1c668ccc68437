/*
 * Shows a map's preview image and description when its button is clicked. OnClick asks
 * guiSelectMap to unload by mapImgName, then loads the image from Resources, falling back to a
 * question-mark image, and looks up the description key. UnloadAsset clears and frees the loaded
 * texture.
 */
using UnityEngine;

public class UIButtonMapItem : MonoBehaviour {
	public GUIMapSelection guiSelectMap;
	public UITexture imgMap;
	public UILabel labelDescription;
	public string mapImgName;
	public string mapDescriptionKey;
	
	private Texture tex;	
	
	public void OnClick()
	{
		guiSelectMap.UnloadResource(mapImgName);
		
		if(mapImgName == null) {
			tex = Resources.Load("Images/question_mark") as Texture2D;
			imgMap.mainTexture = tex;
		}
		else {
			tex = Resources.Load("Images/Maps/" + mapImgName) as Texture2D;
			// A missing image clears mapImgName and calls OnClick again, which then loads the
			// question-mark image.
			if(tex == null)
			{
				mapImgName = null;
				OnClick();
				return;
			}
			imgMap.mainTexture = tex;
		}
		
		if(mapDescriptionKey != " ? ? ? " ) {
			string loc = Localization.Get(mapDescriptionKey);
			// A lookup that returns the key itself counts as no entry and shows the
			// randomized-patch text.
			if(loc == mapDescriptionKey) {
				labelDescription.text = "Patches will be randomized by system.";	
			}
			else {
				labelDescription.text = loc;
			}
		}
		else {
			labelDescription.text = " ? ? ? ";
		}
	}
	
	public void UnloadAsset()
	{
		if(tex != null) {
			imgMap.mainTexture = null;
			Resources.UnloadAsset(tex);
			tex = null;
		}
	}
}
