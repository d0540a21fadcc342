/// <summary>
/// The medal of a result. Lower is better; NONE (3) is the saved default for a track not won yet.
/// </summary>
public enum Reward {
	GOLD,
	SILVER,
	BRONZE,
	NONE
}
