using UnityEngine;

public class DontDestroyOnLoad1 : MonoBehaviour {
    private static DontDestroyOnLoad1 _instance;   // needs to be static and private. public get to specify value, set in Awake
    public static DontDestroyOnLoad1 instance { get{ return _instance; } }
    void Awake() {
        // The first instance to wake is kept. Later copies remove their whole GameObject. This
        // uses a separate static from DontDestroyOnLoad.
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
