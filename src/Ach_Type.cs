// Whether an achievement candidate is judged over one lap or the whole race.
public enum Ach_Type
{
	RACE_TYPE,
	LAP_TYPE
}
