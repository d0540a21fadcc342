using System.Linq;
using UnityEngine;
using Xunit;

/// The race, its computer drivers and the qualification, on the example's track (Scenes.Game),
/// reached from the menu as the player does.
public class RaceTests : GameTest
{
	static World world => World.instance;
	static Ship player => World.instance.player;

	// The scene of track item n (1 the first qualification, 2 the first race), opened in the save.
	static void Game(int n, bool oneLap = false, System.Action inMenu = null)
	{
		ManagerVars.inputs = DeviceTypee.DT_KEYBOARD;
		BootToMenu();
		ManagerVars.instance.DEBUG_ONELAP = oneLap;
		inMenu?.Invoke();
		PlayFromMenu(n);
		Loop.Step(1);
	}

	// Holds the arrow keys as the example's player does.
	static bool Drive(System.Func<bool> until, float seconds) => Loop.RunUntil(() => { Player.Steer(); return until(); }, seconds);

	[Fact]
	public void ARaceGoesFromTheGridToTheFinishAndStoresThePlayersResult()
	{
		// Brentwood, bought and selected in the shop, is the ship the player races.
		ManagerInApp save = null;
		Game(2, oneLap: true, () =>
		{
			save = ManagerInApp.instance;
			save.addMoney(save.getShopItem(ShopItm.SHIP_BRENTWOOD).price);
			save.buy(ShopItm.SHIP_BRENTWOOD);
			save.select(ShopItm.SHIP_BRENTWOOD, ShopCategorie.SHIPS);
		});
		Assert.Equal(1, player.SHIP_ASSOCIATED);
		Assert.Equal(1, RaceManager.instance.numberOfLaps);
		Vector3[] grid = world.ships.Select(s => s.getPosition()).ToArray();
		Assert.True(Loop.RunUntil(() => world.isRacePhase(), 5f));
		Assert.All(world.ships, s => Assert.True((s.getPosition() - grid[s.worldShipId]).magnitude < 1f));
		Loop.RunSeconds(1f);
		Assert.All(world.ships, s => Assert.True((s.getPosition() - grid[s.worldShipId]).magnitude > 5f));

		// The first crossing of the lap line (from the grid behind it) starts lap 0, the next ends the race.
		NavigationSystem nav = player.getNavigationSystem();
		Vector3 line = GameObject.Find("lapLine").transform.position;
		Assert.True(Drive(() => nav.lapNumber == 0, 10f));
		Assert.True(player.getPosition().x - line.x > 0 && player.getPosition().x - line.x < 10f);
		Assert.True(Drive(() => world.raceTerminated, 30f));
		Assert.Equal(1, nav.lapNumber);

		// Ranked by the distance covered; each keeps the place it had at the finish.
		Ship[] order = world.ships.OrderByDescending(s => s.getNavigationSystem().distanceFromStart()).ToArray();
		Assert.Equal(new[] { 1, 2, 3, 4 }, order.Select(s => s.getNavigationSystem().position));
		Assert.All(world.ships, s => Assert.Equal(s.getNavigationSystem().position, s.finalPosition));

		// The medal (in Brentwood's place), the best lap and the coins are kept on the track item, in
		// the save and in the cloud.
		TrackItem item = ManagerVars.trackItem;
		int place = player.finalPosition;
		Assert.Equal((Reward)Mathf.Min(place - 1, 3), item.raceRewards[1]);
		Assert.Equal(player.lapBestTime, item.bestLap);
		Assert.Equal(player.lapBestTime, PlayerPrefs.GetFloat(item.getID() + "bestLap", 0));
		Assert.Equal(RaceManager.instance.coinsPositions[place - 1], player.coinsPosition);
		Assert.Equal(player.coinsPosition + player.coinsFound, ManagerInApp.instance.getMoney());
		Assert.Equal(ManagerInApp.instance.getMoney(), PlayerPrefs.GetInt("money", -1));
		Assert.Single(AndroidJNI.calls, c => c.methodName == "saveToCloud");
		Assert.False(SaveManager.instance.tutoRace);
		Assert.Equal("1/1", ManagerHUD.instance.lap.text);

		// The autopilot takes the player's ship on along the track.
		Assert.True(player.isAutoPilote);
		Assert.False(player.GetComponent<NavigationSystem>().enabled);
		AIWaypointKine wp = player.getNavigationSystem().currentWayPoint;
		Loop.RunSeconds(2f);
		Assert.NotEqual(wp, player.getNavigationSystem().currentWayPoint);
		Assert.Equal(1, player.getNavigationSystem().lapNumber);
	}

