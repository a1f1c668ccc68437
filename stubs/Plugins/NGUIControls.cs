// Stand-in for NGUI 3.x controls (UIWidgetContainer, UIButtonColor, UIButton, UIToggle, UIInput, UIProgressBar, UIGrid, UIScrollView, UICenterOnChild, UIDragScrollView).
// The host taps a button or toggle by calling OnClick() (or SendMessage("OnClick")), as NGUI's UICamera does; values are read from text/value/isEnabled.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour { }

public class UIButtonColor : UIWidgetContainer
{
	[NonSerialized] protected Color mDefaultColor;
	[NonSerialized] protected bool mInitDone;

	// Starts as the colour of the widget on the same object; setting it recolours that widget.
	public Color defaultColor
	{
		get { InitColor(); return mDefaultColor; }
		set
		{
			InitColor();
			mDefaultColor = value;
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) w.color = value;
		}
	}

	void InitColor()
	{
		if (mInitDone) return;
		mInitDone = true;
		UIWidget w = GetComponent<UIWidget>();
		mDefaultColor = w != null ? w.color : Color.white;
	}
}

public class UIButton : UIButtonColor
{
	public List<EventDelegate> onClick = new List<EventDelegate>();
	[SerializeField] protected bool mIsEnabled = true;

	public bool isEnabled { get { return enabled && mIsEnabled; } set { mIsEnabled = value; } }

	// A tap: runs onClick when the button is enabled.
	public void OnClick()
	{
		if (isEnabled) EventDelegate.Execute(onClick);
	}

	public void Click() { OnClick(); }
}

public class UIToggle : UIWidgetContainer
{
	static readonly List<UIToggle> list = new List<UIToggle>();

	public int group;
	public bool startsActive;
	public bool optionCanBeNone;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[NonSerialized] bool mIsActive = true;
	[NonSerialized] bool mStarted;

	// Before Start this is startsActive. A started toggle in a group cannot be switched off directly; switching another on does it.
	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (!mStarted) startsActive = value;
			else if (group == 0 || value || optionCanBeNone) Set(value);
		}
	}

	protected void OnEnable() { list.Add(this); }
	protected void OnDisable() { list.Remove(this); }

	protected void Start()
	{
		mIsActive = !startsActive;
		mStarted = true;
		Set(startsActive);
	}

	// A tap flips the value.
	public void OnClick()
	{
		if (enabled) value = !value;
	}

	void Set(bool state)
	{
		if (!mStarted) { mIsActive = startsActive = state; return; }
		if (mIsActive == state) return;
		if (state && group != 0)
			foreach (UIToggle t in list.ToArray())
				if (t != this && t.group == group) t.Set(false);
		mIsActive = state;
		EventDelegate.Execute(onChange);
	}
}

public class UIInput : MonoBehaviour
{
	[SerializeField] protected string mValue = "";

	public string value { get { return mValue; } set { mValue = value ?? ""; } }
	public bool isSelected { get; set; }
}

public class UIProgressBar : UIWidgetContainer
{
	[SerializeField] protected float mValue = 1f;

	public float value { get { return mValue; } set { mValue = Mathf.Clamp(value, 0f, 1f); } }
}

public class UIGrid : UIWidgetContainer
{
	public enum Arrangement { Horizontal, Vertical }
	public delegate void OnReposition();

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public OnReposition onReposition;

	// As NGUI's grid: lays out on Start, then again whenever it is re-enabled (repositionNow does that).
	public bool repositionNow { set { if (value) enabled = true; } }

	protected void Start() { Reposition(); enabled = false; }
	protected void Update() { Reposition(); enabled = false; }

	// Places the active children in child order: along rows (Horizontal) or columns (Vertical), a new line every maxPerLine (0 = one line).
	public void Reposition()
	{
		int x = 0, y = 0;
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeSelf) continue;
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, z)
				: new Vector3(cellWidth * y, -cellHeight * x, z);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
		if (onReposition != null) onReposition();
	}
}

public class UIScrollView : MonoBehaviour
{
	[NonSerialized] Vector3 mStartPos;
	[NonSerialized] Vector2 mStartOffset;
	[NonSerialized] bool mAwake;

	protected void Awake()
	{
		mAwake = true;
		mStartPos = transform.localPosition;
		UIPanel p = GetComponent<UIPanel>();
		if (p != null) mStartOffset = p.clipOffset;
	}

	// Scrolls back to the start: the panel's position and clip offset as they were when the view woke.
	public void ResetPosition()
	{
		if (!mAwake) return;
		transform.localPosition = mStartPos;
		UIPanel p = GetComponent<UIPanel>();
		if (p != null) p.clipOffset = mStartOffset;
	}
}

public class UICenterOnChild : MonoBehaviour { }

public class UIDragScrollView : MonoBehaviour { }
