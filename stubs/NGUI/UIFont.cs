// Stand-in for NGUI: UIFont, a font that labels use; a replacement font stands in for it wherever it is used.
using UnityEngine;

public class UIFont : MonoBehaviour
{
	UIFont mReplacement;

	// A replacement that would lead back to this font, through any chain of replacements, is
	// refused and clears the replacement instead.
	public UIFont replacement
	{
		get { return mReplacement; }
		set
		{
			for (UIFont f = value; f != null; f = f.mReplacement)
			{
				if (f == this)
				{
					value = null;
					break;
				}
			}
			mReplacement = value;
		}
	}
}
