/*
 * Keeps one persistent object holding game-wide settings and flags, plus static fields that carry
 * race setup between scenes without needing the instance. Awake makes the first instance the one
 * returned by instance, destroys any later copy, and loads saved values from PlayerPrefs through
 * property setters that write each value back and save at once. On the first launch, marked by the
 * FIRSTOPENGAME key, it resets in-app data without reloading track items. The static helpers hand
 * ad, tracking and store checks to plugin singletons.
 */
using System;
using UnityEngine;

/// <summary>
/// A Singleton class helper.
///  - AI_DIFFICULTY
///  - ...
/// </summary>
public class ManagerVars : MonoBehaviour
{
    public bool capFPS = false;
	public int capFps = 60;
    public bool inMenus = true;
    public bool firstTime = false;
    public bool firstOpenGame = false;
    public bool weNeedToTestLOD = false;
    /// <summary>
    /// Backing fields are public: assigning them directly, for example from the Inspector, skips
    /// the PlayerPrefs write done by the matching property.
    /// </summary>
    public int _LOD = 0;
    public bool useEnvMaps = false;
    public bool useParticlesOnCar = false;
    public bool noLightmapsWP8 = false;
    public int _GOODJOB = 0;
    public int _LODRETEST = 0;
    //DEBUG
    public bool _DEBUG_ONELAP = false;
    public bool _DEBUG_GAMESYSTEM = false;
    public bool _DEBUG_MONEY = false;
    public bool _DEBUG_LIGHTING = false;
    public bool _DEBUG_EFFECT = false;
	public float gyroSensibility = 1;
	public bool _ALREADYGENERIQUE = false;
    /// <summary>
    /// Static fields belong to the class, so they stay set across scene loads and when a duplicate
    /// instance is destroyed.
    /// </summary>
    public static bool fromMenu = false;
	public static string sceneToLoad = String.Empty;
	public static int PLAYERCAR = -1;
	public static int NUMBER_OF_PLAYERS = -1;
	public static float AI_DIFFICULTY = 0.5f;
	public static int NUMBER_OF_LAPS = -1;
	public static int POSITION_START = -1;
    public static DeviceTypee inputs;
    public static TrackItem trackItem;
	public static float GYROSENSIBILITY= -1;
    public static bool FORCENOPUB = false;
	
	/**
	 * Gets/Sets the LOD
	 */
	public int LOD
	{
		get 
		{ 
			return _LOD; 
		}
		 
		// Stores the field, writes it under the key LOD and calls Save at once; the properties
		// below follow the same pattern, with bools stored as 1 or 0.
		set
		{
			_LOD = value;
			PlayerPrefs.SetInt("LOD", _LOD);
			PlayerPrefs.Save();
		}
	}

    public int GOODJOB
    {
        get
        {
            return _GOODJOB;
        }

        set
        {
            _GOODJOB = value;
            PlayerPrefs.SetInt("GOODJOB", _GOODJOB);
            PlayerPrefs.Save();
        }
    }
    public int LODRETEST
    {
        get
        {
            return _LODRETEST;
        }

        set
        {
            _LODRETEST = value;
            PlayerPrefs.SetInt("LODRETEST", _LODRETEST);
            PlayerPrefs.Save();
        }
    }

    public bool DEBUG_ONELAP
    {
        get
        {
            return _DEBUG_ONELAP;
        }

        set
        {
            _DEBUG_ONELAP = value;
            PlayerPrefs.SetInt("DEBUG_ONELAP", (_DEBUG_ONELAP ? 1 : 0));
            PlayerPrefs.Save();
        }
    }
    public bool DEBUG_GAMESYSTEM
    {
        get
        {
            return _DEBUG_GAMESYSTEM;
        }

        set
        {
            _DEBUG_GAMESYSTEM = value;
            PlayerPrefs.SetInt("DEBUG_GAMESYSTEM", (_DEBUG_GAMESYSTEM ? 1 : 0));
            PlayerPrefs.Save();
        }
    }
    public bool DEBUG_MONEY
    {
        get
        {
            return _DEBUG_MONEY;
        }

        set
        {
            _DEBUG_MONEY = value;
            PlayerPrefs.SetInt("DEBUG_MONEY", (_DEBUG_MONEY ? 1 : 0));
            PlayerPrefs.Save();
        }
    }
    public bool DEBUG_LIGHTING
    {
        get
        {
            return _DEBUG_LIGHTING;
        }

        set
        {
            _DEBUG_LIGHTING = value;
            PlayerPrefs.SetInt("DEBUG_LIGHTING", (_DEBUG_LIGHTING ? 1 : 0));
            PlayerPrefs.Save();
        }
    }
    public bool DEBUG_EFFECT
    {
        get
        {
            return _DEBUG_EFFECT;
        }

        set
        {
            _DEBUG_EFFECT = value;
            PlayerPrefs.SetInt("DEBUG_EFFECT", (_DEBUG_EFFECT ? 1 : 0));
            PlayerPrefs.Save();
        }
    }

