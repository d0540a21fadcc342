/// <summary>
/// What the game scene runs: a qualification lap or a race. QUALIF is 0 (ManagerAch skips mode 0
/// for the race achievements); QUALIFICATION is the same value under Ship's spelling.
/// </summary>
public enum Mode {
	QUALIF,
	RACE,
	MENU,
	QUALIFICATION = QUALIF
}
