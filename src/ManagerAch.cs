/*
 * Tracks and submits achievements. Ach is one candidate whose ok flag starts true and is cleared
 * by failAchModeRaceOrLap; ManagerAch, a persistent singleton, submits through PluginScript and
 * records new unlocks in ManagerInApp. Aggregate achievements are checked against saved track and
 * shop data. Race and lap achievements follow a call order: newRace sets up candidate lists and
 * jump and portal counters, tookPortal, tookTremplins and failures update them while driving,
 * newLap judges and rebuilds the lap candidates at each lap line, and finalizeAchs awards the
 * surviving race candidates.
 */
using UnityEngine;
using System.Collections.Generic;

public class Ach{
	public Ach_Type type;
	public ACH ach;
    /// <summary>
    /// Cleared by failAchModeRaceOrLap; only candidates still true when judged are awarded.
    /// </summary>
    public bool ok = true;
    public Ach_Mode mode;

    public Ach(ACH ach, Ach_Type type, Ach_Mode mode = Ach_Mode.BOTH){
        this.ach = ach;
        this.type = type;
        this.mode = mode;
    }

    /// <summary>
    /// The copy goes through the constructor, so its ok is true whatever the source's ok is.
    /// </summary>
    public Ach copy(){
        return new Ach(this.ach,this.type,this.mode);
    }
}
public class ManagerAch : MonoBehaviour
{
    static ManagerAch _instance;
    public static ManagerAch instance
    {
        get { return ManagerAch._instance; }
    }

    void Awake()
    {
        // A later copy destroys itself and its GameObject, so instance stays the first manager.
        if (_instance != null && _instance != this)
        {
            Object.Destroy(this);
            Object.Destroy(this.gameObject);
            return;
        }
        else
        {
            _instance = this;
        }
        DontDestroyOnLoad(instance);
    }


    public void ach(ACH ach)
    {
		// On Amazon builds nothing is submitted or recorded.
		if(ManagerVars.isAmazon()){
			return;
		} 
		// The plugin is told on every call; the check below only stops an already recorded unlock
		// from being recorded and saved again.
		PluginScript.Instance.submitAchievement((int)ach, 100);
     
		if (ManagerInApp.instance.bitNumber(ManagerInApp.instance.achs, (int)ach))
		{
           return;
		}
		
		ManagerInApp.instance.unlockAch(ach);
        ManagerInApp.instance.saveAchs();
		
    }

