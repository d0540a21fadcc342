using UnityEngine;

/// <summary>
/// Runs a portal's particle emitter round a circle; the particles it leaves behind draw the
/// spiral. PortalVisible stops it while the portal is not seen.
/// </summary>
public class SpiralparticlesCircle : MonoBehaviour {

	public bool visible;
	public float radius;
	public float speed; // radians per second
	float angle;

	void Update () {
		if (!visible) return;

		angle += Time.deltaTime * speed;
		transform.localPosition = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0) * radius;
	}
}
