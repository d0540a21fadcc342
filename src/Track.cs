using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The track of the race: its waypoint curves and what lies on it. QualifParameters sits on the
/// same object.
/// </summary>
public class Track : MonoBehaviour
{
	public static Track instance;

	// [0] is the one the ships follow.
	public List<SplinePathWaypoints> wayPointCurves = new List<SplinePathWaypoints>();

	public List<Booster> boosters = new List<Booster>();
	public List<Nitro> nitros = new List<Nitro>();
	// Both portals of each pair.
	public List<Portal> portals = new List<Portal>();
	public List<Ring> rings = new List<Ring>();
	// The ramps, told apart by name.
	public List<GameObject> tremplins = new List<GameObject>();

	// The race starts inside, with the main light dimmed.
	public bool inDoorStart;

	void Awake()
	{
		instance = this;

		// Each pad gets its own number, which a ship keeps as the last one it took
		// (Ship.lastBooster, lastNitro), so it is not taken twice in a row.
		for (int i = 0; i < boosters.Count; i++) {
			boosters[i].number = i;
		}
		for (int i = 0; i < nitros.Count; i++) {
			nitros[i].number = i;
		}
	}

	void Start()
	{
		foreach (Portal p in portals) {
			p.Init();
		}
	}

	public int getNumberOfRings()
	{
		return rings.Count;
	}
}
