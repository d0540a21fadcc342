/*
 * Destroys its own GameObject immediately once more than delay has passed on Timer since Start.
 */
using UnityEngine;

public class PSCollisionBorderAutoDestroy : MonoBehaviour {
	
	private float timeStart;
	public float delay;

	
	void Start () {
		timeStart=Timer.getTime();

	}
	
	void Update () {
		if(Timer.getTime()-timeStart>delay){
			DestroyImmediate(gameObject);
		}
	}
}
