/*
 * Drives an AI racing ship along spline paths on top of NavigationSystem. Each Update advances
 * waypoints, picks a steering target (the chased player in debug mode, a nearby bonus, or a point
 * blended between the path's left and right lines), turns it into steerInput, decides boosts and
 * whether to brake for the player, then writes the result into the ship's controls. Obstacle
 * avoidance and bonus searches run only on frames where the world's turnstile id equals this
 * ship's id. Methods reading getParameters() need setDiff to have run, or they dereference null.
 * In qualification the ship is teleported ahead of the player when it falls too far behind.
 */
using UnityEngine;

public class AIDriverControllerKine : NavigationSystem {

	/// <summary>
	/// Set by setDiff; AUTOPILOTE and QUALIF make Update apply steering even when
	/// keepInStraightLine is true.
	/// </summary>
	public Difficulty AIDifficulty;

	public enum DriveMode {
		OneWay,
		Laps
	}

	public enum SteeringMode {
		Cautious,
		Tough
	}

	[HideInInspector]
	public float steerAngle = 20.0f;

	public float hsSteerAngle = 5.0f;
	public float steeringSpeed = 100.0f;
	public bool keepInStraightLine = true;
	public bool useObstacleAvoidance = true;

	
	/// <summary>
	/// A per-ship clone from setDiff, so per-ship changes such as bonusPortalAlways stay on this
	/// copy.
	/// </summary>
	private AIParameters AIParameters;
	
	/// <summary>
	/// Only 0 or 1; Update turns 1 into zero throttle plus brake.
	/// </summary>
	public float brakeInput = 0.0f;
	public float steerInput = 0.0f;
	/// <summary>
	/// Rounded Rigidbody speed, refreshed only in handleAcceleration.
	/// </summary>
	private float m_currentSpeed = 0.0f;
	public bool waitForPlayer = false;
	[HideInInspector]
	public float currentAngle = 0.0f;
	public float m_targetAngle = 0.0f;
	[HideInInspector]
	public float aiSteerAngle = 0.0f;
	
	
	public Transform viewPoint = null;
	public bool ignoreWaypointsForObstacleAvoidanceControl = false;
	public SteeringMode steeringMode;

	public GameObject viewPointLeftGO;
	public GameObject viewPointRightGO;
	private float m_obstacleAvoidanceWidth;
	private float currentWaitTimeToSwitchBackToWpMode = 0;
	private float defaultWaitTimeToSwitchBackToWpMode = 5;

	private GameObject physicShip;

	private int countAI = 0;

	public AIParameters getParameters() {
		return AIParameters;
	}
	
	/// <summary>
	/// Caches the physics object whose Rigidbody transform is the frame for every local-space angle
	/// and linecast here.
	/// </summary>
	void Awake () {
		
		physicShip = ship.physicShip;
	}
	
	/// <summary>
	/// Maps each Difficulty to index 0–5 of World.instance.AIParams; a value outside these six
	/// cases leaves _AIParameters null and the parenting line throws.
	/// </summary>
	public void setDiff(Difficulty wantedDiff) {
		
		GameObject _AIParameters = null;

		switch ( wantedDiff )
		{
		case Difficulty.QUALIF :
			_AIParameters = Instantiate(World.instance.AIParams[0]);
			break;
		case Difficulty.EASY :
			_AIParameters = Instantiate(World.instance.AIParams[1]);
			break;
		case Difficulty.MEDIUM :
			_AIParameters = Instantiate(World.instance.AIParams[2]);
			break;
		case Difficulty.HARD :
			_AIParameters = Instantiate(World.instance.AIParams[3]);
			break;
		case Difficulty.NIGHTMARE :
			_AIParameters = Instantiate(World.instance.AIParams[4]);
			break;
		case Difficulty.AUTOPILOTE :
			_AIParameters = Instantiate(World.instance.AIParams[5]);
			break;
		}

		_AIParameters.transform.parent = this.transform;
		AIParameters = _AIParameters.GetComponent<AIParameters>();
		AIDifficulty = wantedDiff;
		// Random.value > 0.5 gives roughly a one-in-two chance per ship when the shop item is
		// bought.
		if ((AIDifficulty == Difficulty.HARD || AIDifficulty == Difficulty.NIGHTMARE) && ManagerInApp.instance.isBought(ShopItm.BONUS_PORTAL_ALWAYS) && Random.value > 0.5f) {
			AIParameters.bonusPortalAlways = true;
			AIParameters.accelerateForPortals = false;
		}
	}
	
