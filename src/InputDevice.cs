/*
 * A base Unity component that holds the ship, device type and player shared by every input device.
 * Each frame its Update calls onAction, which works only in INGAME mode with autopilot off and
 * turns arrow-key and space presses and releases into steering and boost actions on the ship's
 * PlayerController. ship must be assigned before the first frame, because onAction reads it
 * without a check.
 */
using System;
using UnityEngine;

/// <summary>
/// All InputDevices must extend this class
/// </summary>
public class InputDevice : MonoBehaviour
{
	// FIELDS
	public Ship ship;
	
	public DeviceTypee type;

	public ActivePlayer player;
	
	// CONSTRUCTORS
	public InputDevice()
	{

	}
	
	// METHODS

	public DeviceTypee getType() { return type; }

	public ActivePlayer getPlayer() { return player; }

	public void setPlayer(ActivePlayer player) { this.player = player; }

	public Ship getShip() { return ship; }

	public void setShip( Ship ship){ this.ship = ship; }

	public void deInit(){}
	public void reset(){}

	/// <summary>
	/// The arguments are placeholders, since onAction ignores them and polls Input itself.
	/// </summary>
	void Update()
	{	
		//accept the input from the joystick
		onAction(string.Empty, true, 0); 
	}

	/// <summary>
	/// Function called when an input event is called
	/// </summary>
	/// <param name="binding">Binding.</param>
	/// <param name="val">Value.</param>
	/// <param name="tpf">Tpf.</param>
	public void onAction(String binding, bool val, float tpf)
	{
		if(InputManager.getInstance().getMode() != InputManager.INPUTDRIVERMODE.INGAME) return;
		if(ship.isAutoPilote) return;

		// GetKeyDown and GetKeyUp are true only on the frame the key changes, so a held key sends
		// one action of strength 32768 and its release sends one release action.
		if(Input.GetKeyDown(KeyCode.LeftArrow)) 
		{ 
			((PlayerController)ship.getController()).action(PlayerAction.PA_STEER_LEFT, 32768); 
		}
		if(Input.GetKeyUp(KeyCode.LeftArrow)) 
		{ 
			((PlayerController)ship.getController()).action(PlayerAction.PA_STEER_LEFT_RELEASE, 0); 
		}
		
		if(Input.GetKeyDown(KeyCode.RightArrow)) 
		{ 
			((PlayerController)ship.getController()).action(PlayerAction.PA_STEER_RIGHT, 32768); 
		}
		if(Input.GetKeyUp(KeyCode.RightArrow)) 
		{ 
			((PlayerController)ship.getController()).action(PlayerAction.PA_STEER_RIGHT_RELEASE, 0); 
		}
		
		if(Input.GetKeyDown(KeyCode.Space)) 
		{ 
			((PlayerController)ship.getController()).action(PlayerAction.PA_BOOST, 32768); 
		}
		
		if(Input.GetKeyUp(KeyCode.Space)) 
		{ 
			((PlayerController)ship.getController()).action(PlayerAction.PA_BOOST_RELEASE, 0); 
		}
	}	
}
