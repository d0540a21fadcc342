/*
 * Fills one shop row from a ShopItem. It routes clicks from the row and its select button to
 * ManagerShop, hides both buy buttons, sets the localized title and the category icon, and shows
 * the bought mark for owned items and for the two ship IDs treated as owned.
 */
using UnityEngine;

public class ShopItemVisual : MonoBehaviour {

	public UISprite icon;
	public GameObject btnBuyMagma;
	public GameObject btnBuyReal;
	public GameObject btnselect;
	public UILabel title;
	
	public UISprite selected;
	public UISprite bought;
	public UISprite bg;

	public ShopItm ID;

	public void set(ShopItem item) {

		btnselect.GetComponent<UIButtonMessage>().target = ManagerShop.instance.gameObject;
		gameObject.GetComponent<UIButtonMessage>().target = ManagerShop.instance.gameObject;

		btnBuyMagma.SetActive(false);
		
		btnBuyReal.SetActive(false);
		
		ID = item.ID;
		string t = TextManager.GetText(item.title);
		// The %1s placeholder in the localized title is replaced by the localized titleVariable
		// text.
		t = t.Replace("%1s",TextManager.GetText(item.titleVariable));
		title.text = "" + t;
		icon.spriteName = ManagerShop.instance.getIconName(item.categorie);
		// The two inner branches differ only in selected; btnselect stays hidden in every case.
		if (item.boughtWithRealMoney || item.boughWithInGameMoney || 
		    item.ID == ShopItm.SHIP_BEAUMONT || item.ID == ShopItm.SHIP_EDDIE) {
			if (item.selectable) {
				bought.enabled = true;
				btnselect.SetActive(false);
				selected.enabled = item.selected;
			}
			else {
				bought.enabled = true;
				btnselect.SetActive(false);
				selected.enabled = false;
			}
		}
		else {
			bought.enabled = false;
			selected.enabled = false;
			btnselect.SetActive(false);
		}
	}



	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
