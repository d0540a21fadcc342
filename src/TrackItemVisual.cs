/*
 * Fills one track tile from a TrackItem and shows whether it is selected. set() routes clicks to
 * ManagerMenus2, stores the item's position and builds sprite names from the mode (qualif or
 * course) combined with the track and the order. It also shows the lock when the item is
 * unavailable and a medal icon for the best race reward. select() swaps the frame sprite and tints
 * the order and mode labels.
 */
using UnityEngine;

public class TrackItemVisual : MonoBehaviour {




	public UISprite bg;
	public UISprite fg;

	public UISprite nameTrack;
	public UISprite orderr;
	public UISprite reward;

	public UILabel order;
	public UILabel mode;

	public GameObject locker;

	public int position;


	public void set(TrackItem item) {
		gameObject.GetComponent<UIButtonMessage>().target = ManagerMenus2.instance.gameObject;

		position = item.position;

		if (item.mode == Mode.QUALIF) {
			fg.spriteName = "circuit_qualif_bg";
		}
		else {
			fg.spriteName = "circuit_course_bg";
		}
		// Tracks 1 to 4 each map to their own name sprite, while 5 and any other number fall
		// through to the epsilon sprite. Track 2 in qualif, for example, gives
		// circuit_qualif_beta.
		switch (item.track) {
			case 1 : nameTrack.spriteName = "circuit_"+((item.mode == Mode.QUALIF)?"qualif":"course")+"_alpha"; break;
		    case 2 : nameTrack.spriteName = "circuit_"+((item.mode == Mode.QUALIF)?"qualif":"course")+"_beta"; break;
			case 3 : nameTrack.spriteName = "circuit_"+((item.mode == Mode.QUALIF)?"qualif":"course")+"_delta"; break;
			case 4 : nameTrack.spriteName = "circuit_"+((item.mode == Mode.QUALIF)?"qualif":"course")+"_gama"; break;
			case 5 :
			default : nameTrack.spriteName = "circuit_"+((item.mode == Mode.QUALIF)?"qualif":"course")+"_epsilon"; break;
		}
		// With no default case, an order other than NORMAL or REVERSE leaves orderr's previous
		// sprite in place.
		switch (item.order) {
			case Order.NORMAL : orderr.spriteName = "circuit_"+((item.mode == Mode.QUALIF)?"qualif":"course")+"_normal"; break;
			case Order.REVERSE : orderr.spriteName = "circuit_"+((item.mode == Mode.QUALIF)?"qualif":"course")+"_reverse"; break;
		}

		if (item.available) {
			locker.SetActive(false);
		}
		else {
			locker.SetActive(true);
		}

		// set() always resets the frame to the unselected sprite, but not the label colours, which
		// only select() changes.
		bg.spriteName = "menu_circuit_cadre4.264.188.0.0.441.353";

		switch (item.getBestRaceReward()) {
			case Reward.GOLD : {
				reward.spriteName = "end_position_icon_gold.127.105.0.0.335.166";
				reward.enabled = true;
				break;
			}
			case Reward.SILVER : {
				reward.spriteName = "end_position_icon_silver.127.105.0.0.335.166";
				reward.enabled = true;
				break;
			}
			case Reward.BRONZE : {
				reward.spriteName = "end_position_icon_bronze.127.105.0.0.335.166";
				reward.enabled = true;
				break;
			}
			// With no reward the icon is hidden and its previous sprite name is left as it was.
			case Reward.NONE : {
				reward.enabled = false;
				break;
			}
		}

		if (item.order == Order.NORMAL) {
		order.text = TextManager.GetText("normal");
		}
		else {
			order.text = TextManager.GetText("reverse");
		}
		
		if (item.mode == Mode.QUALIF) {
			mode.text = TextManager.GetText("Qualif");
		}
		else {
			mode.text = TextManager.GetText("Race");
		}



	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void select(bool sel) {

		if (sel) {
			bg.spriteName = "menu_circuit_cadre_on4.302.215.0.0.416.344";
		}
		else {
			bg.spriteName = "menu_circuit_cadre4.264.188.0.0.441.353";
		}

		mode.color = (sel)?Color.red:Color.white;
		order.color = (sel)?Color.red:Color.white;


	}
}
