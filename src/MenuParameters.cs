/*
 * Only stores public values (car, speed, acceleration, maniability, two chassis objects); Start
 * and Update do nothing.
 */
using UnityEngine;

public class MenuParameters : MonoBehaviour {

	public int car;
	public int speed;
	public int acceleration;
	public int maniability;
	public GameObject chassis;
	public GameObject chassis2;

	void Start () {

	}

	void Update () {
	
	}

}
