// The player's hands as the host plays them: the arrow key held toward the road ahead.
using UnityEngine;

public static class Player
{
	/// Holds the arrow key toward the centre line a few points past the ship's next waypoint.
	public static void Steer()
	{
		Ship p = World.instance.player;
		if (p == null || p.isAutoPilote) return;
		Vector3 ahead = Track.instance.wayPointCurves[0].GetComponent<SplinePath>().sequence[p.getNavigationSystem().getWPPlus(8)];
		Vector3 local = Quaternion.Inverse(p.getRotation()) * (ahead - p.getPosition());
		float angle = Mathf.Atan2(local.x, local.z) * Mathf.Rad2Deg;
		bool left = Input.GetKey(KeyCode.LeftArrow), right = Input.GetKey(KeyCode.RightArrow);
		bool l = angle < -3, r = angle > 3;
		// A respawn or a portal clears the steer: the player lets go of the key and presses it again.
		if (left && l && p.getControls().steer <= 0) l = false;
		if (right && r && p.getControls().steer >= 0) r = false;
		if (l != left) Input.SetKey(KeyCode.LeftArrow, l);
		if (r != right) Input.SetKey(KeyCode.RightArrow, r);
	}
}
