using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A node of the track's waypoint graph: the waypoints that follow and precede it, its number on
/// the routes, and its distance along the track to the lap line.
/// </summary>
public class WayPointGraphNode : MonoBehaviour
{
	public bool first;
	public bool last;
	// Crossing it arms the lap line (NavigationSystem.lapLineEnabled).
	public bool enableLapLine;

	public List<GameObject> next = new List<GameObject>();
	public List<GameObject> previous = new List<GameObject>();

	public int number = -1;

	// One distance to the lap line per route through this node, and their average.
	public List<float> distancesToEnd = new List<float>();
	public float distanceToEnd;

	private SplinePathWaypoints splinePathWaypoints;

	public void calculateAverageDistance()
	{
		float sum = 0;
		foreach (float d in distancesToEnd) {
			sum += d;
		}
		distanceToEnd = sum / distancesToEnd.Count;
	}

	public void bindSplinePath(SplinePathWaypoints splinePathWaypoints)
	{
		this.splinePathWaypoints = splinePathWaypoints;
	}
}