	public void checkForAllAch(){
		bool ok = true;
		// Each index from 0 to the count of ACH names minus one is read as an achievement value,
		// skipping _37 itself; a single unrecorded one keeps _37 from being submitted.
		for(int i=0;i<System.Enum.GetNames(typeof(ACH)).Length;i++){
            if (i == (int)ACH._37)
            {
                continue;
            }
			if(!ManagerInApp.instance.bitNumber(ManagerInApp.instance.achs,i)){
				ok = false;
			}
		}
		if(ok){

			if(ManagerVars.isAmazon()){
				return;
			}
			// _37 is submitted to the plugin without being recorded through unlockAch.
			PluginScript.Instance.submitAchievement((int)ACH._37, 100);
		}
	}

// checkachs for all or big ach (sevral)
//
	public void checkACH(ACH a){

		bool ok = true;
		// ACH values without a case here do nothing.
		switch (a){
			
			case ACH._05_Finir_toutes_les_courses_et_qualifications:
				foreach(TrackItem ti in ManagerInApp.instance.trackItems){

					// A track fails when its best reward compares above BRONZE; an empty track
					// list leaves ok true and awards the achievement.
					if(ti.getBestRaceReward() > Reward.BRONZE){
						ok = false;
					}
				}
				if(ok){
					ach(ACH._05_Finir_toutes_les_courses_et_qualifications);
				}
				break;
			case ACH._07_Finir_premier_à_toutes_les_courses_et_qualifications:	
				foreach(TrackItem ti in ManagerInApp.instance.trackItems){
					if(ti.getBestRaceReward() > Reward.GOLD){
						ok = false;
					}
				}
				if(ok){
					ach(ACH._07_Finir_premier_à_toutes_les_courses_et_qualifications);
				}
				break;

			case ACH._34_Acheter_toutes_les_voitures:	
				// Each ship must have been bought with either in-game or real money.
				foreach(ShopItem si in ManagerInApp.instance.getItemsOfCategorie(ShopCategorie.SHIPS)){
					if(!si.boughWithInGameMoney && !si.boughtWithRealMoney){
						ok = false;
					}
				}

				if(ok){
					ach(ACH._34_Acheter_toutes_les_voitures);
				}
				break;
			
			case ACH._06_Finir_premier_de_toutes_les_courses_avec_toutes_les_voitures:
				foreach(TrackItem ti in ManagerInApp.instance.trackItems){
					// Qualifying tracks are skipped; every reward in a race track's raceRewards
					// must not compare above GOLD.
					if(ti.mode == Mode.QUALIF){
						continue;
					}

					foreach(Reward r in ti.raceRewards){
						if(r > Reward.GOLD){
							ok = false;
						}
					}
				}

				if(ok){
					ach(ACH._06_Finir_premier_de_toutes_les_courses_avec_toutes_les_voitures);
				}
				break;
			
			case ACH._24_Terminer_premier_a_une_course_du_quatrieme_circuit_avec_la_voiture_Belmont:

				// Unlike the other cases, this one starts false and passes once any non-qualifying
				// track numbered 4 has GOLD at raceRewards index 0.
				ok = false;

				foreach(TrackItem ti in ManagerInApp.instance.trackItems){
					if(ti.track != 4){
						continue;
					}
                    if (ti.mode == Mode.QUALIF)
                    {
                        continue;
                    }

					if(ti.raceRewards[0] == Reward.GOLD){
						ok = true;
					}
				}
				if(ok){
					ach(ACH._24_Terminer_premier_a_une_course_du_quatrieme_circuit_avec_la_voiture_Belmont);
				}
				break;

		}
	}
	

	List<Ach> raceAch;
	List<Ach> lapAch;

	/// <summary>
	/// Only the Length of portals and tremplins is read, as the loop bound for the matching per-lap
	/// and per-race arrays.
	/// </summary>
	int[] portals;
	bool[] portalsTookThisLap;
	int[] portalsTookThisRace;

	int[] tremplins;
	bool[] tremplinsTookThisLap;
	int[] tremplinsTookThisRace;


	public void newRace(){
		raceAch = new List<Ach>();
		lapAch = new List<Ach>();
		 tremplins = new int[Track.instance.tremplins.Count];
		 tremplinsTookThisLap = new bool[Track.instance.tremplins.Count];
		 tremplinsTookThisRace = new int[Track.instance.tremplins.Count];
		// Portals are counted in pairs, so each array has half the portal count; tookPortal
		// indexes must stay below that. The player takes portals in qualifying too.
		portals	= new int[Track.instance.portals.Count / 2];
		portalsTookThisLap = new bool[Track.instance.portals.Count / 2];
		portalsTookThisRace = new int[Track.instance.portals.Count / 2];


		// In qualifying no race candidates are added, while the lap lists, jump and portal arrays
		// are still reset.
		if(ManagerGame.instance.mode == Mode.QUALIF)
			return;

		// Six race candidates start out passing; later failures clear them, and finalizeAchs
		// awards the rest.
		raceAch.Add(new Ach(ACH._11_Reussir_à_prendre_tous_les_sauts_d_une_course_entiere,Ach_Type.RACE_TYPE));

		raceAch.Add (new Ach(ACH._17_Ne_pas_toucher_les_bords_de_la_piste_pendant_une_course_complete,Ach_Type.RACE_TYPE));

		raceAch.Add(new Ach(ACH._22_Finir_une_course_sans_prendre_de_piece,Ach_Type.RACE_TYPE));

		raceAch.Add(new Ach(ACH._25_Finir_une_course_sans_utiliser_de_boost,Ach_Type.RACE_TYPE));

		raceAch.Add(new Ach(ACH._20_Prendre_toutes_les_pieces_pendant_toute_une_course,Ach_Type.RACE_TYPE));



		raceAch.Add(new Ach(ACH._14_Ne_rater_aucun_portail_pendant_une_course_entiere,Ach_Type.RACE_TYPE));
		
		
	}
	public void tookPortal(int portal){
		// Sets the lap flag and counts the pass for the whole race.
		portalsTookThisLap[portal] = true;
		portalsTookThisRace[portal] ++;
	}
	public void tookTremplins(string tremplinName){
		// Every jump whose name matches is marked; a name that matches none changes nothing.
		for (int i = 0; i < Track.instance.tremplins.Count; i++) {
				if(Track.instance.tremplins[i].name.Equals(tremplinName)){
					tremplinsTookThisLap[i] = true;
					tremplinsTookThisRace[i] ++;
				}
		}
		
	}
	
