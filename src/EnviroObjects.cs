using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Scenery lists that LODManager switches by distance. Each listed object has its LODObject cube
/// as child 0.
/// </summary>
public class EnviroObjects : MonoBehaviour {

	public List<GameObject> lights = new List<GameObject>();
	public List<GameObject> arches = new List<GameObject>();
	public List<FlechesEnviro> flechesNormal = new List<FlechesEnviro>();  // arrows for the normal direction
	public List<FlechesEnviro> flechesReverse = new List<FlechesEnviro>(); // arrows for the reverse direction
}
