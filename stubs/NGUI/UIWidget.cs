// Stand-in for NGUI: UIWidget, the base of the drawn UI elements; it holds a tint colour and nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	Color mColor = new Color(1f, 1f, 1f, 1f);

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	// The alpha of color: 0 is invisible, 1 opaque.
	public float alpha
	{
		get { return mColor.a; }
		set { mColor = new Color(mColor.r, mColor.g, mColor.b, value); }
	}
}