	[Fact]
	public void ComputerShipsFollowTheWaypointsAndFinishTheirLap()
	{
		Game(2, oneLap: true);
		// The player's ship stays on the grid, and the computer ships race on without waiting for it.
		player.getParameters().accelerationFactor = 0;
		Ship[] ais = world.ships.Where(s => !s.isPlayer).ToArray();
		foreach (Ship s in ais) s.getAIDriverControllerKine().getParameters().waitForPlayer = false;
		Assert.All(ais, s => Assert.Equal(s.getAIDriverControllerKine().AIDifficulty, s.getAIDriverControllerKine().getParameters().AIDifficulty));
		Portal exit = Track.instance.portals.First(p => !p.entrance);
		AIWaypointKine[] last = ais.Select(s => s.getNavigationSystem().currentWayPoint).ToArray();
		Assert.True(Loop.RunUntil(() =>
		{
			for (int i = 0; i < ais.Length; i++)
			{
				AIWaypointKine w = ais[i].getNavigationSystem().currentWayPoint;
				// Waypoints are met in order, or the portal skips to its exit's.
				if (w != last[i]) Assert.True(last[i].next[0] == w.gameObject || w == exit.wp, ais[i].name + ": " + last[i].name + " to " + w.name);
				last[i] = w;
			}
			return ais.All(s => s.getNavigationSystem().lapNumber == 1);
		}, 40f));
		Assert.False(world.raceTerminated);
		Assert.Equal(4, player.getNavigationSystem().position);
	}

	// Waypoint steering is held within 0.5; only the avoidance of a ship seen ahead goes past it.
	[Fact]
	public void AComputerShipSwervesFromAShipAheadOfIt()
	{
		Game(2);
		Assert.True(Loop.RunUntil(() => world.isRacePhase(), 5f));
		player.getParameters().accelerationFactor = 0;
		Ship ai = world.ships[0];
		player.putTo(ai.getPosition() + ai.getRotation() * new Vector3(1.5f, 0, 8), ai.getRotation());
		Assert.True(Loop.RunUntil(() => ai.getAIDriverControllerKine().steerInput < -0.5f, 0.2f));
	}

	// A computer ship ahead that waits for the player drives on once the player passes it; one that
	// gives up a bonus steers for its path again, not for the bonus.
	[Fact]
	public void AComputerShipStopsWaitingOnceBehindAndLeavesABonusItGaveUp()
	{
		Game(2);
		Assert.True(Loop.RunUntil(() => world.isRacePhase(), 5f));
		player.getParameters().accelerationFactor = 0;
		AIDriverControllerKine ai = world.ships[0].getAIDriverControllerKine();
		ai.getParameters().waitForPlayerPercentChances = new System.Collections.Generic.List<float> { 1f, 1f };
		Assert.True(Loop.RunUntil(() => ai.waitForPlayer && world.ships[0].getControls().brake, 1f));
		player.putTo(world.ships[0].getPosition() + world.ships[0].getRotation() * Vector3.forward * 30, world.ships[0].getRotation());
		Assert.True(Loop.RunUntil(() => !ai.waitForPlayer && world.ships[0].getControls().accel == 1, 1f));

		ai.getParameters().waitForPlayer = false;
		Assert.True(Loop.RunUntil(() => ai.bonusGoTo, 20f));
		Vector3 spot = ai.pathWaypointActual;
		ai.bonus.transform.position += Vector3.up * 500;
		Assert.True(Loop.RunUntil(() => !ai.bonusGoTo, 1f));
		Assert.NotEqual(spot, ai.pathWaypointActual);
		Assert.Equal(Track.instance.wayPointCurves[0].GetComponents<SplinePath>()[ai.pathChoosen].sequence[ai.pathWaypointActualNumber], ai.pathWaypointActual);
	}

