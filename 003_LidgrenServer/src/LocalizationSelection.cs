/*
 * Button handlers that store a language name in Localization.language and then load the "Initial"
 * scene.
 */
using UnityEngine;

public class LocalizationSelection : MonoBehaviour
{
    public void ChooseEnglish()
    {
        Localization.language = "English";
        LoadInitializeLevel();
    }

    public void ChooseIndonesia()
    {
        Localization.language = "Indonesia";
        LoadInitializeLevel();
    }

	public void ChooseFrance()
	{
		Localization.language = "Perancis";
		LoadInitializeLevel();
	}

	public void ChooseEspaña()
	{
		Localization.language = "Spanyol";
		LoadInitializeLevel();
	}

	public void ChoosePortuguês()
	{
		Localization.language = "Portugis";
		LoadInitializeLevel();
	}

	/// <summary>
	/// Every choice goes through this, so the new language is applied when that scene loads.
	/// </summary>
	private void LoadInitializeLevel(){
		Application.LoadLevel("Initial");
	}
}