	// Use this for initialization
	void Start () {
		Init ();

		// SET first path
		newLap();
		
		//SET distance to waypoints
		m_sqrDistanceToWpNoOa = wpContactAreaRadius * wpContactAreaRadius;

		// Forced to 200, so the check below only logs when hsSteerAngle exceeds 200.
		steerAngle = 200.0f;
		
		//SET max speed
		m_calcMaxSpeed = 200.0f;
		m_maxSpeed = m_calcMaxSpeed;
		
		//SET maximum distance for obstacleAvoidance
		m_sqrDistanceToWpOa = roadMaxWidth * roadMaxWidth;
		
		//set value for max turn angle in wp mode and oa mode
		if(steerAngle < hsSteerAngle) {
			Debug.LogError("hsSteerAngle is bigger then aiPreMotor.steerMax. It has to be lower or equal.");
		}
		
		// Waypoints count as reached inside wpContactAreaRadius; compared as squares, so radius 10
		// gives 100.
		m_sqrDistanceToWaypoint = m_sqrDistanceToWpNoOa;

		// Starts from the base class's nextWP; NextWaypoint then moves one past it, or starts a
		// new path if it was the last index.
		pathWaypointActualNumber = nextWP;
		NextWaypoint();
	}


	void handleAcceleration() {
		// Called only outside qualification when the parameters enable waitForPlayer.
		m_currentSpeed = Mathf.Round(physicShip.GetComponent<Rigidbody>().velocity.magnitude);
		// Waiting is re-evaluated while this ship is ahead of the player; once behind it no longer
		// waits.
		if (ship.getNavigationSystem().position < RaceManager.instance.getPlayer().getNavigationSystem().position) {
			float DistanceToPlayer = ship.getNavigationSystem().distanceFromStart() - RaceManager.instance.getPlayer().getNavigationSystem().distanceFromStart();
			// DistanceToPlayer is positive here, the gap from start between this ship and the
			// player.
			waitForPlayer = getParameters().getWaitForPlayerPercentChances(DistanceToPlayer);
		} else {
			waitForPlayer = false;
		}
		
		waitingForPlayer(waitForPlayer);
		if(!waitForPlayer) {
			
			brakeInput = 0.0f;
		}
		else {
			brakeInput = 1.0f;
		}
	}

	void waitingForPlayer(bool waitForPlayer) {
	}

	public override void FixedUpdate ()
	{
	}

	public override void Update () {
		
		base.Update();
		
		// Consumes up to ten reached waypoints per frame, stopping at the first one still out of
		// range, so a fast ship that passed several in one frame does not aim backwards.
		for ( int i = 0 ; i < 10.0f ; i++ )
		{
			if ( !UpdateWayPoints())
			{
				break;
			}
		}


		if (!ship.qualif && getParameters().waitForPlayer) {
			handleAcceleration();
		} else {
			waitForPlayer = false;
		}

		AI ();

		// fast respawn in "track" in qualif
		if (ship.qualif && ship.getNavigationSystem().distanceFromStart() < World.instance.player.getNavigationSystem().distanceFromStart() - World.instance.track.GetComponent<QualifParameters>().distanceAfterPlayerForRespawn) {
			teleportToNextPosition();
		}

		if (!keepInStraightLine || AIDifficulty == Difficulty.AUTOPILOTE || AIDifficulty == Difficulty.QUALIF) {
			// Steering is negated on the way out; in the else branch steer is not written at all.
			ship.getControls().steer = -steerInput;
			ship.getControls().accel = brakeInput == 1 ? 0 : 1;
			ship.getControls().brake = brakeInput == 1 ? true : false;
		}
		else {
			ship.getControls().accel = 1;
			ship.getControls().brake = false;
		}
	}

