// Scene components: each does what its code says in the scene that holds it: the main menu's own components, the
// earlier collider-button menu, the game scene's views and animations, and the debug and test objects beside the game.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class ComponentTests : HostTest
{
	static T[] All<T>() where T : UnityEngine.Object { return (T[])UnityEngine.Object.FindObjectsOfType(typeof(T)); }
	static void Near(Vector3 expected, Vector3 actual) { Assert.True(Vector3.Distance(expected, actual) < 0.05f, expected + " != " + actual); }
	static string Playing(Animation anim, params string[] clips) { return clips.FirstOrDefault(anim.IsPlaying); }

	// To the main menu just as it is loaded (its animations not yet run).
	void ToMenuJustLoaded()
	{
		Run("click Splash/btn_continue", "click Languages/btn_english");
		for (int i = 0; i < 50 && Application.loadedLevelName != "Main Menu"; i++) Run("wait 0.1");
		Run("wait 0.1");
	}

	// To the game scene: single player against one computer, no tutorial; the map is generated, start positions not yet rolled.
	void ToDemo()
	{
		ToMenuJustLoaded();
		Run("click UI Root/Menu/btn_single", "click UI Root/MapSingle/btn_config", "wait 0.1", "click UI Root/GameConfig/tgl_tutorial_off",
			"click UI Root/GameConfig/btn_confirm", "click UI Root/MapSingle/btn_next", "wait 0.1",
			"click UI Root/AvatarSingle/Seat2/btn_add_computer", "click UI Root/AvatarSingle/btn_start");
		for (int i = 0; i < 120 && !Run("show").Contains("UI Root ingame/Placement/btn_roll [button]"); i++) Run("wait 0.5");
	}

	// A tap on an immediate-mode (OnGUI) button that show lists, by its caption: the next OnGUI pass takes it.
	void Press(string text)
	{
		Assert.Contains("OnGUI/" + text + " [button]", Run("show"));
		Run("click OnGUI/" + text);
	}

	[Fact]
	public void MainMenuComponents()
	{
		ToMenuJustLoaded();
		// The welcome line types itself out (LabelAnimation); its anchor is let go after half a second (RemoveNGUIAnchor).
		UILabel welcome = Find<UILabel>("UI Root/Menu/lbl_welcome");
		Assert.True(welcome.text.Length < "Welcome!".Length);
		Assert.NotNull(welcome.leftAnchor.target);
		Assert.Null(Find<UISprite>("UI Root/Menu/lbl_welcome/bg").leftAnchor.target);
		Run("wait 3");
		Assert.Equal("W", welcome.text); // a character every 10 s of real time
		Run("wait 70");
		Assert.Contains("UI Root/Menu/lbl_welcome \"Welcome!\"", Run("show"));
		Assert.Null(welcome.leftAnchor.target);

		// The fly-by (MainMenuAnimation): the island in its middle view (PlacementHolder), the camera moving along the path.
		Assert.NotNull(GameObject.Find("Island/Mid"));
		Assert.Null(GameObject.Find("Island/Detail"));
		Transform cam = GameObject.Find("Main Camera").transform;
		Vector3 at = cam.position;
		Run("wait 0.5");
		Assert.NotEqual(at, cam.position);

		// The back key on a panel (OnBackButtonPressed) closes it.
		Run("click UI Root/Menu/btn_options", "key Escape");
		Assert.DoesNotContain("UI Root/Options/", Run("show"));
		Assert.Contains("UI Root/Menu/btn_single [button]", Run("show"));

		// The online seats panel shows and hides the participant's ready button with itself (UIController).
		UIUtility online = Find<MainMenuManager>("MainMenuManager").selAvaOnline.GetComponent<UIUtility>();
		const string ready = "GUI_wait_for_other_player/btn_ready [button]";
		online.Enable();
		Assert.Contains(ready, Run("wait 0.1", "show"));
		online.Disable();
		Assert.DoesNotContain(ready, Run("wait 0.1", "show"));

		// The seat stage (menu buttons wired by SceneManager): the avatar alternates its two idles, its accessory loops its clip.
		UnityEngine.Random.seed = 1;
		Run("click UI Root/Menu/btn_single", "click UI Root/MapSingle/btn_next", "wait 0.1");
		AvatarSelectAnimation avatar = All<AvatarSelectAnimation>().First();
		string first = Playing(avatar.anim, "idle1", "idle2");
		Assert.NotNull(first);
		for (int i = 0; i < 35 && avatar.anim.IsPlaying(first); i++) Run("wait 0.1");
		Assert.Equal(first == "idle1" ? "idle2" : "idle1", Playing(avatar.anim, "idle1", "idle2"));
		Assert.True(avatar.GetComponentInChildren<AccessoriesAnimation>().anim.IsPlaying("flap"));
	}

	[Fact]
	public void PrototypeColliderMenu()
	{
		ToMenuJustLoaded();
		GameManager gm = GameManager.instance;
		const string P = "Prototype Menu/", S = P + "Setup/";
		Transform cam = GameObject.Find(P + "Camera").transform;
		int players = gm.playerNumber;

		// Multiplayer: the flags, a seat row per player, the government row; the camera slides to the setup view.
		Run("click " + P + "btn_multi", "wait 1");
		Assert.True(gm.isMultiplayer && gm.isGovInPlay);
		Near(new Vector3(20f, 0f, -10f), cam.position);
		Run("click " + S + "btn_minus");
		Assert.Equal(Math.Max(2, players - 1), gm.playerNumber);
		string shown = Run("show");
		Assert.Contains(S + "lbl_player_num \"" + gm.playerNumber + "\"", shown);
		Assert.Equal(gm.playerNumber, shown.Split('\n').Count(l => l.StartsWith(S + "Seat") && l.Contains("/btn_ai")));
		Assert.Contains(S + "btn_gov \"Yes\"", shown);

		// Seat and government rows toggle human/computer; the government can be left out, which hides its row.
		bool human = gm.multiplayerHumanConfig[0];
		shown = Run("click " + S + "Seat1/btn_ai", "click " + S + "GovSeat/btn_ai", "show");
		Assert.Equal(!human, gm.multiplayerHumanConfig[0]);
		Assert.True(gm.multiplayerHumanConfig[4]);
		Assert.Contains(S + "Seat1/btn_ai \"" + (human ? "computer" : "human") + "\"", shown);
		Assert.Contains(S + "GovSeat/btn_ai \"human\"", shown);
		shown = Run("click " + S + "btn_gov", "show");
		Assert.False(gm.isGovInPlay);
		Assert.Contains(S + "btn_gov \"No\"", shown);
		Assert.DoesNotContain(S + "GovSeat", shown);

		// Back slides the camera home; single player hides the seat rows; online sets its flag.
		Run("click " + S + "btn_back", "wait 1", "click " + P + "btn_single");
		Near(new Vector3(0f, 0f, -10f), cam.position);
		Assert.True(gm.isSinglePlayer && gm.isGovInPlay);
		Assert.DoesNotContain(S + "Seat", Run("show"));
		Run("click " + P + "btn_online");
		Assert.True(gm.isOnlinePlay);

		// A scene button loads its scene.
		Run("click UI Root/Menu/btn_credits");
		Assert.Equal("Credits", Application.loadedLevelName);
	}

	[Fact]
	public void GameSceneViewsAndAnimations()
	{
		ToDemo();
		Assert.Equal("Demo", Application.loadedLevelName);

		// Each seat's avatar plays its idles (AvatarAnimation).
		Assert.NotNull(Playing(Board.players[0].GetComponentInChildren<AvatarAnimation>().anim, "idle1", "idle2"));

		// The coal mines share combined meshes (PlacementHolder): the first builds the cache, the others take copies; detail view shown.
		PlacementHolder[] holders = Board.landscape.patches.Where(p => p.type == Patch.PatchType.COAL_MINE).SelectMany(p => p.placeholderPatches).ToArray();
		Assert.True(holders.Length >= 2);
		Assert.Equal(new[] { true }, PlacementHolder.cacheReady);
		Assert.All(holders, h => Assert.True(h.viewDetail.activeSelf && !h.viewMid.activeSelf && !h.viewIcon.activeSelf));
		Assert.Equal("combined 0 (cached)", holders[1].viewDetail.transform.GetChild(1).GetChild(0).name);

		// The water company shows the parts of its camera-distance band (PatchViewManager, ViewPart), also after a zoom.
		PatchViewManager parts = All<PatchViewManager>().Single();
		Board3D board = Board.landscape.board;
		for (int zoom = 0; zoom < 2; zoom++)
		{
			Run("wait 1");
			float d = Vector3.Distance(parts.transform.position, Camera.main.transform.position);
			int band = d < board.distanceDetail ? 0 : d < board.distanceClose ? 1 : d < board.distanceIcon ? 2 : 3;
			Assert.Equal(new[] { "Detail", "Close", "Distance", "Icon" }[band], parts.viewParts.Single(v => v.gameObject.activeSelf).name);
			Run("click UI Root ingame/GUI_Ingame/Camera/btn_zoom_out", "wait 2");
		}
		Assert.NotNull(parts.viewParts[2].GetComponent<CombineChildrenExtended>());

		// The threat card (ThreatCardModule, which nothing in the game hands a card): its panel, paying hides it.
		ThreatCardModule threat = Board.moduleThreatCard;
		Assert.False(threat.gameObject.activeSelf);
		Player player = Board.players[0];
		int cash = player.wallet.cash;
		threat.init(player);
		threat.ShowUI();
		Run("wait 0.05");
		Assert.Contains("You've got " + threat.card.title, GUI.drawn);
		Assert.Contains("Penalty: " + threat.card.penaltyCash + "p", GUI.drawn);
		Press("Pay");
		Assert.Equal(cash - threat.card.penaltyCash, player.wallet.cash);
		Assert.False(threat.gameObject.activeSelf);

		// The sea's texture drifts (TextureRunner) and is put back when the program quits.
		Material sea = GameObject.Find("Sea").renderer.sharedMaterial;
		Vector2 offset = sea.mainTextureOffset;
		Run("wait 1");
		Assert.Equal(0.05f, (sea.mainTextureOffset.x - offset.x + 1f) % 1f, 3);
		Run("quit");
		PlayerLoop.Step();
		Assert.Equal(Vector2.zero, sea.mainTextureOffset);
	}

	[Fact]
	public void GameSceneDebugObjects()
	{
		ToDemo();
		const string D = "Debug/";

		// The immediate-mode overlays: the landscape readout, the log viewer (drawing nothing while closed), the light and view buttons.
		Landscape land = Board.landscape;
		Assert.Contains("Carbon: " + land.initialData.carbonStock, GUI.drawn);
		Assert.Contains("Food: " + land.data.foodSecurity + "(" + land.data.foodSecurityRank + ")", GUI.drawn);
		System.IO.StringWriter log = new System.IO.StringWriter();
		Console.SetError(log);
		Run("wait 0.1");
		Console.SetError(new System.IO.StreamWriter(Console.OpenStandardError()) { AutoFlush = true });
		Assert.DoesNotContain("Exception", log.ToString()); // the log viewer's overlay (ReporterGUI) and the readout draw without fault
		Light light = Find<Light>(D + "Directional Light");
		Press("Toggle light");
		Assert.Equal(LightShadows.Hard, light.shadows);
		Press("Toggle light");
		Assert.Equal(LightShadows.None, light.shadows);
		DetailView detail = Find<DetailView>(D + "DetailView");
		Press("Detail View");
		Assert.True(detail.activated && detail.detailCamera.enabled && detail.detailScene.activeSelf && !detail.mainCamera.enabled);
		Press("Back");
		Assert.True(!detail.activated && !detail.detailCamera.enabled && !detail.detailScene.activeSelf && detail.mainCamera.enabled);

		// The older camera scripts settle on their target: GameCamera at zoom 1 (distance 4, pitch 50, 3 up), the orthographic one
		// keeps its pitch and sets its size (4.5).
		Run("wait 2");
		Vector3 target = land.transform.position + Vector3.up * 3f;
		Transform follow = GameObject.Find(D + "Game Camera").transform, ortho = GameObject.Find(D + "Game Camera Ortho").transform;
		Near(target + Quaternion.Euler(50f, 45f, 0f) * new Vector3(0f, 0f, -4f), follow.position);
		Near(target + Quaternion.Euler(30f, 45f, 0f) * new Vector3(0f, 0f, -10f), ortho.position);
		Assert.Equal(4.5f, ortho.GetComponent<Camera>().orthographicSize, 2);

		// The DOTween test, started as from the inspector, runs its speed-based sequence: 5 units a second, two legs to (5, 5, 0).
		// The triangle counter counted the cube's 12 triangles (36 indices).
		DOTTweenTest tween = Find<DOTTweenTest>(D + "DOTweenTest");
		tween.moveSequence = true;
		Run("wait 2");
		Assert.True(Vector3.Distance(new Vector3(5f, 5f, 0f), tween.transform.position) < 0.25f);
		Assert.Equal(36, Find<TrisCounter>(D + "TrisCounter").trisCount);

		// The base board viewer (which nothing starts): generating resets progress and reports ready without a map.
		BoardViewer viewer = Find<BoardViewer>(D + "BoardViewer");
		viewer.initBoard(Board);
		viewer.generatePatch();
		Assert.True(viewer.ready && !viewer.mapGenerated && viewer.generationProgress == 0f);
		Assert.Equal(new[] { Vector3.zero }, viewer.getRoute(3, 0, true));

		// NGUI's inventory example: the character starts with its sword (EquipItems), the slots show what is equipped
		// (UIEquipmentSlot), and the button equips a random item from the database (EquipRandomItem).
		const string I = D + "Inventory/";
		Assert.Matches(I + "slot_weapon \"\\w+ Sword\"", Run("show"));
		Assert.Null(GameObject.Find(D + "Inventory/Character").GetComponent<EquipItems>());
		UnityEngine.Random.seed = 2; // picks the second item
		Assert.Matches(I + "slot_body \"\\w+ Armor\"", Run("click " + I + "btn_equip_random", "show"));
	}
}
