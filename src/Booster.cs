/*
 * Gives a ship entering this trigger a boost while the booster is activated, with a sound for the
 * player.
 */
using UnityEngine;

public class Booster : MonoBehaviour {
	
	public bool aerial ;
	[HideInInspector]
	public int number;
	public bool activated;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnTriggerEnter(Collider other)
	{
		if (activated) {
			Ship s = other.GetComponent<PhysicShipBind>().getShip();
			// Repeat entries into the same booster do nothing until the ship passes one with
			// another number.
			if (s.lastBooster != number) {
				s.lastBooster = number;

				if(s.isPlayer)
					ManagerSound.instance.playSound(SoundType.PASSONBOOSTER);

				if (ManagerGame.instance.useBooster) {
					s.takeABoost (true);
				}
			}
		}
	}

}
