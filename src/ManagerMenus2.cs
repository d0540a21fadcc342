using UnityEngine;

/// <summary>
/// The menu: its panels, the track list, the money label, the pop-up and the game-services
/// buttons. The track tiles and the pop-up buttons send their clicks here (UIButtonMessage).
/// </summary>
public class ManagerMenus2 : MonoBehaviour {

	public static ManagerMenus2 instance;

	public GameObject panelCircuits;
	public GameObject panelShop;
	// The panel on screen; the inspector gives the first one.
	public GameObject actualPanel;

	// One tile per track item, in the order of ManagerInApp.trackItems.
	public TrackItemVisual[] trackItemsVisual;
	public UILabel money;

	public GameObject popUp;
	public UILabel popUpText;
	public GameObject popUpCancel;
	public PopUpMode popUpMode;

	// Sign-in button, and the button shown once signed in to Game Services.
	public GameObject buttonGameServicesAndroid;
	public GameObject buttonGameServicesAndroidLogged;

	void Awake() {
		instance = this;
	}

	void Start() {
		money.text = "" + ManagerInApp.instance.getMoney();
		if (AndroidPlugin.GameServices.isSignedIn()) {
			switchButtonGameServicesAndroidToLogged();
		} else {
			switchButtonGameServicesAndroid();
		}
		showPanel(actualPanel, true, true, false);
	}

	/// <summary>
	/// Shows a panel and makes it the actual one. trackView sends the page to analytics, showAds
	/// asks for the ads, hidePrevious hides the panel shown before.
	/// </summary>
	public void showPanel(GameObject panel, bool trackView, bool showAds, bool hidePrevious) {
		if (hidePrevious && actualPanel != null && actualPanel != panel) {
			actualPanel.SetActive(false);
		}
		panel.SetActive(true);
		actualPanel = panel;
		if (panel == panelCircuits) {
			loadTrackItems();
		} else if (panel == panelShop) {
			ManagerShop.instance.reloadListAfterBuy(false);
		}
		if (trackView) {
			ManagerVars.track("/menu/" + panel.name);
		}
		if (showAds) {
			ManagerVars.showPub(0, true);
		}
	}

	/// <summary>
	/// Fills the track tiles from the save and highlights the selected track item (by default the
	/// last one reached).
	/// </summary>
	public void loadTrackItems() {
		if (ManagerVars.trackItem == null) {
			ManagerVars.trackItem = ManagerInApp.instance.getTrackItem(ManagerInApp.instance.getLastTrackItem());
		}
		for (int i = 0; i < trackItemsVisual.Length && i < ManagerInApp.instance.trackItems.Count; i++) {
			trackItemsVisual[i].set(ManagerInApp.instance.trackItems[i]);
			trackItemsVisual[i].select(ManagerVars.trackItem != null && trackItemsVisual[i].position == ManagerVars.trackItem.position);
		}
	}

	/// <summary>
	/// The shop item that unlocks a track.
	/// </summary>
	public ShopItm selectTrack(int track) {
		switch (track) {
			case 1: return ShopItm.TRACK1;
			case 2: return ShopItm.TRACK2;
			case 3: return ShopItm.TRACK3;
			case 4: return ShopItm.TRACK4;
			case 5: return ShopItm.TRACK5;
		}
		return ShopItm.NONE;
	}

	// A track tile was clicked: a locked track stays unselected.
	void clickTrack(GameObject tile) {
		TrackItem item = ManagerInApp.instance.getTrackItem(tile.GetComponent<TrackItemVisual>().position);
		if (!item.available) {
			return;
		}
		ManagerVars.trackItem = item;
		foreach (TrackItemVisual v in trackItemsVisual) {
			v.select(v.position == item.position);
		}
	}

	// The shop button, and the shop's back button to the track list.
	void showShop() {
		showPanel(panelShop, true, true, true);
	}

	void showCircuits() {
		showPanel(panelCircuits, true, true, true);
	}

	// The play button: Loading loads the game scene for the selected track item.
	void play() {
		ManagerVars.sceneToLoad = "game";
		ManagerVars.fromMenu = true;
		Application.LoadLevel("Loading");
	}

	public void showPopUp(string text, PopUpMode mode, bool cancel) {
		popUpMode = mode;
		popUpText.text = text;
		popUpCancel.SetActive(cancel);
		popUp.SetActive(true);
	}

	// The pop-up's buttons.
	void hidePopUp() {
		popUp.SetActive(false);
	}

	public void switchButtonGameServicesAndroid() {
		buttonGameServicesAndroid.SetActive(true);
		buttonGameServicesAndroidLogged.SetActive(false);
	}

	public void switchButtonGameServicesAndroidToLogged() {
		buttonGameServicesAndroid.SetActive(false);
		buttonGameServicesAndroidLogged.SetActive(true);
	}
}
