// The race scene, as the host builds it.
using UnityEngine;

public static partial class Scenes
{
	public static void Game() { }
}
