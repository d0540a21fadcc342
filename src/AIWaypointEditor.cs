/*
 * Holds waypoint editor settings; SplinePathWaypoints reads its folder name and name prefix.
 */
using UnityEngine;


public class AIWaypointEditor : MonoBehaviour 
{
	public Material waypointMaterial;
	public bool batchCreating = false;
    public string folderName = "Waypoints";
    public string preName = "WP";
    public int speed = 100;
}
