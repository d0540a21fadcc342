/*
 * Each frame, moves the object along a local XY circle of radius distance.
 */
using UnityEngine;

public class RotateAround : MonoBehaviour {

	public float distance;
	public float speed;
	float t;

	void Start () {
	
	}

	void Update () {

		t += Time.deltaTime * speed;
		transform.localPosition = new Vector3 (Mathf.Sin (t), Mathf.Cos (t), 0)*distance;
	}
}
