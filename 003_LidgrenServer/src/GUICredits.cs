/*
 * Builds a looping credits roll from an XML asset. Awake parses the XML into creditsContent, one
 * entry per section. It then creates a title label and one label or sprite per entry under
 * scrolledContent, stacking them downward with a running y offset that also gives limitY, the
 * distance to scroll. Start records the content's starting local position after Awake has filled
 * it. Update moves the content upward until its y reaches limitY, then snaps it back so the roll
 * repeats.
 */
using UnityEngine;
using System.Xml;

public class GUICredits : MonoBehaviour {
	[System.Serializable]
	public class CreditsContent {
		public string title;
		public string[] values;
		public bool[] isImages;
	}
	
	[Header("Required Asset & Prefab")]
	public TextAsset creditsXML;
	public GameObject lblTitle;
	public GameObject lblValue;
	public GameObject lblImage;
	public GameObject scrolledContent;
	
	[Header("Initial Variable")]
	public float moveSpeed = 100;
	
	[Header("Parsed Credit Content from XML")]
	public CreditsContent[] creditsContent;
	
	private Vector3 firstLocPos;
	private float limitY;
	
	void Awake() {
		LoadXML(creditsXML.text);
		
		// Running y of the next element, going down from -100. Example: a 30-high title sits at
		// -100 and moves temp to -140; a 24-high value then sits at -140 (temp -164); the
		// section's 50 gap brings temp to -214.
		float temp = -100;
		for (int i = 0; i < creditsContent.Length; i++) {
			GameObject goLblTitle = (GameObject)Instantiate(lblTitle);
			goLblTitle.transform.parent = scrolledContent.transform;
            goLblTitle.transform.localScale = Vector3.one;

			UILabel[] arrLblTitle = goLblTitle.GetComponentsInChildren<UILabel>();
			for (int j = 0; j < arrLblTitle.Length; j++) {
				arrLblTitle[j].text = creditsContent[i].title;
				arrLblTitle[j].name = creditsContent[i].title;
			}
			
			goLblTitle.transform.localPosition = temp * Vector3.up;
			// Uses the first label's height, so the title prefab needs at least one UILabel in its
			// hierarchy.
			temp -= arrLblTitle[0].height;
			temp -= 10;
			
			for (int j = 0; creditsContent[i].values != null && j < creditsContent[i].values.Length; j++) {
				// Skipped when a section has no contents element, since values and
				// isImages are only created when contents is present.
				if(creditsContent[i].isImages[j]) {
					GameObject goLblImage = (GameObject)Instantiate(lblImage);
					goLblImage.transform.parent = scrolledContent.transform;
                    goLblImage.transform.localScale = Vector3.one;
					goLblImage.name = creditsContent[i].values[j];
					
					UISprite logo = goLblImage.GetComponent<UISprite>();
					logo.spriteName = creditsContent[i].values[j];
					logo.MakePixelPerfect();
					
					goLblImage.transform.localPosition = temp * Vector3.up;
					temp -= logo.height;
					temp -= 20;
				} else {
					GameObject goLblValue = (GameObject)Instantiate(lblValue);
					goLblValue.transform.parent = scrolledContent.transform;
                    goLblValue.transform.localScale = Vector3.one;
					goLblValue.name = creditsContent[i].values[j];
					
					UILabel uiLblValue = goLblValue.GetComponent<UILabel>();
					uiLblValue.text = creditsContent[i].values[j];
					
					goLblValue.transform.localPosition = temp * Vector3.up;
					temp -= uiLblValue.height;
				}
			}
			
			temp -= 50;
		}
		
		// Scroll distance is 50 below the last element, less the 100 start offset. With temp at
		// -214, limitY = |-264| - 100 = 164.
		limitY = Mathf.Abs(temp - 50) - 100;
	}
	
	void Start() {
		firstLocPos = scrolledContent.transform.localPosition;
	}
	
	void Update () {
		// Moves up at moveSpeed units per second (100 by default), and once y reaches limitY jumps
		// back to the position saved in Start.
		if(scrolledContent.transform.localPosition.y < limitY) {
			scrolledContent.transform.localPosition += moveSpeed * Time.deltaTime * Vector3.up;
		} else {
			scrolledContent.transform.localPosition = firstLocPos;
		}
	}
	
	public void GoToMainMenu() {
		LevelLoader.LoadLevelWithLoading("Main Menu");
	}
	
	void LoadXML(string input) {
		XmlDocument xmlDoc = new XmlDocument();
		// Drops any text before the first '<' so LoadXml starts at markup; input with no '<' makes
		// IndexOf return -1 and Substring throw.
		input = input.Substring(input.IndexOf("<"));
		xmlDoc.LoadXml(input);
		XmlNodeList Nodes = xmlDoc.ChildNodes;
		
		foreach (XmlNode node in Nodes) {
			if (node.Name == "credits") {
				int creditsCounter = 0;
 				int creditsMember = node.ChildNodes.Count;
				// Sized by every child node of <credits>, each of which becomes a section whatever
				// its name; a section without <title> keeps a null title.
				creditsContent = new CreditsContent[creditsMember];
				
				foreach (XmlNode item in node.ChildNodes) {
					creditsContent[creditsCounter] = new CreditsContent();
					foreach (XmlNode dataNode in item.ChildNodes) {
						if (dataNode.Name == "title") {
							string key = GetXMLAttribute(dataNode, "key");
							creditsContent[creditsCounter].title = Localization.Get(key);
						} else if (dataNode.Name == "contents") {
							int contentCounter = 0;
							int contentMember = dataNode.ChildNodes.Count;
							creditsContent[creditsCounter].values = new string[contentMember];
							creditsContent[creditsCounter].isImages = new bool[contentMember];
							
							foreach (XmlNode content in dataNode.ChildNodes) {
								if (content.Name == "content") {
									// Precedence: imgsrc makes an image entry; otherwise a literal
									// value attribute is used; otherwise the key attribute is
									// passed through Localization.
									string imgSrc = GetXMLAttribute(content, "imgsrc");
									
									if(imgSrc == null) {
										string value = GetXMLAttribute(content, "value");
										
										if(value == null) {
											value = GetXMLAttribute(content, "key");
											creditsContent[creditsCounter].values[contentCounter] = Localization.Get(value);
										} else {
											creditsContent[creditsCounter].values[contentCounter] = value;
										}
										
										creditsContent[creditsCounter].isImages[contentCounter] = false;
									} else {
										creditsContent[creditsCounter].values[contentCounter] = imgSrc;
										creditsContent[creditsCounter].isImages[contentCounter] = true;
									}
									
									contentCounter++;
								}
							}
						}
					}
					
					creditsCounter++;
				}
			}
		}
	}
	
	string GetXMLAttribute(XmlNode node, string strAttr) {
		// Returns null when the attribute is absent, which LoadXML relies on to fall through from
		// imgsrc to value to key.
		XmlAttribute nameAttribute = node.Attributes.GetNamedItem(strAttr) as XmlAttribute;
		
		if (nameAttribute != null) {
			return nameAttribute.Value;
		}
		
		return null;
	}
}
