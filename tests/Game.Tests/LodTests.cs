/*
 * Checks level of detail in a real race: the level's materials and effects, and scenery and ships
 * switching models by distance. It covers the lowest level and the start-of-race frame-rate test,
 * which stores a level for the next load. It also covers per-track ground textures with drifting
 * sky colours, and LODObject and Spawner pools on their own. Race tests go through
 * CameraTests.Race; the frame-rate test changes Loop.frameTime and restores it.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class LodTests : GameTest
{
	/// <summary>
	/// A material used only for its name; its shader is null.
	/// </summary>
	static Material M(string name) => new Material((Shader)null) { name = name };

	static GameObject Child(string name, Transform parent)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent, false);
		return go;
	}

	// A far model (index 0) and a lit near one (index 1), both on as in a scene.
	static LODObject Scenery(Transform holder)
	{
		// Both models stay active as built, and LODObject's Start picks one; the distances 100 and
		// 40 are listed in model order.
		var lod = Child("cube", holder).AddComponent<LODObject>();
		lod.models = new List<GameObject> { Child("far", lod.transform), Child("near", lod.transform) };
		lod.models[1].AddComponent<Light>();
		lod.distanceForLOD = new List<float> { 100, 40 };
		return lod;
	}

	[Fact]
	public void LevelSetsTheLookAndSceneryAndShipsSwitchModelsByDistance()
	{
		CameraTests.Race(2);
		LODManager lm = LODManager.instance;
		FXAndLodShip fx = World.instance.player.getFxAndLodShip();
		// A local function, so each call sees the terrain's current material after later swaps.
		Material terrain() => Enviro.instance.terrain.GetComponent<Renderer>().sharedMaterial;
		Assert.Equal("terrain", terrain().name);
		// At the default level, track and body use the full shaders, the body is blue, lens flares
		// are on and the fade from white is allowed.
		Assert.Equal("Magma Mobile/UnlitColoredLightMapped", lm.trackMat12.shader.name);
		Assert.Equal("RenriVan/Mobile/Bumped Specular Colored two textures", fx.bodyMat.shader.name);
		Assert.Equal(Color.blue, fx.bodyMat.color);
		Assert.True(Enviro.instance.activeLensFlares.activeSelf && fx.cameraFadeFromWhiteEnabled);

		var seen = new HashSet<string>();
		// Autopilot drives the player so distances change; checks run every 11 frames over 15
		// seconds at 60 frames a second.
		World.instance.player.startAutoPilote();
		for (int frame = 0; frame < 60 * 15; frame += 11)
		{
			Loop.Step(11);
			foreach (GameObject go in Enviro.instance.enviroCommun.GetComponent<EnviroObjects>().lights)
			{
				LODObject lod = go.GetComponentInChildren<LODObject>();
				float d = lm.distanceToPlayer(lod.gameObject);
				// Exactly one of the two models is shown: the one at index LOD.
				Assert.True(lod.models[lod.LOD].activeSelf && !lod.models[1 - lod.LOD].activeSelf);
				// Beyond 130 scenery must be far (0) and between 45 and 80 near (1); in the other
				// bands either level passes.
				Assert.True(d < 130 || lod.LOD == 0);
				Assert.True(d < 45 || d > 80 || lod.LOD == 1);
				seen.Add("scenery" + lod.LOD);
			}
			// Ships are checked on the turnstile's own pass; one can cross a portal between two passes.
			lm.LODShips();
			foreach (Ship s in World.instance.ships)
			{
				if (s.isPlayer) continue;
				int level = s.getFxAndLodShip().getShipLOD().LOD;
				float d = lm.distanceToShip(s);
				// Beyond 180 a ship must be level 0, between 70 and 130 level 1, and under 30
				// level 2; in the gaps the expression yields level itself, so anything passes.
				Assert.Equal(d > 180 ? 0 : d > 70 && d < 130 ? 1 : d < 30 ? 2 : level, level);
				seen.Add("ship" + level);
			}
		}
		// The drive must have shown both scenery levels and ship levels 1 and 2.
		Assert.Superset(new HashSet<string> { "scenery0", "scenery1", "ship1", "ship2" }, seen);

		// The lowest level: flat terrain, no lights, flares nor reactors, far scenery.
		lm.decreaseLOD(2);
		Loop.Step(11);
		Assert.Equal("terrainLOD", terrain().name);
		Assert.Equal("RenriVan/Mobile/Bumped Specular Colored two textures LOD1", fx.bodyMat.shader.name);
		// With inactive children included, an empty result means no Light component is left at
		// all.
		Assert.Empty(Enviro.instance.enviroCommun.GetComponentsInChildren<Light>(true));
		Assert.False(Enviro.instance.activeLensFlares.activeSelf || fx.reactors[0].gameObject.activeSelf);
		Assert.All(Enviro.instance.enviroCommun.GetComponent<EnviroObjects>().lights, go => Assert.Equal(0, go.GetComponentInChildren<LODObject>().LOD));
	}

	// The first game load tests the level: 30 frames a second at the start pick level 1, stored; the
	// kept loading screen then goes and the race fades in from black. The next load applies it.
	[Fact]
	public void TheFrameRateAtTheStartPicksAndStoresTheLevelTheNextLoadApplies()
	{
		// 30 frames a second instead of 60; the finally restores 60 even if an assertion inside
		// fails.
		Loop.frameTime = 1f / 30f;
		try
		{
			CameraTests.Race(2);
			// While the test runs, the level is still 0 and the loading screen is kept.
			Assert.Equal(0, LODManager.instance.LODLEVEL);
			Assert.NotNull(GameObject.FindGameObjectWithTag("loadingToDestroy"));
			// 1.1 s is enough for the frame-rate test to end and its result to be applied.
			Loop.RunSeconds(1.1f);
		}
		finally { Loop.frameTime = 1f / 60f; }
		Assert.True(ManagerVars.instance.LOD == 1 && PlayerPrefs.GetInt("LOD", -1) == 1 && LODManager.instance.LODLEVEL == 1);
		Assert.Equal("terrainLOD", Enviro.instance.terrain.GetComponent<Renderer>().sharedMaterial.name);
		Assert.Null(GameObject.FindGameObjectWithTag("loadingToDestroy"));
		Assert.InRange(ManagerGame.instance.chaseCam.GetComponent<CameraFade>().screenOverlayColor.a, 0.95f, 1f);

		// Back through the loading screen, as the menu's play does.
		Loop.RegisterScene("Loading", Scenes.Loading);
		Loop.LoadScene("Loading");
		Assert.True(Loop.RunUntil(() => Loop.loadedScene == "game", 30f));
		Loop.Step(1);
		// The second load sees the stored level, so it does not test again and starts at level 1.
		Assert.False(ManagerVars.instance.weNeedToTestLOD);
		Assert.Equal(1, LODManager.instance.LODLEVEL);
		Assert.InRange(ManagerGame.instance.chaseCam.GetComponent<CameraFade>().screenOverlayColor.a, 0.95f, 1f);
	}

	[Fact]
	public void EachTrackGetsItsGroundTexturesAndItsSkyWhoseColoursDrift()
	{
		EnviroSkinner skin = null;
		Renderer lamp = null;
		var ground = new List<Texture>[4];
		CameraTests.Race(5, () =>
		{
			skin = new GameObject("EnviroSkinner").AddComponent<EnviroSkinner>();
			// Four tracks with three ground textures each, all sharing one list of UV scales, and
			// five skyboxes.
			for (int t = 0; t < 4; t++) ground[t] = new List<Texture> { new Texture2D(1, 1), new Texture2D(1, 1), new Texture2D(1, 1) };
			skin.track1 = ground[0]; skin.track2 = ground[1]; skin.track3 = ground[2]; skin.track4 = ground[3];
			skin.uvstrack1 = skin.uvstrack2 = skin.uvstrack3 = skin.uvstrack4 = new List<Vector2> { new Vector2(1, 1), new Vector2(2, 2), new Vector2(3, 3) };
			skin.skyboxes = new List<Material> { M("sky1"), M("sky2"), M("sky3"), M("sky4"), M("sky5") };
			skin.oldSkyBox = new GameObject("oldSkyBox");
			skin.terrainMat = M("terrain");
			skin.terrainLODMat = M("terrainLOD");
			GameObject.Find("Main Camera").AddComponent<Skybox>();
			// SkyBoxColors gets the second skybox, the one applied here, so its drift can be read
			// from that material.
			new GameObject("sky").AddComponent<SkyBoxColors>().materials = new List<Material> { skin.skyboxes[1] };
			// The lamp starts at 0.5 grey so its ColorInterpolator swing can be measured from
			// there.
			lamp = new GameObject("lamp", typeof(Renderer), typeof(ColorInterpolator)).GetComponent<Renderer>();
			lamp.sharedMaterial = M("lamp");
			lamp.sharedMaterial.color = new Color(0.5f, 0.5f, 0.5f);
		});
		// Track item 4 is on track 2.
		Assert.Same(ground[1][2], skin.terrainMat.GetTexture("_Splat2"));
		Assert.Same(skin.skyboxes[1], Camera.main.GetComponent<Skybox>().material);
		Assert.False(skin.oldSkyBox.activeSelf);
		float low = 1, high = 0, swing = 0;
		// Fifty samples over 5 s keep the sky's lowest and highest green or blue and the lamp's
		// largest distance from 0.5.
		for (int i = 0; i < 50; i++)
		{
			Loop.RunSeconds(0.1f);
			Color sky = skin.skyboxes[1].color, c = lamp.material.color;
			low = Mathf.Min(low, Mathf.Min(sky.g, sky.b));
			high = Mathf.Max(high, Mathf.Max(sky.g, sky.b));
			foreach (float v in new[] { c.r, c.g, c.b }) swing = Mathf.Max(swing, Mathf.Abs(v - 0.5f));
		}
		// Sky green and blue stay within 0.8–1 and cover nearly all of it; the lamp swings by
		// 0.13–0.15.
		Assert.True(low >= 0.8f && low < 0.82f && high <= 1f && high > 0.98f);
		Assert.InRange(swing, 0.13f, 0.15f);
	}

	[Fact]
	public void SetLODShowsOnlyTheAskedModelEvenWhenItIsAlreadyOn()
	{
		LODObject lod = null;
		// Scenery in an empty scene, both models active as built.
		Loop.Build(() => lod = Scenery(new GameObject("lamp").transform));
		Loop.Step(1);
		// Start asks for the last model, which the scene already shows.
		Assert.True(lod.LOD == 1 && lod.models[1].activeSelf && !lod.models[0].activeSelf);
		// setLOD(0) turns the near model off and the far one on.
		lod.setLOD(0);
		Assert.True(lod.models[0].activeSelf && !lod.models[1].activeSelf);
	}

	[Fact]
	public void PooledCopiesComeFromAndGoBackToTheSpawner()
	{
		SpawnerInstantiate sp = null;
		Loop.Build(() =>
		{
			sp = new GameObject("SpawnerInstantiate").AddComponent<SpawnerInstantiate>();
			// Three spawner fields share one flare object; the border and down particles are
			// separate prefabs.
			sp.flareCarBehind = sp.particlesCarDisappearPortal = sp.particlesCarAppearPortal = new GameObject("flare");
			sp.particlesCollisionBorder = new GameObject("border");
			sp.particlesCollisionDown = new GameObject("down");
		});
		// A pooled prefab yields an active copy at the asked position, never the prefab itself;
		// Destroy only deactivates it.
		GameObject a = Spawner.Instantiate(sp.particlesCollisionBorder, Vector3.one);
		Assert.True(a.activeSelf && a != sp.particlesCollisionBorder && a.transform.position == Vector3.one);
		Spawner.Destroy(a);
		Assert.False(a.activeSelf);
		// Five copies wait in the pool, the one given back among them; a sixth request adds more.
		var given = new HashSet<GameObject>();
		// Six requests return six distinct objects, the returned one among them.
		for (int i = 0; i < 6; i++) given.Add(Spawner.Instantiate(sp.particlesCollisionBorder));
		Assert.True(given.Count == 6 && given.Contains(a));
		// An object never given to the spawner yields null.
		Assert.Null(Spawner.Instantiate(new GameObject("notPooled")));
	}
}
