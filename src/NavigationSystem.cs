using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Follows a ship along the track: the waypoint it passed last, the points of the centre line
/// around it, its distance to the lap line and its lap. Crossing the lap line counts a lap and calls
/// Ship.newLap; RaceManager writes position, the race rank (1 = first). The player's ship carries
/// one; AIDriverControllerKine, the computer driver, builds on it.
/// </summary>
public class NavigationSystem : MonoBehaviour
{
	public Ship ship;

	// Waypoint capture radius and road width, read by the driver.
	public float wpContactAreaRadius = 20f;
	public float roadMaxWidth = 20f;

	// Set on the driver that takes the player's ship over at the finish.
	public bool autoPilote = false;

	public int lapNumber = -1;
	public int position;
	// Points of the centre line behind and ahead of the ship.
	public int previousWP;
	public int nextWP;
	public AIWaypointKine currentWayPoint;
	// Past the first waypoint since the last lap line crossing.
	public bool crossedFirstWP;
	// Lap line enabling waypoints crossed since the last lap was counted.
	public int lapLineEnabled;
	public float distanceToLL;

	protected float m_sqrDistanceToWpNoOa;
	protected float m_sqrDistanceToWpOa;
	protected float m_sqrDistanceToWaypoint;
	protected float m_calcMaxSpeed;
	protected float m_maxSpeed;

	private SplinePathWaypoints curve;
	private SplinePath centre;

	// The computer driver has its own Start, which calls Init.
	void Start()
	{
		Init();
	}

	/// <summary>
	/// Finds the track, then puts the ship at the start of the race: behind the lap line, in the lap
	/// before the first (-1), so its first crossing starts lap 0. The autopilot keeps the place
	/// initAutoPilote gave it.
	/// </summary>
	public void Init()
	{
		curve = Track.instance.wayPointCurves[0];
		centre = curve.GetComponents<SplinePath>()[0];

		if (autoPilote) {
			return;
		}

		lapNumber = -1;
		crossedFirstWP = true;
		lapLineEnabled = 1;
		chooseCorrectWP(nearestWP());
		distanceToLapLine();
	}

	/// <summary>
	/// Carries on from nav's place in the race. A driver not marked autoPilote is set up afresh
	/// instead.
	/// </summary>
	public void initAutoPilote(NavigationSystem nav)
	{
		Init();
		if (!autoPilote) {
			return;
		}

		lapNumber = nav.lapNumber;
		position = nav.position;
		previousWP = nav.previousWP;
		nextWP = nav.nextWP;
		currentWayPoint = nav.currentWayPoint;
		crossedFirstWP = nav.crossedFirstWP;
		lapLineEnabled = nav.lapLineEnabled;
		distanceToLL = nav.distanceToLL;
	}

	/// <summary>
	/// The lap line lies between the last waypoint and the first. It counts once the ship is past
	/// it, at most once a lap and only after a waypoint enabling it; no lap counts once the race is
	/// over.
	/// </summary>
	public virtual void Update()
	{
		// Up to 10 points of the centre line are passed in a frame.
		for (int i = 0; i < 10 && passed(nextWP); i++) {
			previousWP = nextWP;
			nextWP = getNextWP(nextWP);
		}

		distanceToLapLine();

		if (currentWayPoint.last && crossedFirstWP && distanceToLL < 0 && lapLineEnabled > 0 && !World.instance.raceTerminated) {
			lapNumber++;
			crossedFirstWP = false;
			lapLineEnabled = 0;
			distanceToLapLine();
			ship.newLap();
		}
	}

	public virtual void FixedUpdate()
	{
	}

	/// <summary>
	/// Crossing a waypoint puts the ship at its point of the centre line.
	/// </summary>
	public void setCurrentWayPoint(AIWaypointKine wp)
	{
		currentWayPoint = wp;
		previousWP = wp.positionInSpLine;
		nextWP = getNextWP(previousWP);
	}

	/// <summary>
	/// Puts the ship at point wp of the centre line: the points either side of it and the last
	/// waypoint at or before it.
	/// </summary>
	public void chooseCorrectWP(int wp)
	{
		previousWP = wp;
		nextWP = getNextWP(wp);

		currentWayPoint = centre.path[0];
		foreach (AIWaypointKine w in centre.path) {
			if (w.positionInSpLine <= wp) {
				currentWayPoint = w;
			}
		}
	}

	/// <summary>
	/// Distance along the track to the next lap line crossing, from the waypoint passed last: the
	/// progress past it is taken toward the next waypoint, so a ship's offset across the track
	/// counts for nothing. Past the line but not yet at the first waypoint, the ship is already in
	/// its next lap.
	/// </summary>
	public float distanceToLapLine()
	{
		Vector3 along = (currentWayPoint.next[0].transform.position - currentWayPoint.transform.position).normalized;
		distanceToLL = currentWayPoint.distanceToEnd - Vector3.Dot(ship.getPosition() - currentWayPoint.transform.position, along);
		if (!crossedFirstWP) {
			distanceToLL += curve.lapLength;
		}
		return distanceToLL;
	}

	/// <summary>
	/// Distance covered since the start of lap 0; negative on the grid.
	/// </summary>
	public float distanceFromStart()
	{
		return lapNumber * curve.lapLength + curve.lapLength - distanceToLL;
	}

	public int getNextWP(int wp)
	{
		return (wp + 1) % centre.sequence.Count;
	}

	/// <summary>
	/// The point offset points from nextWP, wrapped round the centre line.
	/// </summary>
	public int getWPPlus(int offset)
	{
		int count = centre.sequence.Count;
		return ((nextWP + offset) % count + count) % count;
	}

	/// <summary>
	/// A point is passed once the ship is beyond the line across the track there (on the ground
	/// plane). The direction is taken from the points either side, since the loop's end point
	/// repeats its first.
	/// </summary>
	private bool passed(int wp)
	{
		List<Vector3> s = centre.sequence;
		Vector3 along = s[getNextWP(wp)] - s[(wp - 1 + s.Count) % s.Count];
		Vector3 toShip = ship.getPosition() - s[wp];
		return along.x * toShip.x + along.z * toShip.z > 0;
	}

	private int nearestWP()
	{
		int nearest = 0;
		float best = float.MaxValue;
		Vector3 p = ship.getPosition();
		for (int i = 0; i < centre.sequence.Count; i++) {
			float dx = centre.sequence[i].x - p.x;
			float dz = centre.sequence[i].z - p.z;
			if (dx * dx + dz * dz < best) {
				best = dx * dx + dz * dz;
				nearest = i;
			}
		}
		return nearest;
	}
}
