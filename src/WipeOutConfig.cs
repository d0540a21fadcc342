/// <summary>
/// Some constants to stop hardcoding in all the system.
/// </summary>
public class WipeOutConfig {

    /// <summary>
    /// Shared constant used instead of hardcoded values; static, not const, so it can be changed at
    /// runtime.
    /// </summary>
    public static float quadNormalSidesUp = 8.0f;
}
