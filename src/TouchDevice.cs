/*
 * A touch input device whose button handlers each set the pending action and pass it to the ship's
 * PlayerController through send.
 */
using UnityEngine;

public class TouchDevice : InputDevice
{
	// FIELDS
	private PlayerAction pA;

	/// <summary>
	/// Tracks, for this device alone, whether it last asked ManagerGame to stop.
	/// </summary>
	private bool stopped;

	// METHODS
	public TouchDevice()
	{
		type = DeviceTypee.DT_TOUCH;
		player = null;
	}

	public void onBtnLeft() 
	{
		pA = PlayerAction.PA_STEER_LEFT;

		send();
	}	

	public void onBtnRight() 
	{
		pA =  PlayerAction.PA_STEER_RIGHT;

		send();
	}

	public void onBtnLeftRelease() 
	{	
		pA = PlayerAction.PA_STEER_LEFT_RELEASE;
		send();
	}	
	
	public void onBtnRightRelease() 
	{	
		pA = PlayerAction.PA_STEER_RIGHT_RELEASE;
		send();
	}

	/// <summary>
	/// Each press toggles the stop state, passing true first and false next, and sends a brake
	/// action either way.
	/// </summary>
	public void onBtnBrake()	
	{
		if(!stopped)
		{
			ManagerGame.instance.stop(true);
			stopped = true;
		}
		else
		{
			ManagerGame.instance.stop(false);
			stopped = false;
		}

		pA =  PlayerAction.PA_BRAKE;
		send();
	}

	public void onBtnBrakeRelease() 
	{
		pA = PlayerAction.PA_BRAKE_RELEASE;
		send();
	}

	public void onBtnBoostPress() 
	{
		pA =  PlayerAction.PA_BOOST;
		
		send();
	}
	
	public void onBtnBoostRelease() 
	{	
		pA = PlayerAction.PA_BOOST_RELEASE;
		send();
	}

	/// <summary>
	/// Steer and brake releases carry strength 0. Every other action, the boost release included,
	/// carries 32768.
	/// </summary>
	void send()
	{		
		((PlayerController)ship.getController()).action(pA, ( ( pA == PlayerAction.PA_STEER_LEFT_RELEASE ||  pA == PlayerAction.PA_STEER_RIGHT_RELEASE || pA == PlayerAction.PA_BRAKE_RELEASE)?0:32768));
	}
}
