/*
 * Builds an encyclopedia screen: a scrolling list of chooser buttons and a content panel that
 * shows one entry's title, image and description. On first enable it clears both containers and
 * waits a frame. It then reads three newline-separated key lists from Resources, creates one
 * button per title key, and shows entry 0. The lists are matched by index, so each must have at
 * least as many lines as the title list. Clicking a button runs its GUIEncyclopediaButton, which
 * calls CreateCurrentContent with that button's index.
 */
using UnityEngine;
using System.Collections;

public class GUIEncyclopedia : MonoBehaviour {
	const string FILE_TITLE_KEYS = "EncyclopediaTitleKeys";
	const string FILE_IMAGE_KEYS = "EncyclopediaImageKeys";
	const string FILE_DESC_KEYS = "EncyclopediaDescriptionKeys";
	const string FILE_LOCALIZATION = "Localization";

	[Header("UI Button Chooser")]
	public UIScrollView uiScrollViewChooser;
	public GameObject prefabButtonChooser;
	
	[Header("UI Content")]
	public UIPanel uiPanelContent;
	public GameObject prefabTitleContent;
	public GameObject prefabImageContent;
	public GameObject prefabDescriptionContent;
	
	[Header("Callback")]
	public EventDelegate[] onClickButtonChooser;
	
	/// <summary>
	/// Split with RemoveEmptyEntries, so an empty line is dropped and shifts every later entry,
	/// while a line of spaces keeps its slot.
	/// </summary>
	string[] keysTitle;
	string[] keysImg;
	string[] keysDesc;
	
	/// <summary>
	/// Texture currently shown; kept so the next DestroyUnusedContent can unload it through
	/// Resources.UnloadAsset.
	/// </summary>
	Texture2D tex;

	bool isInitialized;

	void Start() {
		
	}
	
	void Update() {
		
	}
	
	void OnEnable() {
		// Set before Init starts, so enabling the object again does not rebuild the lists.
		if(!isInitialized) {
			isInitialized = true;
			StartCoroutine(Init());
		}
	}
	
	IEnumerator Init () {
		DestroyAllUnusedObject();
		// Waits one frame because Unity carries out Destroy at the end of the frame; this lets the
		// old children go before new ones are added.
		yield return null;	
		LoadAllKeys();
		CreateAllButtonChooser();
	}
	
	void LoadAllKeys() {
		char[] delimiterChars = { '\r', '\n' };
		TextAsset textAsset = (TextAsset)Resources.Load(FILE_TITLE_KEYS, typeof(TextAsset));
		keysTitle = textAsset.text.Split(delimiterChars, System.StringSplitOptions.RemoveEmptyEntries);
		textAsset = (TextAsset)Resources.Load(FILE_DESC_KEYS, typeof(TextAsset));
		keysDesc = textAsset.text.Split(delimiterChars, System.StringSplitOptions.RemoveEmptyEntries);
		textAsset = (TextAsset)Resources.Load(FILE_IMAGE_KEYS, typeof(TextAsset));
		keysImg = textAsset.text.Split(delimiterChars, System.StringSplitOptions.RemoveEmptyEntries);
	}
	
	void DestroyAllUnusedObject() {
		int count = uiScrollViewChooser.transform.childCount;
		
		// Indexing by i works because Destroy is deferred, so the children keep their places while
		// the loop runs.
		for(int i=0;i<count;i++) {
			Destroy(uiScrollViewChooser.transform.GetChild(i).gameObject);
		}
		
		DestroyUnusedContent();
	}
	
	void DestroyUnusedContent() {
		int count = uiPanelContent.transform.childCount;
		
		for(int i=0;i<count;i++) {
			Destroy(uiPanelContent.transform.GetChild(i).gameObject);
		}
		
		Resources.UnloadAsset( tex );
	}
	