	public void teleportToNextPosition() {
		
		// Respawn distances are converted from world units to waypoint counts by dividing by
		// AIWayPointPrecision, e.g. 50 / 5 gives 10 waypoints ahead of the player.
		chooseRandomPos(World.instance.player.getNavigationSystem().nextWP, (int)( World.instance.track.GetComponent<QualifParameters>().distanceRespawnInFrontOfPlayerMin / Track.instance.wayPointCurves[0].GetComponent<SplinePathWaypoints>().AIWayPointPrecision), (int)( World.instance.track.GetComponent<QualifParameters>().distanceRespawnInFrontOfPlayerMax / Track.instance.wayPointCurves[0].GetComponent<SplinePathWaypoints>().AIWayPointPrecision));

		pathWaypointActualNumber = pathWaypointActualNumber % pathActual.sequence.Count;
		// Faces the ship toward the waypoint ten steps ahead, wrapping past the end.
		int pathWaypointNextNumber = (pathWaypointActualNumber + 10) % pathActual.sequence.Count;
		Vector3 pathWaypointNext = pathActual.sequence[pathWaypointNextNumber];
		
		ship.deactivateVisualTillOnRoad();
		ship.putToResetAll(pathWaypointActual + Vector3.up*5.0f, Quaternion.LookRotation(pathWaypointNext - pathWaypointActual));
		
		lapNumber = World.instance.player.getNavigationSystem().lapNumber;
		// Copies the player's lap and adds one when the player is in the second half of the lap
		// past the first waypoint while this ship landed at a lower index, e.g. 400 points, player
		// at 390, ship at 5.
		if ( World.instance.player.getNavigationSystem().nextWP > pathActual.sequence.Count / 2 && World.instance.player.getNavigationSystem().crossedFirstWP && World.instance.player.getNavigationSystem().nextWP > pathWaypointActualNumber ) {
			lapNumber++;
		}

		chooseCorrectWP(pathWaypointActualNumber);

		// On a last waypoint the first waypoint counts as crossed only once the index reaches its
		// positionInSpLine.
		if ( currentWayPoint.last ) {
			if ( pathWaypointActualNumber >= currentWayPoint.positionInSpLine ) {
				crossedFirstWP = true;
			} else {
				crossedFirstWP = false;
			}
		} else {
			crossedFirstWP = true;
		}
	}

	private float distanceToPlayer() {
		// Negative when this ship's distanceToLL is larger than the player's; AI compares it with
		// negated thresholds.
		return World.instance.player.getNavigationSystem().distanceToLL - distanceToLL;
	}
	
