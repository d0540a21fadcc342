using UnityEngine;
using System.Collections;

public class CameramotionBlur : MonoBehaviour {

    public ParticleSystem ps;
    public ParticleSystem psVictory;

    bool isActive;

	// Use this for initialization
	void Start () {
	    
        ps.gameObject.SetActive(false);
        psVictory.gameObject.SetActive(false);
        isActive = false;
        GetComponent<Camera>().enabled = false;
	}

    /// <summary>
    /// A duration of 0 applies at once; any other value waits that many seconds in a coroutine
    /// first.
    /// </summary>
    public void activate(bool activate, float duration = 0)
    {
        if (duration == 0)
        {
            actived(activate);
            return;
        }

        StartCoroutine(activateC(activate, duration));//just to delay the activation(no use for the moment)
    }

    private IEnumerator activateC(bool activate, float delay)
    {
        yield return new WaitForSeconds(delay);

        actived(activate);
    }

    private void actived(bool activated)
    {
        // Skips repeated requests so the camera and particles toggle only on a change of state.
        if (isActive == activated)
            return;
        
        isActive = activated;
        GetComponent<Camera>().enabled = activated;
        ps.gameObject.SetActive(activated);
    }

	void Update () {

    }

    public void activateVictory(bool activate)
    {
        // Enables the camera even when turning victory particles off, and does not update
        // isActive.
        psVictory.gameObject.SetActive(activate);

        GetComponent<Camera>().enabled = true;
    }

}
