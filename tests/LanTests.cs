// The LAN lobby over Unity's legacy networking (J26); one process is one peer, so the test plays the remote client.
using UnityEngine;
using Xunit;

public class LanTests : HostTest
{
	static string Text(string path) { return GameObject.Find(path).GetComponent<UILabel>().text; }

	[Fact]
	public void J26_CreateRoomListSlotsAndStartLoadsDemo()
	{
		Network.Reset();
		ToMenu();
		Run("click UI Root/Menu/btn_lan", "click UI Root/LanLobby/btn_create");
		Assert.Equal("Room Room 101 registered. Waiting for player", Text("UI Root/LanLobby/lbl_status"));
		HostData listed = MasterServer.hosts.Find(h => h.gameType == "LandscapeWELROTROGame");
		Assert.Equal("Room 101", listed.gameName);
		Assert.Equal(Network.player.guid, listed.guid);

		// A remote player joins, gives its name and asks for seat 2; the host takes seat 1.
		NetworkPlayer bob = Network.AddRemotePlayer("bob-guid");
		NetworkView view = GameObject.Find("NetworkManager").GetComponent<NetworkView>();
		view.Receive(bob, "RegisterName", "bob");
		view.Receive(bob, "RequestOnlineSlot", 1);
		Run("click UI Root/LanLobby/btn_p1");
		Assert.Equal(GameManager.instance.onlineName, Text("UI Root/LanLobby/lbl_slot1"));
		Assert.NotEqual("", GameManager.instance.onlineName);
		Assert.Equal("bob", Text("UI Root/LanLobby/lbl_slot2"));
		Assert.Equal("-Available-", Text("UI Root/LanLobby/lbl_gov"));
		Assert.Equal(0, GameManager.instance.onlinePlayerIndex);

		Run("click UI Root/LanLobby/btn_start", "wait 0.5");
		Assert.Equal("Demo", Application.loadedLevelName);
		Assert.True(Network.isMessageQueueRunning);
		Network.Reset();
	}
}