	void AI() {

		// Target priority: debug chase of the player, then a bonus unless a path is forced, then
		// the path point.
		Vector3 point = Vector3.zero;

		if ( ManagerGame.instance.DEBUG_CHASE_PLAYER ) {
			point = World.instance.player.physicShip.GetComponent<Rigidbody>().transform.position;
		} else if ( bonusGoTo && !forcingPath ) {
			point = bonus.transform.position;
		} else {
			point = pathWaypointActual;
		}

		
		Vector3 localTarget = physicShip.GetComponent<Rigidbody>().transform.InverseTransformPoint(point);
		
		//ADAPT STEERING ANGLE
		float steeringAngleRatio = m_currentSpeed/m_calcMaxSpeed;
		steeringAngleRatio = Mathf.Clamp(steeringAngleRatio, 0, 1);

		//GET ANGLE
		m_targetAngle = Mathf.Atan2(localTarget.x, localTarget.z) * Mathf.Rad2Deg;
		bool useObstacleAvoidanceWp = false;

		// Side rays are cast only on this ship's turnstile frames; the frames after replay the
		// last avoidance angle.
		if (useObstacleAvoidance && World.instance.getTurnstileAI() == ship.worldShipId)
		{
			float AIvision = 20;
			float rightObsSteering = ObstacleAvoidanceSteering(true,AIvision);
			float leftObsSteering = ObstacleAvoidanceSteering(false,AIvision);
		
			// ObstacleAvoidanceSteering returns -1 when its ray hits nothing.
			if (leftObsSteering != -1 || rightObsSteering != -1)
			{	
				
				useObstacleAvoidanceWp = true;
				// Resets the replay counter so the next non-turnstile frames reuse this angle.
				forceTurnFor5Frames = 0;
				if (rightObsSteering != -1) {
					// Steers away with an angle in radians growing as the hit nears: π/2·(1 −
					// d/20), so a hit at 5 gives about −1.18. A left hit overrides a right one.
					m_targetAngle = -Mathf.PI*0.5f*(1.0f-rightObsSteering/AIvision);
					forceTurnFor5Frames_m_targetAngle = m_targetAngle;
				}
				if (leftObsSteering != -1) {
					m_targetAngle = Mathf.PI*0.5f*(1.0f-leftObsSteering/AIvision);
					forceTurnFor5Frames_m_targetAngle = m_targetAngle;
				}
				
			} else {
				forceTurnFor5Frames = -1;
			}
		}
		else if (forceTurnFor5Frames != -1) {
			// Counts 1 to 5, then stops replaying, so one detection steers for five further
			// frames.
			forceTurnFor5Frames++;
			m_targetAngle = forceTurnFor5Frames_m_targetAngle;
			useObstacleAvoidanceWp = true;
			if (forceTurnFor5Frames > 4)
				forceTurnFor5Frames = -1;
		}

		currentAngle = m_targetAngle;
		
		// Dead zone on the waypoint angle (degrees): small angles are zeroed so the ship does not
		// jitter on straights. The avoidance angles are in radians and pass as they are.
		if ( !useObstacleAvoidanceWp && Mathf.Abs(currentAngle) < getParameters().steerAngleUnderIgnore ) {
			currentAngle = 0;
		}

		// The waypoint angle is clamped to ±0.5 before becoming steerInput; avoidance angles, at
		// most ±π/2, pass unclamped.
		aiSteerAngle = useObstacleAvoidanceWp ? currentAngle : Mathf.Clamp(currentAngle, -0.5f, 0.5f);

		steerInput = aiSteerAngle;

		// Qualification ships skip every boost and bonus decision below.
		if ( ship.qualif ) {
			return;
		}

		if ( distanceToPlayer() < - AIParameters.useBoostIfAtDistanceBehindPlayer ) {
			ship.getControls().boost = true;
		}

		// Fake boosts fire at most once per FAKEBOOSTDELAYBETWEENTWO of Timer time.
		if ( AIParameters.FAKEBOOST && distanceToPlayer() < - AIParameters.FAKEBOOSTWHENATDISTANCEBEHIND  && Timer.getTime() - lastFAKEBOOST > AIParameters.FAKEBOOSTDELAYBETWEENTWO ) {
			ship.getControls().forceBoost = true;
			lastFAKEBOOST = Timer.getTime();
		} 


		if ( World.instance.getTurnstileAI() == ship.worldShipId && getParameters().useBoost ) {
			
			// Boosts on a straight below a speed floor, on a straight near the end of the last
			// lap, or below an absolute speed floor. When a condition holds but the delay or
			// waiting blocks it, the boost flag is left as it was.
			if ( ( straightLine() && ship.physics.getLinearVelocity() < getParameters().useBoostStraightLineIfSpeedUnder ) || ( straightLine() && atTheEnd() ) || ship.physics.getLinearVelocity() < getParameters().useBoostIfUnderThisSpeedAnyway ) {
				if ( canUseBoostDelay() && ! waitForPlayer ) {
					ship.getControls().boost = true;
				}
			} else {
				ship.getControls().boost = false;
			}
		}

		// Avoidance frames skip the bonus search so the bonus target does not override the dodge.
		if ( useObstacleAvoidanceWp ) {
			return;
		}

		if ( World.instance.getTurnstileAI() == ship.worldShipId ) {
			if ( ! bonusGoTo ) {
				bonus = IsThereABonusNear();
				if ( bonus != null ) {
					bonusGoTo = true;
					pathWaypointActual = bonus.transform.position;
					pathWaypointNext = bonus.transform.position;
				}
			} else {
				GameObject otherBonus = IsThereABonusNear();
				// While already chasing, only a different bonus replaces the target.
				if ( otherBonus != null && otherBonus != bonus ) {
					bonus = otherBonus;
					pathWaypointActual = bonus.transform.position;
					pathWaypointNext = bonus.transform.position;
				}
			}
		}

		if ( bonusGoTo ) {
			checkIfBonusIsStillInFront();
		}

		// A bonus chase is dropped while airborne; the ship steers for its waypoint again.
		if ( bonusGoTo && ship.physics.flying ) {
			bonusGoTo = false;
			pathWaypointActual = pathActual.sequence[pathWaypointActualNumber];
		}

	}

	/// <summary>
	/// Toggles 0/1 so each search scans either boosters or nitros, never both in one call.
	/// </summary>
	public int isThereABonusLast = 0;

