// The race scene, as the host builds it: a round track of 16 waypoints (radius 150) with the lap
// line, three rings, a nitro, a booster before a pair of portals, a ramp; the player's ship and three
// computer ships on the grid; the cameras, the HUD, the race managers, eight lamps round the track and
// the level of detail manager. Art is left blank.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	const float radius = 150f;
	const int waypoints = 16;

	// A point of the track's centre line at an angle (degrees, clockwise from +z), moved outward.
	static Vector3 OnCircle(float deg, float outward = 0f)
	{
		float a = deg * Mathf.Deg2Rad;
		return new Vector3(Mathf.Sin(a), 0, Mathf.Cos(a)) * (radius + outward);
	}

	// Facing the way the ships drive at that angle.
	static Quaternion Along(float deg)
	{
		float a = deg * Mathf.Deg2Rad;
		return Quaternion.LookRotation(new Vector3(Mathf.Cos(a), 0, -Mathf.Sin(a)));
	}

	static GameObject Place(GameObject go, float deg, float up = 0f)
	{
		go.transform.position = OnCircle(deg) + Vector3.up * up;
		go.transform.rotation = Along(deg);
		return go;
	}

	static ParticleSystem PS(string name, Transform parent) => Make<ParticleSystem>(name, parent);

	static GameObject Prefab(string name, Transform holder, int particles)
	{
		var go = Make(name, holder);
		for (int i = 0; i < particles; i++) PS("ps" + i, go.transform);
		return go;
	}

	// A trigger across the road: pads, rings and portals.
	static T Trigger<T>(string name, float deg, Vector3 size) where T : Component
	{
		var go = Place(Make(name, null, typeof(BoxCollider), typeof(T)), deg);
		go.GetComponent<BoxCollider>().isTrigger = true;
		go.GetComponent<BoxCollider>().size = size;
		return go.GetComponent<T>();
	}

	static Material Mat(string name) => new Material((Shader)null) { name = name };

	/// The race or qualification of ManagerVars.trackItem (chosen in the menu).
	public static void Game()
	{
		var game = Make<ManagerGame>("ManagerGame");
		Make("InputManager", null, typeof(InputManager));
		Hud();
		Effects();
		Cameras(game);
		Road();
		SplinePathWaypoints curve = Waypoints(out List<AIWaypointKine> wps);
		var track = Make("Track", null, typeof(Track), typeof(QualifParameters)).GetComponent<Track>();
		track.wayPointCurves.Add(curve);
		for (int k = 0; k < 3; k++)
		{
			Ring ring = Trigger<Ring>("ring" + k, 20 + 10 * k, new Vector3(30, 6, 3));
			ring.activated = true;
			track.rings.Add(ring);
		}
		Nitro nitro = Trigger<Nitro>("nitro", 60, new Vector3(30, 6, 3));
		nitro.boostAmount = 0.5f;
		track.nitros.Add(nitro);
		Booster booster = Trigger<Booster>("booster", 85, new Vector3(30, 6, 3));
		booster.activated = true;
		track.boosters.Add(booster);

		// The portals: from 100° to 190°, coming out past waypoint 8 (180°), at the centre line's point
		// 17 of the 29 (2 m apart) after it; shown from waypoint 3, hidden at 5.
		Portal entry = MakePortal("portalIn", 100), exit = MakePortal("portalOut", 190);
		entry.entrance = true;
		entry.other = exit;
		exit.other = entry;
		exit.outTransform = Place(Make("out"), 193, 0.6f).transform;
		exit.wp = wps[8];
		exit.newWayPointForAI = 8 * 29 + 17;
		wps[3].showPortal = entry;
		wps[5].hidePortal = entry;
		track.portals.Add(entry);
		track.portals.Add(exit);

		// The ramp: a thin slab on the road, told apart by its name.
		var ramp = Place(Make("tremplins1", null, typeof(BoxCollider)), 250, 0.04f);
		ramp.layer = LayerMask.NameToLayer("tremplins");
		ramp.GetComponent<BoxCollider>().size = new Vector3(14, 0.08f, 14);
		track.tremplins.Add(ramp);

		var world = Make("World", null, typeof(World), typeof(RaceManager)).GetComponent<World>();
		var aiParams = Make("AIParams");
		aiParams.SetActive(false);
		for (int d = 0; d < 6; d++)
		{
			var p = Make<AIParameters>("AIParams" + d, aiParams.transform);
			p.waitForPlayerDistance = new List<int> { 50, 100 };
			p.waitForPlayerPercentChances = new List<float> { 0f, 0.3f };
			p.AIDifficulty = (Difficulty)d;
			p.steerAngleUnderIgnore = 2f;
			world.AIParams[d] = p.gameObject;
		}
		world.raceDifficulty.timesForQualif = new float[] { 14f, 16f, 18f };
		// The grid, behind the lap line (348.75°), staggered left and right.
		for (int k = 0; k < 4; k++)
		{
			float deg = 344f - 3.5f * k;
			var slot = Make("grid" + k);
			slot.transform.position = OnCircle(deg, k % 2 == 0 ? -4 : 4) + Vector3.up * 0.6f;
			slot.transform.rotation = Along(deg);
			world.grid.Add(slot.transform);
		}
		for (int k = 0; k < 4; k++) world.ships.Add(MakeShip("ship" + k, k == 3, k));
		LevelOfDetail();
	}

	// Made after World and the ships: its Start reads the player.
	static void LevelOfDetail()
	{
		var lm = Make<LODManager>("LODManager");
		lm.atlas = lm.atlasUnlit = lm.atlasNoCull = Mat("atlas");
		lm.trackMat12 = lm.trackMat34 = Mat("track");
		lm.terrainLOD = Mat("terrainLOD");
		lm.terrainsMat = new List<Material> { Mat("terrain") };
		lm.mainLight = Make<Light>("sun");
		lm.mainLightIntensityMax = 1f;
		lm.shipsDistanceForLOD = new List<float> { 150, 50 };
		lm.portals = new List<PortalCullingCube>();
		lm.playerPortal = new List<PortalCullingCube>();
	}

	static void Hud()
	{
		var hud = Make<ManagerHUD>("HUD");
		hud.lapTime = Make<UILabel>("lapTime", hud.transform);
		hud.lap = Make<UILabel>("lap", hud.transform);
		hud.speed = Make<UILabel>("speed", hud.transform);
		hud.position = Make<UILabel>("position", hud.transform);
		hud.gyro = Make<UILabel>("gyro", hud.transform);
		hud.portal = Make<UISprite>("portal", hud.transform);
		hud.portal.enabled = false;
		var ui = Make<ManagerUI>("UI");
		ui.panelOQualif = Make("panelOQualif", ui.transform);
		Transform panel = ui.panelOQualif.transform;
		ui.rankLabel = Make<UILabel>("rank", panel);
		ui.coinsPositionLabel = Make<UILabel>("coinsPosition", panel);
		ui.coinsFoundLabel = Make<UILabel>("coinsFound", panel);
		ui.coinsTotalLabel = Make<UILabel>("coinsTotal", panel);
		ui.lapTimeLabel = Make<UILabel>("lapTime", panel);
		ui.bestLapLabel = Make<UILabel>("bestLap", panel);
		ui.panelOQualif.SetActive(false);
	}

	static void Effects()
	{
		var prefabs = Make("prefabs");
		var sp = Make<SpawnerInstantiate>("SpawnerInstantiate");
		sp.flareCarBehind = Prefab("flare", prefabs.transform, 0);
		sp.particlesCarDisappearPortal = Prefab("disappear", prefabs.transform, 1);
		sp.particlesCarAppearPortal = Prefab("appear", prefabs.transform, 2);
		sp.particlesCollisionBorder = Prefab("border", prefabs.transform, 2);
		sp.particlesCollisionDown = Prefab("down", prefabs.transform, 1);
		sp.debugCube = Make("debugCube", prefabs.transform);
		var enviro = Make<Enviro>("Enviro");
		enviro.matRouge = Mat("rouge");
		enviro.matVert = Mat("vert");
		enviro.enviroCommun = Make("enviroCommun", null, typeof(EnviroObjects));
		enviro.enviroTrack = Make("enviroTrack", null, typeof(EnviroObjects));
		enviro.terrain = Make("terrain", null, typeof(Renderer));
		enviro.activeLensFlares = Make("lensFlares");
		// The lamps, 20 m outside the centre line: a far model (LOD 0) and a lit near one.
		for (int i = 0; i < 8; i++)
		{
			var lamp = Make("lamp" + i, enviro.enviroCommun.transform);
			lamp.transform.position = OnCircle(i * 45, 20);
			var lod = Make<LODObject>("cube", lamp.transform);
			lod.models = new List<GameObject> { Make("far", lod.transform), Make("near", lod.transform, typeof(Light)) };
			lod.distanceForLOD = new List<float> { 100, 40 };
			enviro.enviroCommun.GetComponent<EnviroObjects>().lights.Add(lamp);
		}
		var custo = Make<CustoManager>("CustoManager");
		custo.colors = new List<Color> { Color.blue };
		custo.tags = new List<Texture> { null };
	}

	static void Cameras(ManagerGame game)
	{
		var cam = Make("Main Camera", null, typeof(Camera), typeof(ChaseCam), typeof(CameraTravel), typeof(CameraFOV), typeof(CameraFade));
		cam.tag = "MainCamera";
		var chase = cam.GetComponent<ChaseCam>();
		chase.offsetBack = new Vector3(0, 3, -10);
		chase.offsetLookAt = new Vector3(0, 1, 5);
		chase.mMass = chase.mMassY = chase.mMassZ = 1;
		cam.GetComponent<CameraTravel>().DELAY = 1f;
		game.chaseCam = chase;
		var blur = Make("MotionBlur", null, typeof(Camera), typeof(CameramotionBlur)).GetComponent<CameramotionBlur>();
		blur.ps = PS("ps", blur.transform);
		blur.psVictory = PS("psVictory", blur.transform);
		game.cameraMotionBlur = blur;
	}

	// The road the ships ride on, 70 wide, one straight piece per waypoint; a ship that leaves it is
	// put back. The layers the game asks for by name.
	static void Road()
	{
		foreach (string layer in new[] { "tremplins", "ships", "trackBorder" }) LayerMask.NameToLayer(layer);
		for (int i = 0; i < waypoints; i++)
		{
			float deg = (i + 0.5f) * 360f / waypoints;
			var road = Make("road" + i, null, typeof(BoxCollider));
			road.transform.position = OnCircle(deg) * Mathf.Cos(Mathf.PI / waypoints) - Vector3.up * 0.5f;
			road.transform.rotation = Along(deg);
			road.layer = LayerMask.NameToLayer("trackPhysic");
			road.GetComponent<BoxCollider>().size = new Vector3(70, 1, 80);
		}
	}

	// The closed loop: waypoint 0 first, 15 last with the lap line, each one's next the following.
	static SplinePathWaypoints Waypoints(out List<AIWaypointKine> list)
	{
		var curve = Make<SplinePathWaypoints>("Waypoints");
		curve.matRed = Mat("red");
		curve.matBlue = Mat("blue");
		list = new List<AIWaypointKine>();
		for (int i = 0; i < waypoints; i++)
		{
			var go = Place(Make("WP_" + i, curve.transform, typeof(Renderer), typeof(AIWaypointKine)), i * 360f / waypoints, 3);
			go.transform.localScale = new Vector3(70, 23, 2);
			var w = go.GetComponent<AIWaypointKine>();
			w.useTrigger = true;
			w.paths = new List<int>();
			w.distanceLeft = w.distanceRight = 6;
			w.first = i == 0;
			w.last = w.enableLapLine = i == waypoints - 1;
			list.Add(w);
		}
		for (int i = 0; i < waypoints; i++) list[i].next.Add(list[(i + 1) % waypoints].gameObject);
		Make("lapLine").transform.position = OnCircle(360f - 180f / waypoints);
		return curve;
	}

	static Portal MakePortal(string name, float deg)
	{
		Portal p = Trigger<Portal>(name, deg, new Vector3(40, 10, 2));
		Transform t = p.transform;
		p.visual = Make("visual", t);
		p.visualParticles = Make("visualParticles", t);
		p.visualParticlesOff = Make("visualParticlesOff", t);
		p.volumetriqueRouge = Make("volumetriqueRouge", t);
		p.volumetriquevert = Make("volumetriquevert", t);
		// Built closed: the portal opens when the followed ship comes near.
		foreach (GameObject open in new[] { p.visual, p.visualParticles, p.volumetriquevert }) open.SetActive(false);
		p.sound = Make<AudioSource>("sound", t);
		p.feu1 = Make("feu1", t, typeof(Renderer));
		p.feu2 = Make("feu2", t, typeof(Renderer));
		return p;
	}

	// A ship: its body, the physic body with its repulsors, the model, sounds and effects, its
	// parameters; the player's has its navigation and controller, every one an AI driver (the
	// player's waits for the autopilot).
	static Ship MakeShip(string name, bool player, int model)
	{
		var root = Make(name, null, typeof(Ship), typeof(RayCastedShip), typeof(ShipParameters), typeof(ShipControl), typeof(FXAndLodShip), typeof(shipLOD));
		var ship = root.GetComponent<Ship>();
		ship.isPlayer = player;
		ship.SHIP_ASSOCIATED = model; // the player's is the ship selected in the shop (World)
		var phys = Make("physicShip", root.transform, typeof(Rigidbody), typeof(BoxCollider), typeof(PhysicShipBind));
		phys.layer = LayerMask.NameToLayer("ships");
		phys.GetComponent<Rigidbody>().useGravity = false;
		phys.GetComponent<BoxCollider>().size = new Vector3(2, 1, 4);
		phys.GetComponent<PhysicShipBind>().parentBind = root;
		Make("frontRepulsor", phys.transform).transform.localPosition = new Vector3(0, 0, 1.5f);
		Make("rearRightRepulsor", phys.transform).transform.localPosition = new Vector3(0.8f, 0, -1.5f);
		Make("rearLeftRepulsor", phys.transform).transform.localPosition = new Vector3(-0.8f, 0, -1.5f);
		var left = Make("viewLeft", phys.transform);
		left.transform.localPosition = new Vector3(-1, 0, 2.5f);
		var right = Make("viewRight", phys.transform);
		right.transform.localPosition = new Vector3(1, 0, 2.5f);
		ship.physicShip = phys;
		ship.modelWithoutRoll = Make("model", root.transform);
		ship.modelWithRoll = Make("modelRoll", ship.modelWithoutRoll.transform);
		ship.soundMotorOpponent = Make<AudioSource>("motor", root.transform);
		ship.soundCollisionOpponent = Make<AudioSource>("collision", root.transform);
		ship.soundPortal = Make<AudioSource>("portal", root.transform);
		ship.soundPortalDisappears = Make<AudioSource>("portalOut", root.transform);

		var p = root.GetComponent<ShipParameters>();
		p.accelerationFactor = 440; p.boostFactorBooster = 20000; p.boostFactorNitro = 500; p.boostDecreaseFactor = 0.1f;
		p.dragGivenToLinear = 1; p.dragLinearFactor = 450; p.dragAngularFactor = 12000;
		p.speedFactor = player ? 100 : 95; p.steerFactorFlying = 0.5f;
		p.steerAccumulatorStepsMax = 20; p.steerAccumulatorGiveRatioOnOne = 1;
		p.steerFactorSpeed = new List<int> { 0, 100 }; p.steerFactorValues = new List<float> { 3f, 3f };
		p.checkDirectionAutorized = false; p.checkDirectionAutorizedAngleMaxDeg = 60; p.checkDirectionAutorizedAnglePut = 45;
		p.forceDirection = false;
		p.hitWallSpeedPenaltyPerCycle = 1; p.hitWallPenaltyMinSpeed = 20; p.angleWithNormalMiniForJump = 0.3f;
		p.springsStiffness = 1; p.springsDamping = 1; p.springsMass = 1;
		p.maxAngularVelocityWhenFlying = 60; p.maxAngularVelocityOnRoad = 2.5f; p.visual_maxRoll = 1;
		p.hitWallMinSpeed = 10; p.hitWallTimeToSecondSpeed = 1; p.hitWallSecondSpeed = 20;
		p.aferShipCollisionMaxLinearVelocityX = 5; p.aferShipCollisionMaxAngularVelocityDeg = 30;
		p.boostGivenByDrag = 1; p.boostGivenByJump = 1;

		var fx = root.GetComponent<FXAndLodShip>();
		fx.shadow = Make("shadow", root.transform);
		fx.flaresRear = new List<GameObject>();
		fx.flaresFront = new List<GameObject>();
		fx.reactors = new List<ParticleSystem> { PS("reactor", root.transform) };
		fx.particleTransformRight = Make("particlesRight", root.transform).transform;
		fx.particleTransformLeft = Make("particlesLeft", root.transform).transform;
		fx.particleTransformCollisionDown = Make("particlesDown", root.transform).transform;
		fx.bodyMat = Mat("body");
		fx.body2Mat = Mat("body2");
		fx.chromeMat = fx.vitresMat = fx.feuxMat = Mat("parts");
		var models = root.GetComponent<shipLOD>();
		models.LOD0Model = Make("lod0", ship.modelWithRoll.transform);
		models.LOD1Model = Make("lod1", ship.modelWithRoll.transform);
		models.LOD2Model = Make("lod2", ship.modelWithRoll.transform);

		if (player)
		{
			root.AddComponent<NavigationSystem>().ship = ship;
			root.AddComponent<PlayerController>();
		}
		var ai = root.AddComponent<AIDriverControllerKine>();
		ai.ship = ship;
		ai.viewPointLeftGO = left;
		ai.viewPointRightGO = right;
		ai.keepInStraightLine = false;
		ai.wpContactAreaRadius = 40;
		ai.AIDifficulty = (Difficulty)(1 + model % 4);
		ai.enabled = !player;
		return ship;
	}
}
