/*
 * Decides whether the device is a tablet from its screen diagonal in inches.
 */
using System;
using UnityEngine;

public class Util : MonoBehaviour
{
	public static bool isTablet()
	{
		try
		{
			float width = Screen.width;
            float dpi = Screen.dpi;
			// An unknown dpi gives false. Otherwise, 1080×1920 pixels at 400 dpi makes a diagonal
			// of about 5.5 inches, which also gives false.
			if (dpi <= 0f) return false;
			float widthInches = width / dpi;
			float heightInches = Screen.height;
			heightInches /= dpi;
			double diagonalInches = Mathf.Sqrt(widthInches * widthInches + heightInches * heightInches);
			return diagonalInches >= 6.0;
		}
		catch (Exception)
		{
            return false;
		}
	}
}
