/*
 * Adds boostAmount to a ship entering this trigger, with a pickup sound for the player.
 */
using UnityEngine;

public class Nitro : MonoBehaviour {

	[HideInInspector]
	public int number;
	public float boostAmount;
	public bool activated;
	public bool aerial;


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnTriggerEnter(Collider other)
	{
		Ship s = other.GetComponent<PhysicShipBind>().getShip();

		// The same nitro is ignored until the ship takes one with another number.
		if (s.lastNitro != number) {
			if(s.isPlayer){
				ManagerSound.instance.playSound(SoundType.SFX_GRABNITRO);
			}

			s.lastNitro = number;
			s.addBoost(boostAmount);
		}
	}
}
