using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The race's rules: the number of laps, the ranking of the ships by the distance they have
/// covered, the finish and the player's rewards.
/// </summary>
public class RaceManager : MonoBehaviour
{
	public static RaceManager instance;

	public int numberOfLaps = 3;

	// Coins won for the final place, first place first.
	public int[] coinsPositions = { 300, 200, 100, 0 };

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		// A qualification is one timed lap; the debug flag makes a race one lap too.
		if (ManagerGame.instance.mode == Mode.QUALIF || ManagerVars.instance.DEBUG_ONELAP) {
			numberOfLaps = 1;
		}
	}

	void Update()
	{
		if (!World.instance.raceTerminated) {
			rank();
		}
	}

	public Ship getPlayer()
	{
		return World.instance.player;
	}

	/// <summary>
	/// Called by each ship at each lap line crossing. The player's last one ends the race: every
	/// ship keeps the place it has then; in a race the player's place brings a medal and coins.
	/// </summary>
	public void newLap(Ship ship)
	{
		if (!ship.isPlayer || ship.getNavigationSystem().lapNumber != numberOfLaps) {
			return;
		}

		rank();
		foreach (Ship s in World.instance.ships) {
			s.finalPosition = s.getNavigationSystem().position;
		}

		if (ManagerGame.instance.mode == Mode.RACE) {
			ship.coinsPosition = coinsPositions[ship.finalPosition - 1];
			saveResult(ship.finalPosition, ship.coinsPosition + ship.coinsFound, ship.lapBestTime);
			SaveManager.instance.setTutoRace(false);
		}

		ManagerAch.instance.finalizeAchs();
	}

	/// <summary>
	/// Keeps the player's best medal with this ship (1st gold, 2nd silver, 3rd bronze) and best lap
	/// on the chosen track item, adds the coins to the money (doubled by the money bonus), saves,
	/// and checks the achievements that rest on the results.
	/// </summary>
	public void saveResult(int rank, int coins, float bestLap)
	{
		TrackItem item = ManagerVars.trackItem;
		int ship = getPlayer().SHIP_ASSOCIATED;

		Reward reward = (Reward)Mathf.Min(rank - 1, (int)Reward.NONE);
		if (reward < item.raceRewards[ship]) {
			item.raceRewards[ship] = reward;
		}
		if (item.bestLap == -1 || bestLap < item.bestLap) {
			item.bestLap = bestLap;
		}
		item.firstTime = false;

		// A place on the podium opens the next track item when its track is open, and makes it the
		// last one reached (the menu selects it; ManagerVars.unlockTrack5 moves it on once bought).
		TrackItem next = ManagerInApp.instance.getTrackItem(item.position + 1);
		if (reward != Reward.NONE && next != null && ManagerInApp.instance.trackAvailable(next)) {
			next.available = true;
			if (ManagerInApp.instance.getLastTrackItem() < next.position) {
				ManagerInApp.instance.setLastTrackItem(next.position, false);
			}
		}

		if (ManagerInApp.instance.isBought(ShopItm.BONUS_MONEYX2)) {
			coins *= 2;
		}
		ManagerInApp.instance.addMoney(coins, false);
		ManagerInApp.instance.saveOnlyValueAtEndLapOrEndRace();
		ManagerInApp.instance.saveToCloud();

		ManagerAch.instance.checkACH(ACH._05_Finir_toutes_les_courses_et_qualifications);
		ManagerAch.instance.checkACH(ACH._06_Finir_premier_de_toutes_les_courses_avec_toutes_les_voitures);
		ManagerAch.instance.checkACH(ACH._07_Finir_premier_à_toutes_les_courses_et_qualifications);
		ManagerAch.instance.checkACH(ACH._24_Terminer_premier_a_une_course_du_quatrieme_circuit_avec_la_voiture_Belmont);
		ManagerAch.instance.checkForAllAch();
	}

	/// <summary>
	/// The ship that has covered the most distance is first. A player who is not first fails the
	/// lap staying first.
	/// </summary>
	private void rank()
	{
		List<Ship> order = new List<Ship>(World.instance.ships);
		order.Sort((a, b) => b.getNavigationSystem().distanceFromStart().CompareTo(a.getNavigationSystem().distanceFromStart()));
		for (int i = 0; i < order.Count; i++) {
			order[i].getNavigationSystem().position = i + 1;
		}
		if (getPlayer().getNavigationSystem().position != 1) {
			ManagerAch.instance.failAchModeRaceOrLap(ACH._08_Faire_un_tour_en_restant_tout_le_temps_premier);
		}
	}
}
