/*
 * Drives one racing ship in a Unity scene, whether player or AI. FixedUpdate turns the ShipControl
 * inputs into steering, acceleration and boost on the RayCastedShip physics body, eases the
 * visible models after that body and rolls them from the steering accumulator. Init must run
 * before reset, Update and FixedUpdate because it fetches the physics, parameters and effects
 * components they rely on; reset then places the ship at the transform stored by
 * setStartTransform. Lap crossings go through newLap, which updates HUD, lap times, qualification
 * panels, music and race end, then puts the player on autopilot. Portal jumps are queued by
 * teleportAt and carried out in the next FixedUpdate, and a ship that leaves the track is moved
 * back to its current waypoint.
 */
using UnityEngine;
using System.Collections;

public class Ship : MonoBehaviour
{
	/// <summary>
	/// Fetched in Init and read through getFxAndLodShip for shadows, particles, boost and collision
	/// effects.
	/// </summary>
	private FXAndLodShip fXAndLodShip;
	/// <summary>
	/// For non-player ships, Update sets this to the current Timer time on every frame where linear
	/// speed is above Portal.speedPortal.
	/// </summary>
	public float lastTimeSpeedForPortal;
	/// <summary>
	/// Index handed to ManagerSound for motor playback and pitch of this ship.
	/// </summary>
	public int SHIP_ASSOCIATED;
	public bool qualif;
    public Transform cursorForHud;
    private ShipParameters shipParameters;
	public int shipNumber;
	public bool isPlayer;
	/// <summary>
	/// Fetched and initialised in Init; holds the flying, border-contact and ship-contact state
	/// read by the steering, boost and restore code.
	/// </summary>
	public RayCastedShip physics;
	/// <summary>
	/// Follows the rigidbody with a downward offset along its up axis, moved by putTo and eased in
	/// FixedUpdate.
	/// </summary>
	public GameObject modelWithoutRoll;
	/// <summary>
	/// Only its local rotation is written here, by rollUpdate, so it tilts inside modelWithoutRoll.
	/// </summary>
	public GameObject modelWithRoll;
	private Controller controller;
	/// <summary>
	/// While true on the player, getNavigationSystem returns the AI driver component instead of the
	/// NavigationSystem.
	/// </summary>
	public bool isAutoPilote = false;
	/// <summary>
	/// Carries the Rigidbody and Collider; positions, velocities and collision ignoring all act on
	/// this object, not on the visible models.
	/// </summary>
	public GameObject physicShip;
	protected ShipControl controls;
	/// <summary>
	/// Start transform stored by setStartTransform and reapplied by each reset.
	/// </summary>
	private Vector3 initPos;
	private Quaternion initRot;
	public ChaseCam chaseCam;
	public CameraFOV cameraFOV;
	public CameramotionBlur cameraMotionBlur;
	/// <summary>
	/// Set to true only for the duration of reset; Update and FixedUpdate skip their race-phase
	/// check while it is set.
	/// </summary>
	private bool forceUpdate;

	/// <summary>
	/// Timer value when the current lap began; newLap leaves it unchanged on laps where a
	/// qualification panel was shown.
	/// </summary>
	public float lapTimeStart;
	public float raceStartTime;
	public float raceTime;

	/// <summary>
	/// Starts very large so the first completed lap always becomes the best lap.
	/// </summary>
	public float lapBestTime = 99999f;

	/// <summary>
	/// Blocks goingOut from starting another restore coroutine until goingOutDelayed has finished.
	/// </summary>
	public bool restoringFromOut = false;
	/// <summary>
	/// Cleared by restoreFromOut and set again 1.5 seconds later by repositionDelayed.
	/// </summary>
	public bool canFly;

	/// <summary>
	/// True for one second after putToResetAll, cleared by observeAIStop.
	/// </summary>
	public bool observeAI = false;

    /// <summary>
    /// Portal jump queued by teleportAt; FixedUpdate performs it through teleportAtt and clears it,
    /// and skips the direction forcing while it is pending.
    /// </summary>
    private bool teleportAtProgram = false;
    private Portal teleportAtProgramFrom;
	private Portal teleportAtProgramTo;


	/// <summary>
	/// Set by teleportAtt; FixedUpdate clears it once the Timer has advanced more than
	/// ignoreJumpDELAY since ignoreJumptimeStart.
	/// </summary>
	public bool ignoreJump = false;
	public float ignoreJumptimeStart;
	public float ignoreJumpDELAY = 0.2f;
	/// <summary>
	/// Both next-frame flags are raised by putToResetAll; teleportAtt raises only the first, and
	/// reset and restoreFromOut clear it.
	/// </summary>
	public bool forceUpPositionNextFrame;
	public bool noInterpolationNextFrame = false;

	/// <summary>
	/// Mirrors the last ignoreCollisionWithOtherShips call so FixedUpdate can turn collisions back
	/// on once no other ship is touching.
	/// </summary>
	public bool ignoringCollisionsWithOtherShips;

	/// <summary>
	/// Lagged copies of the player's linear speed, even on opponents. The first moves by 0.1 up or
	/// 0.3 down per Update, the second by 1 up or 3.5 down; e.g. player at 50 and copy at 40 gives
	/// 40.1 and 41 after one call.
	/// </summary>
	private float delayedVelocityForMotor;
	private float delayedVelocityForMotor2;
	private float delayedVelocityForMotorStepIncrease = 0.1f;
	private float delayedVelocityForMotorStepDecrease = 0.3f;
	private float delayedVelocityForMotorStepForIncrease2 = 1f;
	private float delayedVelocityForMotorStepForDecrease2 = 3.5f;

	/// <summary>
	/// An AI ship holds back at the race start for waitForPlayerAtStartDELAY of Timer time; the
	/// Done flag keeps this to once per ship.
	/// </summary>
	private float waitForPlayerAtStartTimeStart;
	private float waitForPlayerAtStartDELAY = 5f;
	private bool waitForPlayerAtStart;
	private bool waitForPlayerAtStartDone = false;
	/// <summary>
	/// Acceleration factor saved before the start hold so it can be restored afterwards.
	/// </summary>
	private float oldAccelerationFactor;

	public AudioSource soundMotorOpponent;
	public AudioSource soundCollisionOpponent;
	public AudioSource soundPortal;
	public AudioSource soundPortalDisappears;

	/// <summary>
	/// Last time a collision sound played on this opponent; playSoundOpponent waits
	/// soundOpponentDELAY between plays.
	/// </summary>
	public float soundOpponentLastTime;
	public float soundOpponentDELAY = 0.2f;

	/// <summary>
	/// Lets the first Update start the motor sound exactly once.
	/// </summary>
	private bool firstUpdate = true;

	/// <summary>
	/// Set by stop; while true, FixedUpdate zeroes both velocities and does nothing else but keep
	/// the camera updated.
	/// </summary>
	private bool stopped;


	public int finalPosition;
	public int coinsFound;
	public int coinsPosition;

	public Portal portal;
	public bool portalEnabled;
	public int worldShipId;

	/// <summary>
	/// Reset to -1 at each lap; lastPortal stops the same portal number from teleporting the ship
	/// twice in one lap.
	/// </summary>
	public int lastBooster = -1;
	public int lastNitro = -1;
	private int lastPortal = -1;

	public FXAndLodShip getFxAndLodShip() {
		return fXAndLodShip;
	}

	/** Return navigation/driving parameters  */
	public AIDriverControllerKine getAIDriverControllerKine() {
		return gameObject.GetComponent<AIDriverControllerKine> ();
	}



	/// <summary>
	/// Reads the physics body's transform, so this can differ from where the eased visible model is
	/// drawn.
	/// </summary>
	public Vector3 getPosition() {
		return physicShip.GetComponent<Rigidbody> ().transform.position;
	}

