using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// The first race (track item 2) from the menu, as the example starts it; extra joins its scene.
static class RaceScene
{
	public static Ship Start(DeviceTypee device = DeviceTypee.DT_KEYBOARD, Action extra = null, Action inMenu = null, Action countdown = null)
	{
		GameTest.BootToMenu(() => { Scenes.Game(); extra?.Invoke(); });
		ManagerVars.inputs = device;
		inMenu?.Invoke();
		GameTest.PlayFromMenu(2);
		Assert.True(Loop.RunUntil(() => { countdown?.Invoke(); return World.instance.isRacePhase(); }, 10f));
		return World.instance.player;
	}

	/// A trigger across the road at a waypoint of the race scene, named after its component (the ship
	/// finds tunnel triggers by "Mountain" in the name).
	public static T Across<T>(string waypoint) where T : Component
	{
		Transform wp = GameObject.Find("Waypoints/" + waypoint).transform;
		var go = new GameObject(typeof(T).Name + waypoint);
		go.transform.position = wp.position;
		go.transform.rotation = wp.rotation;
		var box = go.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = new Vector3(70, 6, 3);
		return go.AddComponent<T>();
	}
}

/// Track pickups: boost pads, nitro, boost obstacles, coins, ramps and tunnels act on the
/// ship that meets them.
public class PickupTests : GameTest
{
	[Fact]
	public void ALapTakesTheRingsNitroBoosterAndRamp()
	{
		Ship p = RaceScene.Start();
		float jump = 0, last = 0;
		bool flew = false;
		Assert.True(Loop.RunUntil(() =>
		{
			Player.Steer();
			float v = p.physics.getLinearVelocity();
			if (p.lastBooster == 0) jump = Mathf.Max(jump, v - last);
			last = v;
			flew |= p.physics.flying;
			return flew && !p.physics.flying;
		}, 20f));
		Assert.Equal(Track.instance.getNumberOfRings(), p.coinsFound);
		Assert.All(Track.instance.rings, r => Assert.False(r.gameObject.activeSelf));
		Assert.All(World.instance.ships.Where(s => !s.isPlayer), s => Assert.Equal(0, s.coinsFound));
		Assert.True(p.boostAmount >= Track.instance.nitros[0].boostAmount);
		Assert.True(jump > 10, "the booster throws the ship forward");
		Assert.True(ManagerAch.instance.allTremplinsThisLap());
	}

	[Fact]
	public void PadsCountOnceInARowAndOnlyWhenAllowed()
	{
		Ship p = RaceScene.Start();
		Collider body = p.physicShip.GetComponent<Collider>();
		Booster booster = Track.instance.boosters[0];
		Nitro nitro = Track.instance.nitros[0];
		nitro.OnTriggerEnter(body);
		nitro.OnTriggerEnter(body);
		Assert.Equal(nitro.boostAmount, p.boostAmount);
		booster.OnTriggerEnter(body);
		Loop.Step(2);
		float boosted = p.physics.getLinearVelocity();
		Assert.True(boosted > 10);
		booster.OnTriggerEnter(body);
		Loop.Step(2);
		Assert.True(p.physics.getLinearVelocity() < boosted + 2);

		// With boosting off a pad still counts as taken, but throws no one.
		Ship ai = World.instance.ships.First(s => !s.isPlayer);
		ManagerGame.instance.useBooster = false;
		float before = ai.physics.getLinearVelocity();
		booster.OnTriggerEnter(ai.physicShip.GetComponent<Collider>());
		Loop.Step(2);
		Assert.Equal(booster.number, ai.lastBooster);
		Assert.True(ai.physics.getLinearVelocity() < before + 2);
	}

	// A zone between the first two waypoints: sliding through it fills the bar, past its exit no more.
	[Fact]
	public void ABoostObstacleFillsTheBarOnlyBetweenItsEntryAndExit()
	{
		Ship p = RaceScene.Start();
		BoostObstacle entry = RaceScene.Across<BoostObstacle>("WP_0"), exit = RaceScene.Across<BoostObstacle>("WP_1");
		entry.enter = exit.exit = true;
		exit.otherBV = entry;
		entry.ships = new List<Ship>();
		Assert.True(Loop.RunUntil(() => { Player.Steer(); return p.bo == entry; }, 10f));
		Assert.Contains(p, entry.ships);
		Assert.True(Loop.RunUntil(() => { Player.Steer(); return p.bo == null; }, 5f));
		Assert.DoesNotContain(p, entry.ships);
		float gained = p.boostAmount;
		Assert.True(gained > 0, "sliding in the zone fills the bar");
		Loop.RunUntil(() => { Player.Steer(); return false; }, 0.5f);
		Assert.Equal(gained, p.boostAmount);
	}

	// Red, orange, green; then the tunnel's entrance turns the lens flares off and its exit on.
	[Fact]
	public void TheStartLightsCountDownAndTunnelsSwitchTheFlares()
	{
		var light = new Material((Shader)null);
		var shown = new List<Color>();
		Ship p = RaceScene.Start(extra: () =>
		{
			GameObject.Find("Main Camera").AddComponent<FlareLayer>();
			var lights = new GameObject("startLights").AddComponent<Startobj>();
			lights.centre = new GameObject("centre");
			lights.centre.AddComponent<Renderer>().sharedMaterial = light;
			GameObject.Find("World").GetComponent<World>().startLights.Add(lights);
		}, countdown: () => { if (!shown.Contains(light.color)) shown.Add(light.color); });
		Assert.Equal(new[] { Color.red, new Color(1f, 69 / 255f, 0f), Color.green }, shown.Skip(shown.Count - 3));

		RaceScene.Across<TriggerMountain>("WP_0").entrance = true;
		RaceScene.Across<TriggerMountain>("WP_1");
		var flares = Camera.main.GetComponent<FlareLayer>();
		Assert.True(Loop.RunUntil(() => { Player.Steer(); return !flares.enabled; }, 10f));
		Assert.True(Loop.RunUntil(() => { Player.Steer(); return flares.enabled; }, 5f));
	}
}