	/// <summary>
	/// With no jumps on the track this returns true.
	/// </summary>
	public bool allTremplinsThisLap(){
		bool ok = true;
		
		for (int i = 0; i < tremplins.Length; i ++)
		{
			if(!tremplinsTookThisLap[i])
			{
				ok = false;
			}
		}
		return ok;
	}
	
	public bool allTremplinThisRace(){
		for (int i = 0; i < tremplins.Length; i ++)
		{
			// Each jump needs at least numberOfLaps passes in total, not one per lap. With 3 laps,
			// taking a jump twice in lap 1, skipping it in lap 2 and taking it in lap 3 still
			// gives 3.
			if(tremplinsTookThisRace[i] < RaceManager.instance.numberOfLaps){
				return false;
			}
		}
		return true;
	}

	
	public bool allPortalsThisLap(){
		for (int i = 0; i < portals.Length; i ++)
		{
			if(!portalsTookThisLap[i])
			{
				return false;
			}
		}
		return true;
	}
	
	public bool allPortalsThisRace(){
		for (int i = 0; i < portals.Length; i ++)
		{
			// Same total rule as for jumps, counted per portal pair.
			if(portalsTookThisRace[i] < RaceManager.instance.numberOfLaps){
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Clears ok on every candidate with this ACH in both lists; an ACH present in neither is
	/// ignored.
	/// </summary>
	public void failAchModeRaceOrLap(ACH ach){
		foreach(Ach a in raceAch)
		{
			if(ach == a.ach){
				a.ok = false;
			}
		}
		foreach(Ach a in lapAch)
		{
			if(ach == a.ach){
				a.ok = false;
			}
		}
	}


	public void finalizeAchs(){

		// Portal and jump race candidates are judged only in race mode, while the coin count is
		// checked in every mode.
		if(ManagerGame.instance.mode == Mode.RACE){
			if(!allPortalsThisRace()){
				failAchModeRaceOrLap(ACH._14_Ne_rater_aucun_portail_pendant_une_course_entiere );
			}

			if(!allTremplinThisRace()){
				failAchModeRaceOrLap(ACH._11_Reussir_à_prendre_tous_les_sauts_d_une_course_entiere);
			}

		}

		// coinsFound is compared with every ring on the track, not with a per-lap share.
		if(World.instance.player.coinsFound != Track.instance.getNumberOfRings()){
            instance.failAchModeRaceOrLap(ACH._20_Prendre_toutes_les_pieces_pendant_toute_une_course);
        }
       
		// The lap candidates were judged by newLap at the last lap line; those left are the next
		// lap's, which is never driven.


		foreach(Ach a in raceAch){
			if(a.ok){
				ach(a.ach);
			}
		}


	}
	public void newLap(){
		// The ending lap is judged first, its surviving candidates are awarded, then lapAch is
		// rebuilt for the next lap. On the first call after newRace, lapAch is empty, so nothing
		// is awarded.
		if(ManagerGame.instance.mode == Mode.RACE && !allPortalsThisLap()){
			failAchModeRaceOrLap(ACH._13_Ne_rater_aucun_portail_pendant_un_tour );
		}


		if(!allTremplinsThisLap()){
			failAchModeRaceOrLap(ACH._10_Reussir_à_prendre_tous_les_sauts_d_un_tour);
		}
        // _09 fails once the player is not first at any lap line after the first.
        if(World.instance.player.getNavigationSystem().position != 1 && World.instance.player.getNavigationSystem().lapNumber > 1){
            instance.failAchModeRaceOrLap(ACH._09_Arriver_premier_au_premier_tour_d_une_course_et_ne_pas_se_faire_doubler);
        }
        // _19 survives only when coinsFound reaches the whole ring count at this line, for example
        // 0 coins at the previous line and 20 of 20 rings now.
        if(World.instance.player.coinsFound != Track.instance.getNumberOfRings()){
            instance.failAchModeRaceOrLap(ACH._19_Prendre_toutes_les_pieces_pendant_un_tour);
        }

		foreach(Ach a in lapAch){
			if(a.ok){
				ach(a.ach);
			}
		}

		lapAch.Clear();

		lapAch.Add(new Ach(ACH._10_Reussir_à_prendre_tous_les_sauts_d_un_tour,Ach_Type.LAP_TYPE));
		lapAch.Add(new Ach(ACH._16_Ne_pas_toucher_les_bords_pendant_un_tour,Ach_Type.LAP_TYPE));

        // _18 is a candidate only in qualifying, and only when the track item is not at position
        // 1.
        if (ManagerVars.trackItem != null && ManagerGame.instance.mode == Mode.QUALIF && ManagerVars.trackItem.position != 1)
        {
            lapAch.Add(new Ach(ACH._18_Ne_pas_toucher_les_autres_voitures_pendant_un_tour_de_qualif, Ach_Type.LAP_TYPE, Ach_Mode.QUALIF));
        }
		lapAch.Add(new Ach(ACH._21_Faire_un_tour_sans_prendre_de_piece,Ach_Type.LAP_TYPE));

        // _08 is a candidate only when the player is first at this lap line.
        if (ManagerGame.instance.mode == Mode.RACE && World.instance.player.getNavigationSystem().position == 1)
        {
            lapAch.Add(new Ach(ACH._08_Faire_un_tour_en_restant_tout_le_temps_premier, Ach_Type.LAP_TYPE));
		}


		// _09 becomes a race candidate when the player is first at the end of the first lap.
		if(ManagerGame.instance.mode == Mode.RACE && World.instance.player.getNavigationSystem().position == 1 && World.instance.player.getNavigationSystem().lapNumber == 1){
			raceAch.Add(new Ach(ACH._09_Arriver_premier_au_premier_tour_d_une_course_et_ne_pas_se_faire_doubler,Ach_Type.RACE_TYPE));
		}

        // _23 is added when the player is not first as lapNumber reaches numberOfLaps minus one,
        // such as lapNumber 2 in a 3-lap race.
        if (ManagerGame.instance.mode == Mode.RACE && World.instance.player.getNavigationSystem().position != 1 && World.instance.player.getNavigationSystem().lapNumber == RaceManager.instance.numberOfLaps - 1){
			raceAch.Add(new Ach(ACH._23_Passer_premier_au_dernier_tour_d_une_course_et_la_gagner ,Ach_Type.RACE_TYPE));
		}

        // _19 is a candidate only while no coin has been found yet, and it is judged against the
        // ring count at the next line.
        if (World.instance.player.coinsFound == 0)
        {
            lapAch.Add(new Ach(ACH._19_Prendre_toutes_les_pieces_pendant_un_tour, Ach_Type.LAP_TYPE));
        }
        if (ManagerGame.instance.mode == Mode.RACE)
        {
            lapAch.Add(new Ach(ACH._13_Ne_rater_aucun_portail_pendant_un_tour, Ach_Type.LAP_TYPE));
			// Portal lap flags are reset only in race mode, matching the race-only portal check
			// above; jump flags below are reset in every mode.
			portalsTookThisLap = new bool[Track.instance.portals.Count / 2];
		}
		
		tremplinsTookThisLap = new bool[Track.instance.tremplins.Count];
	}

	public void finishedLap(){
		
	}
	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}