	/** Get vector in 2D space */
	public Vector2 getPosition2D() {
		// Drops the height: a body at (3, 5, 7) gives (3, 7).
		return new Vector2 (physicShip.GetComponent<Rigidbody> ().transform.position.x, physicShip.GetComponent<Rigidbody> ().transform.position.z);
	}


	public Quaternion getRotation() {
		return physicShip.GetComponent<Rigidbody> ().transform.rotation;
	}



	public bool hasFinishedRace() {
		return false;
	}




	/** Indicates that ship was eliminated from the race. */
	public bool isEliminated() {
		return false;
	}



	public ShipParameters getParameters() {
		return shipParameters;
	}


	public Controller getController() {
		return controller;
	}


	public void setController(Controller controller) {
		this.controller = controller;
	}


	/** Return navigation/driving parameters
	  This is not thread safe.. */
	public NavigationSystem getNavigationSystem() {
		
		// An autopiloted player is driven by the AI driver, so its waypoints and lap data come
		// from that component.
		if (isPlayer && isAutoPilote) {
			return gameObject.GetComponent<AIDriverControllerKine> ();
		}
		return GetComponent<NavigationSystem>();
	}


	public ShipControl getControls() {
		return controls;
	}



	public void setControls(ShipControl controls) {
		this.controls = controls;
	}


	public void Init ()
	{
		// These components must exist on the same object; physics.init receives this ship back.
		physics = GetComponent<RayCastedShip> (); 
        shipParameters = GetComponent<ShipParameters>();
		fXAndLodShip = gameObject.GetComponent<FXAndLodShip>();

		physics.init (this);

		// Opponents play their motor through their own AudioSource, while the player's motor goes
		// through ManagerSound.
		if (!isPlayer) {
			soundMotorOpponent.pitch = ManagerSound.instance.getPitch (delayedVelocityForMotor / getParameters ().speedFactor, SHIP_ASSOCIATED);
		
		} else {
			ManagerSound.instance.changePitchMotor (0, SHIP_ASSOCIATED);
		}

		if (!isPlayer) {
			// The opponent motor is stopped when sound is off in the save or opponent motors are
			// disabled in the game settings.
			if (!SaveManager.instance.sound || !ManagerGame.instance.motorOpponent) {
				soundMotorOpponent.Stop ();
				Debug.Log ("soundMotorOpponent.Stop ();");
			}
		}
	}



	void Start() {
	}


	public void addDebugCubeTo(Vector3 position) {
		GameObject debugCube = Instantiate (SpawnerInstantiate.instance.debugCube);
		debugCube.transform.position = position;
	}

	/// <summary>
	/// Must be called before reset, which moves the ship to these values.
	/// </summary>
	public void setStartTransform(Vector3 initPos, Quaternion initRot) {
		this.initPos = initPos;
		this.initRot = initRot;
	}


	/// <summary>
	/// Order matters: inputs and steer accumulators are cleared and velocities zeroed before putTo,
	/// so the ship is not still moving once placed.
	/// </summary>
	public void reset() {
		controls = GetComponent<ShipControl> ();
		controls.steer = 0f;
		controls.accel = 0f;
		controls.boost = false;
		controls.forceBoost = false;

		steerAccumulator = 0;
		steerAccumulatorLast = 0;

		physicShip.GetComponent<Rigidbody> ().velocity = new Vector3 (0, 0, 0);
		physicShip.GetComponent<Rigidbody> ().angularVelocity = new Vector3 (0, 0, 0);
		// PUT IN START POSITION

		putTo (initPos, initRot);

		boostAmount = 0f;

		// Opponents can start with a preset boost amount from their AI driver parameters; everyone
		// else starts empty.
		if (!isPlayer && getAIDriverControllerKine ().getParameters ().overrideAmountOfBoostAtStart) {
			boostAmount = getAIDriverControllerKine ().getParameters ().overridedAmountOfBoostAtStart;
		}
	


		// Only the ship the camera follows gets the chase camera, FOV and motion blur references.
		if (World.instance.shipToFollow == worldShipId) {
			chaseCam = ManagerGame.instance.chaseCam;
			chaseCam.init (this, modelWithRoll); 
			cameraFOV =  ManagerGame.instance.chaseCam.GetComponent<CameraFOV>();
			cameraMotionBlur = ManagerGame.instance.cameraMotionBlur;
		}
		canFly = true;



		forceDirectionReplace = false;
		forceUpPositionNextFrame = false;
		ignoreJump = false;
		forceUpdate = true;

		// Physics places the ships on the track in a race, and in qualification only for the
		// player.
		if (ManagerGame.instance.mode == Mode.RACE || (ManagerGame.instance.mode == Mode.QUALIFICATION && isPlayer)) {
			letPhysicPlaceShip ();
		}

		// The player's model sits 0.2 below the body along its up axis and an AI model 0.4, the
		// same offsets FixedUpdate uses, overriding the 0.4 set by putTo.
		Vector3 modelWithoutRollPosition = physicShip.GetComponent<Rigidbody> ().transform.position + physicShip.GetComponent<Rigidbody> ().transform.up * (isPlayer ? -0.2f : -0.4f);
		modelWithoutRoll.transform.position =  modelWithoutRollPosition;
		modelWithoutRoll.transform.rotation = physicShip.GetComponent<Rigidbody> ().transform.rotation;

		if (isPlayer) {
			// Five camera updates let the chase camera settle on the new position before the start
			// camera travel is placed.
			for (int i = 0; i < 5; ++i) {
				chaseCam.updateCam ();
			}
			ManagerGame.instance.chaseCam.gameObject.GetComponent<CameraTravel> ().positionCamStart ();
		}

		forceUpdate = false;

		if (isPlayer) {
			// The player's motor starts at the lowest pitch for its sound index.
			ManagerSound.instance.changePitchMotor (ManagerSound.instance.getMinPitch (SHIP_ASSOCIATED));
		}
	}


	/// <summary>
	/// Runs two ray-movement passes with the step size FixedUpdate uses, so the ship rests on the
	/// track surface before racing starts.
	/// </summary>
	public void letPhysicPlaceShip() {
		// let physic place ships 
			for (int i = 0; i < 2; ++i) {
				physics.applyRayMovements (0.0004f / Time.fixedDeltaTime, false, true);
			}
	}


