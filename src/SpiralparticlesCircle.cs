using UnityEngine;

/// <summary>
/// A portal's spiral of particles. PortalVisible tells it whether the portal is seen.
/// </summary>
public class SpiralparticlesCircle : MonoBehaviour {

	public bool visible;
}
