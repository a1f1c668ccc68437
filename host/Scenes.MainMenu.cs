// The Main Menu scene: menu, options, encyclopedia, quit, map/config/seat panels (single, pass-and-play, online),
// the online lobby panels, the LAN lobby, the 3-D avatar stage, the camera fly-by and the earlier collider-button menu; buttons wired as the scene binds them.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	static void MainMenu()
	{
		// UI Root gets NGUI's UIRoot; every panel below is parented to this object, and the
		// welcome label later anchors to its transform.
		GameObject ui = Go("UI Root");
		ui.AddComponent<UIRoot>();
		// MainMenuManager is made first because later sections fill its fields: avatarSelects, the
		// lobby panels, the room grid and row prefab, the join-password input and the message box.
		MainMenuManager mm = Add<MainMenuManager>("MainMenuManager");
		RandomNames names = Add<RandomNames>("RandomNames");
		// Both name assets are written into RandomNames fields by field name through Set, and this
		// single RandomNames instance is handed to all three seat panels.
		Set(names, "maleNamesRaw", Resources.Load("MaleNames"));
		Set(names, "femaleNamesRaw", Resources.Load("FemaleNames"));

		// Panels (UIUtility): only the menu and the quit panel (which hides itself in Start) start active.
		UIUtility menu = Add<UIUtility>("Menu", ui), options = Add<UIUtility>("Options", ui, false),
			encyclopedia = Add<UIUtility>("Encyclopedia", ui, false), quit = Add<UIUtility>("Quit", ui),
			mapSingle = Add<UIUtility>("MapSingle", ui, false), mapMulti = Add<UIUtility>("MapMulti", ui, false),
			mapOnline = Add<UIUtility>("MapOnline", ui, false), config = Add<UIUtility>("GameConfig", ui, false),
			avaSingle = Add<UIUtility>("AvatarSingle", ui, false), avaMulti = Add<UIUtility>("AvatarMulti", ui, false),
			avaOnline = Add<UIUtility>("AvatarOnline", ui, false), login = Add<UIUtility>("Login", ui, false),
			register = Add<UIUtility>("Register", ui, false), room = Add<UIUtility>("Room", ui, false),
			joinPass = Add<UIUtility>("JoinPass", ui, false);
		// Only the menu is marked ACTIVATED. The loop below marks each other listed panel
		// DEACTIVATE, and it starts at index 1 so the menu at index 0 keeps its state.
		menu.initialActiveState = UIUtility.ActiveState.ACTIVATED;
		UIUtilityManager utilManager = ui.AddComponent<UIUtilityManager>();
		// The order matters for that loop: the menu must stay first. The LAN lobby panel is
		// created later and is not in this list, so the manager does not track it.
		utilManager.uiList = new List<UIUtility> { menu, options, encyclopedia, quit, mapSingle, mapMulti, mapOnline, config, avaSingle, avaMulti, avaOnline, login, register, room, joinPass };
		for (int i = 1; i < utilManager.uiList.Count; i++) utilManager.uiList[i].initialActiveState = UIUtility.ActiveState.DEACTIVATE;

		// Main menu.
		GameObject m = menu.gameObject;
		// Button wires its callbacks in the order given, so navigation buttons disable the current
		// panel before enabling the next one.
		Button("btn_single", m, "Single Player", menu.Disable, mapSingle.Enable);
		Button("btn_multi", m, "Pass and Play", menu.Disable, mapMulti.Enable);
		// Online switches no panels here; whatever appears next is left to
		// MainMenuManager.PlayOnline.
		Button("btn_online", m, "Online", mm.PlayOnline);
		Button("btn_options", m, "Options", menu.Disable, options.Enable);
		Button("btn_encyclopedia", m, "Encyclopedia", menu.Disable, encyclopedia.Enable);
		// Credits gets no click callback; it navigates through a BoxCollider and a GotoSceneButton
		// carrying the scene name "Credits".
		UIButton credits = Button("btn_credits", m, "Credits");
		credits.gameObject.AddComponent<BoxCollider>();
		credits.gameObject.AddComponent<GotoSceneButton>().sceneName = "Credits";
		// Quit only enables the confirmation panel and leaves the menu active underneath it.
		Button("btn_quit", m, "Quit", quit.Enable);
		UIUtility lan = Add<UIUtility>("LanLobby", ui, false);
		// After the lobby panel is enabled, GameManager.instance.InitOnlineName runs, so the name
		// is set up each time the LAN lobby opens.
		Button("btn_lan", m, "LAN Game", menu.Disable, lan.Enable, () => GameManager.instance.InitOnlineName());
		// Escape on the main menu calls quit.ToggledEnable rather than leaving the menu.
		MenuBack(m, quit.ToggledEnable);
		// A welcome line typed out over its bubble; its anchor to the screen is let go once laid out.
		UILabel welcome = Label("lbl_welcome", m, "Welcome!");
		// The label is anchored to the UI root for its first layout. RemoveNGUIAnchor is then set
		// with removeOnStart and a 0.5 second delay, so afterwards the label keeps its position
		// without following the screen.
		welcome.SetAnchor(ui.transform);
		RemoveNGUIAnchor unanchor = welcome.gameObject.AddComponent<RemoveNGUIAnchor>();
		unanchor.removeOnStart = true;
		unanchor.delay = 0.5f;
		LabelAnimation typing = welcome.gameObject.AddComponent<LabelAnimation>();
		typing.lbl = welcome;
		// The bubble sprite is a child of the label and anchored to it, so it tracks the label as
		// LabelAnimation types the text out.
		typing.lblBG = Add<UISprite>("bg", welcome.gameObject);
		typing.lblBG.SetAnchor(welcome.transform);

		// Options.
		GUIOptions opt = Options(options, menu, 11);
		// Options builds the panel with group 11 and the menu to return to; Escape closes it
		// through the GUIOptions it returns.
		MenuBack(options.gameObject, opt.Close);

		// Encyclopedia: a chooser list built from the key files, and the content panel.
		GUIEncyclopedia enc = encyclopedia.gameObject.AddComponent<GUIEncyclopedia>();
		// The chooser is a scroll view with its own UIPanel for clipping. The content is a UIPanel
		// that also gets its own UIScrollView.
		enc.uiScrollViewChooser = Add<UIScrollView>("Chooser", enc.gameObject);
		enc.uiScrollViewChooser.gameObject.AddComponent<UIPanel>();
		enc.uiPanelContent = Add<UIPanel>("Content", enc.gameObject);
		enc.uiPanelContent.gameObject.AddComponent<UIScrollView>();
		// Each entry carries a UIToggle in group 14, so only one encyclopedia entry is selected at
		// a time.
		enc.prefabButtonChooser = Prefab("btn_entry", go =>
		{
			go.AddComponent<UIButton>();
			go.AddComponent<UIToggle>().group = 14;
			go.AddComponent<GUIEncyclopediaButton>();
			Label("Label", go);
		});
		enc.prefabTitleContent = Prefab("Title", go => go.AddComponent<UILabel>());
		enc.prefabImageContent = Prefab("Image", go => go.AddComponent<UITexture>());
		enc.prefabDescriptionContent = Prefab("Description", go => go.AddComponent<UILabel>());
		Button("btn_back", enc.gameObject, "Back", encyclopedia.Disable, menu.Enable);
		// Escape repeats the Back button's two steps in the same order.
		MenuBack(enc.gameObject, encyclopedia.Disable, menu.Enable);

		// Quit confirmation.
		GUIQuitAplication quitApp = quit.gameObject.AddComponent<GUIQuitAplication>();
		Label("lbl_question", quit.gameObject, "Quit the game?");
		// Yes ends the application through GUIQuitAplication; No only hides the quit panel again.
		Button("btn_yes", quit.gameObject, "Yes", quitApp.QuitApplication);
		Button("btn_no", quit.gameObject, "No", quit.Disable);

		// Game configuration (opened from a map panel).
		GUIGameConfig cfg = config.gameObject.AddComponent<GUIGameConfig>();
		GameObject c = cfg.gameObject;
		// GUIGameConfig is given every map and seat panel so it can return to whichever map panel
		// opened it. The ShowFromSingle, ShowFromMulti and ShowFromOnline callbacks passed to
		// MenuMap choose that source.
		cfg.uiUtilMe = config;
		cfg.uiUtilMapSingle = mapSingle;
		cfg.uiUtilMapMulti = mapMulti;
		cfg.uiUtilMapOnline = mapOnline;
		cfg.uiUtilAvaSingle = avaSingle;
		cfg.uiUtilAvaMulti = avaMulti;
		cfg.uiUtilAvaOnline = avaOnline;
		// Toggles that share a group number are mutually exclusive: 15 for turns, 16 for time, 17
		// for AI level and 18 for the tutorial switch.
		cfg.btnTogTurn_25 = Toggle("tgl_turns_15", c, 15);
		cfg.btnTogTurn_35 = Toggle("tgl_turns_25", c, 15);
		cfg.btnTogTurn_45 = Toggle("tgl_turns_30", c, 15);
		cfg.btnTogTurn_55 = Toggle("tgl_turns_40", c, 15);
		cfg.btnTogTime_00 = Toggle("tgl_time_unlimited", c, 16);
		cfg.btnTogTime_30 = Toggle("tgl_time_30", c, 16);
		cfg.btnTogTime_40 = Toggle("tgl_time_40", c, 16);
		cfg.btnTogTime_50 = Toggle("tgl_time_50", c, 16);
		// The time and tutorial toggles also get a UIButton on the same object, stored in separate
		// cfg fields.
		cfg.btnTime_00 = cfg.btnTogTime_00.gameObject.AddComponent<UIButton>();
		cfg.btnTime_30 = cfg.btnTogTime_30.gameObject.AddComponent<UIButton>();
		cfg.btnTime_40 = cfg.btnTogTime_40.gameObject.AddComponent<UIButton>();
		cfg.btnTime_50 = cfg.btnTogTime_50.gameObject.AddComponent<UIButton>();
		cfg.btnTogEasy = Toggle("tgl_ai_easy", c, 17);
		cfg.btnTogMed = Toggle("tgl_ai_medium", c, 17);
		cfg.btnTogHard = Toggle("tgl_ai_hard", c, 17);
		cfg.lblTitleTutor = Label("lbl_tutorial", c, "Tutorial");
		cfg.btnTogTutorOn = Toggle("tgl_tutorial_on", c, 18);
		cfg.btnTogTutorOff = Toggle("tgl_tutorial_off", c, 18);
		cfg.btnTutorOn = cfg.btnTogTutorOn.gameObject.AddComponent<UIButton>();
		cfg.btnTutorOff = cfg.btnTogTutorOff.gameObject.AddComponent<UIButton>();
		cfg.btnBack = Button("btn_back", c, "Back", cfg.ButtonBackClick);
		cfg.btnNext = Button("btn_confirm", c, "Confirm", cfg.ButtonConfirmClick);
		// Back and Escape both go through ButtonBackClick.
		MenuBack(c, cfg.ButtonBackClick);

		// The 3-D avatar stage: one AvatarSelect per seat, each showing the game's avatars.
		UIUtility stage = Add<UIUtility>("Avatars", null, false);
		// The stage was created with a null parent, so it sits at the scene root rather than under
		// UI Root, and it starts inactive.
		GameObject[] models = GameManager.instance.avatars;
		// These clips hold only a name and a length; MenuAnimation registers each one under that
		// name. Every avatar on every seat shares the same two idle clips.
		AnimationClip[] idles = { new AnimationClip { name = "idle1", length = 2f }, new AnimationClip { name = "idle2", length = 3f } };
		AnimationClip[] flaps = { new AnimationClip { name = "flap", length = 1f } };
		mm.avatarSelects = new AvatarSelect[4];
		// s is both the seat index and the slot in mm.avatarSelects that MenuSeats reads later.
		for (int s = 0; s < 4; s++)
		{
			AvatarSelect sel = Add<AvatarSelect>("AvatarSelect" + (s + 1), stage.gameObject, false);
			sel.gameObject.AddComponent<UIUtility>();
			// Seats are 2 units apart and centred on zero: s = 0, 1, 2, 3 gives x = -3, -1, 1, 3.
			sel.transform.localPosition = new Vector3(2f * s - 3f, 0f, 0f);
			sel.indexAvatarSelect = s;
			sel.avatars = new GameObject[models.Length];
			// Each seat gets one child per model in GameManager.instance.avatars, named after that
			// model, with an Accessory child animated by the flap clip. An empty model array
			// leaves the seat with no avatars.
			for (int a = 0; a < models.Length; a++)
			{
				AvatarSelectAnimation anim = Add<AvatarSelectAnimation>(models[a].name, sel.gameObject);
				anim.anim = MenuAnimation(anim.gameObject, idles);
				anim.animClipIdleArr = idles;
				AccessoriesAnimation acc = Add<AccessoriesAnimation>("Accessory", anim.gameObject);
				acc.anim = MenuAnimation(acc.gameObject, flaps);
				acc.clips = flaps;
				sel.avatars[a] = anim.gameObject;
			}
			sel.colorSkins = new Color32[] { new Color32(255, 224, 189, 255), new Color32(224, 172, 105, 255), new Color32(141, 85, 36, 255) };
			// Repositioning runs only after the avatars and skin colours are filled in.
			sel.Repositioning();
			mm.avatarSelects[s] = sel;
		}

		// Map, then seats: single player and pass-and-play; the online ones belong to the lobby.
		MenuMap(mapSingle, config, avaSingle, menu, cfg.ShowFromSingle, false);
		// The map panels need cfg's Show callbacks, and the seat panels need mm.avatarSelects, so
		// this section must follow both the config and the stage sections.
		MenuMap(mapMulti, config, avaMulti, menu, cfg.ShowFromMulti, false);
		// The single-player and pass-and-play seat panels get their map panel so Back returns
		// there. The online one gets null and relies on BackClick instead.
		MenuSeats(avaSingle, GUISelectAvatar.GUISelectAvatarType.SINGLE_PLAYER, mm, names, stage, mapSingle);
		MenuSeats(avaMulti, GUISelectAvatar.GUISelectAvatarType.MULTI_PLAYER, mm, names, stage, mapMulti);
		mm.selAvaOnline = MenuSeats(avaOnline, GUISelectAvatar.GUISelectAvatarType.ONLINE, mm, names, stage, null);
		GUIMapSelection onlineMap = MenuMap(mapOnline, config, avaOnline, null, cfg.ShowFromOnline, true);
		// This is appended after the two callbacks MenuMap gave Next, so RefreshRoom runs once the
		// panel has already switched to the online seats.
		onlineMap.btnNext.onClick.Add(new EventDelegate(() => LidgrenNetworkManager.instance.RefreshRoom()));
		// The online map panel was built with no menu, so this Leave Room button is its only way
		// back.
		Button("btn_back", mapOnline.gameObject, "Leave Room", () => LidgrenNetworkManager.instance.LeaveRoom());

		// Online lobby panels (MainMenuManager and LidgrenNetworkManager switch them).
		mm.utilMenu = menu;
		mm.utilLogin = login;
		mm.utilRoom = room;
		mm.utilRegister = register;
		mm.utilMapSelOnline = mapOnline;
		mm.utilJoinPass = joinPass;
		// loginPanel must already exist on mm; only its two inputs are assigned here.
		mm.loginPanel.emailInput = MenuInput("inp_email", login.gameObject);
		mm.loginPanel.passwordInput = MenuInput("inp_password", login.gameObject);
		// Login and guest login hide the login panel before calling the network manager, while the
		// Facebook button leaves it open.
		Button("btn_login", login.gameObject, "Login", login.Disable, () => LidgrenNetworkManager.instance.Login());
		Button("btn_guest", login.gameObject, "Play as Guest", login.Disable, () => LidgrenNetworkManager.instance.LoginGuest());
		Button("btn_facebook", login.gameObject, "Facebook", () => LidgrenNetworkManager.instance.LoginWithFB());
		Button("btn_register", login.gameObject, "Register", login.Disable, register.Enable);
		Button("btn_back", login.gameObject, "Back", login.Disable, menu.Enable);
		UIInput regName = MenuInput("inp_username", register.gameObject), regPass = MenuInput("inp_password", register.gameObject),
			regEmail = MenuInput("inp_email", register.gameObject);
		// The lambda reads the three inputs when clicked, so it sends what the user has typed by
		// then.
		Button("btn_register", register.gameObject, "Register", register.Disable,
			() => LidgrenNetworkManager.instance.Register(regName.value, regPass.value, regEmail.value));
		Button("btn_back", register.gameObject, "Back", register.Disable, login.Enable);

		RoomAutoSearch search = room.gameObject.AddComponent<RoomAutoSearch>();
		search.inputQuery = MenuInput("inp_search", room.gameObject);
		Button("btn_search", room.gameObject, "Search", search.SearchRoom);
		// Room rows are stacked vertically, 60 units apart.
		mm.gridRoom = Add<UIGrid>("Rooms", room.gameObject);
		mm.gridRoom.arrangement = UIGrid.Arrangement.Vertical;
		mm.gridRoom.cellHeight = 60f;
		UIInput roomPass = MenuInput("inp_room_password", room.gameObject);
		// The room password is read at click time; an empty field is passed on as it stands.
		Button("btn_create", room.gameObject, "Create Room", room.Disable, () => LidgrenNetworkManager.instance.CreateRoom(roomPass.value));
		// Logout reaches the network manager first, then swaps back to the menu.
		Button("btn_back", room.gameObject, "Logout", () => LidgrenNetworkManager.instance.Logout(), room.Disable, menu.Enable);
		mm.roomRowPrefab = Prefab("RoomRow", go =>
		{
			GUIRoomRow row = go.AddComponent<GUIRoomRow>();
			// The row's button calls JoinRoom on its GUIRoomRow by method name through
			// EventDelegate, so renaming that method silently breaks the click.
			go.AddComponent<UIButton>().onClick.Add(new EventDelegate(row, "JoinRoom"));
			row.labelName = Label("lbl_name", go);
			row.labelNumber = Label("lbl_number", go);
			row.labelGov = Label("lbl_gov", go);
			row.labelSlot = Label("lbl_slot", go);
			row.imageLock = Add<UISprite>("img_lock", go);
		});
		mm.inputJoinPass = MenuInput("inp_password", joinPass.gameObject);
		// Join goes through mm.JoinRoomWithPass, which owns mm.inputJoinPass; Cancel returns to
		// the room list.
		Button("btn_ok", joinPass.gameObject, "Join", mm.JoinRoomWithPass);
		Button("btn_cancel", joinPass.gameObject, "Cancel", joinPass.Disable, room.Enable);

		// A participant's ready button (LidgrenNetworkManager.ReadyUp finds its label by this path), shown with the online seats.
		GameObject wait = Go("GUI_wait_for_other_player", Go("UI Root wait for other player (participant)"));
		UIButton ready = Button("btn_ready", wait, "Ready", () => LidgrenNetworkManager.instance.ReadyUp());
		Label("ket btn", ready.gameObject, "Ready");
		// The button starts hidden; the UIController on the online seat panel shows it when that
		// panel is enabled and hides it when it is disabled.
		ready.gameObject.SetActive(false);
		UIController readyShown = avaOnline.gameObject.AddComponent<UIController>();
		readyShown.controlledPanels = new UIController.ControlledPanel[] { new UIController.ControlledPanel { obj = ready, isVisibleOnEnable = true, isInvisibleOnDisabled = true } };

		// The LAN lobby (Unity networking): NetworkManager keeps itself across loads, so it sits on a root object; its labels and buttons on the panel.
		NetworkManager net = Add<NetworkManager>("NetworkManager");
		// The NetworkView sits on the same root object as NetworkManager.
		net.gameObject.AddComponent<NetworkView>();
		GameObject l = lan.gameObject;
		net.serverStatusLabel = Label("lbl_status", l);
		// Five labels: the four player slots in order, then the government.
		net.playerLabels = new UILabel[] { Label("lbl_slot1", l), Label("lbl_slot2", l), Label("lbl_slot3", l), Label("lbl_slot4", l), Label("lbl_gov", l) };
		Button("btn_create", l, "Create Room", net.CreateRoom);
		Button("btn_search", l, "Find Room", net.SearchForRoom);
		Button("btn_p1", l, "Player 1", net.TakeOnlineSlotP1);
		Button("btn_p2", l, "Player 2", net.TakeOnlineSlotP2);
		Button("btn_p3", l, "Player 3", net.TakeOnlineSlotP3);
		Button("btn_p4", l, "Player 4", net.TakeOnlineSlotP4);
		Button("btn_gov", l, "Government", net.TakeOnlineSlotGov);
		Button("btn_spectator", l, "Watch", net.TakeOnlineSlotSpectator);
		Button("btn_start", l, "Start", net.StartGame);
		Button("btn_back", l, "Leave", net.LeaveRoom, lan.Disable, menu.Enable);
		// Leave and Escape both call LeaveRoom before swapping panels, so Escape also leaves the
		// room.
		MenuBack(l, net.LeaveRoom, lan.Disable, menu.Enable);

		// Message box.
		mm.moduleConfirmation = Confirmation(ui);

		// Tutorial background, intro blocker, and the stored button wiring of the menu.
		TutorialUIReference tutor = Add<TutorialUIReference>("Tutorial", ui);
		// The tutorial background starts inactive under the Tutorial object.
		tutor.tutorBGMainMenu = Go("bg_tutorial", tutor.gameObject, false);
		Add<GUIDisabler>("Intro", ui);
		SceneManager sm = ui.AddComponent<SceneManager>();
		SceneManager.GroupReference group = new SceneManager.GroupReference { groupName = "Menu" };
		List<SceneManager.ButtonReference> refs = new List<SceneManager.ButtonReference>();
		// Each menu button's onClick list is copied into a new list, so SceneManager keeps the
		// wiring as it stands now. GetComponentsInChildren without includeInactive skips buttons
		// on inactive objects.
		foreach (UIButton b in m.GetComponentsInChildren<UIButton>())
			refs.Add(new SceneManager.ButtonReference { button = b, buttonOnClick = new List<EventDelegate>(b.onClick) });
		group.buttonReferences = refs.ToArray();
		// The size fields repeat the counts: refs.Count buttons in the group and one group.
		group.sizeButtonReference = refs.Count;
		sm.groupReferences = new SceneManager.GroupReference[] { group };
		sm.sizeGroupReference = 1;

		// The island behind the menu and the camera flying around it.
		PlacementHolder island = Add<PlacementHolder>("Island");
		// The island holds three child views, Detail, Mid and Icon, with caching turned off.
		island.cacheThis = false;
		island.viewDetail = Go("Detail", island.gameObject);
		island.viewMid = Go("Mid", island.gameObject);
		island.viewIcon = Go("Icon", island.gameObject);
		Camera cam = Add<Camera>("Main Camera");
		MainMenuAnimation fly = cam.gameObject.AddComponent<MainMenuAnimation>();
		fly.placementHolder = island;
		fly.animCam = cam;
		// Five waypoints where the last repeats the first, so the fly-by closes its loop. It
		// circles the origin at height 10 to 12, 20 units out on z and 15 on x.
		fly.paths = new Vector3[] { new Vector3(0, 10, -20), new Vector3(15, 12, 0), new Vector3(0, 10, 20), new Vector3(-15, 12, 0), new Vector3(0, 10, -20) };
		MenuPrototype();
	}

	// The earlier menu of 3-D collider buttons, still in the scene with its own camera: home at x = 0, player setup at x = 20.
	static void MenuPrototype()
	{
		// The prototype menu gets its own camera, tagged MainCamera, alongside the main menu
		// camera.
		GameObject root = Go("Prototype Menu");
		root.AddComponent<OnTouchDown>();
		Camera cam = Add<Camera>("Camera", root);
		cam.tag = "MainCamera";
		// At z = -10, with the default rotation facing +z, the camera looks at the home buttons
		// around x = 0.
		cam.transform.position = new Vector3(0f, 0f, -10f);
		GameObject setup = Go("Setup", root);
		setup.transform.position = new Vector3(20f, 0f, 0f);
		GameObject[] seats = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			// Each of the four seats gets an AI button whose playerIndex is 0 to 3. Its text is
			// the UILabel that ColliderButton put on the same object.
			seats[i] = Go("Seat" + (i + 1), setup);
			PlayerAIButton ai = ColliderButton<PlayerAIButton>("btn_ai", seats[i]);
			ai.playerIndex = i;
			ai.playerAIText = ai.GetComponent<UILabel>();
		}
		UILabel num = Label("lbl_player_num", setup);
		PlayerNumButton plus = ColliderButton<PlayerNumButton>("btn_plus", setup, "+"), minus = ColliderButton<PlayerNumButton>("btn_minus", setup, "-");
		// Only minus sets isIncrementButton to false; plus keeps the component's default.
		minus.isIncrementButton = false;
		// Both buttons share the count label and the seat array, so either one updates the same
		// display.
		foreach (PlayerNumButton b in new[] { plus, minus }) { b.playerNumText = num; b.uiPlayerAI = seats; }
		GameObject govSeat = Go("GovSeat", setup);
		PlayerAIButton govAI = ColliderButton<PlayerAIButton>("btn_ai", govSeat);
		govAI.isGov = true;
		govAI.playerAIText = govAI.GetComponent<UILabel>();
		GovJoinButton gov = ColliderButton<GovJoinButton>("btn_gov", setup); // its label: the one on its object
		gov.govUI = govSeat;
		ColliderButton<BackButton>("btn_back", setup, "Back");
		SinglePlayerButton single = ColliderButton<SinglePlayerButton>("btn_single", root, "Single Player");
		MultiPlayerButton multi = ColliderButton<MultiPlayerButton>("btn_multi", root, "Multiplayer");
		// Both mode buttons point at the plus button as their player-number menu and at the same
		// government join button.
		single.playerNumMenu = multi.playerNumMenu = plus;
		single.govMenu = multi.govMenu = gov;
		ColliderButton<OnlinePlayButton>("btn_online", root, "Online");
	}

	// A 3-D button: a collider, its caption on the same object, and the script that takes the click.
	static T ColliderButton<T>(string name, GameObject parent, string caption = "") where T : Component
	{
		GameObject go = Go(name, parent);
		go.AddComponent<BoxCollider>();
		go.AddComponent<UILabel>().text = caption;
		// T is added last, so it is created with the collider and label already on its object;
		// PlayerAIButton reads that label through GetComponent.
		return go.AddComponent<T>();
	}

	// A map panel: the map list (GUIMapSelection), config and next/back buttons.
	static GUIMapSelection MenuMap(UIUtility panel, UIUtility config, UIUtility seats, UIUtility menu, EventDelegate.Callback showConfig, bool online)
	{
		GameObject p = panel.gameObject;
		GUIMapSelection map = p.AddComponent<GUIMapSelection>();
		map.isOnline = online;
		map.scrollButton = Add<UIScrollView>("Scroll", p);
		map.scrollButton.gameObject.AddComponent<UIPanel>();
		map.gridButton = Add<UIGrid>("Grid", map.scrollButton.gameObject);
		map.gridButton.arrangement = UIGrid.Arrangement.Vertical;
		map.gridButton.cellHeight = 60f;
		// Each map list gets its own toggle group: 21 online, 19 for the panel named MapSingle,
		// and 20 otherwise, so mapMulti ("MapMulti") gets 20.
		int group = online ? 21 : panel.gameObject.name == "MapSingle" ? 19 : 20;
		map.buttonPrefab = Prefab("btn_map", go =>
		{
			// The prefab builder captures group, so every map button made from it shares that
			// panel's group.
			go.AddComponent<UIToggle>().group = group;
			go.AddComponent<UIButton>();
			Label("Label", go);
		});
		map.imgMap = Add<UITexture>("img_map", p);
		map.labelDescription = Label("lbl_description", p);
		Button("btn_config", p, "Game Settings", showConfig);
		// Next disables this panel and enables the seat panel; callers may append more callbacks
		// through the returned map.
		map.btnNext = Button("btn_next", p, "Next", panel.Disable, seats.Enable);
		// With a null menu no Back button is made, which is how the online map panel is built.
		if (menu != null) Button("btn_back", p, "Back", panel.Disable, menu.Enable);
		return map;
	}

	// A seat panel (GUISelectAvatar): four seats and the government seat.
	static GUISelectAvatar MenuSeats(UIUtility panel, GUISelectAvatar.GUISelectAvatarType type, MainMenuManager mm, RandomNames names, UIUtility stage, UIUtility map)
	{
		GameObject p = panel.gameObject;
		bool online = type == GUISelectAvatar.GUISelectAvatarType.ONLINE;
		GUISelectAvatar sa = p.AddComponent<GUISelectAvatar>();
		sa.type = type;
		sa.mainMenuManager = mm;
		sa.randomNames = names;
		sa.uiUtilityAvatarSelect = stage;
		sa.lblTitle = Label("lbl_title", p, online ? "Online" : type == GUISelectAvatar.GUISelectAvatarType.SINGLE_PLAYER ? "Single Player" : "Pass and Play");
		if (online)
		{
			sa.lblHost = Label("lbl_host", p);
			sa.lblRoom = Label("lbl_room", p);
			sa.lblMap = Label("lbl_map", p);
		}
		// The arrays are indexed by seat, so pass i wires seat i's methods: for i = 2 that is
		// AddPlayer_3, AddComputer_3 and so on.
		EventDelegate.Callback[] addPlayer = { sa.AddPlayer_1, sa.AddPlayer_2, sa.AddPlayer_3, sa.AddPlayer_4 };
		EventDelegate.Callback[] addComputer = { sa.AddComputer_1, sa.AddComputer_2, sa.AddComputer_3, sa.AddComputer_4 };
		EventDelegate.Callback[] remove = { sa.RemoveAvatar_1, sa.RemoveAvatar_2, sa.RemoveAvatar_3, sa.RemoveAvatar_4 };
		EventDelegate.Callback[] skin = { sa.SelectSkinColor_1, sa.SelectSkinColor_2, sa.SelectSkinColor_3, sa.SelectSkinColor_4 };
		EventDelegate.Callback[] up = { sa.SelectAvatarUp_1, sa.SelectAvatarUp_2, sa.SelectAvatarUp_3, sa.SelectAvatarUp_4 };
		EventDelegate.Callback[] down = { sa.SelectAvatarDown_1, sa.SelectAvatarDown_2, sa.SelectAvatarDown_3, sa.SelectAvatarDown_4 };
		sa.guiPlayers = new GUISelectAvatar.GUIPlayer[4];
		for (int i = 0; i < 4; i++)
		{
			// A C# for loop shares one i across iterations, so the lambdas capture this per-seat
			// copy instead; otherwise every one would see 4.
			int seat = i;
			GameObject s = Go("Seat" + (i + 1), p);
			GUISelectAvatar.GUIPlayer g = sa.guiPlayers[i] = new GUISelectAvatar.GUIPlayer();
			g.bgColor = Add<UISprite>("bg_color", s);
			// Default names run "Actor A" to "Actor D": for i = 3, 'A' + 3 gives 'D'.
			g.lblNameDynamic = MenuInput("inp_name", s, "Actor " + (char)('A' + i));
			g.lblNameStatic = Label("lbl_name", s);
			// Online, taking a seat and closing one go through the server.
			g.btnAddPlayer = online ? Button("btn_add_player", s, "Sit Here", () => LidgrenNetworkManager.instance.SendChangePositionToPlayer(seat))
				: Button("btn_add_player", s, "Add Player", addPlayer[i]);
			// Online, the Sit Here and Kick buttons send the seat index 0 to 3 to the server,
			// while the government Kick below sends 4.
			g.btnAddComputer = Button("btn_add_computer", s, "Add Computer", addComputer[i]);
			g.btnColor = Button("btn_color", s, "Colour", skin[i]);
			g.bgBtnColor = Add<UISprite>("bg", g.btnColor.gameObject);
			g.btnUp = Button("btn_up", s, "Up", up[i]);
			g.btnDown = Button("btn_down", s, "Down", down[i]);
			g.btnClose = online ? Button("btn_close", s, "Kick", () => LidgrenNetworkManager.instance.KickPlayer(seat))
				: Button("btn_close", s, "Remove", remove[i]);
			g.lblWaitOther = Label("lbl_wait", s, "Waiting for player");
			g.lblWaitOther.gameObject.SetActive(false);
			// mm.avatarSelects must already be filled: seat i is paired with stage AvatarSelect i
			// and its UIUtility.
			g.avatarSelect = mm.avatarSelects[i];
			g.uiUtilityAvatarSelect = mm.avatarSelects[i].GetComponent<UIUtility>();
		}
		GUISelectAvatar.GUIGoverment gov = sa.guiGoverment = new GUISelectAvatar.GUIGoverment();
		gov.holder = Go("Government", p);
		gov.btnGoverment = online ? Button("btn_gov", gov.holder, "Government", () => LidgrenNetworkManager.instance.PlayGoverment())
			: Button("btn_gov", gov.holder, "Government", sa.InsertHumanGoverment);
		gov.btnClose = online ? Button("btn_close", gov.holder, "Kick", () => LidgrenNetworkManager.instance.KickPlayer(4))
			: Button("btn_close", gov.holder, "Remove", sa.InserAIGoverment);
		gov.lblNameDynamic = MenuInput("inp_name", gov.holder, "The Government");
		gov.lblNameStatic = Label("lbl_name", gov.holder);
		gov.lblTapToPlay = Label("lbl_tap_to_play", gov.holder, "Tap to play the government");
		gov.lblIsPlay = Label("lbl_is_play", gov.holder, "Played by a human");
		// The online panel is passed a null map and uses BackClick, so any other caller must pass
		// a non-null map.
		sa.btnBack = online ? Button("btn_back", p, "Back", sa.BackClick) : Button("btn_back", p, "Back", panel.Disable, map.Enable);
		sa.btnStart = Button("btn_start", p, "Start", sa.StartGame);
		return sa;
	}

	/// <summary>
	/// Creates an input under the parent with a starting value, empty unless given.
	/// </summary>
	static UIInput MenuInput(string name, GameObject parent, string value = "")
	{
		UIInput input = Add<UIInput>(name, parent);
		input.value = value;
		return input;
	}

	// The Escape (Android back) key on a panel.
	static void MenuBack(GameObject panel, params EventDelegate.Callback[] calls)
	{
		// Each callback is wrapped in its own EventDelegate and added in argument order, so the
		// Escape actions run in that order.
		OnBackButtonPressed back = panel.AddComponent<OnBackButtonPressed>();
		back.actions = new List<EventDelegate>();
		foreach (EventDelegate.Callback call in calls) back.actions.Add(new EventDelegate(call));
	}

	static Animation MenuAnimation(GameObject go, AnimationClip[] clips)
	{
		Animation anim = go.AddComponent<Animation>();
		// Clips are registered under their own names, so the avatar scripts must play them by
		// those names.
		foreach (AnimationClip clip in clips) anim.AddClip(clip, clip.name);
		return anim;
	}
}
