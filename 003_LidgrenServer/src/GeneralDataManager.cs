/*
 * Singleton, kept across scene loads, that holds the shared UI atlas and player color tables.
 */
using UnityEngine;

public class GeneralDataManager : MonoBehaviour
{
	//###################
	//Singleton/instance
	static GeneralDataManager _instance = null;
	public static GeneralDataManager instance 
	{
		get
		{
			if(_instance == null)
			{
				Debug.LogWarning("GeneralDataManager not initialized, run initial scene for complete data");
			}
			return _instance;
		}
	}
	//End Singleton/instance

	void Awake()
	{
		_instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public UIAtlas atlas;
	public Color[] playerStatusColors;
	public Color[] playerAssetColors;

	// Use this for initialization
	void Start ()
	{
		// Other code can index entries 0 to 3, so a missing or wrongly sized table becomes four
		// red entries; playerAssetColors gets no such check.
		if(playerStatusColors == null || playerStatusColors.Length != 4)
		{
			playerStatusColors = new Color[4];
			for(int i=0; i < 4;i++)
			{
				playerStatusColors[i] = Color.red;
			}
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
