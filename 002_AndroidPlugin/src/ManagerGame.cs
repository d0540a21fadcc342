using UnityEngine;

/// <summary>
/// The game scene's settings: the mode and direction of the track item chosen in the menu, the
/// cameras, and what the race allows.
/// </summary>
public class ManagerGame : MonoBehaviour
{
	public static ManagerGame instance;

	public Mode mode;
	// 0 is the normal direction, 1 reverse.
	public int order;

	public bool PAUSED = false;

	public ChaseCam chaseCam;
	public CameramotionBlur cameraMotionBlur;
	public float gameFOV = 75f;

	// The player's place on the grid, from 1; World sets it.
	public int playerPosition;

	public bool usePortals = true;
	public bool useBooster = true;
	public bool motorOpponent = true;

	public bool DEBUG_CHASE_PLAYER = false;

	void Awake()
	{
		instance = this;

		mode = ManagerVars.trackItem.mode;
		order = (int)ManagerVars.trackItem.order;

		// A qualification is timed on the whole lap: its portals stay shut.
		if (mode == Mode.QUALIF) {
			usePortals = false;
		}
	}

	/// <summary>
	/// Stops every ship where it is, or lets them go again.
	/// </summary>
	public void stop(bool stop)
	{
		foreach (Ship s in World.instance.ships) {
			s.stop(stop);
		}
	}
}
