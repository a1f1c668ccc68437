/*
 * Unity component that stacks an array of avatars vertically around one selected index and changes
 * the selection with iTween animations. Avatars before the selection sit at the bottom height,
 * those after it at the top, and the selected one at the center. The up and down handlers move two
 * avatars each and then raise their delegates with indexAvatarSelect. The skin button cycles
 * idxSkinCol, whose setter calls Recoloring.
 */
using UnityEngine;
using System.Collections;

public class AvatarSelect : MonoBehaviour
{
	public delegate void BtnUpClick(int idx);
	public BtnUpClick btnUpClick;

	public delegate void BtnDownClick(int idx);
	public BtnDownClick btnDownClick;

	public int indexAvatarSelect;

	public GameObject[] avatars;
	
	public float posOnTop
	{
		get
		{
			return _posOnTop;
		}
		set
		{
			if(_posOnTop != value) {
				_posOnTop = value;
			}
			
		}
	}

	public float posOnCenter
	{
		get
		{
			return _posOnCenter;
		}
		set
		{
			if(_posOnCenter != value) {
				_posOnCenter = value;
			}
			
		}
	}
	
	public float posOnBottom
	{
		get
		{
			return _posOnBottom;
		}
		set
		{
			if(_posOnBottom != value) {
				_posOnBottom = value;
			}
			
		}
	}

	[HideInInspector][SerializeField]
	Color32 _colorAccessories;
	public Color32 colorAccessories
	{
		get
		{
			return _colorAccessories;
		}

		set
		{
			_colorAccessories = value;
			Recoloring();
		}
	}
	[HideInInspector]
	public int colorSkinSize;
	[SerializeField][HideInInspector]
	Color32[] _colorSkins;
	public Color32[] colorSkins
	{
		get
		{
			return _colorSkins;
		}
		set
		{
			if(_colorSkins != value) {
				_colorSkins = value;
				Recoloring();
			}
		}
	}
	
	[HideInInspector][ SerializeField ]
	int _idxSelAva;
	public int idxSelAva
	{
		get
		{
			return _idxSelAva;
		}
		set
		{
			// Out-of-range values, or a null avatars array, are ignored and the previous index is
			// kept.
			if(_idxSelAva != value && avatars != null && value >= 0 && value < avatars.Length)
			{
				_idxSelAva = value;
			}
		}
	}

	[HideInInspector][ SerializeField ]
	int _idxSkinCol;
	public int idxSkinCol
	{
		get
		{
			return _idxSkinCol;
		}
		set
		{
			if(_idxSkinCol != value && colorSkins != null && value >= 0 && value < colorSkins.Length)
			{
				_idxSkinCol = value;
				Recoloring();
			}
		}
	}

	[HideInInspector][ SerializeField ]
	float _posOnTop = 0.5f;
	[HideInInspector][ SerializeField ]
	float _posOnCenter = -0.3f;
	[HideInInspector][ SerializeField ]
	float _posOnBottom = -1.1f;

	public void Recoloring()
	{
		for (int i=0; i < avatars.Length; i++) {
			Transform model = avatars[i].transform;
			// The model is the first direct child that has no children of its own; if there is
			// none, model stays the root and the avatar is skipped below.
			for (int j=0, childCount=model.childCount; j < childCount; j++) {
				if(model.GetChild(j).childCount == 0) {
					model = model.GetChild(j);
					break;
				}
			}
			
			if(model == avatars[i].transform) {
				continue;
			}

			if(colorSkins != null && colorSkins.Length > 0) {
			}
		}
	}

	public void Repositioning()
	{
		for (int i=0; i < avatars.Length; i++) {
			Vector3 pos = avatars[i].transform.position;
			
			// Example with idxSelAva 2 and default heights: avatars 0 and 1 get y -1.1, avatar 2
			// gets -0.3, and avatar 3 onward gets 0.5. This sets world position, while the tweens
			// move local y.
			if(i < idxSelAva) {
				pos.y = posOnBottom;
			}else if(i > idxSelAva) {
				pos.y = posOnTop;
			}else {
				pos.y = posOnCenter;
			}

			avatars[i].transform.position = pos;
		}
	}

	void MoveToBottom(int idxAvatar)
	{
		Hashtable ht = new Hashtable();
		ht.Add("name","MoveToBottom");
		ht.Add("y",posOnBottom);
		// The tween moves local y over one second and follows Time.timeScale.
		ht.Add("islocal",true);
		ht.Add("time",1.0f);
		ht.Add("easetype",iTween.EaseType.easeOutExpo);
		ht.Add("ignoretimescale",false);
		iTween.MoveTo(avatars[idxAvatar], ht);
	}
	
	void MoveToCenter(int idxAvatar)
	{
		Hashtable ht = new Hashtable();
		ht.Add("name","MoveToCenter");
		ht.Add("y",posOnCenter);
		ht.Add("islocal",true);
		ht.Add("time",1.0f);
		ht.Add("easetype",iTween.EaseType.easeOutExpo);
		ht.Add("ignoretimescale",false);
		iTween.MoveTo(avatars[idxAvatar], ht);
	}
	
	void MoveToTop(int idxAvatar)
	{
		Hashtable ht = new Hashtable();
		ht.Add("name","MoveToTop");
		ht.Add("y",posOnTop);
		ht.Add("islocal",true);
		ht.Add("time",1.0f);
		ht.Add("easetype",iTween.EaseType.easeOutExpo);
		ht.Add("ignoretimescale",false);
		iTween.MoveTo(avatars[idxAvatar], ht);
	}
	
	public void BtnSkinClicked()
	{
		// Wraps around, so with three skins the index goes 0, 1, 2, 0.
		if(idxSkinCol < colorSkins.Length - 1) {
			idxSkinCol++;
		}else {
			idxSkinCol = 0;
		}
	}
	
	public void BtnDownClicked()
	{
		// Example with four avatars and selection 1: avatar 1 drops to the bottom, the selection
		// becomes 2, and avatar 2 moves to the center.
		if(idxSelAva < avatars.Length - 1 ) {
			MoveToBottom(idxSelAva);	
			MoveToCenter(++idxSelAva);

			if(btnDownClick != null)
			{
				btnDownClick(indexAvatarSelect);
			}
		}
	}
	
	public void BtnUpClicked()
	{
		// Mirrors the down handler: the current avatar rises to the top and the previous one moves
		// to the center.
		if(idxSelAva > 0 ) {
			MoveToTop(idxSelAva);	
			MoveToCenter(--idxSelAva);

			if(btnUpClick != null)
			{
				btnUpClick(indexAvatarSelect);
			}
		}
	}
}