	public void newLap() {
		// Set when a qualification panel is shown; that blocks the lap timer restart at the end.
		bool qualifShowed = false;

		// New lap, so boosters, nitros and portals may be taken again.
		lastBooster = -1;
		lastNitro = -1;
		lastPortal = -1;


        if (ManagerGame.instance.mode == Mode.QUALIFICATION) {
            ManagerHUD.instance.setActualLapTime(0);
        }

        if (ManagerGame.instance.mode == Mode.RACE) {
			if (World.instance.shipToFollow == worldShipId) {
				ManagerHUD.instance.setLap (getNavigationSystem ().lapNumber, RaceManager.instance.numberOfLaps);
			}
		}

		// Crossing into lapNumber == numberOfLaps is the finish; a player not in first place there
		// fails the achievement tied to winning from the last lap.
		if (getNavigationSystem ().lapNumber == RaceManager.instance.numberOfLaps) {
			if (isPlayer && getNavigationSystem().position != 1) {
				ManagerAch.instance.failAchModeRaceOrLap (ACH._23_Passer_premier_au_dernier_tour_d_une_course_et_la_gagner);
			}
		}

		if (isPlayer) {
			if (getNavigationSystem ().lapNumber > -1) {
				ManagerAch.instance.newLap ();
			}
		}

		// Crossing lap 0 starts the player's race clock.
		if (getNavigationSystem ().lapNumber == 0 && isPlayer) {
			raceStartTime =  Timer.getTime();
		}


		if (getNavigationSystem ().lapNumber > 0) {

			// Truncated to hundredths: 63.4567 becomes 6345 and then 63.45; truncateInt is a
			// float, so the division is not integer division.
			float time = (Timer.getTime () - lapTimeStart);
			float truncateInt = (int)(time * 100);
			time = truncateInt / 100;
		
			// The lapNumber check repeats the enclosing condition, so every completed lap is
			// compared.
			if (time < lapBestTime && getNavigationSystem().lapNumber != 0) {
				lapBestTime = time;
			}

			if (World.instance.shipToFollow == worldShipId) {
			

				if (ManagerGame.instance.mode == Mode.QUALIFICATION) {
                    // timesForQualif is checked from the loosest limit to the strictest. With
                    // limits [60, 65, 70], a time of 63 passes [2] and [1] and gets rank 2, and 72
                    // misses all three and goes to the else branch with rank 4.
                    if (time <= World.instance.raceDifficulty.timesForQualif[2])
                    {
                            int rank = 3;
                            if (time <= World.instance.raceDifficulty.timesForQualif[1])
                            {
                                rank = 2;
                            }
                            if (time <= World.instance.raceDifficulty.timesForQualif[0])
                            {
                                rank = 1;
                            }

							coinsPosition = 0;
							qualifShowed = ManagerUI.instance.showPanelOQualif (rank, coinsPosition,coinsFound,coinsPosition+coinsFound, time,lapBestTime);

					} else {
							coinsPosition = 0;
							qualifShowed = ManagerUI.instance.showPanelOQualif (4, coinsPosition,coinsFound,coinsPosition+coinsFound, time, lapBestTime);
                    }
					// Coins are counted per qualification lap.
					coinsFound = 0;
				}
			}
		}


		// Start of the final lap: the player's music fades out, a final-lap sound plays and the
		// mode's in-game track fades back in.
		if (getNavigationSystem ().lapNumber == RaceManager.instance.numberOfLaps - 1) {

			if (isPlayer) {

				ManagerSound.instance.fadeOutMusic (1);
				ManagerSound.instance.playSound (SoundType.SFX_FINALLAP);

                if (ManagerGame.instance.mode == Mode.QUALIFICATION)
                {
                    ManagerSound.instance.playMusicFadeInAt(MusicType.InGame1, 1, true, 1.0f);
                } else
                {
                    ManagerSound.instance.playMusicFadeInAt(MusicType.InGame2, 1,true, 1.0f);
                }
			}
		} 

		// Finish: the player's total race time is stored, the race is terminated and the AI takes
		// over driving.
		if (getNavigationSystem ().lapNumber == RaceManager.instance.numberOfLaps) {
			
			if (isPlayer) {
				raceTime = Timer.getTime () - raceStartTime;
			}
			finishedRace (World.instance.getTime ());

			if (isPlayer) {
				World.instance.terminateRace ();

				startAutoPilote ();

				
			}
		}

		// RaceManager is told after this ship's own bookkeeping is done.
		RaceManager.instance.newLap (this);

		// When the panel was shown, lapTimeStart keeps its old value here.
		if (!qualifShowed) {
			lapTimeStart = Timer.getTime ();
		}

	}


	/** Indicates that ship is outside the border. */
	public void goingOut() {


		// A ship already being restored ignores further out-of-border reports.
		if (restoringFromOut) {
			return;
		}
		restoringFromOut = true;

		StartCoroutine (goingOutDelayed ());
	}



	/// <summary>
	/// Pauses the follow camera, waits briefly, then restores the ship and allows the next
	/// goingOut.
	/// </summary>
	public IEnumerator goingOutDelayed() {

		// restore position (in road)
		if (World.instance.shipToFollow == worldShipId) {
			chaseCam.pause (true);
		}

		yield return new WaitForSeconds (0.01f);
		restoreFromOut ();
		restoringFromOut = false;
	}


	/// <summary>
	/// Flight stays disabled for 1.5 seconds after a restore.
	/// </summary>
	public IEnumerator repositionDelayed() {
		yield return new WaitForSeconds (1.5f);

		// let fly again
		canFly = true;
	}


	public void restoreFromOut() {

		if (isPlayer) {
			// For the player the HUD is notified through reportBug.
			ManagerHUD.instance.reportBug ();
		}

		// The ship is put back onto the waypoint it is currently heading through, with that
		// waypoint's rotation.
		AIWaypointKine wp = getNavigationSystem ().currentWayPoint;

		controls.steer = 0f;
		controls.accel = 0f;
		controls.boost = false;
		controls.forceBoost = false;
			

		steerAccumulator = 0;
		steerAccumulatorLast = 0;


		putTo (wp.transform.position, wp.transform.rotation);

		if (World.instance.shipToFollow == worldShipId) {
			chaseCam.pause (false);
			chaseCam.doShake (false);
		}

		// Border contact and flying are cleared so the physics treats the ship as freshly on the
		// road.
		physics.collidingWithBorders = false;
		physics.fly (false, false);


		// freeze rigidbody and wait for ray to do the work..
		

		canFly = false;


		// no linear and angular velocities
		physicShip.GetComponent<Rigidbody> ().velocity = new Vector3 (0, 0, 0);
		physicShip.GetComponent<Rigidbody> ().angularVelocity = new Vector3 (0, 0, 0);
		// physics.reset runs after the velocities are zeroed.
		physics.reset ();

		forceDirectionReplace = false;
		// Collisions with other ships stay off until FixedUpdate sees no ship contact, so the ship
		// is not placed inside another one.
		ignoreCollisionWithOtherShips (true);

		forceUpPositionNextFrame = false;

		StartCoroutine(repositionDelayed());

	}



	/// <summary>
	/// The model is placed 0.4 below the body along the rotated up axis; clearing the accumulators
	/// makes rollUpdate draw the ship level.
	/// </summary>
	public void putTo(Vector3 position, Quaternion rotation) {
		modelWithoutRoll.transform.position = position + rotation * Vector3.up * -0.4f;
		modelWithoutRoll.transform.rotation = rotation;
		physicShip.GetComponent<Rigidbody> ().transform.position = position;
		physicShip.GetComponent<Rigidbody> ().transform.rotation = rotation;

		steerAccumulator = 0;
		steerAccumulatorLast = 0;
	}

	/// <summary>
	/// Like restoreFromOut but at a given transform: keeps controls.accel, requests an upward
	/// placement and no model easing on the next frame, and sets observeAI for one second.
	/// </summary>
	public void putToResetAll(Vector3 position, Quaternion rotation) {
		
		putTo (position, rotation);
		physics.collidingWithBorders = false;
		physics.fly (false, false);
		controls.steer = 0f;
		controls.boost = false;
		controls.forceBoost = false;
		steerAccumulator = 0;
		steerAccumulatorLast = 0;

		forceUpPositionNextFrame = true;
		noInterpolationNextFrame = true;

		// no linear and angular velocities
		physicShip.GetComponent<Rigidbody> ().velocity = new Vector3 (0, 0, 0);
		physicShip.GetComponent<Rigidbody> ().angularVelocity = new Vector3 (0, 0, 0);

        observeAI = true;
        StartCoroutine(observeAIStop(1));
	}



    IEnumerator observeAIStop(float delay)
    {
        yield return new WaitForSeconds(delay);
        observeAI = false;
    }


    /// <summary>
    /// Only records the jump; the move happens in the next FixedUpdate after that tick's physics
    /// steps.
    /// </summary>
    public void teleportAt (Portal  from, Portal to) {
		teleportAtProgramFrom = from;
		teleportAtProgramTo = to;
		teleportAtProgram = true;
	}


