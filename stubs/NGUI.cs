// Stand-in for the NGUI widget asset: the widgets, buttons, sliders, anchors and stretches the GUI uses.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int width;
	public int height;

	// NGUI keeps alpha in 0..1: larger values clamp to opaque.
	public float alpha
	{
		get { return color.a; }
		set { color.a = value < 0f ? 0f : (value > 1f ? 1f : value); }
	}
}

public class UILabel : UIWidget
{
	public string text;
	public Color gradientTop = Color.white;
	public Color gradientBottom = Color.white;
}

public class UISprite : UIWidget
{
	public string spriteName;
	public float fillAmount = 1f;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIButton : MonoBehaviour
{
	public bool isEnabled = true;
	public Color defaultColor = Color.white;
	public Color hover = Color.white;
	public Color disabledColor = Color.gray;

	public void UpdateColor(bool instant)
	{
		// The instant argument is ignored and the colour is set at once, while NGUI tweens to the
		// new colour unless instant is true.
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null)
			widget.color = isEnabled ? defaultColor : disabledColor;
	}
}

public class UISlider : MonoBehaviour
{
	public float value;
}

public class UIPanel : MonoBehaviour
{
}

public class UIAnchor : MonoBehaviour
{
	public Vector2 relativeOffset;

	// Places the object once; the game re-runs anchors by broadcasting "Update".
	void Update()
	{
		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3(relativeOffset.x * Screen.width, relativeOffset.y * Screen.height, pos.z);
		enabled = false;
	}
}

public class UIStretch : MonoBehaviour
{
	public enum Style { None, Horizontal, Vertical, Both }

	public Style style = Style.None;
	public Vector2 relativeSize = new Vector2(1f, 1f);
	public bool runOnlyOnce = true;

	void Update()
	{
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null)
		{
			if (style == Style.Horizontal || style == Style.Both)
				widget.width = (int)(relativeSize.x * Screen.width);
			if (style == Style.Vertical || style == Style.Both)
				widget.height = (int)(relativeSize.y * Screen.height);
		}
		if (runOnlyOnce)
			enabled = false;
	}
}