	// Touching a wall turns a ship that is not steered 40 degrees off it; touching a ship keeps its
	// contact effects going while the contact lasts.
	[Fact]
	public void AWallTurnsTheShipOffItAndAShipContactLasts()
	{
		Game(2);
		player.getParameters().accelerationFactor = 0;
		Ship ai = world.ships[2];
		ai.getParameters().accelerationFactor = 0;
		int vibrations = Handheld.vibrateCount;
		player.putTo(ai.getPosition() + ai.getRotation() * new Vector3(1f, 0, 1f), ai.getRotation());
		Loop.RunSeconds(0.2f);
		Assert.True(Handheld.vibrateCount - vibrations > 3);

		player.putTo(ai.getPosition() + ai.getRotation() * new Vector3(-20f, 0, 0), ai.getRotation());
		Loop.Step(2);
		var wall = new GameObject("wallright", typeof(BoxCollider));
		wall.GetComponent<BoxCollider>().size = new Vector3(1, 10, 60);
		wall.transform.position = player.getPosition() + new Vector3(1.2f, 0, 0);
		Loop.RunSeconds(0.1f);
		Vector3 forward = player.getRotation() * Vector3.forward;
		Assert.InRange(Mathf.Acos(Mathf.Abs(forward.normalized.z)) * Mathf.Rad2Deg, 35f, 45f);
	}

	// The spline of a path keeps every waypoint, even one closer to the last than a slice, and its
	// drawn length stays the same from one draw to the next.
	[Fact]
	public void TheSplineKeepsEveryWaypointAndItsLengthFromDrawToDraw()
	{
		SplinePath spline = null;
		var wps = new System.Collections.Generic.List<AIWaypointKine>();
		Loop.Build(() =>
		{
			foreach (Vector3 at in new[] { Vector3.zero, new Vector3(0, 0, 10), new Vector3(0, 0, 11), new Vector3(10, 0, 20) })
			{
				var wp = new GameObject("WP", typeof(AIWaypointKine));
				wp.transform.position = at;
				wps.Add(wp.GetComponent<AIWaypointKine>());
			}
			spline = new GameObject("Waypoints").AddComponent<SplinePath>();
		});
		spline.loop = false;
		spline.path = wps;
		spline.FillSequence(2f);
		Assert.Equal(new[] { 0, 5, 6, 12 }, spline.pathPositionInSpLine);
		spline.OnDrawGizmos();
		float length = spline.distanceCenter;
		spline.OnDrawGizmos();
		Assert.Equal(length, spline.distanceCenter);
	}

	[Fact]
	public void AQualificationIsOneTimedLapWithItsRankAndCoinsOnThePanel()
	{
		Game(1);
		Assert.Equal(1, RaceManager.instance.numberOfLaps);
		Assert.False(ManagerGame.instance.usePortals);
		Assert.All(world.ships.Where(s => !s.isPlayer), s => Assert.True(s.qualif && s.getAIDriverControllerKine().AIDifficulty == Difficulty.QUALIF));
		world.raceDifficulty.timesForQualif = new[] { 5f, 20f, 30f };
		ManagerUI ui = ManagerUI.instance;
		Assert.True(Drive(() => ui.panelOQualif.activeSelf, 40f));

		// Second against the times; the three rings are the coins, then cleared for the next lap.
		float lap = player.lapBestTime;
		Assert.Equal("2", ui.rankLabel.text);
		Assert.Equal(new[] { "0", "3", "3", MathUtils.timerMinutesCenti(lap) }, new[] { ui.coinsPositionLabel.text, ui.coinsFoundLabel.text, ui.coinsTotalLabel.text, ui.lapTimeLabel.text });
		Assert.Equal(0, player.coinsFound);
		Assert.True(world.raceTerminated && player.isAutoPilote);

		TrackItem item = ManagerVars.trackItem;
		Assert.Equal(Reward.SILVER, item.raceRewards[player.SHIP_ASSOCIATED]);
		Assert.Equal(lap, item.bestLap);
		Assert.Equal(3, ManagerInApp.instance.getMoney());
		Assert.False(SaveManager.instance.tutoQualif);
		// A place on the podium opens the race after it; it is now the last item reached.
		Assert.True(ManagerInApp.instance.getTrackItem(2).available);
		Assert.Equal(2, ManagerInApp.instance.getLastTrackItem());
	}

