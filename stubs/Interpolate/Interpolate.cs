// Stand-in for the outside Interpolate easing class: only what the project calls, written from its callers.
using UnityEngine;

/// <summary>
/// Easing curves in the (start, distance, elapsedTime, duration) form: the value is start at
/// elapsedTime 0 and start + distance at elapsedTime == duration.
/// </summary>
public static class Interpolate
{
	public enum EaseType
	{
		EaseInOutExpo
	}

	public delegate float Function(float start, float distance, float elapsedTime, float duration);

	public static Function Ease(EaseType type)
	{
		switch (type)
		{
			case EaseType.EaseInOutExpo:
				return EaseInOutExpo;
		}
		return null;
	}

	/// <summary>
	/// Eases each axis of a vector with the same curve.
	/// </summary>
	public static Vector3 Ease(Function ease, Vector3 start, Vector3 distance, float elapsedTime, float duration)
	{
		return new Vector3(
			ease(start.x, distance.x, elapsedTime, duration),
			ease(start.y, distance.y, elapsedTime, duration),
			ease(start.z, distance.z, elapsedTime, duration));
	}

	/// <summary>
	/// Fast at first, slowing to a stop: 1 - (1 - t)^3 of the distance at t = elapsedTime / duration.
	/// </summary>
	public static float EaseOutCubic(float start, float distance, float elapsedTime, float duration)
	{
		float t = elapsedTime / duration - 1;
		return distance * (t * t * t + 1) + start;
	}

	/// <summary>
	/// Exponential ease in for the first half and ease out for the second; half the distance at
	/// half the duration.
	/// </summary>
	static float EaseInOutExpo(float start, float distance, float elapsedTime, float duration)
	{
		float t = elapsedTime / (duration / 2);
		if (t < 1)
			return distance / 2 * Mathf.Pow(2, 10 * (t - 1)) + start;
		return distance / 2 * (2 - Mathf.Pow(2, -10 * (t - 1))) + start;
	}
}