	void CreateAllButtonChooser() {
		int count = keysTitle.Length;
		UIPanel uiPanel = uiScrollViewChooser.GetComponent<UIPanel>();
		
		for(int i=0;i<count;i++) {
			string txtTitle = Localization.Get(keysTitle[i]);
			
			GameObject go = (GameObject)Instantiate(prefabButtonChooser);
			go.transform.parent = uiScrollViewChooser.transform;
			go.transform.localScale = Vector3.one;
			
			// Buttons stack 60 apart from y 240: button 0 at 240, button 3 at 60.
			go.transform.localPosition = new Vector3(0f + uiPanel.baseClipRegion.x, 240f - (60*i), 0f);
			
			go.name = "btn_" + txtTitle;
			// Layer 5 is Unity's built-in UI layer.
			go.layer = 5;
			UILabel label = go.GetComponentInChildren<UILabel>();
			label.text = txtTitle;

			GUIEncyclopediaButton btn = go.GetComponentInChildren<GUIEncyclopediaButton>();
			btn.guiEncyclopedia = this;
			btn.idx = i;
			
			for(int j=0;j<onClickButtonChooser.Length;j++) {
				EventDelegate del = onClickButtonChooser[j];
				UIButton btnItem = go.GetComponent<UIButton>();
				// Each template delegate is copied onto this button's onClick, carrying over only
				// its target, method name and oneShot.
				EventDelegate eventDelegate = new EventDelegate(del.target, del.methodName);
				eventDelegate.oneShot = del.oneShot;
				btnItem.onClick.Add(eventDelegate);
			}
			
			UIToggle uiTogItem = go.GetComponent<UIToggle>();
			
			// Only the first toggle starts on, matching entry 0, which CreateCurrentContent shows
			// at the end.
			if(i == 0) {
				uiTogItem.startsActive = true;
				uiTogItem.value = true;
			} else {
				uiTogItem.startsActive = false;
				uiTogItem.value = false;
			}
		}
		
		ResetPositionAllButtonChooser();
		CreateCurrentContent(0);
	}
	
	void ResetPositionAllButtonChooser() {
		StartCoroutine(IEResetPositionAllButtonChooser());
	}
	
	IEnumerator IEResetPositionAllButtonChooser() {
		// Resets one frame later, after the new buttons have been added.
		yield return null;
		uiScrollViewChooser.ResetPosition();
	}
	
	public void CreateCurrentContent(int idx) {
		DestroyUnusedContent();
		
		GameObject goTitle = (GameObject)Instantiate(prefabTitleContent);
		UILabel uiLbl = goTitle.GetComponentInChildren<UILabel>();
		uiLbl.text = Localization.Get(keysTitle[idx]);
		goTitle.transform.parent = uiPanelContent.transform;
		goTitle.transform.localScale = Vector3.one;
		goTitle.transform.localPosition = new Vector3(-335f, 63f * 2, 0f);
		goTitle.layer = 5;

		GameObject goImgContent = (GameObject)Instantiate(prefabImageContent);
		UITexture uiTex = goImgContent.GetComponentInChildren<UITexture>();

		// A blank or space-only image key shows the question-mark image instead.
		if(keysImg[idx].Trim().Length == 0) {
			tex = Resources.Load<Texture2D>("Images/question_mark");
		} else {
			tex = Resources.Load<Texture2D>("Images/Encyclopedias/"+keysImg[idx]);
		}
		uiTex.mainTexture = tex;
		
		// Resources.Load returns null for a missing file; in that case the UITexture keeps the
		// prefab's size.
		if(tex != null) {
			uiTex.width = uiTex.mainTexture.width;
			uiTex.height = uiTex.mainTexture.height;
		}
		uiTex.ResizeCollider();
		
		goImgContent.transform.parent = uiPanelContent.transform;
		goImgContent.transform.localScale = Vector3.one;
		goImgContent.transform.localPosition = new Vector3(0f, 94f, 0f);
		goImgContent.layer = 5;

		GameObject goDesc = (GameObject)Instantiate(prefabDescriptionContent);
		UILabel uiLblDesc = goDesc.GetComponentInChildren<UILabel>();
		uiLblDesc.text = Localization.Get(keysDesc[idx]);
		goDesc.transform.parent = uiPanelContent.transform;
		goDesc.transform.localScale = Vector3.one;
		// Placed relative to the image height: a 200-high image puts the description at y -116.
		goDesc.transform.localPosition = new Vector3(-335, 84f - uiTex.height, 0f);
		goDesc.layer = 5;
		
		uiPanelContent.GetComponent<UIScrollView>().ResetPosition();
	}
}
