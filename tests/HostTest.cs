// Drives the game as a user does: a fresh boot through the host's scenes, then typed commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class HostTest : IDisposable
{
	protected readonly string prefsDir = Path.Combine(Path.GetTempPath(), "game-prefs-" + Guid.NewGuid().ToString("N"));

	protected HostTest()
	{
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", prefsDir);
		Boot();
	}

	// A new run of the program: the engine and the process-wide flags start afresh; the prefs folder stays.
	protected void Boot()
	{
		PlayerLoop.Reset();
		GameManager.loadMainMenu = true;
		Shell.Boot();
	}

	protected string Run(params string[] commands)
	{
		string output = "";
		foreach (string c in commands) output += Shell.Run(c);
		return output;
	}

	protected const string Hud = "UI Root ingame/GUI_Ingame/";

	protected static BoardManager Board { get { return BoardManager.instance; } }

	protected static T Find<T>(string path) { return GameObject.Find(path).GetComponent<T>(); }

	// From the program's start to the main menu, as the user taps through splash and language (then Initial's own jump,
	// Data + 2 s, through Loading).
	protected void ToMenu()
	{
		Run("click Splash/btn_continue", "click Languages/btn_english", "wait 3");
		Assert.Equal("Main Menu", Application.loadedLevelName);
	}

	// From the program's start to the game scene: options (instant moves), settings (turns, tutorial), seats (seat 1 is the
	// player; the government seat may go to a human, in single player that frees seat 1; then true adds a player to seat 2,
	// 3 ... and false a computer), start.
	protected void NewGame(bool multi, int turns, bool tutorial, bool humanGov, params bool[] seats)
	{
		ToMenu();
		string map = multi ? "MapMulti" : "MapSingle", panel = "UI Root/" + (multi ? "AvatarMulti" : "AvatarSingle") + "/";
		Run("click UI Root/Menu/btn_options", "click UI Root/Options/tgl_move_instant", "click UI Root/Options/btn_confirm",
			"click UI Root/Menu/" + (multi ? "btn_multi" : "btn_single"), "click UI Root/" + map + "/btn_config", "wait 0.1",
			"click UI Root/GameConfig/tgl_turns_" + turns, "click UI Root/GameConfig/tgl_tutorial_" + (tutorial ? "on" : "off"),
			"click UI Root/GameConfig/btn_confirm", "click UI Root/" + map + "/btn_next", "wait 0.1");
		if (humanGov) Run("click " + panel + "Government/btn_gov");
		for (int i = 0; i < seats.Length; i++)
			Run("click " + panel + "Seat" + (i + 2) + "/btn_add_" + (seats[i] ? "player" : "computer"));
		Run("click " + panel + "btn_start");
		Assert.Equal("Demo", Application.loadedLevelName);
	}

	// The roll for start positions: the roll, then the order's OK once it shows.
	protected void RollForStart(float orderSeconds)
	{
		WaitFor("UI Root ingame/Placement/btn_roll [button]", 60);
		Run("click UI Root ingame/Placement/btn_roll");
		WaitFor("UI Root ingame/PlacementOrder/btn_ok [button]", orderSeconds);
		Run("click UI Root ingame/PlacementOrder/btn_ok");
	}

	// Waits in steps of half a second of game time until the screen shows the text; returns the screen.
	protected string WaitFor(string text, float seconds)
	{
		for (float t = 0; ; t += 0.5f)
		{
			string shown = Run("show");
			if (shown.Contains(text)) return shown;
			if (t >= seconds) throw new Exception("not shown after " + seconds + " s: " + text + "\n" + shown);
			Run("wait 0.5");
		}
	}

	// Steps the game until the condition holds: each step the player taps what waits (tap is false when nothing does),
	// else the wait passes. Returns the screen then.
	protected string StepUntil(Func<string, bool> done, int steps, Func<string, bool> tap, string wait)
	{
		for (int i = 0; i < steps; i++)
		{
			string shown = Run("show");
			if (done(shown)) return shown;
			if (!tap(shown)) Run(wait);
		}
		throw new Exception("still playing after " + steps + " steps\n" + Run("show"));
	}

	// The path of the first shown enabled button whose path contains the text; ends: only a line that ends with " [button]".
	protected static string Button(string shown, string name, bool ends = false)
	{
		string line = shown.Split('\n').FirstOrDefault(l => l.Contains(name) && (ends ? l.EndsWith(" [button]") : l.Contains(" [button]")));
		return line == null ? null : line.Substring(0, ends ? line.Length - " [button]".Length : line.IndexOf(" [button]"));
	}

	// The button of the first of the names (in their order) that one shown contains.
	protected static string FirstButton(string shown, IEnumerable<string> names, bool ends = false)
	{
		return names.Select(n => Button(shown, n, ends)).FirstOrDefault(p => p != null);
	}

	// A tap on the path; false when there is none.
	protected bool Click(string path)
	{
		if (path != null) Run("click " + path);
		return path != null;
	}

	// The text of the shown label at the path; null when not shown.
	protected static string Label(string shown, string path)
	{
		string line = shown.Split('\n').FirstOrDefault(l => l.StartsWith(path + " \""));
		return line == null ? null : line.Substring(path.Length + 2, line.Length - path.Length - 3);
	}

	public void Dispose()
	{
		PlayerLoop.Reset();
		if (Directory.Exists(prefsDir)) Directory.Delete(prefsDir, true);
	}
}
