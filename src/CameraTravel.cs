/*
 * Moves the chase camera over DELAY seconds from a point 2 units above and 15 behind its current
 * position back to that position, with EaseInOutExpo easing. positionCamStart sets both ends and
 * jumps to the start; Init starts the clock; LateUpdate then interpolates until the time runs out.
 */
using UnityEngine;

public class CameraTravel : MonoBehaviour {

    public Vector3 positionStart;
    public Vector3 positionEnd;

    private float timeStart;

    public float DELAY;

    private bool activated;
    
	void Start () {
	
	}


    public void Init()
    {
        activated = true;
        timeStart = Timer.getTime();
    }

    private void calculatePositionStart()
    {

        positionStart = ManagerGame.instance.chaseCam.transform.position;
        positionStart += ManagerGame.instance.chaseCam.transform.up * 2;
        positionStart += ManagerGame.instance.chaseCam.transform.forward * -15;
        positionEnd = ManagerGame.instance.chaseCam.transform.position;
    
    }


    public void positionCamStart()
    {
        calculatePositionStart();
        ManagerGame.instance.chaseCam.transform.position = positionStart;
        transform.LookAt(ManagerGame.instance.chaseCam.targetLookAt);
    }

    
    void LateUpdate()
    {
        if (!activated || ManagerGame.instance.PAUSED)
            return;

        // With DELAY 2 and 1 second elapsed, percent is 0.5. A DELAY of 0 gives infinity or NaN,
        // and both fail the test below, so the travel ends at once.
        float percent = (Timer.getTime() - timeStart) / DELAY;



        if (percent < 1)
        {
            ManagerGame.instance.chaseCam.transform.position = Interpolate.Ease(Interpolate.Ease(Interpolate.EaseType.EaseInOutExpo), 
                positionStart, positionEnd - positionStart, percent, 1);
            transform.LookAt(ManagerGame.instance.chaseCam.targetLookAt);
        }
        else
        {
            activated = false;
        }

    }

}