	public void teleportAtt() {

		Portal from = teleportAtProgramFrom;
		Portal to = teleportAtProgramTo;

		// Disappear sound and particles are played at the entry position before the checks below
		// decide whether the jump happens.
		if (!isPlayer) {
			soundPortalDisappears.transform.position = modelWithRoll.transform.position;
			if (!ManagerSound.instance.noSound && SaveManager.instance.sound) {
				soundPortalDisappears.Play ();
			}
		}

		if (isPlayer) {
			ManagerSound.instance.playSound (SoundType.SFX_PORTAIL,false,false,-1);
			if (SaveManager.instance.vibrations) {
				Handheld.Vibrate ();
			}

			ManagerAch.instance.ach (ACH._12_Prendre_un_portail);
			ManagerAch.instance.tookPortal (from.number);
		}
		if (!isPlayer && ManagerGame.instance.mode == Mode.RACE)  {
			getFxAndLodShip ().playParticlesDisappear (modelWithRoll.transform);
		}


		// Opponents, and a player on autopilot, jump only when their AI driver parameters allow
		// portals.
		if (!isPlayer && !getAIDriverControllerKine ().getParameters ().usePortal) {
			return;
		}

		if (isPlayer && isAutoPilote && !getAIDriverControllerKine ().getParameters ().usePortal) {
			return;
		}

		// The same entry portal number cannot be used twice within a lap.
		if (lastPortal == from.number) {
			return;
		}
		lastPortal = from.number;



		// The velocity is kept in the ship's own frame, while the orientation is carried through
		// the portals: expressed relative to the entry portal, then rebuilt relative to the exit
		// portal. If the exit is turned 90 degrees from the entry, a forward speed of 30 leaves
		// turned 90 degrees with the same 30.
		Vector3 localVelocity =  physicShip.GetComponent<Rigidbody> ().transform.InverseTransformDirection (physicShip.GetComponent<Rigidbody> ().velocity);

		// Rotate the reference frame of the velocity vector
		Vector3 forward = Quaternion.Inverse (from.transform.rotation) * physicShip.GetComponent<Rigidbody> ().transform.forward;
		Vector3 up = Quaternion.Inverse (from.transform.rotation) * physicShip.GetComponent<Rigidbody> ().transform.up;

		Vector3 forward2 = to.transform.rotation * forward;
		Vector3 up2 = to.transform.rotation * up;

		Quaternion rot = Quaternion.LookRotation (forward2, up2);

		controls.steer = 0f;
		controls.accel = 0f;
		controls.boost = false;
		controls.forceBoost = false;

		steerAccumulator = 0;
		steerAccumulatorLast = 0;

		// The body faces the exit's outTransform, while its velocity direction comes from rot.
		putTo (to.outTransform.position, to.outTransform.rotation);

		if (World.instance.shipToFollow == worldShipId) {
			chaseCam.pause (false);
			chaseCam.doShake (false);
		}

		physics.collidingWithBorders = false;
		physics.fly (false, false);
	

		physicShip.GetComponent<Rigidbody> ().velocity =  rot * localVelocity;
		physicShip.GetComponent<Rigidbody>().angularVelocity = new Vector3 (0, 0, 0);
		physics.reset ();

		// Fires the exit waypoint trigger with this ship's collider, as if it had crossed it.
		to.wp.OnTriggerEnter2 (physicShip.GetComponent<Rigidbody>().GetComponent<Collider>());

		// The player's navigation is pointed at the exit's waypoint directly; an AI ship jumps its
		// path index there and advances to the next one.
		if (isPlayer) {
			getNavigationSystem().previousWP = to.newWayPointForAI;
			getNavigationSystem().nextWP = getNavigationSystem().getNextWP (getNavigationSystem().previousWP);
		} else {
			getAIDriverControllerKine().pathWaypointActualNumber = to.newWayPointForAI;
			getAIDriverControllerKine().NextWaypoint();
		}

		forceDirectionReplace = false;
		// The entry portal is hidden and collisions with other ships are off until FixedUpdate
		// sees no ship contact.
		hidePortal (teleportAtProgramFrom);
		ignoreCollisionWithOtherShips (true);
		forceUpPositionNextFrame = true;

		ignoreJumptimeStart = Timer.getTime ();
		ignoreJump = true;

		if (!isPlayer && !ManagerSound.instance.noSound && SaveManager.instance.sound) {
			soundPortal.Play ();
		}
		if (isPlayer) {

			// The camera is settled on the new position, faded from white and its FOV restarted
			// from 75 toward 75 + 75 * speed / 120; at speed 60 the target is 112.5 and the third
			// argument 0.8.
			for (int i = 0; i < 5; ++i) {
				chaseCam.updateCam ();
			}

			getFxAndLodShip ().cameraFadeFromWhite ();

			World.instance.player.cameraFOV.Init (75, 75 + 75 * physics.getLinearVelocity () / getMaxSpeed (), 1.6f * physics.getLinearVelocity () / getMaxSpeed (), true);

		}

		if (!isPlayer && ManagerGame.instance.mode == Mode.RACE)  {
			getFxAndLodShip ().playParticlesAppear (modelWithRoll.transform);
		}
	}






	/// <summary>
	/// Toggles the collision pair between this ship and every other ship in World.instance.ships,
	/// skipping itself.
	/// </summary>
	public void ignoreCollisionWithOtherShips (bool ignore) {

		ignoringCollisionsWithOtherShips = ignore;

		foreach (Ship s in World.instance.ships) {
			if (s != this) {
				Physics.IgnoreCollision (physicShip.GetComponent<Collider> (), s.physicShip.GetComponent<Collider> (), ignore);
			}
		}
	}


	/// <summary>
	/// Same toggle after a delay, but it leaves ignoringCollisionsWithOtherShips unchanged.
	/// </summary>
	public IEnumerator ignoreCollisionsWithOtherShips (bool ignore, float delay) {
		yield return new WaitForSeconds (delay);
		foreach (Ship s in World.instance.ships) {
			if (s != this) {
				Physics.IgnoreCollision (physicShip.GetComponent<Collider> (), s.physicShip.GetComponent<Collider> (), ignore);
			}
		}
	}		

	/// <summary>
	/// The NavigationSystem is disabled yet still handed to initAutoPilote; autoPilote must be set
	/// before that call.
	/// </summary>
	public void startAutoPilote() {

		isAutoPilote = true;
		GetComponent<NavigationSystem>().enabled = false;
		GetComponent<AIDriverControllerKine> ().autoPilote = true; // otherwise, initAutopilote reinit everything !!!
		GetComponent<AIDriverControllerKine> ().initAutoPilote (GetComponent<NavigationSystem> ());
		GetComponent<AIDriverControllerKine> ().enabled = true;

	}




	/// <summary>
	/// Both copies stay still inside a dead band around the player's speed: the first when within
	/// +0.3/-0.1, so with speed 50 a copy at 50.2 does not move.
	/// </summary>
	public void delayVelocityForMotor () {

		if (delayedVelocityForMotor > World.instance.player.physics.getLinearVelocity () + delayedVelocityForMotorStepDecrease) {
			delayedVelocityForMotor -= delayedVelocityForMotorStepDecrease;
		} else if (delayedVelocityForMotor < World.instance.player.physics.getLinearVelocity () - delayedVelocityForMotorStepIncrease) {
			delayedVelocityForMotor += delayedVelocityForMotorStepIncrease;
		}


		if (delayedVelocityForMotor2 > World.instance.player.physics.getLinearVelocity () + delayedVelocityForMotorStepForDecrease2) {
			delayedVelocityForMotor2 -= delayedVelocityForMotorStepForDecrease2;
		} else if (delayedVelocityForMotor2 < World.instance.player.physics.getLinearVelocity () - delayedVelocityForMotorStepForIncrease2) {
			delayedVelocityForMotor2 += delayedVelocityForMotorStepForIncrease2;
		}
	}


