// Stand-in for NGUI (the interface plug-in): widgets, panels, the root, buttons and button messages
// keep their state; nothing is drawn. Anchored widgets take their size from the target widget.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot { Center, BottomLeft }

	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;

		public AnchorPoint(float relative) { this.relative = relative; }
	}

	public Color color = Color.white;
	public int depth;
	public int width = 100;
	public int height = 100;
	public Pivot pivot = Pivot.Center;
	public AnchorPoint leftAnchor = new AnchorPoint(0f);
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint(0f);
	public AnchorPoint topAnchor = new AnchorPoint(1f);

	public Vector2 localSize { get { return new Vector2(width, height); } }

	public UIRoot root { get { return GetComponentInParent<UIRoot>(); } }

	public virtual void MakePixelPerfect() { }

	public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
	{
		leftAnchor = new AnchorPoint(0f) { target = go.transform, absolute = left };
		bottomAnchor = new AnchorPoint(0f) { target = go.transform, absolute = bottom };
		rightAnchor = new AnchorPoint(1f) { target = go.transform, absolute = right };
		topAnchor = new AnchorPoint(1f) { target = go.transform, absolute = top };
		UpdateAnchors();
	}

	/// <summary>
	/// Sets only width and height from the target widget's size: with a 200-wide target, relatives
	/// 0 and 1, left -10 and right 10, width is 200 + 10 + 10 = 220. NGUI's anchors also move the
	/// widget, which this stub never does.
	/// </summary>
	public void UpdateAnchors()
	{
		UIWidget h = leftAnchor.target != null ? leftAnchor.target.GetComponent<UIWidget>() : null;
		if (h != null && h != this)
			width = Mathf.RoundToInt(h.width * (rightAnchor.relative - leftAnchor.relative)) + rightAnchor.absolute - leftAnchor.absolute;
		UIWidget v = bottomAnchor.target != null ? bottomAnchor.target.GetComponent<UIWidget>() : null;
		if (v != null && v != this)
			height = Mathf.RoundToInt(v.height * (topAnchor.relative - bottomAnchor.relative)) + topAnchor.absolute - bottomAnchor.absolute;
	}

	public void Invalidate(bool includeChildren) { UpdateAnchors(); }

	void Update() { UpdateAnchors(); }
}

public class UISprite : UIWidget
{
	public string spriteName;
	public float fillAmount = 1f;
}

public class UI2DSprite : UIWidget
{
	public Sprite sprite2D;

	// The widget takes the sprite's size in pixels.
	public override void MakePixelPerfect()
	{
		if (sprite2D == null) return;
		width = Mathf.RoundToInt(sprite2D.rect.width);
		height = Mathf.RoundToInt(sprite2D.rect.height);
	}
}

public class UITexture : UIWidget { }

public class UIFont : MonoBehaviour { }

public class UILabel : UIWidget
{
	public string text = "";
	public int fontSize = 16;
	public UIFont bitmapFont;
}

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
	public int depth;
}

// Scales its object to 2 / activeHeight each frame, so the screen is activeHeight units tall.
public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;
	public int maximumHeight = 1536;

	/// <summary>
	/// Always manualHeight here, and maximumHeight is never read; in NGUI the active height also
	/// depends on the root's scaling style and the screen height.
	/// </summary>
	public int activeHeight { get { return manualHeight; } }

	void Update()
	{
		if (activeHeight > 0) transform.localScale = Vector3.one * (2f / activeHeight);
	}
}

public class UIButton : MonoBehaviour
{
	public string normalSprite;
}

// Sends functionName(gameObject) to target (or to its own object) when the object is clicked.
public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick }

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;

	void OnClick()
	{
		if (!enabled || trigger != Trigger.OnClick || string.IsNullOrEmpty(functionName)) return;
		(target != null ? target : gameObject).SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
