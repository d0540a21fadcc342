/// <summary>
/// The level of a computer driver; setDiff picks World.AIParams by it, QUALIF (0) to AUTOPILOTE (5).
/// Normal, AIParameters' default, is MEDIUM.
/// </summary>
public enum Difficulty {
	QUALIF,
	EASY,
	MEDIUM,
	HARD,
	NIGHTMARE,
	AUTOPILOTE,
	Normal = MEDIUM
}
