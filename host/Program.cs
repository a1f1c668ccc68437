// The start: registers the scenes, loads the first one and runs the player loop on typed commands.
using System;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		Shell.Boot();
		Console.WriteLine("Commands: show, click PATH, type PATH TEXT, key NAME, wait SECONDS, quit");
		string line;
		while (!PlayerLoop.quit && (line = Console.ReadLine()) != null)
		{
			string output = Shell.Run(line);
			if (output.Length > 0) Console.Write(output);
		}
		return 0;
	}
}
