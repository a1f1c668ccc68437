// The main menu's jobs: options, encyclopedia, quit, game settings, map, seats and avatars.
using UnityEngine;
using Xunit;

/// <summary>
/// Each test taps through the menu by scene path, then checks the singletons those taps change
/// (GameManager, AudioManager, TutorialManager) and, for settings that persist, PlayerPrefs. Two
/// tests call Boot a second time, which keeps the prefs folder, so only what was saved can carry
/// over. Seat tests read GameManager's per-seat arrays, in which index 4 is the government.
/// </summary>
public class MenuTests : HostTest
{
	[Fact]
	public void OptionsTakeEffectAndMutesAreRemembered()
	{
		ToMenu();
		Run("click UI Root/Menu/btn_options", "click UI Root/Options/tgl_music_off", "click UI Root/Options/tgl_sound_off",
			"click UI Root/Options/tgl_move_fast", "click UI Root/Options/btn_confirm");
		Assert.True(AudioManager.Instance.isMuteBGM);
		Assert.True(AudioManager.Instance.isMuteSFX);
		// Muting the music also sets its volume percentage to zero, not only the mute flag.
		Assert.Equal(0f, AudioManager.Instance.volPercentageBGM);
		Assert.Equal(GameManager.MOVE_SPEED.FAST, GameManager.instance.moveSpeed);

		// Only what was written to the prefs folder can carry the mutes across this second boot.
		Boot();
		ToMenu();
		Assert.True(AudioManager.Instance.isMuteBGM && AudioManager.Instance.isMuteSFX);
		string shown = Run("click UI Root/Menu/btn_options", "show");
		// A trailing "[x]" marks a ticked toggle in the shown text.
		Assert.Contains("UI Root/Options/tgl_music_off [x]", shown);
		Assert.Contains("UI Root/Options/tgl_sound_off [x]", shown);
	}

	[Fact]
	public void EncyclopediaListsEntriesAndShowsOne()
	{
		ToMenu();
		string shown = Run("click UI Root/Menu/btn_encyclopedia", "wait 0.1", "show");
		Assert.Contains("UI Root/Encyclopedia/Chooser/btn_Mangrove/Label \"Mangrove\"", shown);
		shown = Run("click UI Root/Encyclopedia/Chooser/btn_Peatland", "show");
		Assert.Contains("UI Root/Encyclopedia/Content/Title(Clone) \"Peatland\"", shown);
		Assert.Contains("UI Root/Encyclopedia/Content/Description(Clone) \"Wet land rich in carbon.\"", shown);
		// The image is read from its UITexture component, not from the shown text.
		Assert.Equal("peatland", Find<UITexture>("UI Root/Encyclopedia/Content/Image(Clone)").mainTexture.name);
	}

	[Fact]
	public void QuitEndsTheProgram()
	{
		ToMenu();
		Run("click UI Root/Menu/btn_quit", "click UI Root/Quit/btn_yes");
		// The quit is seen as the PlayerLoop flag, which the test reads after the confirmation.
		Assert.True(PlayerLoop.quit);
	}

	[Fact]
	public void GameSettingsAreSetAndSaved()
	{
		ToMenu();
		Run("click UI Root/Menu/btn_single", "click UI Root/MapSingle/btn_config", "wait 0.1",
			"click UI Root/GameConfig/tgl_turns_30", "click UI Root/GameConfig/tgl_ai_hard", "click UI Root/GameConfig/tgl_tutorial_off",
			"click UI Root/GameConfig/btn_confirm");
		GameManager gm = GameManager.instance;
		Assert.Equal(30, gm.gameTurn);
		Assert.Equal(int.MaxValue, gm.gameTurnDuration);
		// The hard AI toggle stores difficulty 3.
		Assert.Equal(3, gm.aiDifficulty);
		Assert.False(TutorialManager.Instance.isTutorGenIntro);
		Assert.Equal(30, PlayerPrefs.GetInt("key_game_duration"));
		// Tutorial off is saved as 0 under key_tutorial, and the 30 turns under key_game_duration.
		Assert.Equal(0, PlayerPrefs.GetInt("key_tutorial"));

		Boot();
		ToMenu();
		// Opening the settings from the multiplayer map checks that the single-player choices are
		// stored for both modes.
		string shown = Run("click UI Root/Menu/btn_multi", "click UI Root/MapMulti/btn_config", "wait 0.1", "show");
		Assert.Contains("UI Root/GameConfig/tgl_turns_30 [x]", shown);
		Assert.Contains("UI Root/GameConfig/tgl_ai_hard [x]", shown);
		// This toggle's line carries both "[button]" and "[x]", so the whole line is matched.
		Assert.Contains("UI Root/GameConfig/tgl_tutorial_off [button] [x]", shown);
		Assert.Equal(30, GameManager.instance.gameTurn);
		Assert.False(TutorialManager.Instance.isTutorGenIntro);
	}