	/// <summary>
	/// Keeps the chase while the bonus stays within bonusDistance and inside a cone that widens
	/// with distance; otherwise it reverts to the centre-line waypoint.
	/// </summary>
	void checkIfBonusIsStillInFront() {
		
		float distance = Vector2.Distance(new Vector2(bonus.transform.position.x,bonus.transform.position.z), ship.getPosition2D());
		Vector3 localGoalPos = Quaternion.Inverse(ship.getRotation()) * (bonus.transform.position - ship.getPosition());
		float angle = Mathf.Atan2(-localGoalPos.x, localGoalPos.z);
		angle *= Mathf.Rad2Deg;

		// Allowed angle is distance / bonusDistanceAngleRatio degrees, e.g. 30 / 3 gives 10°.
		if ( distance < getParameters().bonusDistance && Mathf.Abs(angle) < distance / getParameters().bonusDistanceAngleRatio ) {
			// do nothing
		} else {
			bonusGoTo = false;
			pathWaypointActual = pathActual.sequence[pathWaypointActualNumber];
		}
	}

	bool canUseBoostDelay() {
		return Timer.getTime() - ship.lastTimeBoost > getParameters().delayBetweenTwoBoosts;
	}
	
	bool atTheEnd() {
		
		// True only on the final lap with distanceToLL under the configured threshold.
		if ( lapNumber == RaceManager.instance.numberOfLaps && distanceToLL < getParameters().useBoostIfLastLapAndDistanceToLLInferiorTo ) {
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// True when every waypoint within useBoostStraightLineDistance (XZ path length from the
	/// waypoint before the current one, wrapping past the end) stays within the max angle of the
	/// ship's heading.
	/// </summary>
	bool straightLine() {
		float sum = 0;
		int waypoint = pathWaypointActualNumber;
		int waypoint_ = waypoint == 0 ? pathActual.sequence.Count - 1 : waypoint - 1;
		Vector2 previous = new Vector2();

		// Sums XZ segment lengths, the first from the previous waypoint; a non-positive
		// useBoostStraightLineDistance returns true at once. With 5-unit segments and 20 it checks
		// four waypoints.
		while ( sum < getParameters().useBoostStraightLineDistance ) {
			Vector3 localWaypoint = physicShip.GetComponent<Rigidbody>().transform.InverseTransformPoint(pathActual.sequence[waypoint]);
			// The x sign is flipped, but only the absolute angle is tested.
			float angle = Mathf.Atan2(-localWaypoint.x, localWaypoint.z);
			angle *= Mathf.Rad2Deg;

			if ( Mathf.Abs(angle) > getParameters().useBoostStraightLineAngleMaxForThisDistance ) {
				return false;
			}

			if ( sum == 0 ) {
				sum += 		new Vector2( pathActual.sequence[waypoint].x - pathActual.sequence[waypoint_].x, pathActual.sequence[waypoint].z - pathActual.sequence[waypoint_].z).magnitude; 
			} else {
				sum += 		new Vector2( pathActual.sequence[waypoint].x - previous.x, pathActual.sequence[waypoint].z - previous.y).magnitude; 
			}

			previous = new Vector2(pathActual.sequence[waypoint].x, pathActual.sequence[waypoint].z);

			if ( waypoint == pathActual.sequence.Count - 1 ) {
				waypoint = 0;
			} else {
				waypoint++;
			}

			if ( waypoint == 0 ) {
				waypoint_ = pathActual.sequence.Count - 1;
			} else {
				waypoint_ = waypoint - 1;
			}
		}

		return true;
	}

	GameObject IsThereABonusNear() {

		bool bonusNear = false;
		GameObject bonus = null;

		if ( ! bonusNear && getParameters().takeBoosters && isThereABonusLast == 0 ) {
			// The last qualifying entry in list order wins.
			foreach ( Booster booster in World.instance.track.boosters ) {
				if ( 	booster.activated && checkIfNear(booster.gameObject) != null  ) {
					bonusNear = true;
					bonus = booster.gameObject;
				}
			}
			isThereABonusLast = 1;
		} else if ( getParameters().takeNitros && isThereABonusLast == 1 ) {
			if (( ship.boostAmount < getParameters().boostAmountMinForPreferBooster && bonusNear) || ! bonusNear ) {
				foreach ( Nitro nitro in World.instance.track.nitros ) {
					if ( 	nitro.activated && checkIfNear(nitro.gameObject) != null ) {
						bonusNear = true;
						bonus = nitro.gameObject;
					}
				}
			}
			isThereABonusLast = 0;
		}
		
		if ( ! waitForPlayer ) {
			// Portals are scanned on every call unless waiting, and a near portal replaces any
			// booster or nitro pick.
			foreach( Portal portal in World.instance.track.portals ) {
				if ( 	portal.entrance && checkIfNear(portal.gameObject) != null ) {
					bonusNear = true;
					bonus = portal.gameObject;

					// A slow ship heading for a portal boosts toward Portal.speedPortal when
					// accelerateForPortals is set.
					if ( ship.physics.getLinearVelocity() < Portal.speedPortal && getParameters().accelerateForPortals  ) {
						ship.getControls().boost = true;
					}
				}
			}
		}
		return bonus;
	}

	/// <summary>
	/// Returns go only if it is not aerial, lies within bonusDistance in XZ, sits inside the
	/// distance-scaled cone and no ship or track border blocks a straight line to it; otherwise
	/// null.
	/// </summary>
	GameObject checkIfNear(GameObject go) {

		if ( go.GetComponent<Booster>() != null && go.GetComponent<Booster>().aerial ) {
			return null;
		}

		if ( go.GetComponent<Nitro>() != null && go.GetComponent<Nitro>().aerial ) {
			return null;
		}

		float distance = Vector2.Distance(new Vector2(go.transform.position.x,go.transform.position.z), ship.getPosition2D());
		
		if ( distance > getParameters().bonusDistance ) {
			return null;
		}

		Vector3 localGoalPos = Quaternion.Inverse(ship.getRotation()) * (go.transform.position - ship.getPosition());
		float angle = Mathf.Atan2(-localGoalPos.x, localGoalPos.z);
		angle *= Mathf.Rad2Deg;


		if ( Mathf.Abs(angle) > distance / getParameters().bonusDistanceAngleRatio ) {
			return null;
		}
		
		RaycastHit hit;
		hit = new RaycastHit();
		
		// Only the ships and trackBorder layers block the line of sight.
		int mask = 1 << LayerMask.NameToLayer("ships") | 1 << LayerMask.NameToLayer("trackBorder");
		if ( !Physics.Linecast(physicShip.GetComponent<Rigidbody>().transform.position, go.transform.position, out hit, mask)) {
			return go;
		}
		
		return null;
	}
	
	//Interpolate between two steering methods e.g. OA detection and WP system.
	private float GetTimeDependendSteeringAngle(float angleOa, float angleWp) {
		{	
			float steerAngleToBe = 0.0f;
			currentWaitTimeToSwitchBackToWpMode = 0;
			defaultWaitTimeToSwitchBackToWpMode = 5.0f;
			// With the wait time reset to 0 just above, the weight is 0 and the result equals
			// angleOa.
			float interpolationValue = (currentWaitTimeToSwitchBackToWpMode/(defaultWaitTimeToSwitchBackToWpMode));
			steerAngleToBe = angleOa * (1-interpolationValue) + angleWp * interpolationValue;
			
			return steerAngleToBe;
		}
	}
	
	/// <summary>
	/// Casts forward from a side view point on the ships layer and returns the hit distance, or -1
	/// on no hit.
	/// </summary>
	private float ObstacleAvoidanceSteering(bool right, float distance) {
		RaycastHit hit;
		hit = new RaycastHit();
		
		int mask = 1 << LayerMask.NameToLayer("ships");
		
		if (right) {
			if(Physics.Linecast(viewPointRightGO.transform.position, viewPointRightGO.transform.position + ship.physicShip.transform.forward * distance, out hit, mask)) {
				Debug.DrawLine(viewPointRightGO.transform.position, viewPointRightGO.transform.position + ship.physicShip.transform.forward * distance, Color.red);
				return hit.distance;
			}
		}
		else {
			// The left ray has a fixed length of 20, the value AI passes for both sides.
			if(Physics.Linecast(viewPointLeftGO.transform.position, viewPointLeftGO.transform.position + ship.physicShip.transform.forward * 20, out hit, mask)) {
				Debug.DrawLine(viewPointLeftGO.transform.position, viewPointLeftGO.transform.position + ship.physicShip.transform.forward * 20, Color.red);
				return hit.distance;
			}
		}
		
		return -1;
	}





	// pathW Actual

	public int pathWaypointActualNumber;
	public  Vector3 pathWaypointActual;
	public  Vector3 pathWaypointNext;

	public GameObject pathDebugRed;
	public GameObject pathDebugWhite;
	public GameObject pathDebugBlue;

	/// <summary>
	/// changePathValue is the 0–1 blend between the left and right lines; it changes at most once
	/// per changePathDELAY seconds.
	/// </summary>
	private float changePathLastTime = 0;
	private float changePathValue = 0;
	private float changePathDELAY = 1;

	public bool forcingPath = false;
	public int forcingPathChoosen = 0; // 0 = right // 1 = left // 2 = middle

	/// <summary>
	/// Restarts from the base nextWP and keeps advancing while the target is within contact range
	/// and the line from the ship to the following waypoint crosses no track border; it stops at
	/// the first far target or blocked line.
	/// </summary>
	public void respawnAtNearerWP() {
		Debug.Log("AI RESPAWN");
		pathWaypointActualNumber = nextWP;
		NextWaypoint();
		
		bool goNextWp = true;
		while ( goNextWp ) {
			Vector2 wpPos = new Vector2(pathWaypointActual.x,pathWaypointActual.z);
			
			Vector3 distVec = wpPos - ship.getPosition2D();
			float dist = distVec.sqrMagnitude;
			lastDistanceToActualOA = dist;
			
			//if point is near enough update %WP
			if (dist < m_sqrDistanceToWaypoint) {
				
				// if there is no obstacle between the respawn point and the wp selected, it's ok
				RaycastHit hit;
				int wp;
				if ( pathWaypointActualNumber == pathActual.sequence.Count - 1 ) {
					wp = 0;
				} else {
					wp = pathWaypointActualNumber+1;
				}

				if  ( ! Physics.Linecast( physicShip.GetComponent<Rigidbody>().transform.position, pathActual.sequence[wp], out hit, 1 << LayerMask.NameToLayer("trackBorder") ) ) {
					NextWaypoint();
				} else {
					goNextWp = false;
					Debug.Log("found respawn that passet the linecast :" + pathActual.sequence[wp]);
				}

			} else {
				goNextWp = false;
			}
		}
	}
	
	/// <summary>
	/// Compares squared XZ distance with the contact radius; returns true when it advanced, which
	/// keeps Update's loop going.
	/// </summary>
	public bool UpdateWayPoints () {

		bool updated = false;
		
		Vector2 wpPos = new Vector2(pathWaypointActual.x,pathWaypointActual.z);
		
		Vector3 distVec = wpPos - ship.getPosition2D();
		float dist = distVec.sqrMagnitude;
		lastDistanceToActualOA = dist;
		
		//if point is near enough update %WP
		if (dist < m_sqrDistanceToWaypoint) {
			
			//next point in path line
			NextWaypoint();
			updated = true;
		}
		
		return updated;
	}

	private bool isIncorrectSemiSpace(Vector3 point) {
		// True when the point lies ahead within about 84° of the ship's heading, since the dot
		// product must exceed 0.1.
		return Vector3.Dot(( point - physicShip.GetComponent<Rigidbody>().transform.position).normalized, physicShip.GetComponent<Rigidbody>().transform.forward.normalized) > 0.1f;
	}


	private Vector3 getNextWayPoint() {
		int pathWaypointNextNumber;
		if ( pathWaypointActualNumber == pathActual.sequence.Count - 1 ) {
			pathWaypointNextNumber = 0;
		} else {
			pathWaypointNextNumber = pathWaypointActualNumber + 1;
		}
		
		return pathActual.sequence[pathWaypointNextNumber];
	}

	public void NextWaypoint() {

		// At the last index newLap picks a new random path and resets to index 0 instead of
		// incrementing.
		if ( pathWaypointActualNumber == pathActual.sequence.Count - 1 ) {
			newLap();
		} else {
			pathWaypointActualNumber++;
		}

		if ( Timer.getTime() - changePathLastTime > changePathDELAY ) {
			// A new delay is drawn between changePathDelayMin and changePathDelayMax each time the
			// offset changes.
			changePathDELAY = Mathf.Lerp(getParameters().changePathDelayMin, getParameters().changePathDelayMax, Random.value);
			bool generated = false;
			float changePathValue_ = 0;
			// Rejection sampling: redraws until the change from the old offset lies between
			// changePathMinChange and changePathMaxChange, e.g. old 0.5, min 0.1, max 0.3 accepts
			// 0.2–0.4 or 0.6–0.8. The loop ends only if such a value exists in 0–1.
			while ( ! generated ) {
				changePathValue_ = Random.value;

				generated = true;

				if ( Mathf.Abs(changePathValue_ - changePathValue) > getParameters().changePathMaxChange  ) {
					generated = false;
				}

				if ( Mathf.Abs(changePathValue_ - changePathValue) < getParameters().changePathMinChange  ) {
					generated = false;
				}
			}
			
			changePathValue = changePathValue_;
			changePathLastTime = Timer.getTime();
		}

		if ( ! forcingPath ) {
			// Offset 0 gives the left line, 1 the right; the next point wraps to index 0 at the
			// end.
			pathWaypointActual = Vector3.Lerp(pathActual.sequenceLeft[pathWaypointActualNumber], pathActual.sequenceRight[pathWaypointActualNumber], changePathValue);
			pathWaypointNext = Vector3.Lerp(pathActual.sequenceLeft[pathWaypointActualNumber == pathActual.sequence.Count - 1 ? 0 : pathWaypointActualNumber+1],pathActual.sequenceRight[pathWaypointActualNumber == pathActual.sequence.Count - 1 ? 0 : pathWaypointActualNumber+1],changePathValue);
		} else if ( forcingPathChoosen == 0 ) {
			pathWaypointActual = pathActual.sequenceRight[pathWaypointActualNumber];
			pathWaypointNext = pathActual.sequenceRight[pathWaypointActualNumber == pathActual.sequence.Count - 1 ? 0 : pathWaypointActualNumber+1];
		} else if ( forcingPathChoosen == 1 ) {
			pathWaypointActual = pathActual.sequenceLeft[pathWaypointActualNumber];
			pathWaypointNext = pathActual.sequenceLeft[pathWaypointActualNumber == pathActual.sequence.Count - 1 ? 0 : pathWaypointActualNumber+1];
		} else if ( forcingPathChoosen == 2 ) {
			pathWaypointActual = pathActual.sequence[pathWaypointActualNumber];
			pathWaypointNext = pathActual.sequence[pathWaypointActualNumber == pathActual.sequence.Count - 1 ? 0 : pathWaypointActualNumber+1];
		}
	}

	SplinePath pathActual;

	public int pathChoosen;
	
	public void newLap() {
		choosePath();
	}

	void choosePath() {
		// Picks a random SplinePath component on the first waypoint curve; the path needs at least
		// two points for sequence[1].
		SplinePath[] paths = Track.instance.wayPointCurves[0].GetComponents<SplinePath>();

		pathChoosen = Random.Range(0, paths.Length);
		pathActual = paths[pathChoosen];
		pathWaypointActualNumber = 0;
		pathWaypointActual = pathActual.sequence[0];
		pathWaypointNext = pathActual.sequence[1];
		// A large squared distance until UpdateWayPoints measures the real one.
		lastDistanceToActualOA = 10000000000f;
	}
		
	public void chooseRandomPos(int playerWP, int distanceMin, int distanceMax) {
		SplinePath[] paths = Track.instance.wayPointCurves[0].GetComponents<SplinePath>();

		pathChoosen = Random.Range(0, paths.Length);
		pathActual = paths[pathChoosen];
		// Offset is min plus a random share of the span, truncated then wrapped, e.g. player 395,
		// 10–20, random 0.5 gives 410 % 400 = 10.
		pathWaypointActualNumber = playerWP + (int)(distanceMin + (Random.value * (distanceMax-distanceMin)));
		pathWaypointActualNumber = pathWaypointActualNumber % pathActual.sequence.Count;
		pathWaypointActual = pathActual.sequence[pathWaypointActualNumber];
		pathWaypointNext = pathActual.sequence[(pathWaypointActualNumber + 1) % pathActual.sequence.Count];
	}

	public void forcePath(bool forcePath) {
		// A side is redrawn on every call, even when disabling the forced path.
		forcingPathChoosen = Random.Range(0,3);
		forcingPath = forcePath;
		if ( forcingPath && bonusGoTo ) {
			bonusGoTo = false;
			pathWaypointActual = pathActual.sequence[pathWaypointActualNumber];
		}
	}

	public float lastFAKEBOOST = 0;
	
	public float forceTurnFor5Frames_m_targetAngle;

	/// <summary>
	/// -1 means no avoidance angle is being replayed.
	/// </summary>
	public int forceTurnFor5Frames = -1;

	public bool bonusGoTo = false;
	public GameObject bonus;

	/// <summary>
	/// Squared XZ distance to the current target, updated by UpdateWayPoints and respawnAtNearerWP.
	/// </summary>
	public float lastDistanceToActualOA;

}
