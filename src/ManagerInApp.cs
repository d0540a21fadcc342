/*
 * Keeps the game's shop ownership, track progress, money and achievements in memory, stores them
 * in PlayerPrefs, and merges a cloud save back into them. Start loads everything from PlayerPrefs,
 * then subscribes to the store purchase, store price and cloud callbacks of PluginScript. Every
 * purchase goes through buy, whether it is paid with in-game money or arrives from the store
 * through OnInApp; buy sets ownership flags, grants achievements and saves. streamAllDatas
 * flattens all state into one delimited string for the cloud, and unstreamAndUpdateDatas parses
 * such a string and keeps the more advanced value of each field. The ad-removal state lives in two
 * static flags and a value stored under key "l".
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System;

/// <summary>
/// One instance is kept across scene loads through the static instance property, and the rest of
/// the game reaches it there.
/// </summary>
public class ManagerInApp: MonoBehaviour{
    /// <summary>
    /// Balance in in-game currency. loadDatas reads it from key "money", and addMoney and
    /// subtractMoney change it.
    /// </summary>
    private int money;
    /// <summary>
    /// Position of the furthest track reached. It defaults to 1. A cloud merge only raises it, and
    /// values above 1 and 2 switch off the qualifying and race tutorials.
    /// </summary>
    private int lastTrackItem;
    
    /// <summary>
    /// Shop items grouped into lists. Each list's categorie is used to find the selected color, tag
    /// or ship, and an item counts as owned when either of its two bought flags is set.
    /// </summary>
    public List<ListShopItems> items;
    /// <summary>
    /// Used to look items up by ID and by isAColorNotATag to classify a purchase.
    /// </summary>
    public List<ShopItemColor> itemsColor;
    public List<ShopItemTag> itemsTag;
    
    /// <summary>
    /// Each entry has a position, a track, a mode and an order. getTrackItem(int) matches on
    /// position, and the three-argument overload matches on track, mode and order.
    /// </summary>
    public List<TrackItem> trackItems;
    private static ManagerInApp _instance;

    #region achs
    /// <summary>
    /// Achievement bitfield in which bit n is set once ACH value n is unlocked. It is stored as a
    /// decimal string under key "achs".
    /// </summary>
    public ulong achs;
    #endregion

    /// <summary>
    /// Static, so these flags are shared by every instance. paid is set by purchase and refund
    /// handling, and removeAdd is recomputed from the stored value by checkL.
    /// </summary>
    private static bool paid=false;
    private static bool removeAdd =false;
    /// <summary>
    /// Becomes true when store prices are known. Once checkInAppPrice has run, it reports whether
    /// every listed product had a price.
    /// </summary>
    public bool inAppReady;
    private static Dictionary<string, int> cx;

    /// <summary>
    /// /////SAUVEGARDE CLOUD
    /// </summary>
    public void onCloudLoaded(byte[] data){
        Debug.Log("ONCLOUDLOADED!!");
        unstreamAndUpdateDatasByte(data);
    }
    /// <summary>
    /// Null until the first Awake has run.
    /// </summary>
    public static ManagerInApp instance {
        get {
            return _instance;
        }
    }
    /// <summary>
    /// The first instance claims _instance. A later duplicate destroys its component and its
    /// GameObject and returns before DontDestroyOnLoad, so only the first instance lives on across
    /// scene loads.
    /// </summary>
    void Awake(){
        if(_instance != null && _instance!=this){
            Destroy(this);
            Destroy(this.gameObject);
            return;
        }else{
            _instance = this;
        }
        DontDestroyOnLoad(this);
    }


    /// <summary>
    /// If the TRACK1234 bundle is owned but TRACK5 is not, TRACK5 is marked as bought with real
    /// money and its qualifying, normal-order track is made available. Nothing is saved here.
    /// </summary>
    public void testToGiveEpsilonTrack(){
        if(isBought(ShopItm.TRACK1234) && !isBought(ShopItm.TRACK5) ){
            getShopItem(ShopItm.TRACK5).boughtWithRealMoney=true;
            getFirstTrackItem(ShopItm.TRACK5).available=true;
        }
    }

    /// <summary>
    /// Returns true as soon as one item can be bought with in-game money, costs no more than the
    /// balance, and is not owned either way. For example, with money 500, an unowned buyable item
    /// priced 500 qualifies.
    /// </summary>
    public bool canBuySomething(){
		foreach(ListShopItems list in items){
			foreach(ShopItem item in list.items){
				if(item.price <= money && item.buyableWithInGameMoney && !item.boughtWithRealMoney && !item.boughWithInGameMoney){
					return true;
				}
			}
		}
         
        return false;
    }

    #region achievements

    /// <summary>
    /// The bit is added with +=, not OR, so the guard is required: adding a bit that is already set
    /// carries into the next bit. For example, achs 4 plus 4 gives 8, which clears bit 2 and sets
    /// bit 3. C# takes ulong shift counts modulo 64, so only ACH values 0 to 63 map to distinct
    /// bits. The change is not saved here.
    /// </summary>
    public void unlockAch(ACH ach){
        if (!bitNumber(achs, (int)ach)){
            achs += 1UL << (int)ach;
        }
    }

    /// <summary>
    /// Shifts the wanted bit into the lowest place and tests it. For example, datas 5 (binary 101)
    /// gives true for number 2 and false for number 1.
    /// </summary>
    public bool bitNumber(ulong datas, int number){
        return (datas >> number) % 2 == 1;
    }

    /// <summary>
    /// Computes 2 to the power number through a float and casts it to int, so number 3 gives 8.
    /// </summary>
    public int addInt(int number){
        return (int)Mathf.Pow(2, number);
    }

    #endregion

    /// <summary>
    /// Pass save false to batch several changes and save once later. Negative amounts are not
    /// rejected.
    /// </summary>
    public void addMoney(int money, bool save=true){
        this.money += money;
        if (save){
            saveValues();
        }
    }

    /// <summary>
    /// Saves every time it is called.
    /// </summary>
    public void subtractMoney(int money){
        this.money -= money;
        saveValues();
    }

    public int getMoney(){
        return money;
    }

	/// <summary>
	/// Stops at the first item whose ID matches, so a later duplicate ID is never looked at. An ID
	/// found in no list gives false.
	/// </summary>
	public bool isBought(ShopItm id){

		foreach (ListShopItems list in items) {
			foreach (ShopItem item in list.items) {
				if(id==item.ID){
					if(item.boughtWithRealMoney || item.boughWithInGameMoney)
						return true;
					else
						return false;
				}
			}
		}
        return false;
    }

	/// <summary>
	/// Returns the first selected item across all COLOR lists, or null if none is selected.
	/// </summary>
	public ShopItem getSelectedColor() {

		foreach (ListShopItems list in items) {
			if(list.categorie!=ShopCategorie.COLOR)
				continue;
			foreach (ShopItem item in list.items) {
				if(item.selected)
					return item;
			}
		}
		return null;
	}

	/// <summary>
	/// Works the same way as getSelectedColor, over the TAG lists.
	/// </summary>
	public ShopItem getSelectedTag() {
		
		foreach (ListShopItems list in items) {
			if(list.categorie!=ShopCategorie.TAG)
				continue;
			foreach (ShopItem item in list.items) {
				if(item.selected)
					return item;
			}
		}
		return null;
	}

	/// <summary>
	/// Works the same way over the SHIPS lists, and logs a message before returning null.
	/// </summary>
	public ShopItem getSelectedShip() {
		foreach (ListShopItems list in items) {
			if(list.categorie!=ShopCategorie.SHIPS)
				continue;
			foreach (ShopItem item in list.items) {
				if(item.selected)
					return item;
			}
		}
		Debug.Log("selectedshipnull");
		return null;
    }

    /// <summary>
    /// Linear search of itemsColor. Returns null when no entry has that ID.
    /// </summary>
    public ShopItemColor getColor(ShopItm c){
        foreach (ShopItemColor cc in itemsColor){
            if (c == cc.ID){
                return cc;
            }
        }
        return null;
    }

    /// <summary>
    /// Linear search of itemsTag. Returns null when no entry has that ID.
    /// </summary>
    public ShopItemTag getTag(ShopItm c){
        foreach (ShopItemTag cc in itemsTag){
            if (c == cc.ID){
                return cc;
            }
        }
        return null;
    }

	/// <summary>
	/// Returns the list held by the first matching ListShopItems, not a copy, so changing its items
	/// changes shop state. Returns null when no list has that category.
	/// </summary>
	public List<ShopItem> getItemsOfCategorie(ShopCategorie categorie) {
		foreach (ListShopItems list in items) {
			if(list.categorie == categorie){
				return list.items;
			}
		}
		return null;
	}

    /// <summary>
    /// Pass saveValue false to defer writing to PlayerPrefs.
    /// </summary>
    public void setLastTrackItem(int l, bool saveValue=true){
        lastTrackItem = l;
        if (saveValue)
        {
            saveValues();
        }
    }

    public int getLastTrackItem(){
        return lastTrackItem;
    }

    // Use this for initialization
    void Start() {
        // State is loaded before any callback is wired, so store and cloud events always merge
        // into loaded data.
        loadDatas();
        // checkInAppPrice below may set this back to true straight away if the plugin already
        // holds every price.
        inAppReady = false;
        if (ManagerVars.isAmazon()){
        }else{
            AndroidPlugin.Inapp.loadProductDetails();

            PluginScript.Instance.InAppTransaction += OnInApp;
            PluginScript.Instance.InAppPrice += OnInAppPrice;
            checkInAppPrice();

            // Restores the ad-removal flags from the stored value before any new purchase can
            // change them.
            checkL();
        }


        if (!ManagerVars.isAmazon()){
            // Cloud data that arrives later is merged over what loadDatas set, through
            // onCloudLoaded.
            PluginScript.Instance.initCloud();
            PluginScript.Instance.CloudData += onCloudLoaded;
        }


        //test to give epsilontrack
        testToGiveEpsilonTrack();
        ManagerVars.instance.unlockTrack5();
    }

    /// <summary>
    /// Writes default values to PlayerPrefs but leaves the in-memory fields untouched. loadDatas
    /// has to run before those fields reflect the reset; a saveValues call made first would write
    /// the old in-memory state back over it. The defaults are: SHIP_BEAUMONT, COLOR_MARINE and
    /// TAG_NONE owned and selected, and the item whose enum value is 0 owned.
    /// </summary>
    public void reset(){
        foreach (ListShopItems list in items) {
			foreach (ShopItem item in list.items) {
				PlayerPrefs.SetInt(item.ID.ToString() + "boughtWithRealMoney", 0);
				PlayerPrefs.SetInt(item.ID.ToString() + "boughWithInGameMoney", 0);
				PlayerPrefs.SetInt(item.ID.ToString() + "selected", 0);
				if (item.ID == ShopItm.SHIP_BEAUMONT){
					PlayerPrefs.SetInt(item.ID.ToString() + "selected", 1);
					PlayerPrefs.SetInt(item.ID.ToString() + "boughtWithRealMoney", 1);
				}
				if ((int)item.ID == 0){
					PlayerPrefs.SetInt(item.ID.ToString() + "boughtWithRealMoney", 1);
				}
				if (item.ID == ShopItm.COLOR_MARINE){
					PlayerPrefs.SetInt(item.ID.ToString() + "boughtWithRealMoney", 1);
					PlayerPrefs.SetInt(item.ID.ToString() + "selected", 1);

				}
				if (item.ID == ShopItm.TAG_NONE){
					PlayerPrefs.SetInt(item.ID.ToString() + "boughtWithRealMoney", 1);
					PlayerPrefs.SetInt(item.ID.ToString() + "selected", 1);
				}
			}
        }

		// Every track is locked except the one at position 1. Each is marked as first time, its
		// four rewards are set to 3, and its best lap is set to -1, meaning no time.
		foreach (TrackItem item in trackItems){
            PlayerPrefs.SetInt(item.getID() + "available", 0);
            PlayerPrefs.SetInt(item.getID() + "firstTime", 1);
            for (int i = 0; i < 4; i++){
				PlayerPrefs.SetInt(item.getID() + "reward" + i, 3);
            }
            PlayerPrefs.SetFloat(item.getID() + "bestLap", -1);
            if (item.position == 1){
                PlayerPrefs.SetInt(item.getID() + "available", 1);
            }
        }

        // The tutorials are switched back on both in PlayerPrefs and in SaveManager.
        PlayerPrefs.SetInt("money", 0);
        PlayerPrefs.SetInt("lastTrackItem", 1);

        PlayerPrefs.SetString("achs", "0");

        PlayerPrefs.SetInt("tutoQualif", 1);
        PlayerPrefs.SetInt("tutoRace", 1);
        SaveManager.instance.setTutoQualif(true);
        SaveManager.instance.setTutoRace(true);
    }

    /// <summary>
    /// UTF-8 bytes of streamAllDatas, as passed to the cloud plugin by saveToCloud.
    /// </summary>
    public byte[] streamAllDatasToBytes(bool debug=false){
        string s = streamAllDatas(debug);
        //on envoit un tableau de caractères
        return StrToByteArray(s);
    }

    private static byte[] StrToByteArray(string str){
        System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
        return encoding.GetBytes(str);
    }

    /// <summary>
    /// Builds five sections joined by '&lt;'. Section 0 holds shop items as
    /// ID&gt;real&gt;ingame&gt;selected, joined by '|'. Section 1 holds tracks as
    /// position&gt;available&gt;firstTime&gt;r0&gt;r1&gt;r2&gt;r3&gt;bestLap, joined by '|'.
    /// Sections 2, 3 and 4 hold min(lastTrackItem, 16), achs, and lastTrackItem. For example, a
    /// single shop item COLOR_MARINE owned with real money and selected starts the string with
    /// "COLOR_MARINE&gt;1&gt;0&gt;1&lt;".
    /// </summary>
    private string streamAllDatas(bool SHOWDEBUG){
        string s = string.Empty;

		foreach (ListShopItems list in items) {
			foreach (ShopItem item in list.items) {
                if (SHOWDEBUG){
                    if (item.boughWithInGameMoney){
                        Debug.Log("CLOUD : streamAlldatas :" + item.ID.ToString() + " bought withingamemoney");
                    }
                }
				s += item.ID.ToString();
				s += ">";
				s += item.boughtWithRealMoney == true ? "1" : "0";
				s += ">";
				s += item.boughWithInGameMoney == true ? "1" : "0";
				s += ">";
				s += item.selected == true ? "1" : "0";
				// Compares references with the last list and its last item so that no '|' follows
				// the final entry. If the last list is empty, the check never matches and a
				// trailing '|' is written; the parser skips that empty entry because "" is not a
				// defined ShopItm.
				if(list==items[items.Count-1] && item == list.items[list.items.Count-1])
					continue;
				s += "|";
			}
		}
		
        s += "<";
		
        foreach (TrackItem item in trackItems){
            s += item.position;
            s += ">";
            s += item.available == true ? "1" : "0";
            s += ">";
            s += item.firstTime == true ? "1" : "0";
            s += ">";
            for (int i = 0; i < 4; i++){
				// raceRewards must hold at least four entries. Rewards are written with ToString
				// and read back with Enum.Parse.
				s += item.raceRewards[i].ToString();
                if (i != 3){
                    s += ">";
                }
            }
            s += ">";
            // The invariant culture always writes '.' as the decimal separator, so float.Parse
            // with the same culture reads the value back on a device with any locale.
            s += item.bestLap.ToString(System.Globalization.CultureInfo.InvariantCulture);
            if (item == trackItems[trackItems.Count - 1]){
            }else{
                s += "|";
            }
        }
        s += "<";
        // The merge compares this capped value with track positions to decide whether to take a
        // track's firstTime flag.
        s += Mathf.Min(lastTrackItem, 16);
        s += "<";
        s += achs;
        s += "<";
        s += lastTrackItem;
        if (SHOWDEBUG){
            Debug.Log("CLOUD : streamAlldatas :" + s);
        }
        return s;
    }

    /// <summary>
    /// "1" gives true and any other number gives false. Text that is not a number makes int.Parse
    /// throw.
    /// </summary>
    public bool stringToBool(string s){
        int i = int.Parse(s);
        return i==1;
    }

	
    public bool unstreamAndUpdateDatasByte(byte[] s){
        return unstreamAndUpdateDatas(System.Text.Encoding.UTF8.GetString(s, 0, s.Length));
    }
	
	// return true if cloud data bigger
    private bool unstreamAndUpdateDatas(string s){

        bool SHOWDEBUG = false;
        if (SHOWDEBUG){
            Debug.Log("UNSTREAM DATAS FROM CLOUD = " + s);
        }

        bool datasBigger = false;
        string[] fullData = s.Split('<');

        bool firstTime = true;

        #region SHOP ITEMS
        string[] shopItems = fullData[0].Split('|');
        for (int i=0 ; i<shopItems.Length ; i++){
            // Entries whose name is not a ShopItm member are skipped, so unknown or empty entries
            // do not stop the merge.
            if (Enum.IsDefined(typeof(ShopItm), shopItems[i].Split('>')[0])){
                if (SHOWDEBUG){
                    Debug.Log("CLOUD : shop item :" + shopItems[i].Split('>')[0] + " defined !!");
                }

                ShopItm itm = (ShopItm)Enum.Parse(typeof(ShopItm), shopItems[i].Split('>')[0], true);
                bool itemBoughtWithRealMoney = stringToBool(shopItems[i].Split('>')[1]);
                // The selected flag in field 3 is not read, so local selections always stay as
                // they are.
                bool itemBoughtWithInGameMoney = stringToBool(shopItems[i].Split('>')[2]);

                ShopItem itemCloud = getShopItem(itm);
                if (itemCloud != null){
                    if (itemCloud.boughtWithRealMoney != itemBoughtWithRealMoney){
                        if (SHOWDEBUG){
                            Debug.Log("CLOUD : item:" + itm.ToString() + " bought in app DIFFERENCE");
                        }

                        // Ownership only ever goes from false to true: a cloud value of false
                        // never removes a local purchase.
                        datasBigger = true;
                        if (itemBoughtWithRealMoney){
                            itemCloud.boughtWithRealMoney = true;
                        }
                    }
                    if (itemCloud.boughWithInGameMoney != itemBoughtWithInGameMoney){
                        if (SHOWDEBUG){
                            Debug.Log("CLOUD : item:" + itm.ToString() + " bought with ingamemoney DIFFERENCE");
                        }
                        datasBigger = true;
                        if (itemBoughtWithInGameMoney){
                            itemCloud.boughWithInGameMoney = true;
                        }
                    }
                }else{
                    if (SHOWDEBUG){
                        Debug.Log("CLOUD : sItem != null");
                    }
                }	
            }else{
                if (SHOWDEBUG){
                    Debug.Log("CLOUD : shop item :" + shopItems[i].Split('>')[0] + " undefined");
                }
            }
        }
        #endregion

        #region TRACK ITEMS
        string[] trackItemsArray = fullData[1].Split('|');

        for (int i = 0; i < trackItemsArray.Length; i++){

            int position = int.Parse(trackItemsArray[i].Split('>')[0]);

            if (position <= 20){//seulement laisser 20 premières pistes enregistrées dans le cloud, sinon s devient > 1024 caractères
                bool available = stringToBool(trackItemsArray[i].Split('>')[1]);
                bool firstTimeTrack = stringToBool(trackItemsArray[i].Split('>')[2]);

                // Any track the cloud marks as not first time clears the file-wide firstTime flag,
                // which is used further down.
                if (!firstTimeTrack){
                    firstTime = false;
                }

                //reward
                Reward[] rewards = new Reward[4];
				rewards[0]= (Reward)Enum.Parse(typeof(Reward), trackItemsArray[i].Split('>')[3], true);
				rewards[1]= (Reward)Enum.Parse(typeof(Reward), trackItemsArray[i].Split('>')[4], true);
				rewards[2]= (Reward)Enum.Parse(typeof(Reward), trackItemsArray[i].Split('>')[5], true);
				rewards[3]= (Reward)Enum.Parse(typeof(Reward), trackItemsArray[i].Split('>')[6], true);

                if (SHOWDEBUG){
                    Debug.Log("CLOUD : trackitem number :" + position + " available=" + available + " first time=" + firstTimeTrack);
                }

                float bestLap = float.Parse(trackItemsArray[i].Split('>')[7], System.Globalization.CultureInfo.InvariantCulture);

                // Found by position, so the local trackItems must contain that position.
                TrackItem trackCloud = getTrackItem(position);

                if (available != trackCloud.available){
                    datasBigger = true;
                    if (available){
                        trackCloud.available = true;
                    }
                }
                // The cloud value is taken only when the cloud's capped maximum is at least this
                // position. For example, with max 3, position 2, cloud false and local true, local
                // becomes false. Position 5 with max 3 is left unchanged.
                if (firstTimeTrack != trackCloud.firstTime){
                    //max track have been sent to cloud
                    int max = int.Parse(fullData[2]);
                    datasBigger = true;
                    if (max >= position){
                        trackCloud.firstTime = false;
                        if (firstTimeTrack){
                            trackCloud.firstTime = true;
                        }
                    }else{
                        //dont overwrite firstTime smaller than max track sent
                    }
                }
                for (int j = 0; j < 4; j++){
                    // The lower numeric Reward wins on each of the four slots. For example, local
                    // 3 and cloud 1 gives 1.
                    if (rewards[j] != trackCloud.raceRewards[j]){
                        datasBigger = true;
                        if ((int)rewards[j] < (int)trackCloud.raceRewards[j]){
                            trackCloud.raceRewards[j] = rewards[j];
                        }
                    }
                }
                // The lower time is kept. For example, local 62.5 and cloud 60.1 gives 60.1, and
                // local -1 with cloud 70 gives 70.
                if (trackCloud.bestLap != bestLap){
                    datasBigger = true;
                    //-1 means no time: it never replaces a real best lap
                    if (bestLap != -1 && (trackCloud.bestLap > bestLap || trackCloud.bestLap == -1)){
                        trackCloud.bestLap = bestLap;
                    }
                }

            }else{
            }
        }


        #endregion

        int sendMaxTrackNumber = int.Parse(fullData[2]);
        //LAST TRACK ITEM
        int lastTrack = int.Parse(fullData[4]);
        // The cloud's last track is taken only if it is higher than the local one and its track
        // exists locally and is available. Availability is checked after the merge above, so a
        // track the cloud just unlocked counts.
        if (lastTrackItem < lastTrack && getTrackItem(lastTrack) != null && getTrackItem(lastTrack).available){
            datasBigger = true;
            lastTrackItem = lastTrack;
            Debug.Log("last track item from cloud=" + lastTrackItem);
        }

        //ACHS
        ulong compareAchs = ulong.Parse(fullData[3]);

        // Takes the union of the two bitfields: every bit set in the cloud and missing locally is
        // unlocked. This does not affect the return value.
        for (int i = 0; i < 64; i++ ){
            if (bitNumber(compareAchs,i)){
                if (!bitNumber(achs, i)){
                    unlockAch((ACH)i);
                }
            }
        }

        //are we first Time ? we are first time until first track bought is notified in cloud
        if (!firstTime && ManagerVars.instance.firstTime){
            ManagerVars.instance.firstTime = false;
            PlayerPrefs.SetInt("FIRSTTIME", 0);
        }

        // The merged state is written to PlayerPrefs before the menus are refreshed from it.
        saveValues();
        //cant reload if in game
        if (ManagerMenus2.instance != null){
            ManagerMenus2.instance.loadTrackItems();
            if (ManagerMenus2.instance.actualPanel.name == "PanelCircuits"){
                ManagerMenus2.instance.showPanel(ManagerMenus2.instance.panelCircuits,false,false,false);
            }
        }

        // These conditions match the thresholds used for lastTrackItem elsewhere: past position 1
        // ends the qualifying tutorial, and past position 2 ends the race tutorial.
        if (lastTrackItem>1){
           SaveManager.instance.setTutoQualif(false);
        }
        if(lastTrackItem>2){
          SaveManager.instance.setTutoRace(false);
        }

        return datasBigger;
    }

    /// <summary>
    /// Inclusive: a price equal to the balance can be bought.
    /// </summary>
    public bool canBuy(ShopItem item){
        if (money >= item.price){
            return true;
        }
        return false;
    }

    /// <summary>
    /// Money is deducted only when substractMoney is true and inApp is false. inApp decides which
    /// bought flag is set. Bundles also mark their contents. The return value is true for ALLCOLOR,
    /// ALLTAG, TRACK1234 and EVERYTHING, and false for single tracks even though those reload the
    /// menus. Pass saveVal false to defer saving.
    /// </summary>
    public bool buy(ShopItm itm, bool reloadTrackItems=true, bool substractMoney=true, bool inApp = false, bool saveVal=true){
        if (substractMoney && !inApp){
            subtractMoney(getShopItem(itm).price);
        }

        ManagerVars.track("/shop/buy/ingamemoney/" + itm.ToString() + "/moneyafter=" + getMoney());

        if(inApp){
            getShopItem(itm).boughtWithRealMoney=true;
        }else{
            getShopItem(itm).boughWithInGameMoney = true;
        }
        
        bool needToReloadTrackItem = false;

        // Colors and tags in a bundle are marked as bought with in-game money, even when the
        // bundle came from the store.
        if (itm==ShopItm.ALLCOLOR){
			foreach(ShopItem temp in getItemsOfCategorie(ShopCategorie.COLOR)){
				temp.boughWithInGameMoney=true;
			}
            needToReloadTrackItem = true;
        }else if (itm == ShopItm.ALLTAG){
			foreach(ShopItem temp in getItemsOfCategorie(ShopCategorie.TAG)){
				temp.boughWithInGameMoney = true;
			}
            needToReloadTrackItem = true;
        }else if (itm == ShopItm.TRACK1234){
			getShopItem(ShopItm.TRACK2).boughtWithRealMoney = true;
			getShopItem(ShopItm.TRACK3).boughtWithRealMoney = true;
			getShopItem(ShopItm.TRACK4).boughtWithRealMoney = true;
			getShopItem(ShopItm.TRACK5).boughtWithRealMoney = true;
            getFirstTrackItem(ShopItm.TRACK2).available = true;
            getFirstTrackItem(ShopItm.TRACK3).available = true;
            getFirstTrackItem(ShopItm.TRACK4).available = true;
            getFirstTrackItem(ShopItm.TRACK5).available = true;
            getShopItem(ShopItm.TRACK1234).boughtWithRealMoney = true;
            needToReloadTrackItem = true;
            if (reloadTrackItems){
                ManagerMenus2.instance.loadTrackItems();
            }
        }else if (itm == ShopItm.EVERYTHING){
			getShopItem(ShopItm.BONUS_PORTAL_ALWAYS).boughWithInGameMoney = true;
			getShopItem(ShopItm.BONUS_MONEYX2).boughtWithRealMoney = true;
			getShopItem(ShopItm.BONUS_POLEPOSITION).boughWithInGameMoney = true;
			getShopItem(ShopItm.BONUS_BOOST_START).boughWithInGameMoney = true;

			getShopItem(ShopItm.SHIP_BEAUMONT).boughtWithRealMoney = true;
			getShopItem(ShopItm.SHIP_BRENTWOOD).boughtWithRealMoney = true;
			getShopItem(ShopItm.SHIP_LEISTON).boughtWithRealMoney = true;
			getShopItem(ShopItm.SHIP_VERMONT).boughtWithRealMoney = true;
 
			foreach(ShopItem temp in getItemsOfCategorie(ShopCategorie.COLOR)){
				temp.boughWithInGameMoney=true;
			}
			foreach(ShopItem temp in getItemsOfCategorie(ShopCategorie.TAG)){
				temp.boughWithInGameMoney = true;
			}

			getShopItem(ShopItm.TRACK2).boughtWithRealMoney = true;
			getShopItem(ShopItm.TRACK3).boughtWithRealMoney = true;
			getShopItem(ShopItm.TRACK4).boughtWithRealMoney = true;
			getShopItem(ShopItm.TRACK5).boughtWithRealMoney = true;
			getShopItem(ShopItm.TRACK1234).boughtWithRealMoney = true;

            getFirstTrackItem(ShopItm.TRACK2).available = true;
            getFirstTrackItem(ShopItm.TRACK3).available = true;
            getFirstTrackItem(ShopItm.TRACK4).available = true;
            getFirstTrackItem(ShopItm.TRACK5).available = true;
            needToReloadTrackItem = true;
            if (reloadTrackItems){
                ManagerMenus2.instance.loadTrackItems();
            }
        }else if (itm == ShopItm.TRACK2 || itm==ShopItm.TRACK3 || itm==ShopItm.TRACK4 || itm==ShopItm.TRACK5){
            getFirstTrackItem(itm).available = true;
            if (reloadTrackItems){
                ManagerMenus2.instance.loadTrackItems();
            }
        }



        //ACHS

        //premier achat dans la boutique
        ManagerAch.instance.ach(ACH._28_Premier_achat_dans_la_boutique);

        //acheter bonus boost au depart
        if (itm == ShopItm.BONUS_BOOST_START){
            // Each achievement below is granted to match the item that was bought.
            ManagerAch.instance.ach(ACH._29_Acheter_un_bonus_de_boost);
        }
        if (itm == ShopItm.BONUS_PORTAL_ALWAYS){
            ManagerAch.instance.ach(ACH._30_Acheter_l_ouverture_des_trous_de_vers);
        }

        //premiere voiture
        if (itm == ShopItm.SHIP_BRENTWOOD || itm == ShopItm.SHIP_LEISTON || itm == ShopItm.SHIP_VERMONT){
            ManagerAch.instance.ach(ACH._31_Acheter_son_premier_vehicule);
        }
        if (itm == ShopItm.TRACK4 || itm == ShopItm.TRACK2 || itm == ShopItm.TRACK3 || itm == ShopItm.TRACK5){
            ManagerAch.instance.ach(ACH._32_Acheter_un_premier_circuit);
        }

        if (isAColorNotATag(itm)){
            ManagerAch.instance.ach(ACH._35_Acheter_une_peinture);
        }
        if (isATag(itm)){
            ManagerAch.instance.ach(ACH._33_Acheter_une_premiere_decoration);
        }
        if (itm == ShopItm.BONUS_BOOST_START || itm == ShopItm.BONUS_MONEYX2 || itm == ShopItm.BONUS_POLEPOSITION || itm == ShopItm.BONUS_PORTAL_ALWAYS){
            ManagerAch.instance.ach(ACH._36_Acheter_un_bonus);
        }

        // Runs on every purchase, after the flags above have been set.
        ManagerAch.instance.checkACH(ACH._34_Acheter_toutes_les_voitures);

        // EVERYTHING matches none of the single-item checks above, so each purchase achievement is
        // granted here directly.
        if(itm == ShopItm.EVERYTHING){
            ManagerAch.instance.ach(ACH._29_Acheter_un_bonus_de_boost);
            ManagerAch.instance.ach(ACH._30_Acheter_l_ouverture_des_trous_de_vers);
            ManagerAch.instance.ach(ACH._31_Acheter_son_premier_vehicule);
            ManagerAch.instance.ach(ACH._32_Acheter_un_premier_circuit);
            ManagerAch.instance.ach(ACH._35_Acheter_une_peinture);
            ManagerAch.instance.ach(ACH._33_Acheter_une_premiere_decoration);
            ManagerAch.instance.ach(ACH._36_Acheter_un_bonus);
            ManagerAch.instance.ach(ACH._34_Acheter_toutes_les_voitures);
        }

        if (saveVal){
            saveValues();
        }

        return needToReloadTrackItem;
    }

    /// <summary>
    /// True when the ID is listed in itemsColor.
    /// </summary>
    public bool isAColorNotATag(ShopItm itm){
        foreach(ShopItemColor c in itemsColor){
            if (c.ID == itm){
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True when the ID is listed in itemsTag.
    /// </summary>
    public bool isATag(ShopItm itm){
        foreach(ShopItemTag c in itemsTag){
            if (c.ID == itm){
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Loads the shop items datas whitch are all value set before
    /// </summary>
    public void loadDatas(){
		// Keys are the enum member name followed by the field name, so renaming a ShopItm member
		// loses its saved state. A missing key means not owned and not selected.
		foreach (ListShopItems list in items) {
			foreach (ShopItem item in list.items) {
				item.boughtWithRealMoney = ((PlayerPrefs.GetInt(item.ID.ToString() + "boughtWithRealMoney", 0) == 1) ? true : false);
				item.boughWithInGameMoney = ((PlayerPrefs.GetInt(item.ID.ToString() + "boughWithInGameMoney", 0) == 1) ? true : false);
				item.selected = ((PlayerPrefs.GetInt(item.ID.ToString() + "selected", 0) == 1) ? true : false);
			}
        }
		
		foreach (TrackItem item in trackItems) {
            // Defaults for a missing key: unavailable, first time, rewards 3, and best lap -1.
            item.available = ((PlayerPrefs.GetInt(item.getID() + "available", 0) == 1) ? true : false);
            item.firstTime = ((PlayerPrefs.GetInt(item.getID() + "firstTime", 1) == 1) ? true : false);
            for (int i = 0; i < 4; i++ ){
                item.raceRewards[i] = (Reward)PlayerPrefs.GetInt(item.getID() + "reward" + i, 3);
            }
            item.bestLap = PlayerPrefs.GetFloat(item.getID() + "bestLap", -1);
        }


        money = PlayerPrefs.GetInt("money", 0);
		// Replaces the loaded balance in memory only; the next save writes it to PlayerPrefs.
		if(ManagerVars.instance._DEBUG_MONEY)
			money = 9999999;
        lastTrackItem = PlayerPrefs.GetInt("lastTrackItem",1);

        // ulong.Parse throws if the stored text is not a number.
        achs = ulong.Parse(PlayerPrefs.GetString("achs","0"));
    }

    /// <summary>
    /// Writes the track, money, lastTrackItem and achs state but leaves the shop items out, which
    /// is the subset that changes during a race. It does not call PlayerPrefs.Save.
    /// </summary>
    public void saveOnlyValueAtEndLapOrEndRace(){
        foreach (TrackItem item in trackItems){
            string id = item.getID();
            PlayerPrefs.SetInt(id + "available", (item.available == true ? 1 : 0));
            PlayerPrefs.SetInt(id + "firstTime", (item.firstTime == true ? 1 : 0));
            PlayerPrefs.SetFloat(id + "bestLap", item.bestLap);
            for (int i = 0; i < 4; i++)
            {
                PlayerPrefs.SetInt(id + "reward" + i, (int)item.raceRewards[i]);
            }
        }

        PlayerPrefs.SetInt("money", money);
        PlayerPrefs.SetInt("lastTrackItem", lastTrackItem);

        PlayerPrefs.SetString("achs", achs.ToString());
    }

    /// <summary>
    /// Writes the shop items first, then the subset above, so that everything is written.
    /// </summary>
    public void saveValues(){
        Debug.Log("MANAGER INAPP SAVE VALUES");
		foreach (ListShopItems list in items) {
			foreach (ShopItem item in list.items) {
				PlayerPrefs.SetInt(item.ID.ToString() + "boughtWithRealMoney", (item.boughtWithRealMoney == true ? 1 : 0));
				PlayerPrefs.SetInt(item.ID.ToString() + "boughWithInGameMoney", (item.boughWithInGameMoney == true ? 1 : 0));
				PlayerPrefs.SetInt(item.ID.ToString() + "selected", (item.selected == true ? 1 : 0));
			}
        }

        saveOnlyValueAtEndLapOrEndRace();
    }

    /// <summary>
    /// Sends nothing when ManagerVars.isAmazon() is true.
    /// </summary>
    public void saveToCloud(){
        Debug.Log("MANAGER INAPP SAVETOCLOUD");
        byte[] s = streamAllDatasToBytes();
        if (ManagerVars.isAmazon()){
        }else{
            PluginScript.Instance.saveDataForCloud(s, s.Length);
        }
    }

    /// <summary>
    /// Persists achs alone, which unlockAch does not do.
    /// </summary>
    public void saveAchs(){
        PlayerPrefs.SetString("achs", achs.ToString());
    }

    /// <summary>
    /// Returns the first track at that position, or null.
    /// </summary>
    public TrackItem getTrackItem(int position){
        foreach (TrackItem item in trackItems){
            if (item.position == position){
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Gets the first track item.
    /// </summary>
    /// <returns>The first track item.</returns>
    /// <param name="itm">Itm.</param>
    public TrackItem getFirstTrackItem(ShopItm itm){
        switch (itm){
            case ShopItm.TRACK1:
                return getTrackItem(1, Mode.QUALIF, Order.NORMAL);
            case ShopItm.TRACK2:
                return getTrackItem(2, Mode.QUALIF, Order.NORMAL);
            case ShopItm.TRACK3:
                return getTrackItem(3, Mode.QUALIF, Order.NORMAL);
            case ShopItm.TRACK4:
                return getTrackItem(4, Mode.QUALIF, Order.NORMAL);
            case ShopItm.TRACK5:
            return getTrackItem(5, Mode.QUALIF, Order.NORMAL);
        default:
            return getTrackItem(0, Mode.RACE, Order.NORMAL);
        }
    }

    /// <summary>
    /// Tracks the available.
    /// </summary>
    /// <returns><c>true</c>, if available was tracked, <c>false</c> otherwise.</returns>
    /// <param name="itm">Itm.</param>
    public bool trackAvailable(TrackItem itm){
        // True when any mode or order of the same track is available.
        foreach (TrackItem item in getAllTrackItem(itm)){
            if (item.available){
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Gets the all track item.
    /// </summary>
    /// <returns>The all track item.</returns>
    /// <param name="itm">Itm.</param>
    public List<TrackItem> getAllTrackItem(TrackItem itm){
        // Builds a new list on each call, so changing the list does not change trackItems.
        List<TrackItem> l = new List<TrackItem>();
        foreach (TrackItem item in trackItems){
			if(item.track == itm.track){
                l.Add(item);
            }
        }
        return l;
    }

    /// <summary>
    /// Gets the track item.
    /// </summary>
    /// <returns>The track item.</returns>
    /// <param name="track">Track.</param>
    /// <param name="mode">Mode.</param>
    /// <param name="order">Order.</param>
    public TrackItem getTrackItem(int track, Mode mode, Order order){
        // Returns the first item matching all three keys, or null.
        foreach (TrackItem item in trackItems){
            if (item.track == track && item.mode==mode && item.order==order){
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Gets the shop item.
    /// </summary>
    /// <returns>The shop item.</returns>
    /// <param name="ID">I.</param>
    public ShopItem getShopItem(ShopItm ID){
		// Returns null for an ID found in no list. buy and testToGiveEpsilonTrack use the result
		// without checking for null.
		foreach (ListShopItems list in items) {
			foreach (ShopItem item in list.items) {
				if(item.ID==ID)
					return item;
			}
        }
        return null;
    }

	/// <summary>
	/// In the lists of that category, the matching ID is selected and every other item is cleared.
	/// An ID outside the category leaves nothing selected there. Saves afterwards.
	/// </summary>
	public void select(ShopItm ID, ShopCategorie categorie) {
		foreach (ListShopItems list in items) {
			if(list.categorie!=categorie)
				continue;
			foreach (ShopItem item in list.items) {
				if(item.ID==ID){
					item.selected = true;
				}else{
					item.selected=false;
				}
			}
		}
        saveValues();
    }

    void Update() {

    }

    /// <summary>
    /// Reports the static flag that checkL maintains.
    /// </summary>
    public bool removeAds(){
		return removeAdd;
    }

    /// <summary>
    /// Failed transactions return silently. Restored, bought and refunded ones go on; any other
    /// type is only logged. Event handler for PluginScript.InAppTransaction.
    /// </summary>
    public void OnInApp(bool buy, InAppType type, string identifier)
    {
		switch(type){
			case InAppType.InAppFailed:
			return;
			case InAppType.InAppRestored:
			case InAppType.InAppBuyed:
			case InAppType.InAppRefound:
			break;
			default:
			Debug.Log("type: " + type);
			return;
		}
		if (buy){
			Debug.Log("INAPP BUY !!"+identifier);
			PluginScript.Instance.track("InApp/buyOK/"+ identifier);
			ShopItm itm= ShopItm.NONE;
			bool realInAppBought=true;
			// The identifier is lowercased before it is matched. An unknown product returns before
			// anything is granted.
			switch(identifier.ToLower()){
				case "com.renrivan.game.rfr.track1234":
					itm = ShopItm.TRACK1234;
				break;
				case "com.renrivan.game.rfr.shipvermont":
					itm = ShopItm.SHIP_VERMONT;
				break;
				case "com.renrivan.game.rfr.brentwood":
					itm = ShopItm.SHIP_BRENTWOOD;
				break;
				case "com.renrivan.game.rfr.leiston":
					itm = ShopItm.SHIP_LEISTON;
				break;
				case "com.renrivan.game.rfr.allcolors":
					itm = ShopItm.ALLCOLOR;
				break;
				case "com.renrivan.game.rfr.alltags":
					itm = ShopItm.ALLTAG;
				break;
				case "com.renrivan.game.rfr.bonusmoney":
					itm = ShopItm.BONUS_MONEYX2;
				break;
				case "com.renrivan.game.rfr.everything":
					itm = ShopItm.EVERYTHING;
				break;
				default:
					Debug.Log("WRONGINAPPNAME");
					realInAppBought = false;
				return;
			}


			// Any recognized store purchase marks the game as paid, which also turns ads off
			// through setL and checkL.
			if(realInAppBought){
				ManagerVars.showPub(0, false);
				PaidAndroidInApp();
			}
			// Called with inApp true, so no money is taken. Passing false for reloadTrackItems
			// stops buy from touching the menus; they are reloaded below only when they exist.
			bool b = this.buy(itm,false,false,true);

			if (ManagerMenus2.instance == null){
				return;
			}

			ManagerSound.instance.playSound(SoundType.SFX_MENU_BUY);
			ManagerMenus2.instance.money.text = ""+instance.getMoney();
			ManagerMenus2.instance.loadTrackItems();

			//dont reload shop if didnt buy in shop
			if(ManagerMenus2.instance.actualPanel != ManagerMenus2.instance.panelShop){
				return;
			}

			// The shop list is rebuilt only when the category on screen holds the item. EVERYTHING
			// rebuilds it in any category.
			if( 
			   (itm==ShopItm.TRACK1234 && ManagerShop.instance.actualCategorie==ShopCategorie.TRACK)
			   || (itm==ShopItm.ALLCOLOR && ManagerShop.instance.actualCategorie==ShopCategorie.COLOR)
			   || (itm==ShopItm.ALLTAG && ManagerShop.instance.actualCategorie==ShopCategorie.TAG)
			   || (itm==ShopItm.BONUS_MONEYX2 && ManagerShop.instance.actualCategorie==ShopCategorie.BONUS) || (itm==ShopItm.EVERYTHING)
			   || (itm == ShopItm.SHIP_VERMONT && ManagerShop.instance.actualCategorie == ShopCategorie.SHIPS)
			   || (itm == ShopItm.SHIP_BRENTWOOD && ManagerShop.instance.actualCategorie == ShopCategorie.SHIPS)
			   || (itm == ShopItm.SHIP_LEISTON && ManagerShop.instance.actualCategorie == ShopCategorie.SHIPS)
			   ){
				
			   //il faut reconstruire les items a acheter
				ManagerShop.instance.reloadListAfterBuy(b);
				
			}
		}
		else{
			Debug.Log("INAPP NOT BUY !!"+identifier);
			// A refund clears paid and the stored value. The error pop-up appears for every
			// accepted transaction that was not a purchase.
			if (type == InAppType.InAppRefound){
				RefundedAndroidInApp();
			}
			ManagerMenus2.instance.showPopUp(TextManager.GetText("INAPP_ERROR"), PopUpMode.INAPPBUYERROR, false);
		}
    }

    /// <summary>
    /// OnInAppPrice sets inAppReady to true for each price it receives, but the final assignment
    /// here overrides that. For example, with three products and one missing a price, inAppReady
    /// ends false.
    /// </summary>
    public void checkInAppPrice(){
        bool ok = true;
        foreach (InApp a in PluginScript.Instance.listInApp){
            if (!string.IsNullOrEmpty(a.price)){
                OnInAppPrice(a.identifier, a.price);
            }else{
                ok = false;
            }
        }
        inAppReady = ok;
    }

    private void OnInAppPrice(string identifier, string price){
        foreach (InApp a in PluginScript.Instance.listInApp){
            // The stored identifier is lowercased but the incoming one is not, so only an incoming
            // identifier in lowercase can match.
            if (a.identifier.ToLower() == identifier){
                a.price = price;
            }
        }
        inAppReady = true;
    }


    public void setL(){

        if (paid){
            // Stores the value that PluginScript.Instance.getK returns for "removeads", or an
            // empty string when not paid. PlayerPrefs.Save then writes it to disk at once.
            PlayerPrefs.SetString("l", PluginScript.Instance.getK("removeads"));
        }else {
            PlayerPrefs.SetString("l", string.Empty);
        }
        PlayerPrefs.Save();
    }

    public void checkL(){

        // A stored value that getDK maps back to "removeads" sets both flags. An empty value
        // clears removeAdd but leaves paid as it is, and any other value changes neither flag.
        string v = PlayerPrefs.GetString("l", string.Empty);

        if (v != string.Empty){
            if (PluginScript.Instance.getDK(v) == "removeads")
            {
                paid = true;
                removeAdd = true;
            }
        }else {
            removeAdd = false;
        }
    }
	
    public void PaidAndroidInApp()
    {
        // The order matters: paid has to be set before setL stores its value, and checkL then
        // recomputes removeAdd from what was stored.
        paid = true;
        setL();
        checkL();
    }
	
    public void PaidIOSInApp()
    {
        paid = true;
        setL();
        checkL();
    }
	
    public void RefundedAndroidInApp()
    {
        // With paid false, setL stores an empty string, so checkL clears removeAdd.
        paid = false;
        setL();
        checkL();
    }

    public static string Encrypt(string strIn, string strKey)
    {
        string strOut = string.Empty;
        for (int i = 0; i < strIn.Length; ++i)
            strOut += string.Format("{0:0000}", strIn[i] ^ strKey[i % strKey.Length]);
        return strOut;
    }

    /// <summary>
    /// On first use, four random bytes reduced modulo 1000000 and offset by 1000000 give a
    /// seven-digit string from 1000000 to 1999999. It is stored under "sesame", and later calls
    /// return that stored value.
    /// </summary>
    public static string getMagicKey(){
        string s = PlayerPrefs.GetString("sesame", string.Empty);
        if (s == string.Empty){
            byte[] randomBytes = new byte[4];
            using (System.Security.Cryptography.RNGCryptoServiceProvider rng = new System.Security.Cryptography.RNGCryptoServiceProvider()){
                rng.GetBytes(randomBytes);
            }
            s = (1000000 + (int)(BitConverter.ToUInt32(randomBytes, 0) % 1000000)).ToString();
            PlayerPrefs.SetString("sesame", s);
            PlayerPrefs.Save();
        }
        return s;
    }

    public static string Decrypt(string strIn, string strKey){
        string strOut = string.Empty;

        // Reads the text in four-digit groups, so its length must be a multiple of four. Each
        // group must be in the range 0 to 255 for Convert.ToByte. For example, "0112" with key "1"
        // gives 112 XOR 49, which is 65, or 'A'.
        for (int i = 0; i < strIn.Length; i += 4)
        {
            byte value = Convert.ToByte(strIn.Substring(i, 4));
            strOut += (char)(value ^ strKey[i / 4 % strKey.Length]);
        }
        return strOut;
    }
}
