/*
 * Keeps one persistent instance of this component and calls createNotifs when it first wakes and
 * again whenever the app resumes from pause. createNotifs looks up a title and a message through
 * TextManager.
 */
using UnityEngine;

public class IOSLocalNotif : MonoBehaviour
{
    private static IOSLocalNotif instance = null;
    public static IOSLocalNotif Instance {
        get { return instance; }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (!pauseStatus)
        {
            // App has become active again
     
            createNotifs();
        }
     
    }
	void Awake()
    {
        // A second copy destroys itself and its GameObject, so Instance always refers to the first
        // one that woke.
        if (instance != null && instance != this)
        {
            Object.Destroy(this);
            Object.Destroy(this.gameObject);
            return;
        }
        else
        {
            instance = this;
        }
        DontDestroyOnLoad(this);
        createNotifs();
    }

 
	public void createNotifs(){
		string title = TextManager.GetText("app_name");
		string message = TextManager.GetText("Wanna race ? :)");
	}
	
}
