/*
 * Trigger volume for a boost stretch. When a collider carrying PhysicShipBind enters, a volume
 * flagged enter lists the ship and registers itself on it, and a volume flagged exit undoes both
 * on its paired volume otherBV.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoostObstacle : MonoBehaviour {

	public bool enter;
	public bool exit;
	public float boostAmount;

	public BoostObstacle otherBV;
	public List<Ship> ships;



	void Start () {
	
	}

	void Update () {
	
	}

	void OnTriggerEnter(Collider other){
		if (other.GetComponent<PhysicShipBind>() != null) {
			Ship ship = other.GetComponent<PhysicShipBind>().getShip();
			if (enter) {
				ships.Add(ship);
				ship.setBoostObstacle(this);
			}
			if(exit){
				otherBV.ships.Remove(ship);
				ship.removeBoostObstacle(otherBV);
			}
		}
	}


	public void removeAShip(Ship ship) {

	}

}
