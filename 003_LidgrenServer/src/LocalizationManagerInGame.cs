/*
 * Swaps in-game UI textures to the images for a language, using a fixed prefix per texture plus
 * the language name as the resource name under "Images/UI Ingame/". Awake applies the current
 * Localization.language. The parameterless overload re-applies it later, for example from a UI
 * event.
 */
using UnityEngine;
using System.Collections.Generic;

public class LocalizationManagerInGame : MonoBehaviour
{
	public UITexture textureLblActivePolicy;
	public UITexture textureBtnInvest;
	public UITexture textureBtnRollDice;
	public UITexture textureBtnPass;
	public UITexture textureBtnExtraTurn;
	public UITexture textureBtnAssets;
	public UITexture textureBtnPlayersOverview;
	public UITexture textureBtnAwards;
	public UITexture[] textureBtnsRaise;
	public UITexture textureBtnGoalProgress;
	public UITexture textureBtnCreatePolicy;

	private void Awake(){
		ChangeLanguage(Localization.language);
	}

	public void ChangeLanguage(){
		ChangeLanguage (Localization.language);
	}

	public void ChangeLanguage(string key){
		SetLanguage("lbl_activepolicy_title_" + key, textureLblActivePolicy);
		SetLanguage("btn_invest_" + key, textureBtnInvest);
		SetLanguage("btn_roll_dice_" + key, textureBtnRollDice);
		SetLanguage("btn_pass_" + key, textureBtnPass);
		SetLanguage("btn_extra_turn_" + key, textureBtnExtraTurn);
		SetLanguage("btn_assets_" + key, textureBtnAssets);
		SetLanguage("btn_players_overview_" + key, textureBtnPlayersOverview);
		SetLanguage("btn_awards_" + key, textureBtnAwards);
		SetLanguage("btn_awards_" + key, textureBtnAwards);

		// All raise buttons share one image name.
		for(int i = 0; i < textureBtnsRaise.Length; i++)
			SetLanguage("btn_raise_" + key, textureBtnsRaise[i]);

		SetLanguage("btn_goal_progress_" + key, textureBtnGoalProgress);
		SetLanguage("btn_create_policy_" + key, textureBtnCreatePolicy);
	}

	private void SetLanguage(string key, UITexture uiTexture){
		// Unassigned texture slots are skipped.
		if(uiTexture != null){
			Texture2D texture = Resources.Load<Texture2D>("Images/UI Ingame/" + key);
			
			if(texture == null){
				// Example: if "btn_invest_Indonesia" is not found, everything after the last
				// underscore is cut to give "btn_invest_", and "English" is appended. If that
				// image is also missing, mainTexture becomes null.
				key = key.Remove(key.LastIndexOf('_')) + '_';
				texture = Resources.Load<Texture2D>("Images/UI Ingame/" + key + "English");
			}
			
			uiTexture.mainTexture = texture;
		}
	}
}
