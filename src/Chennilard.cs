/*
 * After DELAYSTART seconds, repeats a DELAY-second cycle whose value climbs from 0 to 1 and back
 * to 0. When that value crosses minPercentForColor2, the renderer switches between matYellow with
 * the green volume and matRed with the red one.
 */
using UnityEngine;

public class Chennilard : MonoBehaviour {

    
    public float DELAYSTART;

    public Color color1;
    public Color color2;

    public float speed;

    public float DELAY;

    public float timeStart;
    public float timeLast;


    public GameObject volumetriqueVert;
    public GameObject volumetriqueRouge;

    public Material matRed;
    public Material matYellow;

    bool color2Shown;

    private bool initialized;

    public float minPercentForColor2;

    // Use this for initialization
	void Start () {
        timeStart = Timer.getTime();
	}
	
	// Update is called once per frame
	void Update () {

        if (Timer.getTime() - timeStart < DELAYSTART)
            return;

        if (!initialized)
            Init();
        

        float percent = (Timer.getTime() - timeLast) / DELAY;

        // With DELAY 2 and 1.5 seconds elapsed, percent is 0.75 and percentFinal is 0.5.
        float percentFinal = percent < 0.5f ? percent * 2 : 1f - (percent - 0.5f) * 2;

        // color2Shown makes each swap happen once per crossing. A value exactly equal to the
        // threshold changes nothing.
        if (percentFinal > minPercentForColor2 && !color2Shown)
        {
            gameObject.GetComponent<Renderer>().sharedMaterial = matYellow;
            volumetriqueVert.SetActive(true);
            volumetriqueRouge.SetActive(false);
            color2Shown = true;
        }
        else if(percentFinal < minPercentForColor2 && color2Shown)
        {
            gameObject.GetComponent<Renderer>().sharedMaterial = matRed;
            volumetriqueVert.SetActive(false);
            volumetriqueRouge.SetActive(true);
            color2Shown = false;
        }

        if (percent > 1f)
        {
            Init();
        }
	}

    private void Init()
    {
        initialized = true;
        timeLast = Timer.getTime();
    }
}
