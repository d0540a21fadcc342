/*
 * A keyboard input device whose onAction, in game mode with autopilot off, maps freshly pressed h,
 * k, u, j and w keys to player actions.
 */
using System;
using UnityEngine;

public class KeyboardDevice : InputDevice
{
	public KeyboardDevice() 					
	{ 
		type = DeviceTypee.DT_KEYBOARD;
		player = null;
		setDummyConfig(); 
	}

	public void setDummyConfig() { }
	

	public void onAction(String binding, bool value, float tpf)
	{
		if(InputManager.getInstance().getMode() != InputManager.INPUTDRIVERMODE.INGAME) return;
		if(ship.isAutoPilote) return;

		// Later checks overwrite earlier ones, so the last matching key wins, and PA_NONE is still
		// sent when no key went down. This method hides the base onAction rather than overriding
		// it, so calls made through an InputDevice reference reach the base one.
		PlayerAction pA = PlayerAction.PA_NONE;

		if(Input.GetKeyDown("h"))
		{
			pA = PlayerAction.PA_STEER_LEFT;
		}
		if(Input.GetKeyDown("k"))
		{
			pA = PlayerAction.PA_STEER_RIGHT;
		}
		if(Input.GetKeyDown("u"))
		{
			pA =  PlayerAction.PA_ACCEL;
		}
		if(Input.GetKeyDown("j"))
		{
			pA =  PlayerAction.PA_BRAKE;
		}
		if(Input.GetKeyDown("w"))
		{
			pA =  PlayerAction.PA_FIRE;
		}
		
		((PlayerController)ship.getController()).action(pA, value ? 32768 : 0);
	}
}