	/// <summary>
	/// Records the start time and the current acceleration factor so it can be restored.
	/// </summary>
	void StartWaitForPlayerAtStart() {

		waitForPlayerAtStartTimeStart = Timer.getTime ();
		waitForPlayerAtStart = true;

		oldAccelerationFactor = getParameters ().accelerationFactor;
	}


	/// <summary>
	/// During the hold, an AI ship in first or second place halves its acceleration while the
	/// player is below third, e.g. 10 becomes 5; otherwise the saved value is used. After the delay
	/// the value is restored for good.
	/// </summary>
	void waitForPlayerAtStartUpdate() {

		if (Timer.getTime () - waitForPlayerAtStartTimeStart > waitForPlayerAtStartDELAY) {
			waitForPlayerAtStart = false;
			getParameters ().accelerationFactor = oldAccelerationFactor;
			waitForPlayerAtStartDone = true;
		}  else {
			if (World.instance.player.getNavigationSystem ().position > 3 && getNavigationSystem().position < 3) {
				getParameters ().accelerationFactor = oldAccelerationFactor / 2;
			} else {
				getParameters ().accelerationFactor = oldAccelerationFactor;
			}
		}

	}


	void Update ()
	{

		// The player's motor starts through ManagerSound; an opponent's motor fades in over one
		// unit when sound is on.
		if (firstUpdate) {
			if (isPlayer) {
				ManagerSound.instance.playMotor (SHIP_ASSOCIATED, 1);
			} else {
				if (SaveManager.instance.sound) {
					SoundFadeIn fadeIn = soundMotorOpponent.gameObject.AddComponent<SoundFadeIn>();
					fadeIn.Init (1);
				}
			}
			firstUpdate = false;
		}

		if (!isPlayer) {
			if (physics.getLinearVelocity() > Portal.speedPortal) {
				lastTimeSpeedForPortal = Timer.getTime ();
			}
		}

		getFxAndLodShip ().putShadowAt(Vector3.zero, Quaternion.identity);

		if (isPlayer && ManagerVars.instance.useParticlesOnCar && getFxAndLodShip ().particlesCar != null) {
			// Player speed drives the car particles: at speed 36 the count is 200 and the start
			// speed -18.
			getFxAndLodShip ().particlesCar.GetComponent<ParticleSystem> ().maxParticles = (int)(100 * physics.getLinearVelocity () / 18);
			getFxAndLodShip ().particlesCar.GetComponent<ParticleSystem> ().startSpeed = -physics.getLinearVelocity () / 2;
		}


            // Before lap 0 the followed ship's HUD timer shows zero.
            if (World.instance.shipToFollow == worldShipId) {
            if (getNavigationSystem ().lapNumber < 0) {
				ManagerHUD.instance.setActualLapTime (0);
			}
		}

        

        // Work above this point runs every frame; below it only during the race phase, or during
        // reset, and not while paused.
        if (!World.instance.isRacePhase () && !forceUpdate) {
			return;
		}

		if (ManagerGame.instance.PAUSED) {
			return;
		}

		if (World.instance.shipToFollow == worldShipId) {
			if (getNavigationSystem ().lapNumber >= 0) {

				float time = 0;

				// Qualification shows time since the lap started, a race time since the race
				// started, truncated to hundredths.
				if (ManagerGame.instance.mode == Mode.QUALIFICATION) {
					time = (Timer.getTime () - lapTimeStart);
				}
				else {
					time = (Timer.getTime () - raceStartTime);
				}
				float truncateInt2 = (int)(time * 100);
				time = truncateInt2 / 100;


				ManagerHUD.instance.setActualLapTime (time);
			}
		}

		// intitial start
		if (!waitForPlayerAtStart && !waitForPlayerAtStartDone && !isPlayer && ManagerGame.instance.mode == Mode.RACE && ManagerGame.instance.playerPosition < 3) {
			StartWaitForPlayerAtStart ();
		}

		if (!isPlayer && waitForPlayerAtStart) {
			waitForPlayerAtStartUpdate ();
		}
		delayVelocityForMotor ();

		if (isPlayer) {
			// The player's pitch follows the coarse lagged speed, an opponent's the fine one, both
			// divided by the ship's speedFactor.
			ManagerSound.instance.changePitchMotor (delayedVelocityForMotor2 / getParameters ().speedFactor ,SHIP_ASSOCIATED);
		} else {
			if (ManagerGame.instance.motorOpponent && SaveManager.instance.sound) {
				soundMotorOpponent.pitch =
					ManagerSound.instance.getPitch (delayedVelocityForMotor / getParameters ().speedFactor, SHIP_ASSOCIATED);
			}
		}
	}
	public void playSoundOpponent() {
		// Plays at most once per soundOpponentDELAY and only when sound is enabled.
		if (SaveManager.instance.sound &&  Timer.getTime() - soundOpponentLastTime > soundOpponentDELAY) {
			soundOpponentLastTime = Timer.getTime ();
			if (!ManagerSound.instance.noSound && SaveManager.instance.sound) {
				soundCollisionOpponent.Play ();
			}
		}
	}

	private void rollUpdate() {

		Quaternion rotationRoll1 = Quaternion.identity; 
		Quaternion rotationRoll2 = Quaternion.identity; 
		Quaternion rotationRoll = Quaternion.identity; 


		float newControlZ1 = getParameters ().visual_maxRoll * Mathf.PI * (Mathf.Abs(steerAccumulatorLast) > 2 ? steerAccumulatorLast: 0) ;
		float newControlZ2 = getParameters ().visual_maxRoll * Mathf.PI * (Mathf.Abs(steerAccumulator) > 2 ? steerAccumulator : 0) ;

		// Roll in degrees is visual_maxRoll * PI * accumulator, clamped to ±90; with
		// visual_maxRoll 0.5 and an accumulator of 20 that is about 31.4 degrees. Last and current
		// values are averaged by Slerp at 0.5.
		newControlZ1 = getParameters ().visual_maxRoll * Mathf.PI * steerAccumulatorLast; 
		newControlZ2 = getParameters ().visual_maxRoll * Mathf.PI * steerAccumulator;

		float max = 90;
	
		if (newControlZ1 > 0) {
			newControlZ1 = Mathf.Min (max, newControlZ1);
		} else {
			newControlZ1 = Mathf.Max (-max, newControlZ1);
		}
		if (newControlZ2 > 0) {
			newControlZ2 = Mathf.Min (max, newControlZ2);
		} else {
			newControlZ2 = Mathf.Max (-max, newControlZ2);
		}


		rotationRoll1 = Quaternion.AngleAxis(newControlZ1, Vector3.forward);
		rotationRoll2 = Quaternion.AngleAxis(newControlZ2, Vector3.forward);

		rotationRoll = Quaternion.Slerp (rotationRoll1, rotationRoll2, 0.5f);


		modelWithRoll.transform.localRotation = rotationRoll;
	}


	public void stop(bool stop) {
		if (stop) {
			stopped = true;
		} else {
			stopped = false;
		}
	}



