// Drives the game as a user does: a fresh boot through the host's scenes, then typed commands.
using System;
using System.IO;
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

	public void Dispose()
	{
		PlayerLoop.Reset();
		if (Directory.Exists(prefsDir)) Directory.Delete(prefsDir, true);
	}
}