    public bool ALREADYGENERIQUE
    {
        get
        {
            return _ALREADYGENERIQUE;
        }

        set
        {
            _ALREADYGENERIQUE = value;
            PlayerPrefs.SetInt("ALREADYGENERIQUE", (_ALREADYGENERIQUE ? 1 : 0));
            PlayerPrefs.Save();
        }
    }
	
	// --------------------------------------------------------
	// Singleton pattern
	// --------------------------------------------------------

    private static ManagerVars _instance;
	/// <summary>
	/// Returns null until an Awake has run, so callers that run earlier see no instance.
	/// </summary>
	public static ManagerVars instance
     {
         get {                
             return _instance;
         }
     }

	 private int screenShotNumber = 0;
 
     // --------------------------------------------------------
     // Monobehviour Implementation
     // -------------------------------------------------------- 
	
	private void Awake()
	{
        Application.targetFrameRate = 60;

        // A later copy destroys itself and its GameObject and returns before loading anything, so
        // the first instance keeps its state.
        if (_instance != null && _instance != this)
        {
            Destroy(this);
            Destroy(gameObject);
            return;
        }

        _instance = this;

        DontDestroyOnLoad(this);

        // Each line goes through a property setter, so loading also writes the value back and
        // saves. The second argument is used when the key is absent: DEBUG_EFFECT starts on, the
        // other flags off.
        LOD = PlayerPrefs.GetInt("LOD", 0);
        LODRETEST = PlayerPrefs.GetInt("LODRETEST", 0);
        DEBUG_LIGHTING = (PlayerPrefs.GetInt("DEBUG_LIGHTING", 0) == 1);
        DEBUG_EFFECT = (PlayerPrefs.GetInt("DEBUG_EFFECT", 1) == 1);
        ALREADYGENERIQUE = (PlayerPrefs.GetInt("ALREADYGENERIQUE", 0) == 1);
        GOODJOB = PlayerPrefs.GetInt("GOODJOB", 0);
        // Assigned to the field directly, so unlike the lines above it is not written back.
        firstTime = PlayerPrefs.GetInt("FIRSTTIME", 1) == 1;
        

        firstOpenGame = PlayerPrefs.GetInt("FIRSTOPENGAME", 1) == 1;

        // The first launch resets with loadItems false; the key is then set to 0 so later launches
        // skip this.
        if (firstOpenGame == true)
        {
            resetAllDatas(false);
            firstOpenGame = false;
            PlayerPrefs.SetInt("FIRSTOPENGAME", 0);
        }
    }
	
	// Use this for initialization
	void Start()
	{
	}

    /// <summary>
    /// Resets the in-app manager and reloads its data, in that order, then has the menu manager
    /// reload track items unless loadItems is false; all three calls need those singletons'
    /// instance fields set.
    /// </summary>
    public void resetAllDatas(bool loadItems = true)
    {
        Debug.Log("RESETALLDATAS");
        ManagerInApp.instance.reset();
        ManagerInApp.instance.loadDatas();
        if (loadItems == true)
        {
            ManagerMenus2.instance.loadTrackItems();
        }
    }
	
	// Update is called once per frame
	void Update()
	{
	}
	
	/// <summary>
	/// With show true, FORCENOPUB returns without calling the plugin, so ads stay as they were, and
	/// removed ads make the plugin hide instead of show; with show false the plugin hides.
	/// </summary>
	public static void showPub(int type, bool show)
	{
        if (show)
        {
            if (FORCENOPUB)
            {
                return;
            }
            if (ManagerInApp.instance.removeAds() == true)
            {
                PluginScript.Instance.hidePub();
            }
            else
            {
                PluginScript.Instance.showPub();
            }
        }
        else
        {
            PluginScript.Instance.hidePub();
        }
	}
	
	public static void track(string track)
	{
		PluginScript.Instance.track(track);
	}
	
	public static bool isAmazon()
	{
        return AndroidPlugin.Core.IsAmazon();
	}
	
	public void newsLetter()
	{
        Application.OpenURL("http://m.publisher.example/redir.aspx?quid=nl&os=Android&source=RFR");
	}

    /// <summary>
    /// Acts only once track item 16 has some best race reward; the last track item then moves to 17
    /// only if it was exactly 16, so a later one is not moved back.
    /// </summary>
    public void unlockTrack5()
    {
        TrackItem reward = ManagerInApp.instance.getTrackItem(16);
        if (reward.getBestRaceReward() == Reward.NONE)
        {
            return;
        }
        ManagerInApp.instance.buy(ManagerMenus2.instance.selectTrack(5), false,false,false,false);
        if (ManagerInApp.instance.getLastTrackItem() == 16)
        {
            ManagerInApp.instance.setLastTrackItem(17, true);
        }
    }
}