	void FixedUpdate ()
	{

		// Same gating as Update: not outside the race phase unless reset forces it, and not while
		// paused.
		if (!World.instance.isRacePhase () && !forceUpdate) {
			return;
		}

		if (ManagerGame.instance.PAUSED) {
			return;
		}

		if (stopped) {
			physicShip.GetComponent<Rigidbody> ().angularVelocity = new Vector3 (0, 0, 0);
			physicShip.GetComponent<Rigidbody> ().velocity = new Vector3 (0, 0, 0);
			if (World.instance.shipToFollow == worldShipId) {
				chaseCam.updateCam ();
			}
			return;
		}

		// Collisions ignored after a restore or portal are turned back on once the ship touches no
		// other ship.
		if (!physics.collidingWithShip ) {
			if (ignoringCollisionsWithOtherShips) {
				ignoreCollisionWithOtherShips (false);
			}
		}

		// Each tick: clear velocities, apply steering, acceleration and boost, run the ray
		// movement, then the pre-physics step.
		physics.resetVelocities ();

		updatePhysics (0.0004f / Time.fixedDeltaTime);			
		physics.applyRayMovements (0.0004f / Time.fixedDeltaTime, false, false);
		physics.prePhysicsTick (0.0004f / Time.fixedDeltaTime);

		// interpolate model 
			Vector3 modelWithoutRollPosition = physicShip.GetComponent<Rigidbody> ().transform.position + physicShip.GetComponent<Rigidbody> ().transform.up * (isPlayer ? -0.2f : -0.4f);
			modelWithoutRoll.transform.position =  interpolatePosition(modelWithoutRoll.transform.position, modelWithoutRollPosition);
			modelWithoutRoll.transform.rotation =  interpolateRotation(modelWithoutRoll.transform.rotation, physicShip.GetComponent<Rigidbody> ().transform.rotation);

		rollUpdate();


		if (isPlayer) {
			chaseCam.updateCam ();
			ManagerHUD.instance.setSpeed (physics.getLinearVelocity ());
			if (ManagerGame.instance.mode == Mode.RACE && !World.instance.raceTerminated) {
				ManagerHUD.instance.setPosition (getNavigationSystem ().position);
			}
		}
	
		// Direction forcing is skipped on the tick a portal jump is pending, and runs in replace
		// mode once forceDirection has requested it.
		if (getParameters ().forceDirection) {

			if (!teleportAtProgram) {
				if (forceDirectionReplace) {
					forceDirectionReplacing();
				} else {
					forceDirection ();
				}
			}
		}

		// The jump runs after this tick's movement, then its request is cleared.
		if (teleportAtProgram) {
			teleportAtt ();
			teleportAtProgram = false;
		}
			
		if (ignoreJump) {
			if (Timer.getTime () - ignoreJumptimeStart > ignoreJumpDELAY) {
				ignoreJump = false;
			}
		}
	}



	public Quaternion interpolateRotation(Quaternion from, Quaternion to) {
		// The factor used is 0.2 for the player and 1.0 for AI, so AI models snap to the body
		// rotation.
		float newJuiciness = Time.deltaTime / 0.016666668f * (isPlayer ? 0.2f : 0.5f);
		newJuiciness = isPlayer ? 0.2f : 1.0f;

		return Quaternion.Slerp (from, to, newJuiciness);
	}



	public Vector3 interpolatePosition(Vector3 from, Vector3 to) {
		// The factor used is 0.6 for the player and 1.0 for AI; from 0 to 10 the player model
		// moves to 6.
		float newJuiciness = Time.deltaTime / 0.016666668f * (isPlayer ? 0.6f : 0.6f);
		newJuiciness = isPlayer ? 0.6f : 1.0f;
		return Vector3.Lerp (from, to, newJuiciness);
	}








	public void addBoost(float boost) {

		// A player owning the bought boost item gains 20% more: 0.5 becomes 0.6.
		if (isPlayer && ManagerInApp.instance.isBought (ShopItm.BONUS_BOOST_START)) {
			boostAmount += boost * 1.2f;
		} else {
			boostAmount += boost;
		}


		// Capped at 1 unless FAKEBOOST is set; reaching exactly 1 gives the player an achievement.
		if (!getParameters().FAKEBOOST && boostAmount > 1f) {
			boostAmount = 1f;
		}
		if (boostAmount == 1 & isPlayer) {
			ManagerAch.instance.ach (ACH._15_Remplir_entierement_la_barre_de_boost);
		}
	}


	public void showPortal(Portal portal) {
		this.portal = portal;
		portalEnabled = true;
	}


	/// <summary>
	/// With no portal stored it only stores the given one; otherwise the player's previously shown
	/// portal is deactivated before the given one replaces it.
	/// </summary>
	public void hidePortal(Portal portal) {
		portalEnabled = false;
		if (this.portal == null) {
			this.portal = portal;
			return;
		}

		if (isPlayer) {
            this.portal.deActivate(true,true);
		}

		this.portal = portal;
	}

	private void boostAddEffect() {
	}




	public void takeABoost(bool fromBooster = true) {

		// Opponents get no boost in qualification.
		if (!isPlayer && ManagerGame.instance.mode == Mode.QUALIFICATION) {
			return;
		}

		if (isPlayer) {
			if (SaveManager.instance.vibrations) {
				Handheld.Vibrate ();
			}
		}
		// A track booster uses boostFactorBooster and widens the player's FOV to 90; the other
		// path uses boostFactorNitro and fails the player's no-boost achievement.
		if (fromBooster) {
			physics.accelerate (getParameters().boostFactorBooster, 0.0004f / Time.fixedDeltaTime);
			physics.applyAccelerating (0.0004f / Time.fixedDeltaTime, true);
			if (isPlayer) {
				cameraFOV.InitBooster (ManagerGame.instance.gameFOV, 90, 0.7f, 0.15f);
				if (SaveManager.instance.vibrations) {
					Handheld.Vibrate ();
				}
			}

			getFxAndLodShip ().boostEffect (true);
			getFxAndLodShip ().noMoreBoostEffect (2);
		} else {
			if (isPlayer) {
				ManagerAch.instance.failAchModeRaceOrLap (ACH._25_Finir_une_course_sans_utiliser_de_boost);
			}

			physics.accelerate (getParameters ().boostFactorNitro, 0.0004f / Time.fixedDeltaTime);
			physics.applyAccelerating (0.0004f / Time.fixedDeltaTime, true);
		}
	}


	public int getWorldShipId() {
		return worldShipId;
	}

	public void setWorldShipId(int n) {
		worldShipId = n;
	}


	/// <summary>
	/// Constant used to scale the FOV after a portal jump.
	/// </summary>
	public float getMaxSpeed() {
		return 120;
	}




	/** Get directed angle of the yaw of this vector */
	public static float getRoll (Vector3 vector)
	{
		return Mathf.Atan2(vector.x, vector.z);
	}




	/// <summary>
	/// Allows any steering unless the parameter check is on and forceDirectionFromWP is set. Track
	/// direction comes from spline points five ahead minus five behind, turned into ship space.
	/// With a 30 degree limit and the track 40 degrees to the positive side, positive steering
	/// returns false and negative steering true.
	/// </summary>
	private bool checkDirectionAutorized (float steeringValue) {

		if (!getParameters().checkDirectionAutorized || !forceDirectionFromWP) {
			return true;
		}

		float turnMax = getParameters().checkDirectionAutorizedAngleMaxDeg;


		Vector3 dirGlobal = Track.instance.wayPointCurves [0].GetComponents<SplinePath> () [0].sequence [getNavigationSystem ().getWPPlus (5)]
		                                                                                                - Track.instance.wayPointCurves [0].GetComponents<SplinePath> () [0].sequence [getNavigationSystem ().getWPPlus (-5)];


		Vector3 dirLocal = Quaternion.Inverse (getRotation ()) * dirGlobal;

		float angle = getRoll (dirLocal);
		if (angle > Mathf.PI) {
			angle = angle - 2 * Mathf.PI;
		}
		if (angle < -Mathf.PI) {
			angle = angle + 2 * Mathf.PI;
		}

		if ( (angle > turnMax * Mathf.Deg2Rad && steeringValue > 0 ) ||  (angle < - turnMax * Mathf.Deg2Rad && steeringValue < 0 )) {
			return false;
		}
		return true;

	}

