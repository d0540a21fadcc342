using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The race's world: the ships, the track and the race's phases. Its Start sets the ships up on
/// the grid and runs the start lights; the race phase begins at the green light.
/// </summary>
public class World : MonoBehaviour
{
	public static World instance;

	// Index in the list is each ship's worldShipId.
	public List<Ship> ships = new List<Ship>();
	// Places on the grid, the first place first.
	public List<Transform> grid = new List<Transform>();
	public Ship player;
	public int shipToFollow;
	public Track track;

	// Prefabs carrying AIParameters, by Difficulty: QUALIF, EASY, MEDIUM, HARD, NIGHTMARE, AUTOPILOTE.
	public GameObject[] AIParams = new GameObject[6];
	public RaceDifficulty raceDifficulty = new RaceDifficulty();

	public int trackNumber = 1;
	public bool raceTerminated = false;

	public List<Startobj> startLights = new List<Startobj>();
	// Seconds between two lights of the start.
	public float startDELAY = 1f;

	private bool racePhase = false;
	private float raceStartTime;
	private int turnstileAI;

	void Awake()
	{
		instance = this;
		trackNumber = ManagerVars.trackItem.track;
	}

	/// <summary>
	/// The player starts last, or first with the pole position bonus; the computer ships take the
	/// other places in list order. A computer ship drives at its driver's difficulty, at QUALIF in a
	/// qualification; the player's driver is the autopilot.
	/// </summary>
	void Start()
	{
		Timer.reset();
		track = Track.instance;

		for (int i = 0; i < ships.Count; i++) {
			ships[i].setWorldShipId(i);
			if (ships[i].isPlayer) {
				player = ships[i];
				shipToFollow = i;
				// The player races the ship selected in the shop.
				player.SHIP_ASSOCIATED = ManagerInApp.instance.getSelectedShip().ID - ShopItm.SHIP_BEAUMONT;
			}
		}

		ManagerGame.instance.playerPosition = ManagerInApp.instance.isBought(ShopItm.BONUS_POLEPOSITION) ? 1 : ships.Count;

		int place = 0;
		foreach (Ship s in ships) {
			Transform start;
			if (s.isPlayer) {
				start = grid[ManagerGame.instance.playerPosition - 1];
			} else {
				if (place == ManagerGame.instance.playerPosition - 1) {
					place++;
				}
				start = grid[place++];
			}

			s.qualif = ManagerGame.instance.mode == Mode.QUALIF;
			s.Init();

			AIDriverControllerKine driver = s.getAIDriverControllerKine();
			if (s.isPlayer) {
				driver.setDiff(Difficulty.AUTOPILOTE);
			} else if (s.qualif) {
				driver.setDiff(Difficulty.QUALIF);
			} else {
				driver.setDiff(driver.AIDifficulty);
			}

			s.setStartTransform(start.position, start.rotation);
			s.setControls(s.GetComponent<ShipControl>());
			s.reset();
		}

		player.setController(player.GetComponent<PlayerController>());
		InputManager.getInstance().getInputDevice().setShip(player);

		ManagerGame.instance.chaseCam.GetComponent<CameraTravel>().Init();
		ManagerAch.instance.newRace();

		StartCoroutine(startLightsC());
	}

	/// <summary>
	/// Red, orange, then green: the race starts.
	/// </summary>
	IEnumerator startLightsC()
	{
		for (int state = 0; state < 3; state++) {
			if (state > 0) {
				yield return new WaitForSeconds(startDELAY);
			}
			foreach (Startobj s in startLights) {
				s.setState(state);
			}
		}
		foreach (Startobj s in startLights) {
			s.getOut();
		}

		racePhase = true;
		raceStartTime = Timer.getTime();
	}

	void Update()
	{
		// One ship a frame does the costly AI and ray work.
		turnstileAI = (turnstileAI + 1) % ships.Count;
	}

	public int getTurnstileAI()
	{
		return turnstileAI;
	}

	public bool isRacePhase()
	{
		return racePhase;
	}

	/// <summary>
	/// Seconds since the green light.
	/// </summary>
	public float getTime()
	{
		return Timer.getTime() - raceStartTime;
	}

	/// <summary>
	/// The player has finished: no more laps count, and the ranking stands.
	/// </summary>
	public void terminateRace()
	{
		raceTerminated = true;
	}

	/// <summary>
	/// Puts the object on the road (or ramp) under it.
	/// </summary>
	public static void putObjectOntheTrack(GameObject go)
	{
		RaycastHit hit;
		int mask = 1 << LayerMask.NameToLayer("trackPhysic") | 1 << LayerMask.NameToLayer("tremplins");
		if (Physics.Raycast(go.transform.position + Vector3.up * 50f, -Vector3.up, out hit, 100f, mask)) {
			go.transform.position = hit.point;
		}
	}
}
