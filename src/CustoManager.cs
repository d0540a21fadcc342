using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Applies the colour and tag chosen in the shop to the player's ship body.
/// </summary>
public class CustoManager : MonoBehaviour {

	public static CustoManager instance;

	public List<Color> colors;  // one per ManagerInApp.itemsColor entry, in the same order
	public List<Texture> tags;  // one per ManagerInApp.itemsTag entry, in the same order

	void Awake () {
		instance = this;
	}

	/// <summary>
	/// Nothing selected leaves the material as it is. The tag goes on the second texture of the
	/// two-texture body shader.
	/// </summary>
	public void custoPlayer () {
		FXAndLodShip fx = World.instance.player.getFxAndLodShip();

		ShopItem color = ManagerInApp.instance.getSelectedColor();
		if (color != null) {
			Color c = colors[ManagerInApp.instance.itemsColor.IndexOf(ManagerInApp.instance.getColor(color.ID))];
			fx.bodyMat.SetColor("_Color", c);
			fx.body2Mat.SetColor("_Color", c);
		}

		ShopItem tag = ManagerInApp.instance.getSelectedTag();
		if (tag != null) {
			fx.bodyMat.SetTexture("_TagTex", tags[ManagerInApp.instance.itemsTag.IndexOf(ManagerInApp.instance.getTag(tag.ID))]);
		}
	}
}
