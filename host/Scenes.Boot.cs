// Scenes before the main menu: splash, languages, initial, loading; and the credits scene.
using UnityEngine;

public static partial class Scenes
{
	static void Splash() { }
	static void Languages() { }
	static void Initial() { }
	static void Loading() { }
	static void Credits() { }
}
