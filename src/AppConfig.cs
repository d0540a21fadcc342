/// <summary>
/// Declares build settings as enums and fixes one value of each in const fields under Config, so
/// code that reads them gets the value compiled in.
/// </summary>
public class AppConfig
{
    public enum BuildEnum
    {
        Release = 0,

        Debug = 1
    }

    public enum CheatEnum
    {
        None,

        UnlockLevels
    }

    public enum GameModeEnum
    {
        Auto = 0,

        Normal = 1,

        Hardcore = 2,

        Extreme = 4
    }

    public enum PlatformEnum
    {
        None = 0,

        /// <summary>
        /// Codes are grouped by thousands: the 1000s hold the Android stores, the 2000s iOS and
        /// MacOS, the 3000s the Windows targets.
        /// </summary>
        AndroidGoogle = 1001,

        AndroidAmazon = 1002,

        AndroidOuya = 1003,

        iOS = 2001,

        MacOS = 2002,

        WindowPhone8 = 3001,

        Windows8 = 3002
    }

    public enum PrefEnum
    {
        Keep = 0,

        Clear = 1
    }

    #region Config
    public const BuildEnum Build = BuildEnum.Release;

    public const GameModeEnum GameMode = GameModeEnum.Auto;

    public const PlatformEnum Platform = PlatformEnum.AndroidGoogle;

    public const PrefEnum Preferences = PrefEnum.Keep;

    public const CheatEnum Cheats = CheatEnum.None;
    #endregion
}
