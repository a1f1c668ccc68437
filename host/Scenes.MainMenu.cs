// The Main Menu scene.
using UnityEngine;

public static partial class Scenes
{
	static void MainMenu() { }
}
