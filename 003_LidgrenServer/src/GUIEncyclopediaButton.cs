/*
 * Relays a click to GUIEncyclopedia, showing the entry at idx.
 */
using UnityEngine;

public class GUIEncyclopediaButton : MonoBehaviour {
	public GUIEncyclopedia guiEncyclopedia;
	public int idx = -1;

	public void OnClick() {
		guiEncyclopedia.CreateCurrentContent(idx);
	}
}
