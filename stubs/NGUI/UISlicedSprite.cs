// Stand-in for NGUI: UISlicedSprite, a sprite whose type is always Sliced.
using UnityEngine;

public class UISlicedSprite : UISprite
{
	public override Type type
	{
		get { return Type.Sliced; }
	}
}
