// The LAN lobby over Unity's legacy networking: this process creates the room; a second run of the host program finds
// it through the master server replacement, joins and takes a seat; a taken seat is refused; the host's start loads both.
using System;
using System.Threading;
using UnityEngine;
using Xunit;

public class LanTests : HostTest
{
	const string Lobby = "UI Root/LanLobby/";

	static string Text(string label) { return GameObject.Find(Lobby + label).GetComponent<UILabel>().text; }

	// Both programs run frames until the condition holds.
	void Until(OnlineTests.Remote y, Func<bool> done)
	{
		for (DateTime end = DateTime.UtcNow.AddSeconds(10); !done(); Thread.Sleep(5))
		{
			Assert.True(DateTime.UtcNow < end, Run("show") + y.Run("show"));
			Run("wait 0.05");
			y.Run("wait 0.05");
		}
	}

	[Fact]
	public void CreateFindJoinTakeSlotsAndStart()
	{
		LanMasterServer master = new LanMasterServer();
		master.Start(OnlineTests.FreeTcpPort());
		Environment.SetEnvironmentVariable("GAME_MASTER_SERVER", "127.0.0.1:" + master.Port);
		try
		{
			using (OnlineTests.Remote y = new OnlineTests.Remote())
			{
				Func<string, string> shown = label => Label(y.Run("show"), Lobby + label);
				ToMenu();
				Run("click UI Root/Menu/btn_lan", "click " + Lobby + "btn_create", "click " + Lobby + "btn_p1");
				Assert.Equal("Room Room 101 registered. Waiting for player", Text("lbl_status"));
				string x = Text("lbl_slot1");
				Assert.Equal(GameManager.instance.onlineName, x);

				foreach (string c in new[] { "click Splash/btn_continue", "click Languages/btn_english", "wait 3", "click UI Root/Menu/btn_lan", "click " + Lobby + "btn_search" }) y.Run(c);
				Until(y, () => shown("lbl_slot1") == x);
				Assert.Equal("Connected to Room 101...", shown("lbl_status"));

				// X leaves and creates the room again: its seats are free, and Y, dropped, finds the new room and joins it.
				Run("click " + Lobby + "btn_back", "click UI Root/Menu/btn_lan", "click " + Lobby + "btn_create");
				Assert.Equal("Room Room 101 registered. Waiting for player", Text("lbl_status"));
				Assert.Equal("-Available-", Text("lbl_slot1"));
				y.Run("click " + Lobby + "btn_search");
				Until(y, () => shown("lbl_slot1") == "-Available-");
				Assert.Equal("Connected to Room 101...", shown("lbl_status"));
				x = GameManager.instance.onlineName; // opening the lobby again gave X a new name
				Run("click " + Lobby + "btn_p1");
				Until(y, () => shown("lbl_slot1") == x);

				// Y takes seat 2: both show its name; seat 1 is X's and stays so.
				y.Run("click " + Lobby + "btn_p2");
				Until(y, () => Text("lbl_slot2") != "-Available-" && shown("lbl_slot2") == Text("lbl_slot2"));
				y.Run("click " + Lobby + "btn_p1");
				Assert.EndsWith("(P)", shown("lbl_slot1"));
				Until(y, () => shown("lbl_slot1") == x);
				Assert.Equal(x, Text("lbl_slot1"));
				Assert.NotEqual(x, Text("lbl_slot2"));
				Assert.Equal("-Available-", shown("lbl_gov"));

				// Y watches instead: its seat is free again on both.
				y.Run("click " + Lobby + "btn_spectator");
				Until(y, () => Text("lbl_slot2") == "-Available-" && shown("lbl_slot2") == "-Available-");

				Run("click " + Lobby + "btn_start");
				Until(y, () => y.Run("show").StartsWith("scene: Demo"));
				Assert.Equal("Demo", Application.loadedLevelName);
			}
		}
		finally
		{
			master.Stop();
			Environment.SetEnvironmentVariable("GAME_MASTER_SERVER", null);
		}
	}
}
