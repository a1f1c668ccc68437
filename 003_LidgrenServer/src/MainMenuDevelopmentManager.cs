/*
 * Turns off the online-play and credits buttons at startup, leaving the other buttons as set in
 * the scene.
 */
using UnityEngine;

public class MainMenuDevelopmentManager : MonoBehaviour
{
	public UIButton btnPlayMulti;
	public UIButton btnPlaySolo;
	public UIButton btnPlayOnline;
	public UIButton btnEncyclopedia;
	public UIButton btnCredit;


	void Start()
	{
		btnPlayOnline.isEnabled = false;
		btnCredit.isEnabled = false;
	}
}
