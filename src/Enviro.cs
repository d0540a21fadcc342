using UnityEngine;

/// <summary>
/// The race scene's scenery: the objects shared by all tracks, those of this track, the terrain,
/// the portal light materials and the lens flares.
/// </summary>
public class Enviro : MonoBehaviour {

	public static Enviro instance;

	public GameObject enviroTrack;  // carries EnviroObjects
	public GameObject enviroCommun; // carries EnviroObjects
	public GameObject terrain;
	public Material matRouge; // portal lights, closed
	public Material matVert;  // portal lights, open
	public GameObject activeLensFlares;

	void Awake () {
		instance = this;
	}

	/// <summary>
	/// Lighting off: the scenery's Light components are destroyed, inactive models included.
	/// </summary>
	public void removeLights () {
		foreach (Light l in enviroCommun.GetComponentsInChildren<Light>(true)) {
			Destroy(l);
		}
		foreach (Light l in enviroTrack.GetComponentsInChildren<Light>(true)) {
			Destroy(l);
		}
	}
}
