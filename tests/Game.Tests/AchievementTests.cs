using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// Achievements: candidates judged at the lap line and at the finish, composite ones, stored in
/// the save and submitted to Game Services.
public class AchievementTests : GameTest
{
	static ManagerInApp save => ManagerInApp.instance;
	static ManagerAch achs => ManagerAch.instance;

	// The race scene of track item n from the menu (1 is the first qualification, 2 the first race).
	static void Game(int n)
	{
		BootToMenu();
		PlayFromMenu(n);
		Loop.Step(1);
	}

	static bool Has(ACH a) => save.bitNumber(save.achs, (int)a);
	static int Submitted(ACH a) => AndroidJNI.calls.Count(c => c.methodName == "unlockAchievement" && (string)c.args[0] == ((int)a).ToString());

	[Fact]
	public void AnAchievementReachedInALapIsStoredAndSubmittedOnce()
	{
		Game(1);
		Assert.True(Loop.RunUntil(() => { Player.Steer(); return World.instance.raceTerminated; }, 120f));
		Assert.True(Has(ACH._16_Ne_pas_toucher_les_bords_pendant_un_tour));
		Assert.Equal(1, Submitted(ACH._16_Ne_pas_toucher_les_bords_pendant_un_tour));
		Assert.Equal(save.achs.ToString(), PlayerPrefs.GetString("achs", ""));
		// The coins were taken in the lap: all of them, so it was not a lap without coins.
		Assert.True(Has(ACH._19_Prendre_toutes_les_pieces_pendant_un_tour));
		Assert.False(Has(ACH._21_Faire_un_tour_sans_prendre_de_piece));
	}

	[Fact]
	public void APortalTakenInAQualificationIsCounted()
	{
		Game(1);
		Assert.False(achs.allPortalsThisLap());
		achs.tookPortal(0);
		Assert.True(achs.allPortalsThisLap());
	}

	// The player is put just ahead of, or just behind, the ship leading the grid.
	[Fact]
	public void ALapStayingFirstIsLostWithTheLead()
	{
		Game(2);
		Ship leader = World.instance.ships[0];
		void place(float ahead)
		{
			World.instance.player.putTo(leader.getPosition() + leader.getRotation() * Vector3.forward * ahead, leader.getRotation());
			Loop.Step(2);
		}
		place(5);
		achs.newLap();
		place(-5);
		place(5);
		achs.newLap();
		Assert.False(Has(ACH._08_Faire_un_tour_en_restant_tout_le_temps_premier));
		achs.newLap();
		Assert.True(Has(ACH._08_Faire_un_tour_en_restant_tout_le_temps_premier));
	}

	[Fact]
	public void TheRaceCandidatesAreJudgedAtTheFinish()
	{
		Game(2);
		achs.failAchModeRaceOrLap(ACH._17_Ne_pas_toucher_les_bords_de_la_piste_pendant_une_course_complete);
		for (int lap = 0; lap < RaceManager.instance.numberOfLaps; lap++) achs.tookPortal(0);
		achs.tookTremplins("tremplins1");
		achs.finalizeAchs();
		Assert.True(Has(ACH._14_Ne_rater_aucun_portail_pendant_une_course_entiere));
		Assert.True(Has(ACH._22_Finir_une_course_sans_prendre_de_piece));
		Assert.False(Has(ACH._17_Ne_pas_toucher_les_bords_de_la_piste_pendant_une_course_complete));
		Assert.False(Has(ACH._11_Reussir_à_prendre_tous_les_sauts_d_une_course_entiere));
		Assert.False(Has(ACH._20_Prendre_toutes_les_pieces_pendant_toute_une_course));
	}

	[Fact]
	public void CompositeAchievementsNeedEveryPart()
	{
		BootToMenu();
		achs.checkACH(ACH._34_Acheter_toutes_les_voitures);
		Assert.False(Has(ACH._34_Acheter_toutes_les_voitures));
		foreach (ShopItem ship in save.getItemsOfCategorie(ShopCategorie.SHIPS)) ship.boughWithInGameMoney = true;
		achs.checkACH(ACH._34_Acheter_toutes_les_voitures);
		Assert.True(Has(ACH._34_Acheter_toutes_les_voitures));

		foreach (TrackItem t in save.trackItems.Skip(1)) t.raceRewards[2] = Reward.BRONZE;
		achs.checkACH(ACH._05_Finir_toutes_les_courses_et_qualifications);
		Assert.False(Has(ACH._05_Finir_toutes_les_courses_et_qualifications));
		save.trackItems[0].raceRewards[1] = Reward.SILVER;
		achs.checkACH(ACH._05_Finir_toutes_les_courses_et_qualifications);
		Assert.True(Has(ACH._05_Finir_toutes_les_courses_et_qualifications));
		Assert.Equal(1, Submitted(ACH._05_Finir_toutes_les_courses_et_qualifications));
	}
}
