/*
 * Holds one ship's current input: steering, acceleration, and brake and boost flags.
 */
using UnityEngine;

public class ShipControl : MonoBehaviour {

	public float steer;
	public float accel;
	public bool brake;
	public bool boost;
	public bool forceBoost;
	
}
