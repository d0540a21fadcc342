/*
 * Drives one row of a position display. setCar picks the car image by index into carTextures,
 * setPlayerPos writes the rank, and setAlpha fades the row.
 */
using UnityEngine;
using System.Collections.Generic;

public class PositionScreen : MonoBehaviour {

	public bool isPlayer;
	public UILabel position;
	public UITexture carTexture;
	public UISprite positionSticker;
	public List<Texture> carTextures;
	


	void Start () {

	}

	public void setCar(int car) {
		carTexture.mainTexture = carTextures[car];
	}

	public void setPlayerPos(int pos) {
		position.text = "" + pos;
	}

	/// <summary>
	/// Rows that are not the player fade only the car image, because the rank label and sticker are
	/// changed only when isPlayer is set.
	/// </summary>
	public void setAlpha(float alpha) {
		if (isPlayer) {
			position.alpha = alpha;
		}
		carTexture.alpha = alpha;
		if (isPlayer) {
			positionSticker.alpha = alpha;
		}
	}

	void Update () {
	}
}
