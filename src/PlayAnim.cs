using UnityEngine;

public class PlayAnim : MonoBehaviour {

	public string animName;

	// Use this for initialization
	void Start () {
	
	}
	

	// Update is called once per frame
	void Update () {
		// GetKey is true every frame the key is held, so Play is called repeatedly.
		if (Input.GetKey (KeyCode.W)) {
						GetComponent<Animation>().Play (animName);
				}
	}
}
