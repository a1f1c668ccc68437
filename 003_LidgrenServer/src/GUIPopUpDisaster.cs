/*
 * Shows a popup for a disaster with localized text, a penalty line and an image loaded from
 * Resources, and closes it on the OK button or after a countdown. Hide releases the loaded texture
 * and stops the countdown, so the popup holds no image while hidden.
 */
using UnityEngine;
using System.Collections;

public class GUIPopUpDisaster : MonoBehaviour 
{
	public UITexture spriteImage;
	public UILabel labelTitle;
	public UILabel labelDesc;
	public UILabel labelPenalty;
	
	public UILabel labelOk;
	
	public UIButton buttonOK;
	
	public string[] imageResourceFileNames;
	
	public string messageKeyPrefix = "disaster";
	public string resourcePatchPrefix = "Images/Img_Disaster/";
	
	// Use this for initialization
	void Start () 
	{
		buttonOK.onClick.Add(new EventDelegate(Hide));
	}
	
	void Update () 
	{
	
	}
	
	public void Show(DisasterModule.DisasterType disasterType, int penalty)
	{
		string messageKey = messageKeyPrefix+"."+disasterType.ToString().ToLower();
		
		labelTitle.text = Localization.Get(messageKey+".title");
		labelDesc.text = Localization.Get(messageKey+".desc");
		labelPenalty.text = Localization.Get("window.disaster.penalty") + " þ "+penalty;
		
		// The image is picked by the enum's integer value, so imageResourceFileNames must follow
		// the enum's order.
		string resourcePath = resourcePatchPrefix+imageResourceFileNames[(int)disasterType];
		spriteImage.mainTexture = Resources.Load<Texture2D>(resourcePath);
		
		gameObject.SetActive(true);
		
		// Started by name so Hide can stop it with StopCoroutine under the same name.
		StartCoroutine("AutoClose");
	}
	
	IEnumerator AutoClose()
	{
		int count = 5;
		
		while(count >= 0)
		{
			labelOk.text = "OK ("+count+")";
			yield return new WaitForSeconds(1);
			count--;
		}
		
		Hide();
	}
	
	void Hide()
	{
		Texture t = spriteImage.mainTexture;
		spriteImage.mainTexture = null;
		Resources.UnloadAsset(t);
		
		StopCoroutine("AutoClose");
		
		gameObject.SetActive(false);
	}
	
	public bool isShowed()
	{
		return gameObject.activeInHierarchy;
	}
}
