// Stand-in for NGUI: UILabel, a widget holding a text and the UIFont it is written in.
using UnityEngine;

public class UILabel : UIWidget
{
	string mText = "";

	public UIFont font;

	// Never null: setting null gives the empty string.
	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}
}
