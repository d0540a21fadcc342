/// <summary>
/// The kind of input device the player drives with.
/// </summary>
public enum DeviceTypee {
	DT_KEYBOARD,
	DT_TOUCH,
	DT_GYRO
}
