// Stand-in for NGUI: UITexture, a widget showing a whole texture.
using UnityEngine;

public class UITexture : UIWidget
{
	public Texture mainTexture;
}
