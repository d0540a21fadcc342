// Stand-in for NGUI: UISprite, a widget showing one named sprite of an atlas.
using UnityEngine;

public class UISprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled }

	Type mType = Type.Simple;

	public string spriteName;

	// How the sprite fills the widget; subclasses such as UISlicedSprite fix it.
	public virtual Type type
	{
		get { return mType; }
		set { mType = value; }
	}
}
