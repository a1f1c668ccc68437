// Stand-in for UnityEngine (Unity 4): Random (seedable), Input (pressed by the host), Debug (console), Screen, Physics (hits nothing), Gizmos and the immediate GUI (nothing drawn; what OnGUI draws is recorded, a tapped button is pressed).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Random
	{
		static int m_seed = Environment.TickCount;
		static System.Random rng = new System.Random(m_seed);

		public static int seed { get { return m_seed; } set { m_seed = value; rng = new System.Random(value); } }
		// [0, 1], both ends included.
		public static float value { get { return rng.Next(0x1000001) / (float)0x1000000; } }
		public static float Range(float min, float max) { return min + (max - min) * value; }
		// max excluded (when max < min: (max, min]).
		public static int Range(int min, int max) { return min < max ? rng.Next(min, max) : min == max ? min : max + 1 + rng.Next(min - max); }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Mouse0 = 323, Mouse1, Mouse2
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public TouchPhase phase { get; set; }
		public Vector2 position { get; set; }
	}

	public sealed class Input
	{
		static readonly Dictionary<KeyCode, int> pressed = new Dictionary<KeyCode, int>(); // key -> frame it goes down

		// Host hooks: a press goes down in the next frame (Time.frameCount + 1), is held that frame and comes up in the frame after.
		public static void PressKey(KeyCode key) { pressed[key] = Time.frameCount + 1; }
		public static void PressMouse(int button, Vector3 position) { mousePosition = position; PressKey(KeyCode.Mouse0 + button); }
		public static void Clear() { pressed.Clear(); mousePosition = Vector3.zero; }

		static int Frame(KeyCode key) { int f; return pressed.TryGetValue(key, out f) ? f : int.MinValue; }
		public static bool GetKey(KeyCode key) { return Frame(key) == Time.frameCount; }
		public static bool GetKeyDown(KeyCode key) { return Frame(key) == Time.frameCount; }
		public static bool GetKeyUp(KeyCode key) { return Frame(key) + 1 == Time.frameCount; }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

		public static Vector3 mousePosition { get; set; }
		public static float GetAxis(string axisName) { return 0f; }
		public static int touchCount { get { return 0; } }
		public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }
	}

	public sealed class Debug
	{
		public static bool isDebugBuild { get; set; } // a release player: false
		public static void Log(object message) { Console.Error.WriteLine(message ?? "Null"); }
		public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + (message ?? "Null")); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + (message ?? "Null")); }
	}

	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1, SystemSetting = -2;
	}

	public sealed class Screen
	{
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public class Physics
	{
		public static bool Raycast(Ray ray, float maxDistance, int layerMask) { return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { hitInfo = new RaycastHit(); return false; }
	}

	public sealed class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawSphere(Vector3 center, float radius) { }
	}

	public sealed class GUISkin : ScriptableObject { }
	public sealed class GUILayoutOption { internal GUILayoutOption() { } }

	public class GUI
	{
		// Host hooks: the texts of the labels and buttons the last OnGUI pass drew, in order, and of its buttons alone; the button a
		// tap presses in the next pass.
		public static readonly List<string> drawn = new List<string>(), buttons = new List<string>();
		public static string pressed;

		internal static bool Draw(string text, bool button)
		{
			drawn.Add(text);
			if (button) buttons.Add(text);
			if (!button || text != pressed) return false;
			pressed = null;
			return true;
		}

		public static GUISkin skin { get; set; }
		public static bool Button(Rect position, string text) { return Draw(text, true); }
		public static void Label(Rect position, string text) { Draw(text, false); }
	}

	public class GUILayout
	{
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Draw(text, true); }
		public static void Label(string text, params GUILayoutOption[] options) { GUI.Draw(text, false); }
		public static void Space(float pixels) { }
	}
}
