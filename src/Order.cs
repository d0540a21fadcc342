/// <summary>
/// The direction a track is driven in.
/// </summary>
public enum Order {
	NORMAL,
	REVERSE
}
