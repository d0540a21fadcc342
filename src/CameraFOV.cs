using UnityEngine;

/// <summary>
/// Sits on the chase camera. Eases the main camera's field of view from one value to another,
/// then, when asked, back again; the last Init call replaces any ease still running.
/// </summary>
public class CameraFOV : MonoBehaviour {

	float fovFrom;
	float fovTo;
	float fovBack;
	float duration;
	float durationBack; // 0 when there is no way back
	float timeStart;
	bool running;

	/// <summary>
	/// With back set, the field of view returns to fromFov over the same duration once it reaches toFov.
	/// </summary>
	public void Init(float fromFov, float toFov, float duration, bool back) {
		start(fromFov, toFov, duration, fromFov, back ? duration : 0);
	}

	/// <summary>
	/// A boost pad: up to peak in riseDuration, then back down to gameFov by the end of duration.
	/// </summary>
	public void InitBooster(float gameFov, float peak, float duration, float riseDuration) {
		start(gameFov, peak, riseDuration, gameFov, duration - riseDuration);
	}

	/// <summary>
	/// Boosting with the bar; it is called again every physics step while the boost lasts, so the
	/// way back only shows after a single step. The end of the boost passes back = false.
	/// </summary>
	public void InitUseBoost(float fromFov, float toFov, float duration, bool back = true) {
		start(fromFov, toFov, duration, fromFov, back ? duration : 0);
	}

	void start(float from, float to, float duration, float backTo, float durationBack) {
		fovFrom = from;
		fovTo = to;
		fovBack = backTo;
		this.duration = duration;
		this.durationBack = durationBack;
		timeStart = Timer.getTime();
		running = true;
	}

	void Update () {
		if (!running) return;

		// Race time, so the ease holds while the game is paused. The frame shows the ease at its
		// end, so an ease started again every physics step (boosting) still moves on.
		float t = Timer.getTime() - timeStart + Time.deltaTime;
		float fov;

		if (t < duration) {
			fov = Interpolate.EaseOutCubic(fovFrom, fovTo - fovFrom, t, duration);
		} else if (t < duration + durationBack) {
			fov = Interpolate.EaseOutCubic(fovTo, fovBack - fovTo, t - duration, durationBack);
		} else {
			fov = durationBack > 0 ? fovBack : fovTo;
			running = false;
		}

		Camera.main.fieldOfView = fov;
	}
}
