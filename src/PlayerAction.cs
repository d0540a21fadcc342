/// <summary>
/// What an input device asks of the player's controller.
/// </summary>
public enum PlayerAction {
	PA_NONE,
	PA_STEER_LEFT,
	PA_STEER_LEFT_RELEASE,
	PA_STEER_RIGHT,
	PA_STEER_RIGHT_RELEASE,
	PA_ACCEL,
	PA_BRAKE,
	PA_BRAKE_RELEASE,
	PA_BOOST,
	PA_BOOST_RELEASE,
	PA_FIRE
}
