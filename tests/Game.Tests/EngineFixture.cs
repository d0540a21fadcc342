using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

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

	/// Boots Loading into the menu, as the example does; game builds the race scene.
	public static void BootToMenu(Action game = null)
	{
		Loop.RegisterScene("Loading", Scenes.Loading);
		Loop.RegisterScene("Menu2", Scenes.Menu2);
		Loop.RegisterScene("game", game ?? Scenes.Game);
		Loop.LoadScene("Loading");
		Assert.True(Loop.RunUntil(() => Loop.loadedScene == "Menu2", 30f));
	}

	/// From the menu: track item n opened in the save, its tile clicked, then play, into the race scene.
	public static void PlayFromMenu(int n)
	{
		ManagerInApp.instance.getTrackItem(n).available = true;
		ManagerMenus2.instance.loadTrackItems();
		ManagerMenus2.instance.trackItemsVisual.First(t => t.position == n).SendMessage("OnClick");
		GameObject.Find("UI Root/PanelCircuits/play").SendMessage("OnClick");
		Assert.True(Loop.RunUntil(() => Loop.loadedScene == "game", 30f));
	}
}
