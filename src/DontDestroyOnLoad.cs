using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour {
    private static DontDestroyOnLoad _instance;   // needs to be static and private. public get to specify value, set in Awake
    public static DontDestroyOnLoad instance { get{ return _instance; } }
    void Awake() {
        // The first instance to wake is kept. Later copies remove their whole GameObject, so only
        // one survives scene loads.
        if (_instance != null && _instance != this)
        {
            Destroy(this);
            Destroy(gameObject);
            return;
        } else {
            _instance = this;
        }
        DontDestroyOnLoad(this);
    }

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
