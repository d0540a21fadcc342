/*
 * Forwards every trigger and collision callback its collider receives to the physics of the Ship
 * on parentBind.
 */
using UnityEngine;

public class PhysicShipBind : MonoBehaviour {

	public GameObject parentBind;

	void Start () {
		
	}

	void Update () {
	
	}

	/// <summary>
	/// Looks the Ship up on every call instead of caching it, so a changed parentBind takes effect
	/// on the next callback.
	/// </summary>
	public Ship getShip(){
		return parentBind.GetComponent<Ship>(); 
	}
	
	void OnTriggerEnter( Collider collision){
		getShip().physics.onTriggerEnter(collision);
	}
	
	void OnTriggerExit( Collider collision){
		getShip().physics.onTriggerExit(collision);
	}
	
	void OnTriggerStay( Collider collision){
		getShip().physics.onTriggerStay(collision);
	}

	
	void OnCollisionEnter( Collision collision){
		getShip().physics.OnCollisionEnter(collision);
	}
	
	void OnCollisionExit( Collision collision){
		getShip().physics.OnCollisionExit(collision);
	}
	
	void OnCollisionStay( Collision collision){
		getShip().physics.OnCollisionStay(collision);
	}

}
