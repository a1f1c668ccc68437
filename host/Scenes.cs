// The scenes the game loads, built as Unity would load them from its scene files: one builder each.
using System;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	public const string First = "Splash";

	// Settings that point the game at this machine (environment variables, defaults on loopback).
	public static string Setting(string name, string fallback)
	{
		string v = Environment.GetEnvironmentVariable(name);
		return string.IsNullOrEmpty(v) ? fallback : v;
	}

	public static void Register()
	{
		Application.RegisterScene("Splash", Splash);
		Application.RegisterScene("Languages", Languages);
		Application.RegisterScene("Initial", Initial);
		Application.RegisterScene("Data", Data);
		Application.RegisterScene("Loading", Loading);
		Application.RegisterScene("Main Menu", MainMenu);
		Application.RegisterScene("Demo", Demo);
		Application.RegisterScene("Result Screen", ResultScreen);
		Application.RegisterScene("Credits", Credits);
	}

	// --- small helpers for the builders ---

	public static GameObject Go(string name, GameObject parent = null, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent.transform, false);
		if (!active) go.SetActive(false);
		return go;
	}

	public static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component
	{
		return Go(name, parent, active).AddComponent<T>();
	}

	public static UILabel Label(string name, GameObject parent, string text = "")
	{
		UILabel label = Add<UILabel>(name, parent);
		label.text = text;
		return label;
	}

	// A button running the given calls in order, as the scene wires its onClick; its label shows the caption.
	public static UIButton Button(string name, GameObject parent, string caption, params EventDelegate.Callback[] calls)
	{
		UIButton button = Add<UIButton>(name, parent);
		Label("Label", button.gameObject, caption);
		foreach (EventDelegate.Callback call in calls) button.onClick.Add(new EventDelegate(call));
		return button;
	}

	// The options panel: the same panel in the main menu and in the game's pause menu; toggle groups from the given one.
	public static GUIOptions Options(UIUtility me, UIUtility prev, int group)
	{
		GUIOptions opt = me.gameObject.AddComponent<GUIOptions>();
		GameObject o = me.gameObject;
		opt.uiUtilMe = me;
		opt.uiUtilPrev = prev;
		opt.btnSFXOn = Toggle("tgl_sound_on", o, group);
		opt.btnSFXOff = Toggle("tgl_sound_off", o, group);
		opt.btnBGMOn = Toggle("tgl_music_on", o, group + 1);
		opt.btnBGMOff = Toggle("tgl_music_off", o, group + 1);
		opt.btnMoveNormal = Toggle("tgl_move_normal", o, group + 2);
		opt.btnMoveFast = Toggle("tgl_move_fast", o, group + 2);
		opt.btnMoveInstant = Toggle("tgl_move_instant", o, group + 2);
		opt.btnConfirm = Button("btn_confirm", o, "Confirm", opt.Confirm);
		opt.btnClose = Button("btn_close", o, "Close", opt.Close);
		return opt;
	}

	// The message box (ConfirmationModule): title, message, yes/no/ok.
	public static ConfirmationModule Confirmation(GameObject parent)
	{
		ConfirmationModule conf = Add<ConfirmationModule>("Confirmation", parent);
		conf.rootUI = Go("Root", conf.gameObject, false);
		conf.labelTitle = new[] { Label("lbl_title", conf.rootUI) };
		conf.labelMessage = Label("lbl_message", conf.rootUI);
		conf.buttonPositive = Button("btn_yes", conf.rootUI, "", conf.Accept);
		conf.buttonNegative = Button("btn_no", conf.rootUI, "", conf.Cancel);
		conf.buttonConfirm = Button("btn_ok", conf.rootUI, "", conf.Accept);
		conf.labelPositive = conf.buttonPositive.transform.GetChild(0).GetComponent<UILabel>();
		conf.labelNegative = conf.buttonNegative.transform.GetChild(0).GetComponent<UILabel>();
		conf.labelConfirm = conf.buttonConfirm.transform.GetChild(0).GetComponent<UILabel>();
		return conf;
	}

	public static UIToggle Toggle(string name, GameObject parent, int group = 0)
	{
		UIToggle toggle = Add<UIToggle>(name, parent);
		toggle.group = group;
		return toggle;
	}

	// An inspector value on a private [SerializeField] field.
	public static void Set(object target, string field, object value)
	{
		Type t = target.GetType();
		FieldInfo f = null;
		for (; f == null && t != null; t = t.BaseType)
			f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		f.SetValue(target, value);
	}

	// A prefab: a template outside the scene; build fills in its children and components.
	public static GameObject Prefab(string name, Action<GameObject> build)
	{
		GameObject.prefabMode = true;
		try
		{
			GameObject go = new GameObject(name);
			build(go);
			return go;
		}
		finally { GameObject.prefabMode = false; }
	}
}
