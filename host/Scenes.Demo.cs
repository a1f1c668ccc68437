// The game scene (Demo) and the Result Screen: the board, its modules, players, camera rig and the in-game UI,
// with inspector values and button wiring as the scene files hold them.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	static void Demo()
	{
		// The board manager's object comes first (its Awake runs first); its script is added last, so its Start runs last.
		GameObject bmObject = Go("BoardManager");

		GUIManager gui = Add<GUIManager>("GUIManager");
		gui.labelColorNumNorm = Color.white;
		gui.labelColorNumBad = Color.red;
		gui.labelColorNumGood = Color.green;

		// Camera rig: CameraManager switches the zoom levels of CameraOrbit.
		Camera cam = Add<Camera>("Main Camera");
		cam.tag = "MainCamera";
		CameraOrbit orbit = cam.gameObject.AddComponent<CameraOrbit>();
		CameraManager camManager = cam.gameObject.AddComponent<CameraManager>();
		camManager.cameraOrbit = orbit;
		camManager.zoomLevel = new CameraOrbit.CameraOrbitData[] {
			DZoom(45f, 20f, false), DZoom(50f, 60f, false), DZoom(80f, 150f, false), DZoom(90f, 160f, true) };
		// The start index and the orbit's data must name the same zoom level: the second one,
		// pitch 50 at distance 60. Only the last level is marked skipped.
		camManager.currentIdx = 1;
		orbit.data = camManager.zoomLevel[1];
		HitChecker hit = cam.gameObject.AddComponent<HitChecker>();
		hit.targetCamera = cam;

		AudioReference switchCamera = DAudio("SwitchCamera", cam.gameObject);
		camManager.arefSwitchCamera = switchCamera;

		// Sounds and the ambience per patch type.
		GameObject audio = Go("Audio");
		AudioReferenceInGame ambience = audio.AddComponent<AudioReferenceInGame>();
		// These spellings build the field names, e.g. arefsAmbienceMangroove, and the source names
		// AmbienceMangroove1 to 3. They must stay as written.
		foreach (string set in new[] { "ForestCore", "ForestEdge", "Mangroove", "Mossaic", "PeatLand" })
		{
			AudioReference[] arefs = new AudioReference[3];
			for (int i = 0; i < 3; i++) arefs[i] = DAudio("Ambience" + set + (i + 1), audio);
			Set(ambience, "arefsAmbience" + set, arefs);
		}
		AudioReference bgm = DAudio("BGM", audio, AudioReference.AudioType.BGM);
		bgm.isPlayFromStart = true;
		AudioReference buildPatch = DAudio("BuildPatch", audio), disasterSpawn = DAudio("DisasterSpawn", audio);

		// Board: the landscape, its 3-D board of patches and the map generator.
		GameObject land = Go("Landscape");
		Landscape landscape = land.AddComponent<Landscape>();
		Board3D board = land.AddComponent<Board3D>();
		LandscapeGenerator generator = Add<LandscapeGenerator>("LandscapeGenerator", land);
		landscape.board = board;
		board.landscape = landscape;
		board.generator = generator;
		// Tiles are 12 units square. The patch template's positions at ±6 sit on the tile edges
		// because of this.
		board.tileSizeX = board.tileSizeY = 12;
		board.arefBuildPatch = buildPatch;
		board.arefDisasterSpawn = disasterSpawn;
		board.patchPrefab = Prefab("Patch", DPatch);
		// One prefab per patch type up to COUNT. The loop fills every slot first, then the coal
		// mine and water company slots are replaced, so this order must hold.
		board.patchPrefabs = new GameObject[(int)Patch.PatchType.COUNT];
		for (int i = 0; i < board.patchPrefabs.Length; i++)
			board.patchPrefabs[i] = Prefab("Tile " + (Patch.PatchType)i, go => go.AddComponent<MeshRenderer>());
		board.patchPrefabs[(int)Patch.PatchType.COAL_MINE] = Prefab("Tile COAL_MINE", DHolderTile);
		board.patchPrefabs[(int)Patch.PatchType.WATER_COMPANY] = Prefab("Tile WATER_COMPANY", DPartsTile);
		UIPatchPreview preview = Add<UIPatchPreview>("PatchPreview");
		preview.camera = preview.gameObject.AddComponent<Camera>();
		board.patchPreview = preview;

		// The arrow that walks the path of a move.
		ArrowMoveAnimation arrow = Add<ArrowMoveAnimation>("ArrowMoveAnimation");
		arrow.landscape = landscape;
		arrow.board3D = board;
		Set(arrow, "offset", new Vector3(0f, 3f, 0f));
		// Each arrow object gets a Mesh child with a renderer.
		foreach (string a in new[] { "Arrow", "ArrowSubtitute" }) Go("Mesh", Go(a, arrow.gameObject)).AddComponent<MeshRenderer>();

		// Dice: three physics dice.
		DiceModule dice = Add<DiceModule>("Dice");
		dice.dices = new RollableDice[3];
		for (int i = 0; i < 3; i++)
		{
			RollableDice d = Add<RollableDice>("Dice " + (i + 1), dice.gameObject);
			// The three dice start 5 units up, at x = -2, 0 and 2.
			d.transform.localPosition = new Vector3(2f * i - 2f, 5f, 0f);
			d.gameObject.AddComponent<Rigidbody>();
			d.gameObject.AddComponent<BoxCollider>();
			d.gameObject.AddComponent<MeshRenderer>();
			d.arefDiceThrow = DAudio("Throw", d.gameObject);
			d.arefDiceRoll = DAudio("Roll", d.gameObject);
			dice.dices[i] = d;
		}

		// Players, the government, policies, markets and the community wallet.
		PolicyManager policies = Add<PolicyManager>("PolicyManager");
		MarketManager market = Add<MarketManager>("MarketManager");
		market.localizeIDRandomMarket = new[] { "market.random.1", "market.random.2", "market.random.3" };
		market.localizeIDSpecificMarket = new MarketManager.SpecialMessage[0];
		market.localizeIDSpecificMarketAllType = new MarketManager.SpecialMessage[] {
			DMarket("market.all.cost.up", true, true), DMarket("market.all.cost.down", true, false),
			DMarket("market.all.return.up", false, true), DMarket("market.all.return.down", false, false) };
		Wallet community = Add<Wallet>("CommunityWallet");

		Player[] players = new Player[4];
		// Seat i becomes playerIndex i. That index picks the colour, status panel, auction buttons
		// and tab of each seat.
		for (int i = 0; i < 4; i++) players[i] = DPlayer(i, landscape);
		Government gov = Add<Government>("Government");
		gov.wallet = gov.gameObject.AddComponent<Wallet>();
		// All three kinds of input are attached, and each is pointed at the government.
		foreach (BaseGovInput input in new BaseGovInput[] { gov.gameObject.AddComponent<GovAIInput>(), gov.gameObject.AddComponent<GovHumanInput>(), gov.gameObject.AddComponent<GovNetworkInput>() })
			input.gov = gov;

		ParticleSystem[] warp = { Add<ParticleSystem>("VFX Warp Start"), Add<ParticleSystem>("VFX Warp Finish") };
		ParticleSystem vfxBuild = Prefab("VFX Build", go => go.AddComponent<AutoDestroy>()).AddComponent<ParticleSystem>();

		// ---- The in-game UI ----
		GameObject root = Go("UI Root ingame");
		root.AddComponent<UIRoot>();
		GameObject hud = Go("GUI_Ingame", root);
		UIUtility uiPlayer = Add<UIUtility>("UI_Player", hud), uiGov = Add<UIUtility>("UI_Gov", hud);

		UILabel turnLabel = Label("lbl_player_turn", hud);
		TweenPosition turnTween = turnLabel.gameObject.AddComponent<TweenPosition>();
		// Disabled so it does not play on load. The board manager receives it as playerTurnTween.
		turnTween.enabled = false;
		turnTween.duration = 0.5f;
		turnTween.to = new Vector3(0f, -40f, 0f);
		GUITurnInfo turnInfo = Add<GUITurnInfo>("lbl_turn", hud);
		turnInfo.labelTurn = turnInfo.gameObject.AddComponent<UILabel>();
		dice.totalLabel = Label("lbl_dice_total", hud);
		dice.tweenerTotal = new UITweener[] { DTween(dice.totalLabel.gameObject) };
		dice.tweenerTriple = new UITweener[] { DTween(Add<UISprite>("fx_triple", hud).gameObject) };

		// End turn (pass / extra turn): always on the HUD, the government's human turn ends with it too.
		UIButton endTurn = Button("btn_end_turn", hud, "End Turn");
		UITexture texPass = Add<UITexture>("texture_pass", endTurn.gameObject), texExtra = Add<UITexture>("texture_extra_turn", endTurn.gameObject);
		Label("Label", texPass.gameObject, "Pass");
		Label("Label", texExtra.gameObject, "Extra Turn");

		// A human government may take its turn early.
		UIButton govTurn = Button("btn_gov_turn", hud, "Government Turn");
		UIUtility govTurnUtil = govTurn.gameObject.AddComponent<UIUtility>();
		// Hidden at start. The board manager holds its object as buttonGovTurn.
		govTurn.gameObject.SetActive(false);

		// Camera buttons.
		GameObject camButtons = Go("Camera", hud);
		Button("btn_view", camButtons, "Change View", camManager.ToggleView);
		Button("btn_zoom_in", camButtons, "Zoom In", camManager.ZoomIn);
		Button("btn_zoom_out", camButtons, "Zoom Out", camManager.ZoomOut);
		orbit.buttonReturn = Button("btn_return", camButtons, "Back to Player"); // CameraOrbit.Start binds it

		// Player status panels (one per seat) with their roll button.
		GameObject statusRoot = Go("PlayerStatus", hud);
		GUIPlayerStatus[] status = new GUIPlayerStatus[4];
		GameObject statusAsset = Prefab("status_asset", go =>
		{
			go.AddComponent<UIButton>();
			GUIPlayerStatusAsset sa = go.AddComponent<GUIPlayerStatusAsset>();
			sa.labelPatchNum = Label("lbl_patch", go);
			sa.progressInvestment = Add<UISprite>("progress", go);
			sa.personalizedColorSprites = new UISprite[] { Add<UISprite>("bg", go) };
		});
		for (int i = 0; i < 4; i++) status[i] = DStatus(statusRoot, i, statusAsset);

		// News ticker and legend.
		GUIMarqueText ticker = Add<GUIMarqueText>("NewsTicker", hud);
		ticker.parent = ticker.gameObject.AddComponent<UIWidget>();
		ticker.parent.width = 800;
		ticker.label1 = Label("lbl_news_1", ticker.gameObject);
		ticker.label2 = Label("lbl_news_2", ticker.gameObject);
		ticker.labelNewsFlash = Label("lbl_news_flash", ticker.gameObject);
		ticker.speed = 100f;
		GUILegend legend = Add<GUILegend>("Legend", hud);
		legend.texts = new[] { "encyclopedia.title.land.mosaic", "encyclopedia.title.land.forest-edge", "encyclopedia.title.land.forest-core",
			"encyclopedia.title.land.hcvf", "encyclopedia.title.land.peatland", "encyclopedia.title.land.mangrove", "encyclopedia.title.land.water" };
		legend.colors = new[] { new Color(0.9f, 0.8f, 0.4f), new Color(0.5f, 0.8f, 0.3f), new Color(0.1f, 0.5f, 0.1f), new Color(0f, 0.3f, 0f),
			new Color(0.4f, 0.3f, 0.2f), new Color(0.3f, 0.6f, 0.6f), new Color(0.2f, 0.4f, 0.9f) };
		legend.sprites = new UISprite[7];
		legend.labels = new UILabel[7];
		for (int i = 0; i < 7; i++)
		{
			legend.sprites[i] = Add<UISprite>("item " + (i + 1), legend.gameObject);
			legend.labels[i] = Label("Label", legend.sprites[i].gameObject);
		}

		// Player-only HUD: invest, suggest a policy, overview, assets, awards.
		GameObject up = uiPlayer.gameObject;
		UIButton invest = Button("btn_invest", up, "Invest");
		UIButton suggest = Button("btn_suggest_policy", up, "Suggest Policy");

		// Government-only HUD: cash, landscape status, goals.
		GameObject ug = uiGov.gameObject;
		GUIGovStatus govStatus = Add<GUIGovStatus>("GovStatus", ug);
		govStatus.labelCash = Label("lbl_cash", govStatus.gameObject);
		GUILandscapeStatus landStatus = Add<GUILandscapeStatus>("LandscapeStatus", ug);
		landStatus.labelCarbon = Label("lbl_carbon", landStatus.gameObject);
		landStatus.labelBiodiff = Label("lbl_biodiversity", landStatus.gameObject);
		landStatus.labelFood = Label("lbl_food", landStatus.gameObject);
		landStatus.labelCommunityFund = Label("lbl_community_fund", landStatus.gameObject);
		landStatus.labelLivelihood = Label("lbl_livelihood", landStatus.gameObject);
		GUIGovGoal goal = DGovGoal(hud);
		UIButton goalButton = Button("btn_goal", ug, "Goal Progress", goal.Refresh, goal.ui.AddComponent<UIUtility>().Enable);

		// Active policies (drop-down).
		GUIGovActivePolicy active = Add<GUIGovActivePolicy>("ActivePolicy", hud);
		Set(active, "bgActivePolicy", active.gameObject.AddComponent<UISprite>());
		Set(active, "lstActivePolicy", Add<UIPanel>("List", active.gameObject));
		Set(active, "iconButton", (UIWidget)Add<UISprite>("icon", active.gameObject));
		Button("btn_toggle", active.gameObject, "Active Policies", active.ToggleMinimize);
		active.items = new GUIGovActivePolicyItem[5];
		for (int i = 0; i < 5; i++)
		{
			// Looks up the "List" child added just above, so the list must exist before the items
			// are made.
			GUIGovActivePolicyItem item = Add<GUIGovActivePolicyItem>("item " + (i + 1), active.transform.Find("List").gameObject);
			item.labelAsset = Label("lbl_asset", item.gameObject);
			item.labelType = Label("lbl_type", item.gameObject);
			item.labelTurn = Label("lbl_turn", item.gameObject);
			active.items[i] = item;
		}

		// Loading screen shown while the map generates.
		GameObject loading = Go("UI Root loading");
		UIRoot loadingRoot = loading.AddComponent<UIRoot>();
		UIProgressBar loadingBar = Add<UIProgressBar>("progress", loading);
		UILabel loadingMessage = Label("lbl_message", loading);

		// ---- Modules and popups ----
		GameObject modules = Go("Modules");
		ConfirmationModule conf = Confirmation(root);
		PlayerActionModule action = DPlayerAction(root);
		GUIPlacement placement = DPlacement(root);

		GUIPopUpDisaster disasterPopup = Add<GUIPopUpDisaster>("Disaster", root, false);
		GameObject dp = disasterPopup.gameObject;
		disasterPopup.spriteImage = Add<UITexture>("img_disaster", dp);
		disasterPopup.labelTitle = Label("lbl_title", dp);
		disasterPopup.labelDesc = Label("lbl_desc", dp);
		disasterPopup.labelPenalty = Label("lbl_penalty", dp);
		disasterPopup.buttonOK = Button("btn_ok", dp, "OK");
		// The OK label is taken as the button's first child. The action, tab and auction buttons
		// below are read the same way.
		disasterPopup.labelOk = disasterPopup.buttonOK.transform.GetChild(0).GetComponent<UILabel>();
		// Five images, as many as the disaster penalty arrays in the Data scene.
		disasterPopup.imageResourceFileNames = new[] { "fire_and_haze", "landslide", "social_conflict", "flood", "typhoon" };
		DisasterModule disaster = Add<DisasterModule>("DisasterModule", modules);
		disaster.popUpDisaster = disasterPopup;

		NewsFeedModule news = Add<NewsFeedModule>("NewsFeedModule", modules);
		news.marqueText = ticker;

		// Reinvest panel (InvestationModule shows it when an investment has run its course).
		InvestationModule investModule = Add<InvestationModule>("Reinvest", root);
		GUIReinvest reinvest = Add<GUIReinvest>("Panel", investModule.gameObject, false);
		investModule.reinvestUI = reinvest;
		reinvest.patchDetail = DDetail("Detail", reinvest.gameObject, preview, PatchPreviewType.REINVEST);
		reinvest.labelDesc = Label("lbl_desc", reinvest.gameObject);
		reinvest.buttonReinvest = Button("btn_reinvest", reinvest.gameObject, "Reinvest");
		reinvest.buttonRelease = Button("btn_release", reinvest.gameObject, "Release");

		// Award popup for a fund card the current player earned.
		FundCardModule fundCard = Add<FundCardModule>("FundCard", root);
		// Continue is wired ahead of HideUI on the same button.
		Button("btn_ok", fundCard.gameObject, "OK", fundCard.Continue, fundCard.HideUI);

		EndGameModule endGame = Add<EndGameModule>("EndGame", hud);
		RentModule rent = Add<RentModule>("RentModule", modules);
		LoanModule loan = Add<LoanModule>("LoanModule", modules);
		WhiteboardModule whiteboard = Add<WhiteboardModule>("WhiteboardModule", modules);

		// Buy: the investment list for the patch landed on.
		GameObject investRoot = Go("UI Root invest", null, false);
		BuyModule buy = Add<BuyModule>("BuyModule", modules);
		buy.popupRoot = investRoot.AddComponent<UIRoot>();
		buy.arefBuildPatch = DAudio("BuildPatch", buy.gameObject);
		GameObject investPanel = Go("Invest", investRoot);
		Label("lbl_title", investPanel, "Choose an investment");
		buy.uiPatchList = DPatchList("List", investPanel, PatchPreviewType.INVEST, true);
		// The detail card reads the same list the build button acts on.
		DDetail("Detail", investPanel, preview, PatchPreviewType.INVEST).patchList = buy.uiPatchList;
		buy.buttonBuild = Button("btn_build", investPanel, "Build", buy.DoBuy);
		Button("btn_close", investPanel, "Close", buy.Cancel);
		// The HUD invest button goes through the player action module, not straight to the buy
		// module.
		invest.onClick.Add(new EventDelegate(action.ExecuteCallback));

		// Auction of a player's patches, and selling them.
		GUIAuction auction = DAuction();
		GUISellInvestment sell = DSell(auction);

		// The assets panel (owned patches of each player: sell, unmortgage).
		MortageModule mortage = DAssets(preview);
		PayOnInvestModule payOnInvest = Add<PayOnInvestModule>("PayOnInvestModule", modules);
		payOnInvest.moduleMortage = mortage;
		UIButton assets = Button("btn_assets", up, "Assets", mortage.ShowUI);

		// Overview of players and landscape with history graphs; the award list.
		GUIPlayerOverview overview = DOverview(root);
		UIButton overviewButton = Button("btn_overview", up, "Players Overview", overview.ShowPlayer);
		GUIAward award = DAward(root);
		UIButton awards = Button("btn_awards", up, "Awards", award.gameObject.AddComponent<UIUtility>().Enable);

		// Suggest a policy to the government.
		GUISuggestPolicy suggestPolicy = DSuggest();
		suggest.onClick.Add(new EventDelegate(suggestPolicy.ShowUI));

		// Government turn (human): the government menu.
		GovInfluenceModule govInf = DGovMenu(root, policies, whiteboard);

		// The pause menu (Escape) with the options panel, and the vote to end an online game.
		GUIGameMenu menu = DGameMenu(root);
		GUIVoteToEnd vote = DVote(root);

		// Asset info strip: cards of the owned patches.
		UIAssetInfo assetInfo = Add<UIAssetInfo>("AssetInfo", hud);
		assetInfo.grid = Add<UIGrid>("Grid", assetInfo.gameObject);
		assetInfo.cardPrefab = Prefab("card", go =>
		{
			go.AddComponent<UIButton>();
			UIAssetInfoCard card = go.AddComponent<UIAssetInfoCard>();
			card.labelDuration = Label("lbl_duration", go);
			card.labelPatchNum = Label("lbl_patch", go);
			card.labelName = Label("lbl_name", go);
			card.spriteIcon = Add<UISprite>("icon", go);
			card.progressInvestment = Add<UIProgressBar>("progress", go);
		});

		// The buttons' localized images (Resources/Images/UI Ingame/<name>_<language>).
		LocalizationManagerInGame images = Add<LocalizationManagerInGame>("LocalizationManagerInGame", hud);
		images.textureLblActivePolicy = Add<UITexture>("texture", active.gameObject);
		images.textureBtnInvest = Add<UITexture>("texture", invest.gameObject);
		images.textureBtnRollDice = Add<UITexture>("texture", status[0].buttonRollDice.gameObject);
		images.textureBtnPass = texPass;
		images.textureBtnExtraTurn = texExtra;
		images.textureBtnAssets = Add<UITexture>("texture", assets.gameObject);
		images.textureBtnPlayersOverview = Add<UITexture>("texture", overviewButton.gameObject);
		images.textureBtnAwards = Add<UITexture>("texture", awards.gameObject);
		// One texture per auction seat, so the array's length follows btnAuctions (four).
		images.textureBtnsRaise = auction.btnAuctions.Select(b => Add<UITexture>("texture", b.btnRaise.gameObject)).ToArray();
		images.textureBtnGoalProgress = Add<UITexture>("texture", goalButton.gameObject);
		// GetComponent finds the menu because DGovMenu adds GUIGovMenu to the GovInfluenceModule's
		// own object.
		images.textureBtnCreatePolicy = Add<UITexture>("texture", govInf.GetComponent<GUIGovMenu>().buttonAddPolicy.gameObject);

		TutorialUIReference tutorRef = Add<TutorialUIReference>("Tutorial", root);
		tutorRef.tutorBGInGame = Go("bg_tutorial", tutorRef.gameObject, false);
		tutorRef.btnInvest = invest.gameObject;
		tutorRef.btnPass = endTurn.gameObject;
		tutorRef.btnSuggestPolicy = suggest.gameObject;

		DExtras(landscape, cam);

		// ---- The board manager last: its Start begins the game once the rest has started ----
		BoardManager bm = bmObject.AddComponent<BoardManager>();
		bm.landscape = landscape;
		bm.players = players;
		bm.government = gov;
		bm.policyManager = policies;
		bm.marketManager = market;
		bm.communityWallet = community;
		bm.cameraManager = camManager;
		bm.gameCamera = orbit;
		bm.dice = dice;
		bm.moduleBuy = buy;
		bm.moduleRent = rent;
		bm.moduleInvest = investModule;
		bm.moduleMortage = mortage;
		bm.modulePlacement = placement;
		bm.moduleEndGame = endGame;
		bm.moduleFundCard = fundCard;
		bm.modulePayOnInvest = payOnInvest;
		bm.moduleDisaster = disaster;
		bm.moduleGovInf = govInf;
		bm.moduleWhiteboard = whiteboard;
		bm.moduleLoan = loan;
		bm.moduleNewsFeed = news;
		bm.moduleConfirmation = conf;
		bm.modulePlayerAction = action;
		bm.moduleSellInvestment = sell;
		bm.modulePlayerOverview = overview;
		bm.moduleMarqueText = ticker;
		bm.moduleVoteToEnd = vote;
		bm.moduleAward = award;
		bm.moduleSuggestPolicy = suggestPolicy;
		bm.moduleGameMenu = menu;
		bm.guiGovActivePolicy = active;
		bm.uiAssetInfo = assetInfo;
		bm.guiPlayerStatusAll = status;
		bm.uiSpecificPlayer = new[] { uiPlayer };
		bm.uiSpecificGov = new[] { uiGov };
		bm.buttonEndTurn = endTurn;
		bm.buttonInvest = invest;
		bm.buttonSuggestPolicy = suggest;
		bm.texturePass = texPass;
		bm.textureExtraTurn = texExtra;
		bm.playerTurnTween = turnTween;
		bm.playerTurnLabel = turnLabel;
		bm.uiModule = root;
		bm.loadingScreen = loadingRoot;
		bm.loadingProgress = loadingBar;
		bm.loadingMessage = loadingMessage;
		bm.animationPlayer = arrow;
		bm.vfxWarp = warp;
		bm.vfxBuildPatch = vfxBuild;
		bm.arefBGM = bgm;
		bm.arefDisasterStepOn = DAudio("DisasterStepOn", audio);
		bm.shaderGrayscale = new Shader();
		// Must match the 10 by 10 loops of Map in the Data scene.
		bm.tileNumX = bm.tileNumY = 10;
		bm.moduleThreatCard = Add<ThreatCardModule>("ThreatCardModule", modules);
		bm.moduleThreatCard.uiArea = new Rect(340f, 200f, 600f, 300f);
		// Set here rather than with the board, because the board manager component is only added
		// now.
		board.boardData = bm;
		bm.buttonGovTurn = govTurn.gameObject;
		endTurn.onClick.Add(new EventDelegate(bm.OnClickButtonEndTurn));
		// Takes the government turn first, then disables the button's own UIUtility.
		govTurn.onClick.Add(new EventDelegate(bm.GovernmentTakeTurn));
		govTurn.onClick.Add(new EventDelegate(govTurnUtil.Disable));
		// The sell popup's close button, already wired to HideUI in DSell, also calls OnMortaging.
		sell.transform.Find("btn_close").GetComponent<UIButton>().onClick.Add(new EventDelegate(bm.OnMortaging));
		// Every seat shares one auction popup.
		foreach (Player p in players) p.guiAuction = auction;
	}

	// The coal mine's buildings in three levels of detail (PlacementHolder): the detailed level's meshes combined once, then shared by every coal mine.
	static void DHolderTile(GameObject go)
	{
		go.AddComponent<MeshRenderer>();
		PlacementHolder h = go.AddComponent<PlacementHolder>();
		GameObject[] views = { Go("Detail", go), Go("Mid", go), Go("Icon", go) };
		for (int v = 0; v < 3; v++)
		{
			Go("Base", views[v]);
			GameObject parts = Go("Buildings", views[v]);
			// The detail view gets two building parts. The mid and icon views get one each.
			for (int m = 0; m < (v == 0 ? 2 : 1); m++)
			{
				GameObject part = Go("Building " + (m + 1), parts);
				part.AddComponent<MeshFilter>().sharedMesh = new Mesh();
				part.AddComponent<MeshRenderer>();
			}
		}
		h.viewDetail = views[0];
		h.viewMid = views[1];
		h.viewIcon = views[2];
	}

	// The water company's parts, each shown in its bands of camera distance (PatchViewManager); the distant one combines its meshes.
	static void DPartsTile(GameObject go)
	{
		go.AddComponent<MeshRenderer>();
		go.AddComponent<PatchViewManager>();
		string[] names = { "Detail", "Close", "Distance", "Icon" };
		for (int i = 0; i < 4; i++)
		{
			ViewPart p = Add<ViewPart>(names[i], go);
			p.isDetailView = i == 0;
			p.isCloseView = i == 1;
			// Only the distance part is combined. Otherwise the flags are exclusive, one view per
			// part.
			p.isDistanceView = p.isCombined = i == 2;
			p.isIconView = i == 3;
		}
	}

	// The sea with its drifting texture, and the debug and test objects the scene holds beside the game: a shadow toggle on the light,
	// the log viewer, the landscape readout, the detail view, the older camera scripts, a DOTween test, a triangle counter, the base
	// board viewer and NGUI's inventory example.
	static void DExtras(Landscape landscape, Camera cam)
	{
		TextureRunner sea = Add<TextureRunner>("Sea");
		sea.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null) { name = "Sea" };
		sea.speed = new Vector2(0.05f, 0.02f);

		GameObject root = Go("Debug");
		Light light = Add<Light>("Directional Light", root);
		light.shadows = LightShadows.Soft;
		light.gameObject.AddComponent<ShadowToggle>();
		Add<Reporter>("Reporter", root).gameObject.AddComponent<ReporterGUI>();
		LandscapeDataViewer data = Add<LandscapeDataViewer>("LandscapeDataViewer", root);
		data.landscape = landscape;
		data.show = true;
		DetailView detail = Add<DetailView>("DetailView", root);
		detail.mainCamera = cam;
		detail.detailCamera = Add<Camera>("Detail Camera", root);
		detail.detailCamera.enabled = false;
		detail.detailScene = Go("Detail Scene", root, false);
		detail.buttonRect = new Rect(10f, 10f, 120f, 30f);
		GameCamera follow = Add<GameCamera>("Game Camera", root);
		GameCameraOrtho ortho = Add<GameCameraOrtho>("Game Camera Ortho", root);
		foreach (MonoBehaviour c in new MonoBehaviour[] { follow, ortho })
		{
			c.gameObject.AddComponent<Camera>().enabled = false;
			c.transform.rotation = Quaternion.Euler(30f, 45f, 0f);
		}
		follow.target = ortho.target = landscape.transform;
		ortho.GetComponent<Camera>().isOrthoGraphic = true;
		Add<DOTTweenTest>("DOTweenTest", root).duration = 5f;
		Add<TrisCounter>("TrisCounter", root).gameObject.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = "Cube", triangles = new int[36] }; // 12 triangles
		Add<BoardViewer>("BoardViewer", root);

		GameObject inv = Go("Inventory", root);
		inv.AddComponent<InvDatabase>().items = new List<InvBaseItem> {
			new InvBaseItem { id16 = 0, name = "Sword", slot = InvBaseItem.Slot.Weapon }, new InvBaseItem { id16 = 1, name = "Armor", slot = InvBaseItem.Slot.Body } };
		InvEquipment equipment = Add<InvEquipment>("Character", inv);
		equipment.gameObject.AddComponent<EquipItems>().itemIDs = new[] { 0 };
		foreach (InvBaseItem.Slot slot in new[] { InvBaseItem.Slot.Weapon, InvBaseItem.Slot.Body })
		{
			UIEquipmentSlot s = Add<UIEquipmentSlot>("slot_" + slot.ToString().ToLower(), inv);
			s.equipment = equipment;
			s.slot = slot;
			s.label = s.gameObject.AddComponent<UILabel>();
		}
		Button("btn_equip_random", inv, "Equip Random Item").gameObject.AddComponent<EquipRandomItem>().equipment = equipment;
	}

	static CameraOrbit.CameraOrbitData DZoom(float pitch, float distance, bool skipped)
	{
		// Every zoom level allows rotating and zooming. Only pitch, distance and the skip flag
		// vary.
		return new CameraOrbit.CameraOrbitData { pitch = pitch, distance = distance, isSkipped = skipped, isRotateable = true, isZoomable = true };
	}

	static MarketManager.SpecialMessage DMarket(string key, bool isCost, bool isIncrease)
	{
		// An empty constraint list, not null.
		return new MarketManager.SpecialMessage { localizeKey = key, isCost = isCost, isIncrease = isIncrease, typeConstraints = new List<AssetData.AssetType>() };
	}

	// An AudioSource and the AudioReference that plays it.
	static AudioReference DAudio(string name, GameObject parent, AudioReference.AudioType type = AudioReference.AudioType.SFX)
	{
		AudioSource source = Add<AudioSource>(name, parent);
		source.clip = new AudioClip { name = name };
		AudioReference aref = source.gameObject.AddComponent<AudioReference>();
		aref.channel = source;
		aref.audioType = type;
		return aref;
	}

	static UITweener DTween(GameObject go)
	{
		TweenScale t = go.AddComponent<TweenScale>();
		t.enabled = false;
		t.duration = 0.3f;
		// Scales from half size when played, and stays disabled until then.
		t.from = Vector3.one * 0.5f;
		return t;
	}

	// The patch template: the spots where tokens stand, the cooldown mark, and a collider to tap.
	static void DPatch(GameObject go)
	{
		Patch p = go.AddComponent<Patch>();
		go.AddComponent<BoxCollider>();
		p.cooldownMark = Go("CooldownMark", go, false);
		p.disasterMarks = new[] { Go("DisasterMark", go, false) };
		p.disasterSirenes = new[] { Go("Sirene", go, false) };
		// Local offsets: the enter and exit points are 6 units either side of the centre, half the
		// 12-unit tile size.
		p.positionEnter = new Vector3(0f, 0f, -6f);
		p.positionEnterCorner = new Vector3(-6f, 0f, -6f);
		p.positionExit = new Vector3(0f, 0f, 6f);
		p.positionCorner = new Vector3(0f, 0f, 0f);
		// Four spots per list, one per seat index. Corner spots sit further out (4), and detail
		// spots closer in (1.5).
		p.playerPos = new[] { new Vector3(-3f, 0f, -3f), new Vector3(3f, 0f, -3f), new Vector3(-3f, 0f, 3f), new Vector3(3f, 0f, 3f) };
		p.playerPosCorner = new[] { new Vector3(-4f, 0f, -4f), new Vector3(4f, 0f, -4f), new Vector3(-4f, 0f, 4f), new Vector3(4f, 0f, 4f) };
		p.playerPosDetail = new[] { new Vector3(-1.5f, 0f, -1.5f), new Vector3(1.5f, 0f, -1.5f), new Vector3(-1.5f, 0f, 1.5f), new Vector3(1.5f, 0f, 1.5f) };
	}

	// A seat: the player with every kind of input, its wallet and news, the avatar and its marker.
	static Player DPlayer(int i, Landscape landscape)
	{
		Player p = Add<Player>("Player " + (i + 1));
		p.playerIndex = i;
		p.landscape = landscape;
		p.wallet = p.gameObject.AddComponent<Wallet>();
		p.newsFeed = p.gameObject.AddComponent<NewsFeed>();
		foreach (BasePlayerInput input in new BasePlayerInput[] { p.gameObject.AddComponent<AIInput>(), p.gameObject.AddComponent<HumanInput>(), p.gameObject.AddComponent<NetworkInput>() })
			input.player = p;
		p.marker = Go("Marker", p.gameObject);
		p.marker.AddComponent<MeshRenderer>();
		p.markerRotator = p.marker.AddComponent<Rotate>();
		p.markerBilboard = p.marker.AddComponent<Billboard>();
		AvatarInstantiator avatar = Add<AvatarInstantiator>("Avatar", p.gameObject);
		avatar.player = p;
		// One material per seat, "Marker 1" to "Marker 4".
		avatar.markerMaterial = new Material((Shader)null) { name = "Marker " + (i + 1) };
		AvatarAnimation idle = avatar.gameObject.AddComponent<AvatarAnimation>();
		// Clip order is idle1, idle2, lose, victory. MenuAnimation is given the same array.
		idle.animClips = new[] { new AnimationClip { name = "idle1", length = 2f }, new AnimationClip { name = "idle2", length = 3f },
			new AnimationClip { name = "lose", length = 2f }, new AnimationClip { name = "victory", length = 2f } };
		idle.anim = MenuAnimation(avatar.gameObject, idle.animClips);
		return p;
	}

	// A seat's status panel: name, cash, assets, owned patches and the roll button.
	static GUIPlayerStatus DStatus(GameObject parent, int i, GameObject assetPrefab)
	{
		GUIPlayerStatus s = Add<GUIPlayerStatus>("Player" + (i + 1), parent);
		GameObject go = s.gameObject;
		go.AddComponent<UISprite>();
		go.AddComponent<UIButton>();
		s.uiIndex = i;
		s.labelName = Label("lbl_name", go);
		s.labelCash = Label("lbl_cash", go);
		s.labelAsset = Label("lbl_asset", go);
		s.labelTotalNet = Label("lbl_total", go);
		s.photo = Add<UISprite>("photo", go);
		s.photoGray = Add<UISprite>("photo_gray", go, false);
		s.personalizedColorSprites = new[] { Add<UISprite>("bg_color", go) };
		s.timeBar = Add<UIProgressBar>("time_bar", go);
		s.patchGrid = Add<UIGrid>("patches", go);
		// Five patch icons a line, 20 by 20 each.
		s.patchGrid.maxPerLine = 5;
		s.patchGrid.cellWidth = s.patchGrid.cellHeight = 20f;
		s.myTurnWidget = Label("lbl_my_turn", go, "Playing");
		s.glow = Add<UISprite>("glow", go);
		s.buttonRollDice = Button("btn_roll_dice", go, "Roll Dice");
		s.playerStatusAssetPrefab = assetPrefab;
		return s;
	}

	static GUIGovGoal DGovGoal(GameObject parent)
	{
		GUIGovGoal g = Add<GUIGovGoal>("GovGoal", parent);
		GameObject go = g.ui = Go("Panel", g.gameObject);
		g.containerLivelihood = Add<UIWidget>("livelihood", go);
		g.containerWelfare = Add<UIWidget>("welfare", go);
		g.containerCarbon = Add<UIWidget>("carbon", go);
		g.containerBiodiff = Add<UIWidget>("biodiversity", go);
		g.containerFood = Add<UIWidget>("food", go);
		g.containerCash = Add<UIWidget>("cash", go);
		g.labelLivelihood = Label("Label", g.containerLivelihood.gameObject);
		g.labelWelfare = Label("Label", g.containerWelfare.gameObject);
		g.labelCarbon = Label("Label", g.containerCarbon.gameObject);
		g.labelBiodiff = Label("Label", g.containerBiodiff.gameObject);
		g.labelFood = Label("Label", g.containerFood.gameObject);
		g.labelCash = Label("Label", g.containerCash.gameObject);
		g.buttonClose = Button("btn_close", go, "Close");
		return g;
	}

	static PlayerActionModule DPlayerAction(GameObject parent)
	{
		PlayerActionModule a = Add<PlayerActionModule>("PlayerAction", parent);
		a.moduleUI = Add<UIUtility>("Panel", a.gameObject, false);
		GameObject p = a.moduleUI.gameObject;
		a.labelMessage = Label("lbl_message", p);
		// Empty texts. The labels are read back from each button's first child below.
		a.buttonActionL = Button("btn_left", p, "");
		a.buttonActionR = Button("btn_right", p, "");
		a.buttonActionM = Button("btn_middle", p, "");
		a.buttonClose = Button("btn_close", p, "Close");
		a.labelActionL = a.buttonActionL.transform.GetChild(0).GetComponent<UILabel>();
		a.labelActionR = a.buttonActionR.transform.GetChild(0).GetComponent<UILabel>();
		a.labelActionM = a.buttonActionM.transform.GetChild(0).GetComponent<UILabel>();
		return a;
	}

	// Start positions: each seat rolls 1-100, then the order is shown.
	static GUIPlacement DPlacement(GameObject parent)
	{
		GUIPlacement pl = Add<GUIPlacement>("Placement", parent, false);
		GameObject go = pl.gameObject;
		pl.labelTitle = Label("lbl_title", go, "Roll for your start position");
		pl.labelNumbers = new UILabel[4];
		pl.spriteBG = new UISprite[4];
		for (int i = 0; i < 4; i++)
		{
			pl.spriteBG[i] = Add<UISprite>("seat " + (i + 1), go);
			pl.labelNumbers[i] = Label("lbl_number", pl.spriteBG[i].gameObject);
		}
		UIButton roll = Button("btn_roll", go, "Roll", pl.Randomize);
		pl.buttonRoll = roll.gameObject.AddComponent<UISprite>();
		pl.arefClick = DAudio("Click", go);
		pl.arefRoller = DAudio("Roller", go);

		GUIPlacementOrder order = Add<GUIPlacementOrder>("PlacementOrder", parent, false);
		order.placement = pl;
		order.labelName = new UILabel[4];
		order.labelPos = new UILabel[4];
		order.spriteColored = new UISprite[4];
		for (int i = 0; i < 4; i++)
		{
			order.spriteColored[i] = Add<UISprite>("row " + (i + 1), order.gameObject);
			order.labelName[i] = Label("lbl_name", order.spriteColored[i].gameObject);
			order.labelPos[i] = Label("lbl_pos", order.spriteColored[i].gameObject);
		}
		order.buttonOk = Button("btn_ok", order.gameObject, "Ok", order.Done);
		pl.placementOrder = order;
		return pl;
	}

	// A list of asset cards or patches built from the element prefab into a grid.
	static GUIPatchList DPatchList(string name, GameObject parent, PatchPreviewType type, bool policyEffect, bool multiple = false)
	{
		GUIPatchList list = Add<GUIPatchList>(name, parent);
		list.gameObject.AddComponent<UIWidget>();
		list.patchPreviewType = type;
		list.calculatePolicyEffect = policyEffect;
		// Multiple selection is turned on only for the sell list.
		list.isMultipleSelection = multiple;
		list.showElementAditionalStatus = true;
		DListGrid(list);
		return list;
	}

	// A list's scroll view and the grid, one card a line, that its elements are built into.
	static void DListGrid(GUIPatchList list)
	{
		list.scrollView = list.gameObject.AddComponent<UIScrollView>();
		list.grid = Add<UIGrid>("Grid", list.gameObject);
		// One card per line, stacked vertically.
		list.grid.maxPerLine = 1;
		list.grid.arrangement = UIGrid.Arrangement.Vertical;
		list.elementPrefab = Prefab("element", DElement);
	}

	static void DElement(GameObject go)
	{
		GUIPatchListElement e = go.AddComponent<GUIPatchListElement>();
		e.button = go.AddComponent<UIButton>();
		go.AddComponent<UIWidget>();
		e.labelName = Label("lbl_name", go);
		e.labelCost = Label("lbl_cost", go);
		e.labelReturn = Label("lbl_return", go);
		e.labelPatchNum = Label("lbl_patch", go);
		e.spriteIcon = Add<UISprite>("icon", go);
		e.widgetBan = Label("lbl_banned", go, "Banned");
		e.widgetIssuficientFund = Label("lbl_no_fund", go, "Insufficient fund");
		e.widgetOutOfStock = Label("lbl_out_of_stock", go, "Out of stock");
		e.widgetBlind = Add<UISprite>("blind", go);
		// The ban, fund, stock and blind overlays all start hidden.
		foreach (UIWidget w in new[] { e.widgetBan, e.widgetIssuficientFund, e.widgetOutOfStock, e.widgetBlind }) w.gameObject.SetActive(false);
		e.toggle = Add<UIToggle>("selected", go);
	}

	// The detail card of an asset: costs, returns, landscape values.
	static GUIPatchDetailData DDetail(string name, GameObject parent, UIPatchPreview preview, PatchPreviewType type)
	{
		GUIPatchDetailData d = Add<GUIPatchDetailData>(name, parent);
		GameObject go = d.gameObject;
		d.patchPreview = preview;
		d.patchPreviewType = type;
		d.calculatePolicyEffect = true;
		d.spriteIcon = Add<UISprite>("icon", go);
		d.labelName = Label("lbl_name", go);
		d.labelDesc = Label("lbl_desc", go);
		d.labelCost = Label("lbl_cost", go);
		d.labelReinvest = Label("lbl_reinvest", go);
		d.labelReturn = Label("lbl_return", go);
		d.labelCarbon = Label("lbl_carbon", go);
		d.labelBiodiff = Label("lbl_biodiversity", go);
		d.labelFood = Label("lbl_food", go);
		d.labelValue = Label("lbl_value", go);
		d.labelSale = Label("lbl_sale", go);
		d.labelPeriod = Label("lbl_period", go);
		d.patchColors = new Color[(int)Patch.PatchType.COUNT];
		// White for every patch type, one entry per index up to COUNT.
		for (int i = 0; i < d.patchColors.Length; i++) d.patchColors[i] = Color.white;
		return d;
	}

	static GUIAuction DAuction()
	{
		// The auction, sell and asset popups are separate UI roots created without a parent.
		GUIAuction a = Add<GUIAuction>("UI Root auction", null, false);
		GameObject go = a.gameObject;
		a.popupRoot = go.AddComponent<UIRoot>();
		a.bgRoot = Add<UISprite>("bg", go, false);
		Label("lbl_title", go, "Auction");
		a.uiPatchList = DPatchList("List", go, PatchPreviewType.AUCTION, false);
		a.bgCountDown = Add<UISprite>("bg_countdown", go);
		a.lblCountDown = Label("lbl_countdown", go);
		a.lblCurrPrice = Label("lbl_price", go);
		a.lblLastRaiser = Label("lbl_last_raiser", go);
		a.btnAuctions = new GUIAuction.UIButtonAuction[4];
		a.auctionStatus = new GUIAuction.AuctionStatus[4];
		// Indexed by seat: entry i raises or skips for player i + 1.
		EventDelegate.Callback[] raise = { a.RaisePlayer1, a.RaisePlayer2, a.RaisePlayer3, a.RaisePlayer4 };
		EventDelegate.Callback[] skip = { a.SkipPlayer1, a.SkipPlayer2, a.SkipPlayer3, a.SkipPlayer4 };
		for (int i = 0; i < 4; i++)
		{
			GameObject p = Go("Player" + (i + 1), go);
			Add<UISprite>("bg", p);
			a.btnAuctions[i] = new GUIAuction.UIButtonAuction
			{
				guiPlayer = p,
				btnRaise = Button("btn_raise", p, "Raise", raise[i]),
				btnSkip = Button("btn_skip", p, "Skip", skip[i]),
				baloonInfo = Go("baloon", p, false)
			};
			a.btnAuctions[i].lblInfo = Label("lbl_info", a.btnAuctions[i].baloonInfo);
			a.auctionStatus[i] = new GUIAuction.AuctionStatus();
		}
		return a;
	}

	static GUISellInvestment DSell(GUIAuction auction)
	{
		GUISellInvestment s = Add<GUISellInvestment>("UI Root sell", null, false);
		GameObject go = s.gameObject;
		s.popupRoot = go.AddComponent<UIRoot>();
		s.guiAuction = auction;
		Label("lbl_title", go, "Sell your investments");
		s.uiPatchList = DPatchList("List", go, PatchPreviewType.ASSET, false, true);
		s.labelCurrentCash = Label("lbl_cash", go);
		s.labelSellValue = Label("lbl_sell_value", go);
		s.labelBalance = Label("lbl_balance", go);
		s.buttonAuction = Button("btn_auction", go, "Auction", s.DoAuction);
		s.buttonSell = s.buttonAuction;
		Button("btn_close", go, "Close", s.HideUI);
		return s;
	}

	// The assets panel: tabs per player, the owned patches and their details.
	static MortageModule DAssets(UIPatchPreview preview)
	{
		MortageModule m = Add<MortageModule>("UI Root asset", null, false);
		GameObject go = m.gameObject;
		m.popupRoot = go.AddComponent<UIRoot>();
		m.labelTabs = new UILabel[4];
		m.buttonTabs = new UIButton[4];
		m.spriteColored = new UISprite[4];
		m.spriteColoredOff = new UISprite[4];
		// Tab sprite names in seat order, matching the seat colours.
		m.spriteName = new[] { "bg_btn_player_tab_red", "bg_btn_player_tab_blue", "bg_btn_player_tab_green", "bg_btn_player_tab_yellow" };
		for (int i = 0; i < 4; i++)
		{
			m.buttonTabs[i] = Button("tab_player" + (i + 1), go, "");
			m.labelTabs[i] = m.buttonTabs[i].transform.GetChild(0).GetComponent<UILabel>();
		}
		m.uiPatchList = DPatchList("List", go, PatchPreviewType.ASSET, false);
		m.uiPatchDetail = DDetail("Detail", go, preview, PatchPreviewType.ASSET);
		m.uiPatchDetail.patchList = m.uiPatchList;
		m.textEmptyPatch = Label("lbl_empty", go, "No investment yet");
		m.textPatchIdx = Label("lbl_patch", go);
		m.textPatchName = Label("lbl_name", go);
		Button("btn_close", go, "Close", m.HideUI);
		return m;
	}

	static GUIPlayerOverview DOverview(GameObject parent)
	{
		GUIPlayerOverview o = Add<GUIPlayerOverview>("PlayerOverview", parent);
		GameObject view = o.viewObject = Go("View", o.gameObject, false);
		o.labelTabs = new UILabel[5];
		o.buttonTabs = new UIButton[5];
		// Only four coloured sprites, because the fifth tab is the landscape tab.
		o.spriteColored = new UISprite[4];
		o.spriteColoredOff = new UISprite[4];
		o.spriteName = new[] { "bg_btn_player_tab_red", "bg_btn_player_tab_blue", "bg_btn_player_tab_green", "bg_btn_player_tab_yellow" };
		EventDelegate.Callback[] show = { o.ShowPlayer1, o.ShowPlayer2, o.ShowPlayer3, o.ShowPlayer4, o.ShowLandscapeStatus };
		for (int i = 0; i < 5; i++)
		{
			o.buttonTabs[i] = Button(i < 4 ? "tab_player" + (i + 1) : "tab_landscape", view, i < 4 ? "" : "Landscape", show[i]);
			// The five tabs share one toggle group, so NGUI keeps only one of them checked.
			o.buttonTabs[i].gameObject.AddComponent<UIToggle>().group = 31;
			o.labelTabs[i] = o.buttonTabs[i].transform.GetChild(0).GetComponent<UILabel>();
		}
		o.containerPlayer = Go("Player", view);
		GameObject cp = o.containerPlayer;
		o.labelName = Label("lbl_name", cp);
		o.labelCash = Label("lbl_cash", cp);
		o.labelAsset = Label("lbl_asset", cp);
		o.labelNetWorth = Label("lbl_net_worth", cp);
		o.labelCarbon = Label("lbl_carbon", cp);
		o.labelBiodiff = Label("lbl_biodiversity", cp);
		o.labelFood = Label("lbl_food", cp);
		o.labelAssetNum = Label("lbl_asset_num", cp);
		o.spriteAvatar = Add<UISprite>("avatar", cp);
		o.uiPlayerPreview = Add<UIPlayerPreview>("PlayerPreview", cp);
		o.graphPlayer = DGraph("graph_player", cp, "graph.player.cash", "graph.player.debt", "graph.player.asset", "graph.player.networth");
		o.containerGraph = Go("Landscape", view);
		o.graphGov = DGraph("graph_landscape", o.containerGraph, "graph.gov.livelihood", "graph.gov.carbon", "graph.gov.biodiversity", "graph.gov.food", "graph.gov.welfare");
		Button("btn_close", view, "Close", o.HideUI);
		return o;
	}

	static WMG_Axis_Graph DGraph(string name, GameObject parent, params string[] series)
	{
		WMG_Axis_Graph g = Add<WMG_Axis_Graph>(name, parent);
		g.xAxisLength = 400f;
		// Series values plot on an axis up to 100.
		g.yAxisMaxValue = 100f;
		foreach (string s in series)
		{
			WMG_Series line = Add<WMG_Series>(s, g.gameObject);
			line.seriesName = s;
			g.lineSeries.Add(line.gameObject);
		}
		return g;
	}

	static GUIAward DAward(GameObject parent)
	{
		GUIAward a = Add<GUIAward>("Awards", parent, false);
		GameObject go = a.gameObject;
		a.scrollView = Add<UIScrollView>("Scroll", go);
		a.grid = Add<UIGrid>("Grid", a.scrollView.gameObject);
		a.grid.cellHeight = -40f;
		a.itemPrefab = Prefab("award", item =>
		{
			GUIAwardItem ai = item.AddComponent<GUIAwardItem>();
			ai.button = item.AddComponent<UIButton>();
			ai.label = Label("Label", item);
			ai.icoTrophy = Add<UISprite>("trophy", item);
		});
		a.labelTitle = Label("lbl_title", go);
		a.labelDescription = Label("lbl_description", go);
		a.labelTaker = Label("lbl_taker", go);
		a.labelClaim = Label("lbl_claimed", go, "Claimed");
		a.labelUnclaim = Label("lbl_unclaimed", go, "Not claimed yet");
		a.buttonClose = Button("btn_close", go, "Close");
		return a;
	}

	static GUISuggestPolicy DSuggest()
	{
		GameObject root = Go("UI Root suggest", null, false);
		GUISuggestPolicy s = root.AddComponent<GUISuggestPolicy>();
		s.uiRoot = root.AddComponent<UIRoot>();
		s.activeSuggestion = Go("Suggestion", root);
		s.suggestionIcon = Add<UISprite>("icon", s.activeSuggestion);
		s.suggestionName = Label("lbl_name", s.activeSuggestion);
		s.suggestionType = Label("lbl_type", s.activeSuggestion);
		s.buttonRemoveSuggestion = Button("btn_remove", s.activeSuggestion, "Remove");
		s.addSuggestion = Go("AddSuggestion", root);
		s.buttonAddSuggestion = Button("btn_add", s.addSuggestion, "Add Suggestion");
		s.patchList = Go("Investments", root);
		GUIGovInvestmentList list = DInvestmentList(s.patchList);
		list.suggestPolicyModule = s;
		s.suggestionOption = Go("Options", root);
		GameObject opt = s.suggestionOption;
		s.activeAssetView = DView("asset", opt);
		s.activeAssetViewAll = DView("asset_all", opt);
		Button("btn_tax", opt, "Tax", s.ApplyTax);
		Button("btn_subsidy", opt, "Subsidy", s.ApplySubsidy);
		Button("btn_income_tax", opt, "Income Tax", s.ApplyIncomeTax);
		Button("btn_ban", opt, "Ban", s.ApplyBan);
		Button("btn_close", root, "Close", s.HideUI);
		return s;
	}

	// An asset card shown alone (name and icon).
	static GUIPatchListElement DView(string name, GameObject parent)
	{
		GUIPatchListElement e = Add<GUIPatchListElement>(name, parent);
		e.labelName = Label("lbl_name", e.gameObject);
		e.spriteIcon = Add<UISprite>("icon", e.gameObject);
		return e;
	}

	// The list of every investment type, for choosing the asset of a policy.
	static GUIGovInvestmentList DInvestmentList(GameObject parent)
	{
		GUIGovInvestmentList list = Add<GUIGovInvestmentList>("List", parent);
		list.widget = list.gameObject.AddComponent<UIWidget>();
		list.anchor = Add<UIWidget>("anchor", list.gameObject);
		list.patchPreviewType = PatchPreviewType.INVEST;
		DListGrid(list);
		return list;
	}

	// The government's menu (its human turn): active policies, adding a policy (asset, kind, amount, turns), the whiteboard.
	static GovInfluenceModule DGovMenu(GameObject parent, PolicyManager policies, WhiteboardModule whiteboard)
	{
		GovInfluenceModule inf = Add<GovInfluenceModule>("GovMenu", parent);
		inf.policyManager = policies;
		inf.whiteboard = whiteboard;
		GameObject go = inf.gameObject;
		GUIGovMenu menu = go.AddComponent<GUIGovMenu>();
		GUIGovMenuAddPolicy add = go.AddComponent<GUIGovMenuAddPolicy>();
		menu.titleLabels = new[] { Label("lbl_title", go, "Government") };
		menu.buttonBacks = new[] { Button("btn_back", go, "Back") };
		menu.buttonAddPolicy = Button("btn_add_policy", go, "Add Policy");
		UIButton toWhiteboard = Button("btn_whiteboard", go, "Whiteboard");

		// Active policies, each with a button to lift it.
		UIUtility active = Add<UIUtility>("Policies", go);
		GUIGovMenuPolicy list = active.gameObject.AddComponent<GUIGovMenuPolicy>();
		list.showCloseButton = true;
		list.elements = new GUIGovMenuPolicyElement[5];
		list.uiEmptyPolicies = new GameObject[5];
		for (int i = 0; i < 5; i++)
		{
			GUIGovMenuPolicyElement e = list.elements[i] = Add<GUIGovMenuPolicyElement>("policy " + (i + 1), active.gameObject);
			e.spriteIcon = Add<UISprite>("icon", e.gameObject);
			e.labelTitle = Label("lbl_title", e.gameObject);
			e.labelDesc = Label("lbl_desc", e.gameObject);
			e.labelValue = Label("lbl_value", e.gameObject);
			e.labelTurn = Label("lbl_turn", e.gameObject);
			e.buttonClose = Button("btn_remove", e.gameObject, "Remove");
			// One empty-slot label per element, five of each.
			list.uiEmptyPolicies[i] = Label("lbl_empty " + (i + 1), active.gameObject, "Empty slot").gameObject;
		}

		// Choosing the investment, then the kind of policy.
		UIUtility investments = Add<UIUtility>("Investments", go);
		DInvestmentList(investments.gameObject).addPolicyModule = add;
		UIUtility kinds = Add<UIUtility>("PolicyTypes", go);
		add.activeAssetView = DView("asset", kinds.gameObject);
		add.activeAssetViewAll = DView("asset_all", kinds.gameObject);
		UIButton toTax = Button("btn_tax", kinds.gameObject, "Tax"), toSub = Button("btn_subsidy", kinds.gameObject, "Subsidy"),
			toIncome = Button("btn_income_tax", kinds.gameObject, "Income Tax"), toBan = Button("btn_ban", kinds.gameObject, "Ban"),
			toCsr = Button("btn_csr", kinds.gameObject, "CSR");

		// The forms: amount (percent) and duration, then apply.
		UIUtility tax = DPolicyForm<GUIGovMenuAddTax>("AddTax", go, add, true), sub = DPolicyForm<GUIGovMenuAddSubsidy>("AddSubsidy", go, add, true),
			income = DPolicyForm<GUIGovMenuAddIncomeTax>("AddIncomeTax", go, add, true), ban = DPolicyForm<GUIGovMenuAddBan>("AddBan", go, add, false),
			csr = DPolicyForm<GUIGovMenuAddCSR>("AddCSR", go, add, true);

		// Players' requests and the advisors' advice.
		UIUtility board = Add<UIUtility>("Whiteboard", go);
		GUIGovMenuWhiteboard wb = board.gameObject.AddComponent<GUIGovMenuWhiteboard>();
		wb.govMenu = menu;
		wb.govMenuAddPolicy = add;
		wb.grid = Add<UIGrid>("Grid", board.gameObject);
		wb.grid.maxPerLine = 2;
		wb.emptyListContainer = Label("lbl_empty", board.gameObject, "No requests").gameObject;
		wb.cardPrefab = Prefab("card", card =>
		{
			GUIGovMenuWhiteboardElement e = card.AddComponent<GUIGovMenuWhiteboardElement>();
			e.button = card.AddComponent<UIButton>();
			e.labelName = Label("lbl_name", card);
			e.labelDesc = Label("lbl_desc", card);
			e.spriteIcon = Add<UISprite>("icon", card);
		});

		menu.uiList = new List<UIUtility> { active, investments, kinds, tax, sub, income, ban, csr, board };
		string[] names = { "policy", "policy_add_empty", "policy_add", "policy_add_tax", "policy_add_sub", "policy_add_income_tax", "policy_add_ban",
			"policy_add_csr", "whiteboard", "whiteboard_add_tax", "whiteboard_add_sub", "whiteboard_add_income_tax", "whiteboard_add_ban", "whiteboard_add_csr" };
		// The three arrays here are parallel to names: state i is built from names[i], shows[i]
		// and triggers[i]. All three must keep 14 entries in the same order.
		UIUtility[][] shows = { new[] { active }, new[] { investments }, new[] { investments, kinds }, new[] { tax }, new[] { sub }, new[] { income }, new[] { ban },
			new[] { csr }, new[] { board }, new[] { tax }, new[] { sub }, new[] { income }, new[] { ban }, new[] { csr } };
		// "policy_add" shows the investment list together with the policy kinds. The
		// whiteboard_add states have no trigger button and reuse the same five form panels as the
		// policy path.
		UIButton[][] triggers = { new UIButton[0], new[] { menu.buttonAddPolicy }, new UIButton[0], new[] { toTax }, new[] { toSub }, new[] { toIncome }, new[] { toBan },
			new[] { toCsr }, new[] { toWhiteboard }, new UIButton[0], new UIButton[0], new UIButton[0], new UIButton[0], new UIButton[0] };
		menu.stateNames = new List<string>(names);
		menu.stateItems = new List<GUIGovMenu.StateElement>();
		for (int i = 0; i < names.Length; i++)
			menu.stateItems.Add(new GUIGovMenu.StateElement { title = names[i], uiList = new List<UIUtility>(shows[i]), triggers = new List<UIButton>(triggers[i]) });
		return inf;
	}

	// One of the add-policy forms (tax, subsidy, income tax, ban, CSR): the same fields on each.
	static UIUtility DPolicyForm<T>(string name, GameObject parent, GUIGovMenuAddPolicy add, bool amount) where T : MonoBehaviour
	{
		UIUtility util = Add<UIUtility>(name, parent);
		T form = util.gameObject.AddComponent<T>();
		GameObject go = util.gameObject;
		Set(form, "govPolicy", add);
		// Only forms that take an amount get amount fields. The ban form has none.
		if (amount)
		{
			// These member names are looked up as spelled ("Ammount"), so the spelling must stay.
			Set(form, "labelAmmount", Label("lbl_amount", go));
			Set(form, "buttonAmmountSub", Button("btn_amount_down", go, "-"));
			Set(form, "buttonAmmountAdd", Button("btn_amount_up", go, "+"));
		}
		Set(form, "labelDuration", Label("lbl_duration", go));
		Set(form, "buttonDurationSub", Button("btn_duration_down", go, "-"));
		Set(form, "buttonDurationAdd", Button("btn_duration_up", go, "+"));
		Set(form, "buttonApply", Button("btn_apply", go, "Apply"));
		return util;
	}

	// The pause menu (Escape) and the options panel it opens.
	static GUIGameMenu DGameMenu(GameObject parent)
	{
		GUIGameMenu m = Add<GUIGameMenu>("GameMenu", parent, false);
		GameObject go = m.gameObject;
		m.utilMe = go.AddComponent<UIUtility>();
		Label("lbl_title", go, "Paused");
		m.btnClose = Button("btn_resume", go, "Resume", m.BtnCloseClick);
		m.btnOption = Button("btn_options", go, "Options", m.BtnOptionClick);
		m.btnHelper = Button("btn_help", go, "Help", m.BtnHelperClick);
		m.btnVoteToEnd = Button("btn_vote", go, "Vote to End", m.BtnVoteClick);
		m.btnQuit = Button("btn_quit", go, "Quit to Main Menu", m.BtnQuitClick);

		// The options panel sits under the UI root beside the menu, not inside it.
		UIUtility optionsUtil = Add<UIUtility>("Options", parent, false);
		m.utilOption = optionsUtil;
		Options(optionsUtil, m.utilMe, 41);
		return m;
	}

	static GUIVoteToEnd DVote(GameObject parent)
	{
		GUIVoteToEnd v = Add<GUIVoteToEnd>("VoteToEnd", parent);
		GameObject go = v.gameObject;
		v.voteWidget = Add<UIWidget>("Vote", go, false);
		v.voteBaseWidget = Add<UIWidget>("Base", go);
		v.voteBase = new UISprite[5];
		v.voteYesSprites = new UISprite[5];
		v.voteNoSprites = new UISprite[5];
		// Five voter slots, each with its own yes and no sprite.
		for (int i = 0; i < 5; i++)
		{
			v.voteBase[i] = Add<UISprite>("voter " + (i + 1), v.voteBaseWidget.gameObject);
			v.voteYesSprites[i] = Add<UISprite>("yes", v.voteBase[i].gameObject);
			v.voteNoSprites[i] = Add<UISprite>("no", v.voteBase[i].gameObject);
		}
		v.buttonYes = Button("btn_yes", v.voteWidget.gameObject, "Yes", v.VoteAccept).gameObject.AddComponent<UISprite>();
		v.buttonNo = Button("btn_no", v.voteWidget.gameObject, "No", v.VoteDecline).gameObject.AddComponent<UISprite>();
		return v;
	}

	// The Result Screen: one row per colour, the winner, and the government's goal grades.
	static void ResultScreen()
	{
		GameObject root = Go("UI Root result");
		root.AddComponent<UIRoot>();
		ResultManager result = root.AddComponent<ResultManager>();
		// Four rows, one per seat colour.
		result.elements = new ResultManager.ResultElement[4];
		for (int i = 0; i < 4; i++)
		{
			GameObject row = Go("Player" + (i + 1), root);
			result.elements[i] = new ResultManager.ResultElement
			{
				spriteColor = Add<UISprite>("bg_color", row), photoSprite = Add<UISprite>("photo", row),
				labelName = Label("lbl_name", row), labelCash = Label("lbl_cash", row), labelAsset = Label("lbl_asset", row),
				labelLoan = Label("lbl_loan", row), labelCarbon = Label("lbl_carbon", row), labelCarbonBonus = Label("lbl_carbon_bonus", row),
				labelBiodiff = Label("lbl_biodiversity", row), labelBiodiffBonus = Label("lbl_biodiversity_bonus", row),
				labelFood = Label("lbl_food", row), labelFoodBonus = Label("lbl_food_bonus", row), labelTotal = Label("lbl_total", row)
			};
		}
		result.labelWinner = new[] { Label("lbl_winner", root) };
		GameObject gov = Go("Government", root);
		result.labelGovWinner = new[] { Label("lbl_result", gov) };
		// The five government goals, in the order of the goal panel's containers without cash.
		string[] goals = { "livelihood", "welfare", "carbon", "biodiversity", "food" };
		result.labelGovGoalValues = new UILabel[goals.Length];
		result.labelGovGoalResults = new UILabel[goals.Length];
		for (int i = 0; i < goals.Length; i++)
		{
			GameObject g = Go(goals[i], gov);
			result.labelGovGoalValues[i] = Label("lbl_value", g);
			result.labelGovGoalResults[i] = Label("lbl_grade", g);
		}
		Button("btn_main_menu", root, "Main Menu", result.GoToMainMenu);
	}
}
