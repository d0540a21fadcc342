using UnityEngine;

/// <summary>
/// Turns the device's sideways tilt into steer commands, sending a new steer amount only once the
/// tilt has moved past a small dead band from the last value sent.
/// </summary>
public class GyroDevice : InputDevice
{
	// FIELDS
	PlayerAction pA;

	private float gyroValue; //gyroscope value
    
    // CONSTRUCTORS
	public GyroDevice()
	{
		type = DeviceTypee.DT_GYRO;
	}
    
    // METHODS
	public void Update()
	{
		if(InputManager.getInstance().getMode() != InputManager.INPUTDRIVERMODE.INGAME) return;
		if(ship.isAutoPilote) return;

		Debug.Log("Input.acceleration.x="+Input.acceleration.x+ 
		          "Input.acceleration.y="+Input.acceleration.y +
		          "Input.acceleration.z="+Input.acceleration.z);

		// Scales the tilt so the dead band below works in whole steps; a tilt of 0.1 gives 300.
		int tilt = (int) (Input.acceleration.x * 3000);

		ManagerHUD.instance.setGyroValue(tilt);

		//turn right
        if (tilt > gyroValue)
        {
            //on fait tourner de droite qu'à partir d'un petit passage a droite d'où le 5f
			if(tilt > gyroValue + 5)
			{
				pA = PlayerAction.PA_STEER_RIGHT;
				int value = (int) ((tilt - (int)gyroValue) * ManagerVars.instance.gyroSensibility);
				((PlayerController)ship.getController()).action(pA, value);

				//oublier l'ancien et fixer le nouveau
				gyroValue = tilt;
			}
			else
			{
				((PlayerController)ship.getController()).action(pA, 0);
			}
        }
        else if (tilt < gyroValue)
        {
			if(tilt < gyroValue - 5)
			{
				pA =  PlayerAction.PA_STEER_LEFT;
				// The difference is negative here, so left steering carries a negative amount.
				int value = (int) ((tilt - (int)gyroValue) * ManagerVars.instance.gyroSensibility);
				((PlayerController)ship.getController()).action(pA, value);

        	    //oublier l'ancien et fixer le nouveau
				gyroValue = tilt;
			}
			else
			{
				((PlayerController)ship.getController()).action(pA, 0);
			}
        }
	}
}
