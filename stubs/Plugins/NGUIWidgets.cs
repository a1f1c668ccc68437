// Stand-in for NGUI 3.x widgets (UIRect, UIWidget, UILabel, UIBasicSprite, UISprite, UITexture, UIPanel, UIRoot, UIAtlas): they hold their state; nothing is drawn.
using System;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	[Serializable]
	public class AnchorPoint { public Transform target; }

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint();
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint();

	public abstract float alpha { get; set; }

	/// <summary>
	/// Only the four targets change here; NGUI's SetAnchor also resets and updates the anchors.
	/// </summary>
	public void SetAnchor(Transform t)
	{
		leftAnchor.target = rightAnchor.target = bottomAnchor.target = topAnchor.target = t;
	}
}

public class UIWidget : UIRect
{
	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth;

	public Color color { get { return mColor; } set { mColor = value; } }
	public override float alpha { get { return mColor.a; } set { mColor.a = value; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	/// <summary>
	/// Sizes are stored as given; NGUI's UIWidget raises width and height to its minimum size.
	/// </summary>
	public int width { get { return mWidth; } set { mWidth = value; } }
	public int height { get { return mHeight; } set { mHeight = value; } }

	// Colliders are not sized by widgets here; nothing to resize.
	public void ResizeCollider() { }
}

public class UILabel : UIWidget
{
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely }

	[SerializeField] protected string mText = "";
	[SerializeField] protected int mFontSize = 16;
	[SerializeField] protected Overflow mOverflow = Overflow.ShrinkContent;

	public string text { get { return mText; } set { mText = value ?? ""; } }
	public int fontSize { get { return mFontSize; } set { mFontSize = value; } }
	public Overflow overflowMethod { get { return mOverflow; } set { mOverflow = value; } }
}

public abstract class UIBasicSprite : UIWidget
{
	[SerializeField] protected float mFillAmount = 1f;

	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp(value, 0f, 1f); } }
}

public class UISprite : UIBasicSprite
{
	[SerializeField] protected string mSpriteName;

	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }

	// No atlas pixel sizes exist here, so only the position is snapped to whole pixels.
	public void MakePixelPerfect()
	{
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z));
	}
}

public class UITexture : UIBasicSprite
{
	[SerializeField] protected Texture mTexture;

	public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
}

public class UIPanel : UIRect
{
	[SerializeField] protected float mAlpha = 1f;
	[SerializeField] protected Vector2 mClipOffset;
	[SerializeField] protected Vector4 mClipRange;

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp(value, 0f, 1f); } }
	public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }
	public Vector4 baseClipRegion { get { return mClipRange; } set { mClipRange = value; } }
}

/// <summary>
/// Empty in this stub; NGUI's UIRoot scales its transform to fit the screen.
/// </summary>
public class UIRoot : MonoBehaviour { }

public class UIAtlas : MonoBehaviour { }
