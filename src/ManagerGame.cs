using System.Collections;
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

	// Seconds of real time over which the level of detail test counts frames.
	public float LODTestDELAY = 1f;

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
	/// The level of detail test, at the race start on the loads Loading asks for it: frames are
	/// counted over LODTestDELAY seconds of real time, the frame rate picks the level, which is
	/// stored; other loads apply the stored level. The first frame lets the race's objects start
	/// (LODManager's Start shows level 0, the one measured).
	/// </summary>
	IEnumerator Start()
	{
		yield return null;
		bool test = ManagerVars.instance.weNeedToTestLOD;
		if (test) {
			int frames = 0;
			float start = Time.realtimeSinceStartup;
			while (Time.realtimeSinceStartup - start < LODTestDELAY) {
				yield return null;
				frames++;
			}
			float fps = frames / (Time.realtimeSinceStartup - start);
			// Full detail (0) at 40 fps or more, 1 at 25 or more, else the lowest (2).
			ManagerVars.instance.LOD = fps >= 40 ? 0 : fps >= 25 ? 1 : 2;
		}
		LODManager.instance.decreaseLOD(ManagerVars.instance.LOD);
		LODManager.instance.endLODTest(test);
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