	[Fact]
	public void ChooseRandomOrAListedMap()
	{
		ToMenu();
		Run("click UI Root/Menu/btn_single", "wait 0.1");
		// mapIdx -1 is the random map, shown by the first button, which is why there is one button
		// more than mapDatas.
		Assert.Equal(-1, GameManager.instance.mapIdx);
		GUIMapSelection maps = Find<GUIMapSelection>("UI Root/MapSingle");
		Assert.Equal(AssetDataManager.instance.mapDatas.Length + 1, maps.mapButtons.Length);
		// "#1" names the second clone, which selects mapDatas[0], so mapIdx is the button's
		// position minus one.
		Run("click UI Root/MapSingle/Scroll/Grid/btn_map(Clone)#1", "wait 0.1");
		Assert.Equal(0, GameManager.instance.mapIdx);
		Assert.True(maps.mapButtons[1].value && !maps.mapButtons[0].value);
		Assert.NotNull(maps.imgMap.mainTexture);
		Assert.NotEqual(" ? ? ? ", maps.labelDescription.text);
		Run("click UI Root/MapSingle/Scroll/Grid/btn_map(Clone)", "wait 0.1");
		Assert.Equal(-1, GameManager.instance.mapIdx);
		// Going back to random restores the " ? ? ? " description.
		Assert.Equal(" ? ? ? ", maps.labelDescription.text);
	}

	[Fact]
	public void SeatsAvatarsAndNamesSinglePlayer()
	{
		ToMenu();
		Run("click UI Root/Menu/btn_single", "click UI Root/MapSingle/btn_next",
			"click UI Root/AvatarSingle/Seat2/btn_add_computer", "click UI Root/AvatarSingle/Seat3/btn_add_computer");
		Run("type UI Root/AvatarSingle/Seat1/inp_name Alice");
		GameManager gm = GameManager.instance;
		// Seat 1 is the player, seats 2 and 3 are computers, and seat 4 stays empty.
		Assert.Equal(new[] { true, true, true, false }, gm.isJoinGame);
		// Computer seats read false here, and index 4, the government, is not human yet.
		Assert.True(gm.multiplayerHumanConfig[0] && !gm.multiplayerHumanConfig[1] && !gm.multiplayerHumanConfig[2] && !gm.multiplayerHumanConfig[4]);

		// Avatar: one step on seat 2 (down unless it shows the last one).
		AvatarSelect sel = Find<AvatarSelect>("Avatars/AvatarSelect2");
		int before = sel.idxSelAva;
		// At the last avatar the test steps up instead. For example, with 6 avatars and index 5
		// selected, the index goes 5 to 4; with index 2 selected, it goes 2 to 3.
		bool down = before < sel.avatars.Length - 1;
		Run("click UI Root/AvatarSingle/Seat2/" + (down ? "btn_down" : "btn_up"));
		Assert.Equal(before + (down ? 1 : -1), gm.playerAvatarIndexes[1]);

		// A human government takes the human seat; adding the player back gives the government to the AI.
		Run("click UI Root/AvatarSingle/Government/btn_gov");
		Assert.True(gm.multiplayerHumanConfig[4]);
		// In single player the human government removes seat 1's player from the game.
		Assert.False(gm.isJoinGame[0]);
		Run("click UI Root/AvatarSingle/Seat1/btn_add_player");
		Assert.False(gm.multiplayerHumanConfig[4]);
		Assert.True(gm.isJoinGame[0] && gm.multiplayerHumanConfig[0]);

		Run("click UI Root/AvatarSingle/btn_start");
		Assert.Equal("Alice", gm.playerNames[0]);
		// Computer seats get " (AI)" appended to their names.
		Assert.EndsWith(" (AI)", gm.playerNames[1]);
		Assert.True(gm.isSinglePlayer);
		// playerNumber counts the three joined seats, not the government.
		Assert.Equal(3, gm.playerNumber);
		Assert.Equal("Demo", Application.loadedLevelName);
	}

	[Fact]
	public void PassAndPlaySeatsStartAMultiplayerGame()
	{
		ToMenu();
		Run("click UI Root/Menu/btn_multi", "click UI Root/MapMulti/btn_next", "click UI Root/AvatarMulti/Seat2/btn_add_player",
			"click UI Root/AvatarMulti/Seat4/btn_add_computer", "click UI Root/AvatarMulti/Government/btn_gov");
		GameManager gm = GameManager.instance;
		// Seat 3 was left empty, so it alone is not joined.
		Assert.Equal(new[] { true, true, false, true }, gm.isJoinGame);
		Assert.True(gm.multiplayerHumanConfig[0] && gm.multiplayerHumanConfig[1] && !gm.multiplayerHumanConfig[3] && gm.multiplayerHumanConfig[4]);
		Run("type UI Root/AvatarMulti/Seat2/inp_name", "click UI Root/AvatarMulti/btn_start", "wait 0.1"); // a blank name gets the seat's default
		Assert.True(gm.isMultiplayer);
		// Seat 2's name was typed blank, so it takes "Actor B", the seat's default.
		Assert.Equal(new[] { "Actor A", "Actor B" }, new[] { gm.playerNames[0], gm.playerNames[1] });
		Assert.Equal("Actor B", Board.players[1].playerName);
		Assert.Equal(3, gm.playerNumber); // three joined seats (the game moves them to the front)
		Assert.Equal("Demo", Application.loadedLevelName);
	}
}