	[Fact]
	public void AQualificationLapIsRankedAgainstTheTimesCutToHundredths()
	{
		Game(1);
		ManagerUI ui = ManagerUI.instance;
		foreach (var (time, rank) in new[] { (13.5f, "1"), (14.004f, "1"), (14.5f, "2"), (17.99f, "3"), (18.5f, "4") })
		{
			ui.panelOQualif.SetActive(false);
			player.lapTimeStart = Timer.getTime() - time;
			player.getNavigationSystem().lapNumber = 1;
			player.newLap();
			Assert.Equal(rank, ui.rankLabel.text);
		}
	}

	[Fact]
	public void APodiumOpensTheNextItemOnlyOnATrackAlreadyOpen()
	{
		Game(1);
		ManagerInApp save = ManagerInApp.instance;
		ManagerVars.trackItem = save.getTrackItem(2);
		RaceManager.instance.saveResult(4, 0, 9f);
		Assert.False(save.getTrackItem(3).available);
		RaceManager.instance.saveResult(3, 0, 9f);
		Assert.True(save.getTrackItem(3).available);
		Assert.Equal(3, save.getLastTrackItem());
		// Track 2 is not bought: winning the last item of track 1 leaves its first item closed.
		ManagerVars.trackItem = save.getTrackItem(4);
		RaceManager.instance.saveResult(1, 0, 9f);
		Assert.False(save.getTrackItem(5).available);
		Assert.Equal(3, save.getLastTrackItem());
	}

	[Fact]
	public void ALapCountsOnceAtTheLapLineAfterAWholeLapAndNotOnceTheRaceIsOver()
	{
		Game(2);
		NavigationSystem nav = player.getNavigationSystem();
		void at(float deg) { player.putTo(new Vector3(150 * Mathf.Sin(deg * Mathf.Deg2Rad), 0.6f, 150 * Mathf.Cos(deg * Mathf.Deg2Rad)), Quaternion.Euler(0, deg + 90, 0)); Loop.Step(3); }

		// From the last waypoint over the line; back and over again counts nothing more.
		at(337.5f);
		at(352);
		Assert.Equal(0, nav.lapNumber);
		at(346);
		at(352);
		Assert.Equal(0, nav.lapNumber);
		// Round the track, waypoint by waypoint, then over the line.
		for (int k = 0; k < 16; k++) at(k * 22.5f);
		Assert.Equal(0, nav.lapNumber);
		at(352);
		Assert.Equal(1, nav.lapNumber);

		world.terminateRace();
		for (int k = 0; k < 16; k++) at(k * 22.5f);
		at(352);
		Assert.Equal(1, nav.lapNumber);
	}

	[Fact]
	public void ShipsAreRankedByTheDistanceTheyCovered()
	{
		Game(2);
		Ship[] s = world.ships.ToArray();
		Loop.Step(2);
		// On the grid, the ship furthest ahead is first and the player, last on the grid, fourth.
		Assert.Equal(new[] { 1, 2, 3, 4 }, s.Select(x => x.getNavigationSystem().position));
		Vector3 ahead = s[0].getPosition() + s[0].getRotation() * Vector3.forward * 5;
		player.putTo(ahead, s[0].getRotation());
		Loop.Step(2);
		Assert.Equal(new[] { 2, 3, 4, 1 }, s.Select(x => x.getNavigationSystem().position));
		// A lap more counts before the place on the track.
		s[2].getNavigationSystem().lapNumber++;
		Loop.Step(2);
		Assert.Equal(new[] { 3, 4, 1, 2 }, s.Select(x => x.getNavigationSystem().position));
		// Only the distance along the track counts, not the offset across it.
		NavigationSystem nav = player.getNavigationSystem();
		Vector3 wp = nav.currentWayPoint.transform.position;
		Vector3 along = (nav.currentWayPoint.next[0].transform.position - wp).normalized;
		player.putTo(wp + along * 3, s[0].getRotation());
		Loop.Step(2);
		float onTheLine = nav.distanceToLL;
		player.putTo(wp + along * 3 + Vector3.Cross(Vector3.up, along) * 20, s[0].getRotation());
		Loop.Step(2);
		Assert.Equal(onTheLine, nav.distanceToLL, 2);
	}
}
