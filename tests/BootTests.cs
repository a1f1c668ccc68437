// The start's jobs: boot, language, credits, urgent news, analytics and install ping.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>
/// Boot tests drive the scenes with HostTest's Run commands (click, wait, show) and check the
/// loaded level, how many manager objects exist, the data they loaded, the labels that show prints
/// and what was written to the console. Boot starts a new run and ToMenu goes on to the main menu.
/// </summary>
public class BootTests : HostTest
{
	/// <summary>
	/// Counts the live objects of type T, so a manager that survived a scene load next to a new
	/// copy would count 2.
	/// </summary>
	static int Count<T>() { return UnityEngine.Object.FindObjectsOfType(typeof(T)).Length; }

	[Fact]
	public void BootReachesTheMenuWithDataLoadedOnce()
	{
		Assert.Equal("Splash", Application.loadedLevelName);
		Run("click Splash/btn_continue");
		Assert.Equal("Languages", Application.loadedLevelName);
		Run("click Languages/btn_english");
		Assert.Equal("Initial", Application.loadedLevelName);
		// The 0.5 s wait and the 2.5 s wait add up to the 3 s that Initial needs before it moves
		// on to the menu.
		Run("wait 0.5");
		Assert.Equal(1, Count<AssetDataManager>());
		Run("wait 2.5");
		Assert.Equal("Main Menu", Application.loadedLevelName);
		Assert.Equal(2, AssetDataManager.instance.mapDatas.Length);
		Assert.Equal(9, AssetDataManager.instance.getAssets(AssetData.AssetType.EMPTY).Length);
		Assert.NotEmpty(FundDataManager.instance.funds);
		Assert.NotNull(DisasterDataManager.instance);
		Assert.NotNull(ThreatCardManager.instance);
		Assert.NotEmpty(AdvisorDataManager.instance.carbonSet.data);
		Assert.Equal(4, GeneralDataManager.instance.playerAssetColors.Length);

		// Initial again in the same run: no second Data load, no second jump to the menu.
		Application.LoadLevel("Initial");
		// Waiting the same 3 s that reached the menu the first time shows that the jump is not
		// made again.
		Run("wait 3");
		Assert.Equal("Initial", Application.loadedLevelName);
		Assert.Equal(1, Count<AssetDataManager>());
		Assert.Equal(1, Count<GameManager>());

		// A later run with the same prefs jumps once again.
		Boot();
		ToMenu();
		Assert.Equal(1, Count<AssetDataManager>());
	}

	[Fact]
	public void ChosenLanguageIsUsedAndRemembered()
	{
		Run("click Splash/btn_continue", "click Languages/btn_indonesia", "wait 0.1");
		Assert.Equal("Indonesia", Localization.language);
		// LanguageManager's own choice: nothing saved yet, so English.
		Assert.Equal("English", LanguageManager.Instance.currentLanguage.name);
		// The loading label stays in English until LanguageManager loads and saves the Indonesian
		// choice.
		Assert.Contains("Initial/lbl_loading \"Loading...\"", Run("show"));
		LanguageManager.Instance.LoadLanguage("Indonesia");
		LanguageManager.Instance.SaveDataLanguage();
		Assert.Contains("Initial/lbl_loading \"Memuat...\"", Run("show"));
		// The credits scene's back label is in the saved language.
		Run("wait 3", "click UI Root/Menu/btn_credits", "wait 0.1");
		Assert.Contains("Credits/btn_back/Label \"Kembali\"", Run("show"));

		// After a restart the saved Indonesian holds in both Localization and LanguageManager,
		// even after clicking English.
		Boot();
		Assert.Equal("Indonesia", Localization.language);
		Run("click Splash/btn_continue", "click Languages/btn_english", "wait 0.1");
		Assert.Equal("Indonesia", LanguageManager.Instance.currentLanguage.name);
		Assert.Contains("Initial/lbl_loading \"Memuat...\"", Run("show"));
	}

	[Fact]
	public void CreditsBuiltFromXmlScrollAndGoBack()
	{
		ToMenu();
		Run("click UI Root/Menu/btn_credits");
		Assert.Equal("Credits", Application.loadedLevelName);
		string shown = Run("show");
		Assert.Contains("Credits/content/Team \"Team\"", shown);
		Assert.Contains("Credits/content/Game design \"Game design\"", shown);
		Assert.Contains("Credits/content/All players \"All players\"", shown);
		// The scroll moves the content up by more than 90 units in one second.
		Transform content = GameObject.Find("Credits/content").transform;
		float y = content.localPosition.y;
		Run("wait 1");
		Assert.True(content.localPosition.y > y + 90);
		// Back goes through the Loading scene, which moves on to the main menu within 0.1 s.
		Run("click Credits/btn_back");
		Assert.Equal("Loading", Application.loadedLevelName);
		Run("wait 0.1");
		Assert.Equal("Main Menu", Application.loadedLevelName);
	}

	[Fact]
	public void UrgentNewsAnalyticsAndInstallPing()
	{
		// A local HTTP server on a free port answers every request with the same JSON news body.
		int port = OnlineTests.FreeTcpPort();
		HttpListener http = new HttpListener();
		http.Prefixes.Add("http://127.0.0.1:" + port + "/");
		http.Start();
		// When http.Stop runs in finally, GetContext throws, the exception is swallowed and the
		// loop ends because IsListening is false.
		Task.Run(() =>
		{
			while (http.IsListening)
			{
				try
				{
					HttpListenerContext c = http.GetContext();
					byte[] body = Encoding.UTF8.GetBytes("{\"news\":\"Servers restart at 10:00\"}");
					c.Response.OutputStream.Write(body, 0, body.Length);
					c.Response.Close();
				}
				catch (Exception) { }
			}
		});
		// Console output is captured so the Facebook and analytics lines can be checked after it
		// is restored.
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		try
		{
			// The news URL is set before Boot, so the booted game calls the local server.
			Environment.SetEnvironmentVariable("GAME_NEWS_URL", "http://127.0.0.1:" + port + "/news");
			Console.SetOut(log);
			Boot();
			ToMenu();
			Run("wait 8");
			// the reply comes over real HTTP: give it real time
			for (int i = 0; i < 100 && GameObject.Find("GUIUrgentNews/lbl_news").GetComponent<UILabel>().text == ""; i++) { System.Threading.Thread.Sleep(50); Run("wait 0.1"); }
			Assert.Contains("GUIUrgentNews/lbl_news \"Servers restart at 10:00\"", Run("show"));
			GameManager.instance.SendAnalytics("Boot:Test", 2f);
		}
		finally
		{
			// Restoring the console and clearing the variable keeps later tests off the local
			// server and the captured output.
			Console.SetOut(console);
			Environment.SetEnvironmentVariable("GAME_NEWS_URL", null);
			http.Stop();
		}
		Assert.Contains("[SPFacebook] Init", log.ToString());
		Assert.Contains("[FB] PublishInstall", log.ToString());
		Assert.Contains("[GameAnalytics] design event Boot:Test = 2", log.ToString());
	}
}
