using System;

/// <summary>
/// The times a qualification lap is ranked against, strictest first: within [0] is first, within
/// [1] second, within [2] third, slower is fourth.
/// </summary>
[Serializable]
public class RaceDifficulty
{
	public float[] timesForQualif = new float[3];
}
