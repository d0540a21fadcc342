using UnityEngine;

/// <summary>
/// Same timeout, but removal goes through Spawner.Destroy instead of DestroyImmediate.
/// </summary>
public class ParticleDisappearPortalAutoDestroy : MonoBehaviour {
	
	private float timeStart;
	public float DELAY;


	// Each time the pool hands it out again, its delay starts anew.
	void OnEnable () {
		timeStart=Timer.getTime();
		
	}
	
	void Update () {
		if(Timer.getTime()-timeStart>DELAY){
			Spawner.Destroy( gameObject );
		}
	}
}