	/// <summary>
	/// Uses checkDirectionAutorizedAnglePut as limit; while the track direction lies beyond it,
	/// each tick stops the body and adds a fixed yaw torque of 5000 toward the limit, and once
	/// inside it replace mode ends.
	/// </summary>
	private void forceDirectionReplacing () {

		float turnMax = getParameters(). checkDirectionAutorizedAnglePut * Mathf.Deg2Rad;


		Vector3 dirGlobal = Track.instance.wayPointCurves [0].GetComponents<SplinePath> () [0].sequence [getNavigationSystem ().getWPPlus (5)]
		                                                                                                - Track.instance.wayPointCurves [0].GetComponents<SplinePath> () [0].sequence [getNavigationSystem ().getWPPlus (-5)];


		Vector3 dirLocal = Quaternion.Inverse (getRotation ()) * dirGlobal;
		float angle = getRoll (dirLocal);
		if (angle > Mathf.PI) {
			angle = angle - 2 * Mathf.PI;
		}
		if (angle < -Mathf.PI) {
			angle = angle + 2 * Mathf.PI;
		}


		float turnForced = 0;
		if (angle > turnMax) {
			turnForced = turnMax - angle;
		}
		if (angle < -turnMax) {
			turnForced = -turnMax - angle;
		}

		if (turnForced > Mathf.PI) {
			turnForced = turnForced - 2 * Mathf.PI;
		}
		if (turnForced < -Mathf.PI) {
			turnForced = turnForced + 2 * Mathf.PI;
		}

		if (angle > turnMax) {
		
			Debug.Log ("FORCEDIRECTION +!! angle=" + angle*Mathf.Rad2Deg + " forced turn=" + (turnMax - angle));
			physicShip.GetComponent<Rigidbody>().velocity = new Vector3 (0, 0, 0);
			physicShip.GetComponent<Rigidbody>().angularVelocity = new Vector3 (0, 0, 0);
			physicShip.GetComponent<Rigidbody>().AddRelativeTorque (new Vector3 (0, 5000, 0));
		} else if (angle<  -turnMax) {
			physicShip.GetComponent<Rigidbody>().velocity = new Vector3 (0, 0, 0);
			physicShip.GetComponent<Rigidbody>().angularVelocity = new Vector3 (0, 0, 0);
			physicShip.GetComponent<Rigidbody> ().AddRelativeTorque (new Vector3 (0, -5000, 0)); 
		} else {
			forceDirectionReplace = false;
		}	
	}

	/// <summary>
	/// Beyond checkDirectionAutorizedAngleMaxDeg, yaw rate that turns further out is cancelled; the
	/// limit widens to 75 degrees on tremplins or while flying.
	/// </summary>
	private void forceDirection () {


		float turnMax = getParameters().checkDirectionAutorizedAngleMaxDeg * Mathf.Deg2Rad;


		Vector3 dirGlobal = Track.instance.wayPointCurves [0].GetComponents<SplinePath> () [0].sequence [getNavigationSystem ().getWPPlus (5)]
			- Track.instance.wayPointCurves [0].GetComponents<SplinePath> () [0].sequence [getNavigationSystem ().getWPPlus (-5)];


		Vector3 dirLocal = Quaternion.Inverse (getRotation ()) * dirGlobal;
		Vector3 angularSpeedLocal = physics.getAngularVelocityLocal ();
		float angle = getRoll (dirLocal);


		if (physics.onTremplins || physics.flying) {
			 turnMax = 75 * Mathf.Deg2Rad;
		}

			if ((angle > turnMax && angularSpeedLocal.y > 0)  || (angle < -turnMax && angularSpeedLocal.y < 0) ) {
				angularSpeedLocal.y = 0;
				physics.setAngularVelocityFromLocal (angularSpeedLocal);
			}

		// Going past the limit switches the next ticks to forceDirectionReplacing when
		// forceDirectionFromWP is set.
		if (angle > turnMax || angle < -turnMax) {
			if (forceDirectionFromWP) {
				forceDirectionReplace = true;
			}
			Debug.Log ("FORCEDIRECTION");
		}
	}


	private void respawnRightDirection() {

		restoreFromOut ();
	}





	private void updatePhysics(float tpf) {

		// The steer factor grows with the accumulator up to half of steerAccumulatorStepsMax: with
		// a max of 20 and an accumulator of 5 it is 0.5 times steerAccumulatorGiveRatioOnOne; zero
		// becomes 0.5 so the first input still steers.
		float actualSteerFactor = Mathf.Min (getParameters ().steerAccumulatorStepsMax / 2, Mathf.Abs (steerAccumulator)) / (getParameters ().steerAccumulatorStepsMax / 2) * getParameters ().steerAccumulatorGiveRatioOnOne;
		if (actualSteerFactor == 0) {
			actualSteerFactor = 0.5f;
		}

		float steeringValue = controls.steer * getParameters ().getMaxSteerAngle (physics.getLinearVelocity ()) * actualSteerFactor;
		// Touching a border on the ground adds a fixed push in the steering direction; flying
		// replaces the whole value with steerFactorFlying.
		if (!physics.flying && physics.collidingWithBorders && controls.steer != 0) {
			
			steeringValue += Mathf.Sign (controls.steer) * getParameters ().steerAddWhenColliding;
		}
		if (physics.flying) {
			steeringValue = controls.steer * getParameters ().steerFactorFlying;
		}

		bool canTurn = checkDirectionAutorized (steeringValue);

		// just for anim wheel rolling
		steerAccumulatorLast = steerAccumulator;

		// Input against the accumulated side unwinds it by 0.5 per tick instead of reversing at
		// once.
		if (controls.steer > 0 && steerAccumulator < 0) {
			steerAccumulator += 0.5f; // how fast it goes out of steering effect

		}  else if (controls.steer < 0 && steerAccumulator > 0) {
			steerAccumulator -= 0.5f; // how fast it goes out of steering effect
		} else if (controls.steer == 0 || ((!isPlayer || isAutoPilote) && Mathf.Abs(controls.steer) < 0.25f ) ) {

			if (InputManager.getInstance ().getInputDevice ().getType () == DeviceTypee.DT_GYRO) {
				steerAccumulator = 0;
				steerAccumulatorLast = 0;
			} else {
				if (steerAccumulator > 0) {
					steerAccumulator -= 0.5f; // how fast it goes out of steering effect
				}
				if (steerAccumulator < 0) {
					steerAccumulator += 0.5f; // how fast it goes out of steering effect
				}

			}
		} else {
			if (canTurn) {
				steerAccumulator += controls.steer;
			}
		}
		// The accumulator stays within ±20.
		if (steerAccumulator > 20) {
			steerAccumulator = 20;
		} 
		if (steerAccumulator < -20) {
			steerAccumulator = -20;
		} 

		if (canTurn && !forceDirectionReplace) {
			physics.steer (steeringValue, 0f);
		}
		if (controls.brake) {
			physics.brake ();	
		}

		// Drive falls off with speed: at speed 100 the factor is exp(-0.1), about 0.905.
		float accelerationFactor = controls.accel * getParameters ().accelerationFactor * Mathf.Exp (0.001f * -physics.getLinearVelocity ());


		if (!controls.brake) {
			physics.accelerate (accelerationFactor, tpf);
		} else {
			physics.accelerate (0, tpf);
		}

		// The player boosts while holding boost with more than 0.01 left and not flying; an AI
		// forceBoost fires once when neither flying nor on tremplins.
		if ((controls.boost && !physics.flying && boostAmount > 0.01f) || ((!isPlayer && controls.forceBoost) && !physics.flying && !physics.onTremplins)) {

			takeABoost (false);
			if (controls.forceBoost && !isPlayer) {
				controls.forceBoost = false;
			} else {
				// Each boosting tick drains 0.02, so a full bar lasts 50 ticks; the effect
				// restarts after a gap over 0.15 and the sound after a gap over 0.1.
				boostAmount -= 0.02f;
			}
			if (!lastBoostNow  && Timer.getTime () - lastTimeBoost > 0.15f) {
				getFxAndLodShip ().boostEffect (true);
			}

			if (isPlayer) {
				cameraFOV.InitUseBoost (Camera.main.fieldOfView, 90, 0.15f);
			}

			if (isPlayer && Timer.getTime () - lastTimeBoost > 0.1f) {
				ManagerSound.instance.playSound (SoundType.SFX_USEBOOST,false,false,-1);
			}
			lastTimeBoost = Timer.getTime ();

			if (boostAmount < 0) {
				boostAmount = 0;
			}
			boostNow = true;
		} else {

			boostNow = false;
		}

		// When the player's boost ends, the FOV returns to the game FOV and the boost effect
		// stops.
		if (isPlayer && lastBoostNow && !boostNow) {

			cameraFOV.InitUseBoost (90, ManagerGame.instance.gameFOV, 0.55f,false);
			getFxAndLodShip ().boostEffect (false);
		}
		lastBoostNow = boostNow;


	}

