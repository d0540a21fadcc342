// The game mode an achievement candidate is meant for.
public enum Ach_Mode
{
	BOTH,
	QUALIF
}
