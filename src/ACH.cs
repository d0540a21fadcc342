/// <summary>
/// The achievements. The value of each is its bit in ManagerInApp.achs and the id sent to Game
/// Services: _NN_ is NN-1. The code never names _01 to _04, _26, _27 and the last entry; they keep
/// their places so the numbers hold. The last entry (36) is "all achievements" (ManagerAch.checkForAllAch).
/// </summary>
public enum ACH
{
	_01,
	_02,
	_03,
	_04,
	_05_Finir_toutes_les_courses_et_qualifications,
	_06_Finir_premier_de_toutes_les_courses_avec_toutes_les_voitures,
	_07_Finir_premier_à_toutes_les_courses_et_qualifications,
	_08_Faire_un_tour_en_restant_tout_le_temps_premier,
	_09_Arriver_premier_au_premier_tour_d_une_course_et_ne_pas_se_faire_doubler,
	_10_Reussir_à_prendre_tous_les_sauts_d_un_tour,
	_11_Reussir_à_prendre_tous_les_sauts_d_une_course_entiere,
	_12_Prendre_un_portail,
	_13_Ne_rater_aucun_portail_pendant_un_tour,
	_14_Ne_rater_aucun_portail_pendant_une_course_entiere,
	_15_Remplir_entierement_la_barre_de_boost,
	_16_Ne_pas_toucher_les_bords_pendant_un_tour,
	_17_Ne_pas_toucher_les_bords_de_la_piste_pendant_une_course_complete,
	_18_Ne_pas_toucher_les_autres_voitures_pendant_un_tour_de_qualif,
	_19_Prendre_toutes_les_pieces_pendant_un_tour,
	_20_Prendre_toutes_les_pieces_pendant_toute_une_course,
	_21_Faire_un_tour_sans_prendre_de_piece,
	_22_Finir_une_course_sans_prendre_de_piece,
	_23_Passer_premier_au_dernier_tour_d_une_course_et_la_gagner,
	_24_Terminer_premier_a_une_course_du_quatrieme_circuit_avec_la_voiture_Belmont,
	_25_Finir_une_course_sans_utiliser_de_boost,
	_26,
	_27,
	_28_Premier_achat_dans_la_boutique,
	_29_Acheter_un_bonus_de_boost,
	_30_Acheter_l_ouverture_des_trous_de_vers,
	_31_Acheter_son_premier_vehicule,
	_32_Acheter_un_premier_circuit,
	_33_Acheter_une_premiere_decoration,
	_34_Acheter_toutes_les_voitures,
	_35_Acheter_une_peinture,
	_36_Acheter_un_bonus,
	_37
}
