// Scenes before the main menu: splash, languages, initial, loading; and the credits scene.
using UnityEngine;

public static partial class Scenes
{
	// Splash: the studio logos; the animation's last event (here a tap) goes on to the language screen.
	static void Splash()
	{
		GameObject root = Go("Splash");
		SplashScreenManager splash = root.AddComponent<SplashScreenManager>();
		splash.splashWelrotro = Label("splash_welrotro", root, "Logo").gameObject;
		splash.splashWelrotroComplete = Go("splash_welrotro_complete", root, false);
		Label("Label", splash.splashWelrotroComplete, "Logo");
		splash.splashAgate = Go("splash_agate", root, false);
		Label("Label", splash.splashAgate, "Studio logo");
		Button("btn_continue", root, "Continue", splash.GoToLanguageSelection);
	}

	static void Languages()
	{
		GameObject root = Go("Languages");
		LocalizationSelection select = root.AddComponent<LocalizationSelection>();
		Label("lbl_title", root, "Choose your language");
		Button("btn_english", root, "English", select.ChooseEnglish);
		Button("btn_indonesia", root, "Bahasa Indonesia", select.ChooseIndonesia);
		Button("btn_france", root, "Français", select.ChooseFrance);
		Button("btn_espana", root, "Español", select.ChooseEspaña);
		Button("btn_portugues", root, "Português", select.ChoosePortuguês);
	}

	// Initial: the persistent managers (each keeps itself with DontDestroyOnLoad); GameManager.Start loads Data and the menu.
	static void Initial()
	{
		GameObject ui = Go("Initial");   // first, so it goes before LanguageManager when everything is torn down
		LanguageReferenceManager refs = ui.AddComponent<LanguageReferenceManager>();
		refs.langRef = new LanguageReferenceManager.LanguageReferenceData[] { new LanguageReferenceManager.LanguageReferenceData() };
		refs.langRef[0].key = "ui.loading";
		refs.langRef[0].label = new UILabel[] { Label("lbl_loading", ui, "Loading...") };

		GameManager game = Add<GameManager>("GameManager");
		game.avatars = Avatars();
		Add<AudioManager>("AudioManager");
		TutorialManager tutor = Add<TutorialManager>("TutorialManager");
		// Every prefabTutor* field holds its popup: avatar and bubble tweens, the hint text (key "tutor.<name>"), a tap to go on.
		foreach (System.Reflection.FieldInfo f in typeof(TutorialManager).GetFields())
			if (f.Name.StartsWith("prefabTutor")) f.SetValue(tutor, TutorPopup(f.Name.Substring(11)));

		// The LanguageData assets under Resources/Languages.
		foreach (string[] lang in languageTexts)
		{
			LanguageData data = new LanguageData();
			data.name = lang[0];
			data.lang["ui.loading"] = lang[1];
			Resources.Register("Languages/" + lang[0], data);
		}
		Add<LanguageManager>("LanguageManager");

		GUIUrgentNews news = Add<GUIUrgentNews>("GUIUrgentNews");
		news.label = Label("lbl_news", news.gameObject);
		news.newsUrl = Setting("GAME_NEWS_URL", "http://127.0.0.1:46480/news");

		LidgrenNetworkManager net = Add<LidgrenNetworkManager>("LidgrenNetworkManager");
		net.host = net.host_real = Setting("GAME_SERVER_HOST", "127.0.0.1");
		net.port = int.Parse(Setting("GAME_SERVER_PORT", "46473"));
		net.statusUrl = Setting("GAME_STATUS_URL", "http://127.0.0.1:46480/status");
	}

	static GameObject TutorPopup(string name)
	{
		return Prefab("tutor_" + name, go =>
		{
			TutorialController c = go.AddComponent<TutorialController>();
			c.tutorTexts = new string[] { "tutor." + name };
			c.tweenAva = Add<TweenScale>("ava", go);
			c.tweenBGLbl = Add<TweenScale>("bubble", go);
			foreach (TweenScale t in new[] { c.tweenAva, c.tweenBGLbl }) { t.from = Vector3.zero; t.duration = 0.3f; }
			c.tweenAva.onFinished.Add(new EventDelegate(c, "OnFinishAnimAva"));
			c.tweenBGLbl.onFinished.Add(new EventDelegate(c, "OnFinishAnimOther"));
			c.lblTutor = Label("lbl_tutor", c.tweenBGLbl.gameObject);
			Add<UIButton>("btn_next", go).onClick.Add(new EventDelegate(c, "OnTap"));
		});
	}

	// Language name (the asset name LanguageManager saves) and its texts.
	static readonly string[][] languageTexts = {
		new[] { "English", "Loading..." }, new[] { "Indonesia", "Memuat..." }, new[] { "Perancis", "Chargement..." },
		new[] { "Spanyol", "Cargando..." }, new[] { "Portugis", "Carregando..." } };

	// The avatar models: 6 women then 6 men (AvatarInstantiator names the photos NPC_Cewek_0n / NPC_Cowok_0n by index).
	static GameObject[] Avatars()
	{
		GameObject[] avatars = new GameObject[12];
		for (int i = 0; i < avatars.Length; i++)
			avatars[i] = Prefab("NPC_" + (i < 6 ? "Cewek" : "Cowok") + "_0" + (i % 6 + 1),
				go => Go("Mesh", go).AddComponent<SkinnedMeshRenderer>());
		return avatars;
	}

	static void Loading()
	{
		GameObject root = Go("Loading");
		root.AddComponent<LevelLoader>();
		Label("lbl_loading", root, "Loading...");
	}

	static void Credits()
	{
		GameObject root = Go("Credits");
		GUICredits credits = root.AddComponent<GUICredits>();
		credits.creditsXML = Resources.Load("Credits") as TextAsset;
		credits.lblTitle = Prefab("lbl_title", go => go.AddComponent<UILabel>().height = 40);
		credits.lblValue = Prefab("lbl_value", go => go.AddComponent<UILabel>().height = 30);
		credits.lblImage = Prefab("lbl_image", go => go.AddComponent<UISprite>());
		credits.scrolledContent = Go("content", root);
		UIButton back = Button("btn_back", root, "Back", credits.GoToMainMenu);
		back.GetComponentInChildren<UILabel>().gameObject.AddComponent<UILocalize>().key = "ui.general.label.back";
	}
}
