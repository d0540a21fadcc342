using UnityEngine;

public class PortalVisible : MonoBehaviour {
	
	public SpiralparticlesCircle sp ;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Tells the spiral particles whether this renderer is seen by any camera.
	/// </summary>
	void OnBecameVisible() {
		sp.visible=true;
	}
	
	void OnBecameInvisible() {
		sp.visible=false;
	}
	

}
