/// <summary>
/// The player an input device belongs to (InputDevice.player); it holds nothing more.
/// </summary>
public class ActivePlayer
{
}
