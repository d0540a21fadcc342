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
			// Unknown DPI means phone.
			if (dpi <= 0f) return false;
			float num = width / dpi;
			float num2 = Screen.height;
			num2 /= dpi;
			// Diagonal in inches; six or more means tablet.
			double num3 = Mathf.Sqrt(num * num + num2 * num2);
			return num3 >= 6.0;
		}
		catch (Exception)
		{
            return false;
		}
	}
}
