/*
 * A collectible coin. When the player's ship enters its trigger while activated is true, the ring
 * raises the ship's coinsFound, hides itself, plays the gold sound and fails the no-coin lap and
 * race achievements.
 */
using UnityEngine;

public class Ring : MonoBehaviour {

	public int goldAmount;
    /// <summary>
    /// Starts false, so a ring can only be collected after something sets it true.
    /// </summary>
    public bool activated = false;
    public bool aerial;



	[HideInInspector] public int number;


	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		
		
	}


    /// <summary>
    /// Clearing activated and deactivating the object stops the ring from being counted twice.
    /// </summary>
    public void taken(){
        this.activated = false;
        this.gameObject.SetActive(false);
    }

    public void OnTriggerEnter(Collider other){
        // Ships that are not the player's pass through without effect.
        if(other.GetComponent<PhysicShipBind>().getShip().isPlayer){
            if (activated){
                other.GetComponent<PhysicShipBind>().getShip().coinsFound++;
                taken();
                ManagerSound.instance.playSound(SoundType.SFX_GOLD,false,false,-1);
                ManagerAch.instance.failAchModeRaceOrLap(ACH._21_Faire_un_tour_sans_prendre_de_piece);
                ManagerAch.instance.failAchModeRaceOrLap(ACH._22_Finir_une_course_sans_prendre_de_piece);                
            }
        }
    }
}
