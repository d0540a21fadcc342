/*
 * Runs real races to check the cameras: the start travel to a point behind the player, the chase
 * camera following the player or a forced ship, and the map camera above that ship. It also checks
 * the boost field of view and the fade from white. Race is shared with LodTests and must finish
 * before any scene object is read.
 */
using System;
using UnityEngine;
using Xunit;

public class CameraTests : GameTest
{
	// Track item n chosen in the menu, through Loading into the race scene; extras add to the scene.
	internal static void Race(int item, Action extras = null)
	{
		// The game scene is registered with the extras run after the standard objects, so a test
		// can add components the scene lacks.
		Loop.RegisterScene("game", () => { Scenes.Game(); extras?.Invoke(); });
		ManagerVars.sceneToLoad = "game";
		ManagerVars.fromMenu = true;
		// sceneToLoad and fromMenu are set before Loading is built; the race item is then set, and
		// Loading must reach the game scene within 30 seconds.
		Loop.Build(Scenes.Loading);
		ManagerVars.trackItem = ManagerInApp.instance.getTrackItem(item);
		Assert.True(Loop.RunUntil(() => Loop.loadedScene == "game", 30f));
		Loop.Step(1);
	}

	/// <summary>
	/// Point behind a ship: its rolled model's position plus the chase camera's offsetBack, turned
	/// by the unrolled model's rotation.
	/// </summary>
	static Vector3 behind(Ship s) =>
		s.modelWithRoll.transform.position + s.modelWithoutRoll.transform.rotation * ManagerGame.instance.chaseCam.offsetBack;

	static float from(Vector3 a, Vector3 b) => (a - b).magnitude;

	[Fact]
	public void StartTravelEndsBehindThePlayerAndTheCamerasFollowTheShipToFollow()
	{
		CameraMap map = null;
		Race(2, () => { map = new GameObject("mapCamera").AddComponent<CameraMap>(); map.offSetY = 50; });
		ChaseCam chase = ManagerGame.instance.chaseCam;
		CameraTravel travel = chase.GetComponent<CameraTravel>();
		Transform cam = Camera.main.transform;
		Assert.True(from(travel.positionEnd, behind(World.instance.player)) < 0.01f);
		// The travel's start and end lie √(15² + 2²) = √229 ≈ 15.13 apart, checked to 2 decimals,
		// and the camera starts within 1 of the start.
		Assert.Equal(Mathf.Sqrt(15 * 15 + 2 * 2), from(travel.positionStart, travel.positionEnd), 2);
		Assert.True(from(cam.position, travel.positionStart) < 1f);
		// After DELAY seconds the camera has arrived at positionEnd.
		Loop.RunSeconds(travel.DELAY);
		Assert.True(from(cam.position, travel.positionEnd) < 0.01f);

		Ship player = World.instance.player;
		// Once the player's speed passes 20, the camera sits exactly behind it.
		Assert.True(Loop.RunUntil(() => player.physics.getLinearVelocity() > 20, 10f));
		Assert.True(from(cam.position, behind(player)) < 0.01f);

		Ship other = World.instance.ships[1];
		World.instance.shipToFollow = 1;
		// FORCESHIP with number 1 makes the chase camera follow ships[1]; shipToFollow is set to
		// the same index, and the map camera follows that ship too.
		chase.FORCESHIP = true;
		chase.FORCESHIPNUMBER = 1;
		Loop.RunSeconds(0.5f);
		Assert.True(from(cam.position, behind(other)) < 0.01f);
		// The map camera: above the followed ship, looking down at it.
		Assert.True(from(map.transform.position, other.physicShip.transform.position + Vector3.up * 50) < 0.01f);
		// A dot product of 1 means the map camera looks straight along the ship's down direction.
		Assert.Equal(1f, Vector3.Dot(map.transform.forward, -other.modelWithoutRoll.transform.up), 3);
	}

	[Fact]
	public void FieldOfViewWidensWhileBoostingAndComesBackToTheGamesOne()
	{
		Race(2);
		Ship player = World.instance.player;
		Assert.True(Loop.RunUntil(() => World.instance.isRacePhase(), 10f));
		// Full boost with Space held widens the view to 85–90 within 0.4 s; released, it narrows
		// through 75.5–85 and equals gameFOV exactly 0.8 s later.
		player.boostAmount = 1f;
		Input.SetKey(KeyCode.Space, true);
		Loop.RunSeconds(0.4f);
		Assert.InRange(Camera.main.fieldOfView, 85f, 90f);
		Input.SetKey(KeyCode.Space, false);
		Loop.RunSeconds(0.3f);
		Assert.InRange(Camera.main.fieldOfView, 75.5f, 85f);
		Loop.RunSeconds(0.5f);
		Assert.Equal(ManagerGame.instance.gameFOV, Camera.main.fieldOfView);
	}

	[Fact]
	public void FadeFromWhiteOnlyWhenTheLevelAllowsItAndSwitchesOffOnceClear()
	{
		Race(2);
		FXAndLodShip fx = World.instance.player.getFxAndLodShip();
		CameraFade fade = ManagerGame.instance.chaseCam.GetComponent<CameraFade>();
		// With the fade disabled, the call leaves the overlay fully clear.
		fx.cameraFadeFromWhiteEnabled = false;
		fx.cameraFadeFromWhite();
		Assert.Equal(0f, fade.screenOverlayColor.a);

		fx.cameraFadeFromWhiteEnabled = true;
		fx.cameraFadeFromWhite();
		// When enabled, the overlay starts white at alpha 0.75 and falls to 0.3–0.45 after 0.4 s.
		// By 0.9 s it is fully clear and the fade component is switched off.
		Assert.Equal(new Color(1, 1, 1, 0.75f), fade.screenOverlayColor);
		Loop.RunSeconds(0.4f);
		Assert.InRange(fade.screenOverlayColor.a, 0.3f, 0.45f);
		Loop.RunSeconds(0.5f);
		Assert.Equal(new Color(0, 0, 0, 0), fade.screenOverlayColor);
		Assert.False(fade.enabled);
	}
}
