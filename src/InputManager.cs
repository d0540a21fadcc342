using UnityEngine;

/// <summary>
/// Gives the player's input device, the one chosen in the menu (ManagerVars.inputs). The device is
/// added to this object, so the touch buttons send their messages here.
/// </summary>
public class InputManager : MonoBehaviour
{
	public enum INPUTDRIVERMODE {
		INGAME,
		MENU
	}

	private static InputManager instance;

	// Devices drive the ship only in INGAME.
	public INPUTDRIVERMODE mode = INPUTDRIVERMODE.INGAME;

	private InputDevice inputDevice;

	public static InputManager getInstance()
	{
		return instance;
	}

	void Awake()
	{
		instance = this;

		switch (ManagerVars.inputs) {
		case DeviceTypee.DT_TOUCH:
			inputDevice = gameObject.AddComponent<TouchDevice>();
			break;
		case DeviceTypee.DT_GYRO:
			inputDevice = gameObject.AddComponent<GyroDevice>();
			break;
		default:
			inputDevice = gameObject.AddComponent<KeyboardDevice>();
			break;
		}
	}

	public INPUTDRIVERMODE getMode()
	{
		return mode;
	}

	public InputDevice getInputDevice()
	{
		return inputDevice;
	}
}
