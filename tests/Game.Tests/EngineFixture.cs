using System;
using System.IO;
using UnityEngine;

/// Every test starts from a fresh engine loop with its own save folder.
public abstract class GameTest : IDisposable
{
	protected GameTest()
	{
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Loop.Reset();
		Debug.quiet = true;
		// The game's statics outlive a scene, as they outlive one in Unity: each test starts a new boot.
		ManagerVars.sceneToLoad = string.Empty;
		ManagerVars.fromMenu = false;
		ManagerVars.trackItem = null;
	}

	public void Dispose() => Debug.quiet = false;
}
