/*
 * A sliced sprite that always reports Type.Tiled, and it also runs in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UITiledSprite : UISlicedSprite 
{
    public override Type type 
	{ 
 		get 
 		{ 
 			return Type.Tiled; 
 		}
	}
}
