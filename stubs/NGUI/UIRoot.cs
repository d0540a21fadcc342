// Stand-in for NGUI: UIRoot, the top of a UI hierarchy, which sets how many UI pixels one screen pixel is worth.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public enum Scaling { PixelPerfect, FixedSize }

	// PixelPerfect keeps one UI pixel per screen pixel while the screen height is within
	// minimumHeight..maximumHeight; FixedSize always fits manualHeight UI pixels to the screen height.
	public Scaling scalingStyle = Scaling.PixelPerfect;
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;

	// UI pixels per screen pixel; e.g. FixedSize at 720 on a 1080-pixel-high screen gives 0.667.
	public float pixelSizeAdjustment
	{
		get
		{
			int height = System.Math.Max(2, Screen.height);
			if (scalingStyle == Scaling.FixedSize) return (float)manualHeight / height;
			if (height < minimumHeight) return (float)minimumHeight / height;
			if (height > maximumHeight) return (float)maximumHeight / height;
			return 1f;
		}
	}

	// Uses the UIRoot on go or its nearest parent; without one the adjustment is 1.
	public static float GetPixelSizeAdjustment(GameObject go)
	{
		for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
		{
			UIRoot root = t.GetComponent<UIRoot>();
			if (root != null) return root.pixelSizeAdjustment;
		}
		return 1f;
	}
}
