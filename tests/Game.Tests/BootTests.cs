/*
 * Drives the game's real boot scenes through Loop and checks what a start and a scene load leave
 * behind: the boot singletons kept into the game, the hint the loading screen picks for each track
 * position, how often the LOD test is armed, the one-time save reset on first launch, and that
 * only the first of two same-typed DontDestroyOnLoad objects lives. The helpers build on one
 * another: boot registers the scenes and runs until Menu2 is loaded, play clicks the menu's play
 * button and runs until the game scene is loaded, and relaunch saves the prefs, resets Loop and
 * some ManagerVars statics, then boots again.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class BootTests : GameTest
{
	/// <summary>
	/// Counts runs of the registered "game" scene builder, so a test can check that play loaded it
	/// exactly once.
	/// </summary>
	int gameLoads;

	// The example's start: Loading then Menu2; the race scene is an empty stand-in.
	void boot()
	{
		Loop.RegisterScene("Loading", Scenes.Loading);
		Loop.RegisterScene("Menu2", Scenes.Menu2);
		Loop.RegisterScene("game", () => gameLoads++);
		Loop.LoadScene("Loading");
		Assert.True(Loop.RunUntil(() => Loop.loadedScene == "Menu2", 30f));
	}

	// The menu's play button: Loading again, then the game scene for the selected track item.
	void play()
	{
		GameObject.Find("UI Root/PanelCircuits/play").SendMessage("OnClick");
		Assert.True(Loop.RunUntil(() => Loop.loadedScene == "game", 30f));
	}

	// Unity writes the prefs when the game quits; the next start reads them back with fresh statics.
	void relaunch()
	{
		PlayerPrefs.Save();
		Loop.Reset();
		// These statics are cleared by hand so the second boot starts as a fresh launch would, not
		// with the previous run's scene choice.
		ManagerVars.sceneToLoad = string.Empty;
		ManagerVars.fromMenu = false;
		boot();
	}

	[Fact]
	public void BootReachesTheMenuAndPlayLoadsTheGameKeepingTheBootObjects()
	{
		boot();
		// Captured before play so the Assert.Equal below shows that the very same instances, not
		// new ones, are current after the game scene loads.
		var kept = new Object[] { SaveManager.instance, ManagerInApp.instance, PluginScript.Instance, ManagerSound.instance, ManagerAch.instance, ManagerVars.instance };
		float volume = ManagerSound.instance.music.volume;
		ManagerInApp.instance.addMoney(300, false);
		// Clears the recorded JNI calls so the hideAds check only sees calls made during play.
		AndroidJNI.calls.Clear();
		play();
		Assert.Equal(1, gameLoads);
		Assert.Equal(kept, new Object[] { SaveManager.instance, ManagerInApp.instance, PluginScript.Instance, ManagerSound.instance, ManagerAch.instance, ManagerVars.instance });
		Assert.All(kept, o => Assert.True(o));
		Assert.Single(Object.FindObjectsOfType(typeof(ManagerInApp)));
		Assert.False(ManagerVars.instance.inMenus);
		Assert.Contains(AndroidJNI.calls, c => c.ToString().Contains("Adskit.hideAds"));
		Assert.True(ManagerSound.instance.music.volume < volume);
		// The 300 added before play must be read back from PlayerPrefs after the reset.
		Loop.Reset();
		Assert.Equal(300, PlayerPrefs.GetInt("money", 0));
	}

	[Fact]
	public void TheHintFollowsTheTrackItemPosition()
	{
		string[] hints = Enumerable.Range(1, 27).Select(i => TextManager.GetText("hint" + i)).ToArray();
		string[] pubs = Enumerable.Range(1, 7).Select(i => TextManager.GetText("pub" + i)).ToArray();
		// hint1..hint27 land at hints[0..26], so this holds hint2, hint4 and hint6.
		string[] firstQualif = { hints[1], hints[3], hints[5] };
		Loading screen = null;
		string shown(int position)
		{
			ManagerVars.trackItem = new TrackItem { position = position };
			Loop.Build(() => (screen = new GameObject("Loading").AddComponent<Loading>()).help = new GameObject("help").AddComponent<UILabel>());
			Loop.Step(1);
			screen.enabled = false; // its hint is shown; the load itself is the boot test's
			return screen.help.text;
		}
		ManagerVars.sceneToLoad = "game";
		ManagerVars.fromMenu = true;
		// Repeated so that a pick that varies from call to call is checked many times against its
		// allowed set.
		for (int i = 0; i < 20; i++)
		{
			Assert.Contains(shown(1), firstQualif);
			Assert.Equal(hints[0], shown(2));
			Assert.Contains(shown(7), hints);
		}
		// Over 40 loads at position 8, at least one must show a pub text.
		Assert.Contains(Enumerable.Range(0, 40).Select(_ => shown(8)), pubs.Contains);
		ManagerVars.sceneToLoad = "menu2";
		shown(8);
		Assert.False(screen.help.enabled);
	}

	[Fact]
	public void TheLodTestIsArmedOnTheFirstAndEveryFifthGameLoadAcrossLaunches()
	{
		boot();
		var seen = new List<string>();
		for (int i = 0; i < 7; i++)
		{
			if (i == 3) relaunch();
			play();
			// The armed load keeps its loading screen into the game; the LOD test's end removes it.
			GameObject[] screens = GameObject.FindGameObjectsWithTag("loadingToDestroy");
			seen.Add(ManagerVars.instance.weNeedToTestLOD + "/" + screens.Length);
			foreach (GameObject g in screens) Object.Destroy(g);
			Loop.LoadScene("Menu2");
		}
		// Loads 0-2 run in the first launch and 3-6 in the second; True at loads 0 and 5 shows the
		// count of game loads carries over the relaunch.
		Assert.Equal(new[] { "True/1", "False/0", "False/0", "False/0", "False/0", "True/1", "False/0" }, seen);
	}

	[Fact]
	public void TheFirstLaunchResetsTheSaveOnce()
	{
		PlayerPrefs.SetInt("money", 999);
		PlayerPrefs.Save();
		boot();
		// The 999 saved before the first boot is gone; after the relaunch the 500 stays, so the
		// reset happens only once.
		Assert.Equal(0, ManagerInApp.instance.getMoney());
		ManagerInApp.instance.addMoney(500);
		relaunch();
		Assert.Equal(500, ManagerInApp.instance.getMoney());
	}

	[Fact]
	public void OnlyTheFirstOfEachDontDestroyOnLoadSurvivesALoad()
	{
		Loop.RegisterScene("next", () => { });
		GameObject first = null, second = null, other = null;
		Loop.Build(() =>
		{
			first = new GameObject("first", typeof(DontDestroyOnLoad));
			second = new GameObject("second", typeof(DontDestroyOnLoad));
			other = new GameObject("other", typeof(DontDestroyOnLoad1));
		});
		// One step lets the components start: second, of the same type as first, is destroyed,
		// while other, of another type, stays.
		Loop.Step(1);
		Assert.False(second);
		Loop.LoadScene("next");
		Assert.True(first);
		Assert.True(other);
	}
}
