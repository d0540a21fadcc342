/*
 * Component with empty Start, Update and Play(Transform) methods and no state.
 */
using UnityEngine;

public class ParticleAppDisappContinue : MonoBehaviour {


	void Start () {
	
	}

	void Update () {
	
	}

	public void Play(Transform t){

	}

}
