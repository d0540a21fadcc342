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
	}

	public void Dispose() => Debug.quiet = false;
}
