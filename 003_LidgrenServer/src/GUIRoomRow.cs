/*
 * Shows one room in the room list and handles a join attempt for it, using a network manager found
 * by object name at start.
 */
using UnityEngine;
using LidgrenServer;

public class GUIRoomRow : MonoBehaviour
{
	LidgrenNetworkManager networkManager;
	
	public int index;
	public Room room;

	public UILabel labelName;
	public UILabel labelNumber;
	public UILabel labelGov;
	public UILabel labelSlot;
	public UISprite imageLock;
	public bool isRoomFull;
	
	void Start()
	{
		networkManager = GameObject.Find("LidgrenNetworkManager").GetComponent<LidgrenNetworkManager>();
	}

	void Update()
	{
	
	}
	
	public void Refresh()
	{
		labelName.text = room.Name;
		labelNumber.text = "Room #"+(index+1);
		labelGov.text = (room.govtype == GovType.computer)? Localization.Get("window.mainmenu.gov.computer") : Localization.Get("window.mainmenu.gov.player");
		
		if(labelSlot != null)
		{
			
			int count = room.Members.Count;
			// Each of the four slots not set for a human counts as taken; with 2 members and one
			// such slot the label reads 3/5, and 5 or more marks the room full.
			for(int i=0; i<4; i++)
			{
				if(!room.humanConfig[i])
				{
					count++;
				}
			}
			
			
			isRoomFull = (count >= 5);
			if(!isRoomFull)
			{
				labelSlot.text = count+"/5";
			}
			else
			{
				labelSlot.text = "[ff0000]"+Localization.Get("window.mainmenu.roomfull")+"[-]";
			}
		}
		
		imageLock.gameObject.SetActive((room.hasPassword));
	}
	
	public void JoinRoom()
	{
		// A full room shows a message and searches again instead of joining; a password room opens
		// a prompt; otherwise it joins with an empty password.
		if(isRoomFull)
		{
			networkManager.mainMenuManager.moduleConfirmation.ShowMessage(Localization.Get("window.popup.room.title"), Localization.Get("window.popup.room.messagefull"));
			networkManager.SearchRoom();
		}
		else if(room.hasPassword)
		{
			networkManager.mainMenuManager.LoadRoomPassConfirmation(room);
		}
		else
		{
			networkManager.JoinRoom(room, "");
		}
	}
}
