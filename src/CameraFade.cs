using UnityEngine;

/// <summary>
/// Sits on the chase camera. Holds the colour laid over the screen and fades it to another colour
/// over time; a fade that ends fully clear switches the component off until it is enabled again.
/// </summary>
public class CameraFade : MonoBehaviour {

	public Color screenOverlayColor = new Color(0, 0, 0, 0);

	Color fadeFrom;
	Color fadeTo;
	float fadeDuration;
	float fadeTime;
	bool fading;

	/// <summary>
	/// Sets the overlay at once and stops a fade in progress.
	/// </summary>
	public void SetScreenOverlayColor(Color color) {
		screenOverlayColor = color;
		fading = false;
	}

	/// <summary>
	/// Fades from the current overlay to target over duration seconds.
	/// </summary>
	public void StartFade(Color target, float duration) {
		fadeFrom = screenOverlayColor;
		fadeTo = target;
		fadeDuration = duration;
		fadeTime = 0;
		fading = true;
	}

	void Update () {
		if (!fading) return;

		fadeTime += Time.deltaTime;
		screenOverlayColor = Color.Lerp(fadeFrom, fadeTo, fadeTime / fadeDuration);

		if (fadeTime >= fadeDuration) {
			screenOverlayColor = fadeTo;
			fading = false;
			if (fadeTo.a == 0) enabled = false;
		}
	}
}
