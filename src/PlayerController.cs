using UnityEngine;

/// <summary>
/// Sits on the player's ship and writes its ShipControl from the input device's actions.
/// </summary>
public class PlayerController : Controller
{
	/// <summary>
	/// A press carries 32768 (full), a release 0. A steer amount adds up on the side the action
	/// names, on the gyro's scale (a tilt of 1 sends 3000), so its changes of tilt sum to its tilt
	/// and a 0 holds the steer; a press clamps to full. Only its size counts (the gyro sends its
	/// left changes negative). A positive steer turns left.
	/// </summary>
	public void action(PlayerAction a, int value)
	{
		ShipControl controls = GetComponent<Ship>().getControls();

		switch (a) {
		case PlayerAction.PA_STEER_LEFT:
			controls.steer = Mathf.Clamp(controls.steer + Mathf.Abs(value) / 3000f, -1f, 1f);
			break;
		case PlayerAction.PA_STEER_RIGHT:
			controls.steer = Mathf.Clamp(controls.steer - Mathf.Abs(value) / 3000f, -1f, 1f);
			break;
		case PlayerAction.PA_STEER_LEFT_RELEASE:
		case PlayerAction.PA_STEER_RIGHT_RELEASE:
			controls.steer = 0f;
			break;
		case PlayerAction.PA_ACCEL:
			controls.accel = value / 32768f;
			break;
		case PlayerAction.PA_BRAKE:
			controls.brake = true;
			break;
		case PlayerAction.PA_BRAKE_RELEASE:
			controls.brake = false;
			break;
		case PlayerAction.PA_BOOST:
			controls.boost = true;
			break;
		case PlayerAction.PA_BOOST_RELEASE:
			controls.boost = false;
			break;
		}
	}

	/// <summary>
	/// The ship runs at full throttle (respawns and portals cut it); only the brake holds it back.
	/// The autopilot drives on its own.
	/// </summary>
	void Update()
	{
		if (!GetComponent<Ship>().isAutoPilote) {
			GetComponent<Ship>().getControls().accel = 1f;
		}
	}
}
