// The game scene (Demo) and the Result Screen.
using UnityEngine;

public static partial class Scenes
{
	static void Demo() { }
	static void ResultScreen() { }
}