	public void finishedRace(float time) {

	}

	/// <summary>
	/// The same obstacle is ignored; a new one arms boWillGainBoost with its amount, which border
	/// contact clears.
	/// </summary>
	public void setBoostObstacle (BoostObstacle bo) {
		if (bo == this.bo) {
			return;
		}
		this.bo = bo;
		boWillGainBoost = true;
		boWillGainBoostAmount = bo.boostAmount;
	}

	public void removeBoostObstacle (BoostObstacle bo) {
		if (this.bo == null) {
			return;
		}
	this.bo = null;
	}




	public bool lastBoostNow = false;
	public float lastTimeBoost;
	public BoostObstacle bo;
	public bool boWillGainBoost;
	public float boWillGainBoostAmount;
	/// <summary>
	/// Previous tick's accumulator, kept for the roll average in rollUpdate.
	/// </summary>
	private float steerAccumulatorLast;
	/// <summary>
	/// Built up by steering input in updatePhysics, within ±20.
	/// </summary>
	public float steerAccumulator = 0;
	public bool forceDirectionFromWP;
	public bool forceDirectionReplace;
	public float accumulatorSteer = 0f;
	private bool accumulatorSteerRight;
	public bool boostNow;
	public float boostAmount;
	private bool stopFrottementCoRoutine = false;

	public bool waitForOnRoad = false;



	public void onCollisionBordersEnter(bool right) {

		if (isPlayer) {
			if (SaveManager.instance.vibrations) {
				Handheld.Vibrate ();
			}
		}

		boWillGainBoost = false;
		if (isPlayer) {
			// If a delayed sound stop is pending it is cancelled and the rub sound replayed on
			// channel 3, panned to the hit side; both start and stop use the string name, which
			// StopCoroutine needs.
			if (stopFrottementCoRoutine) {
				StopCoroutine ("stopFrottementSound");
				stopFrottementCoRoutine = false;
				ManagerSound.instance.playSound (SoundType.SFX_FROTTEMENT,right ? 0.5f : -0.5f , 3);
			} else {
				ManagerSound.instance.playSound (SoundType.SFX_FROTTEMENT,false, true, 3);
			}
			getFxAndLodShip ().onCollisionBordersEnter (right);
		}

		// Any border touch fails the player's per-lap and full-race border achievements.
		if (isPlayer) {
			ManagerAch.instance.failAchModeRaceOrLap (ACH._16_Ne_pas_toucher_les_bords_pendant_un_tour);
			ManagerAch.instance.failAchModeRaceOrLap (ACH._17_Ne_pas_toucher_les_bords_de_la_piste_pendant_une_course_complete);
		}

	}

	public void onCollisionBordersStay(Vector3 position) {
	}






	/// <summary>
	/// The rub sound ends 0.5 seconds later unless another border contact cancels the stop.
	/// </summary>
	public void onCollisionBordersExit() {

		if (isPlayer) {
			StartCoroutine ("stopFrottementSound");
			getFxAndLodShip ().onCollisionBordersExit ();
		}
	}

	private IEnumerator stopFrottementSound() {
		stopFrottementCoRoutine = true;
		yield return new WaitForSeconds(0.5f);
		ManagerSound.instance.stopSound(3);
		stopFrottementCoRoutine = false;
	}


	/// <summary>
	/// Player only; the down-collision effect switches off after 0.35 seconds.
	/// </summary>
	public void startCollisionDown() {
		if (!isPlayer) {
			return;
		}
					

		getFxAndLodShip ().onCollisionDown (true);
		StartCoroutine (stopCollisionDown (0.35f));
	}


	private IEnumerator stopCollisionDown(float delay) {
		yield return new WaitForSeconds(delay);
		getFxAndLodShip ().onCollisionDown (false);


	}


	/// <summary>
	/// Particles sit at the contact point, facing from it toward the ship's body position.
	/// </summary>
	void putParticlesCollisionOpp(ContactPoint contact) {
		if (!isPlayer) {
			return;
		}
		Vector3 newPoint = contact.point - getPosition ();
		Vector3 newPoint2 = modelWithRoll.transform.position + newPoint;

		newPoint2 = contact.point;

		Quaternion quart = Quaternion.LookRotation (getPosition() - newPoint2, physicShip.transform.up);
		if (isPlayer) {
			if (SaveManager.instance.vibrations) {
				Handheld.Vibrate ();
			}
		}

		getFxAndLodShip ().addParticlesCollisionPlayerOpp (newPoint2, quart);
	}

	/// <summary>
	/// Same particles as the stay handler; in qualification any contact fails the player's
	/// no-contact achievement.
	/// </summary>
	public void onCollisionWithOppEnter(ContactPoint contact) {

		if (!isPlayer) {
			return;
		}
		Vector3 newPoint = contact.point - getPosition ();
		Vector3 newPoint2 = modelWithRoll.transform.position + newPoint;

		newPoint2 = contact.point;

		Quaternion quart = Quaternion.LookRotation (getPosition() - newPoint2, physicShip.transform.up);
		if (isPlayer) {
			if (SaveManager.instance.vibrations) {
				Handheld.Vibrate ();
			}
		}

		getFxAndLodShip ().addParticlesCollisionPlayerOpp (newPoint2, quart);
		if (ManagerGame.instance.mode == Mode.QUALIFICATION) {
			ManagerAch.instance.failAchModeRaceOrLap (ACH._18_Ne_pas_toucher_les_autres_voitures_pendant_un_tour_de_qualif);
		}

	}


	public void onCollisionWithOppStay(ContactPoint contact) {
		putParticlesCollisionOpp (contact);
	}

	public void onCollisionWithOppExit() {
		getFxAndLodShip ().deActivateParticlesCollisionPlayerOpp ();
	}




	/// <summary>
	/// Hides model and shadow and marks the ship as waiting to be back on the road.
	/// </summary>
	public void deactivateVisualTillOnRoad() {

		waitForOnRoad = true;

		deactivateVisual (true);
	}

	public void deactivateVisual(bool deactivate) {

		if (deactivate) {
			modelWithoutRoll.SetActive(false);
			getFxAndLodShip().shadow.SetActive (false);
		} else {
			modelWithoutRoll.SetActive(true);
			getFxAndLodShip().shadow.SetActive (true);
		}
	}



}
