/*
 * After DELAYSTART seconds, moves the material colour from color1 to color2 and back every DELAY
 * seconds. Because sharedMaterial is changed, every object that uses that material changes too.
 */
using UnityEngine;

public class FadeFromOneColorToAnother : MonoBehaviour {

    public float DELAYSTART;

    public Color color1;
    public Color color2;
    
    public float speed;

    public float DELAY;

    public float timeStart;
    public float timeLast;


    private bool initialized;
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

        // With DELAY 4 and 1 second elapsed, the blend value is 0.5.
        gameObject.GetComponent<Renderer>().sharedMaterial.color = Color.Lerp(color1, color2,percent < 0.5f ? percent * 2 : 1f - (percent-0.5f) *2);
       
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
