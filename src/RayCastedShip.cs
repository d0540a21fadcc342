/*
 * Keeps a hovering ship pinned to the track with downward ray casts, and shapes its rigidbody
 * velocities on each physics step. Callers pass input through steer and accelerate, and
 * prePhysicsTick turns that input into torque and force. applyRayMovements casts one or three rays
 * from the repulsor children, builds a target pose in forceUpPosition and forceUpRotation, and
 * eases the rigidbody toward that pose; resetVelocities clamps and damps the velocity. When ray 0
 * sees the ground drop away ahead, or sees the ship leave a tremplins surface, the ship switches
 * to flying with gravity on; a later reading under 0.2 lands it and can start a short bounce.
 * Unity collision callbacks set the border, ship and tremplins flags that these stages read, and
 * init must run first because every step goes through the stored Ship and the arrays it creates.
 */
using UnityEngine;
using System;

public class RayCastedShip : MonoBehaviour {

	/// <summary>
	/// Owning Ship, set by init; nearly every member reaches its rigidbody, parameters and flags
	/// through it.
	/// </summary>
	private Ship ship;

    // Here are the variable who are change when control are apply
    protected float steeringValue;
    /// <summary>
    /// Thrust input multiplied by mass and tpf in accelerate; it is not cleared after a tick, so
    /// the last value keeps driving applyAccelerating.
    /// </summary>
    protected float accelerationValue;



    private enum CHECK_DIR_FROM
    {
        ACTUAL = 0,
        NEXT = 1,
        ACTUAL_TO_NEXT = 2
    };
    private int lastSector;


	
	/// <summary>
	/// Local forward (z) speed, cached at the start of applyRayMovements; getLinearVelocity returns
	/// this cached value rather than reading the rigidbody.
	/// </summary>
	private float linearVelocity;	// m/sec
	private float angularVelocity;	// rad/sec
	

	public float maxAngularSpeedOnRoad;

	// visual are front, left, right, for the rays
	
	private Transform frontRepulsor;
	private Transform rearRightRepulsor;
	private Transform rearLeftRepulsor;
	/// <summary>
	/// Index 0 is the front repulsor, 1 the rear right and 2 the rear left; position, direction,
	/// layers, oldDistance and newPosition all use this order.
	/// </summary>
	private Transform[] repulsors;

    /// <summary>
    /// One spring per repulsor, built from the ship's spring parameters; reset clears them and
    /// ForceUpPosition reloads their parameters whenever a ray hits.
    /// </summary>
    private Spring[] springs;

    [HideInInspector]
    public Quaternion forceUpRotation;
    [HideInInspector]
    public Vector3 forceUpPosition;

    /// <summary>
    /// Running extremes of the raw rotation and position easing factors, recorded only after the
    /// first ten passes of applyRayMovements; the 9999 start lets the first nonzero sample become
    /// the minimum.
    /// </summary>
    private float interpolateRMax;
    private float interpolateRMin = 9999.0f;

    private float interpolatePMax;
    private float interpolatePMin = 9999.0f;

    /// <summary>
    /// Counts passes of applyRayMovements that get past the flying early return.
    /// </summary>
    private int firstTime = 0;

    /// <summary>
    /// Maximum ray length; rays start 8 units above each repulsor, so they reach about 92 units
    /// below it.
    /// </summary>
    private float rayCastDistanceUp = 100.0f;

    [HideInInspector]
    public Vector3[] position;
    [HideInInspector]
    public Vector3[] direction;
    private Vector3[] hitNormal = new Vector3[5];
    /// <summary>
    /// Target point for each repulsor; the three points span the plane that becomes the target
    /// pose.
    /// </summary>
    private Vector3[] newPosition = new Vector3[5];

    private float forwardPower;
    private float steerPower;
    /// <summary>
    /// Most recent hit distance measured from the repulsor, that is, the ray length minus the
    /// 8-unit lift of the origin; both ray methods write it.
    /// </summary>
    private float distance;
    private bool[] rayDown = new bool[5];
    private Vector3 average;
    /// <summary>
    /// Last gap under each repulsor; when the rear rays see different layers, one rear point is
    /// rebuilt from the other's value.
    /// </summary>
    public float[] oldDistance;
    /// <summary>
    /// Layer hit by each ray; applyRayMovements keeps the three-ray solve while any of them is
    /// tremplins.
    /// </summary>
    private int[] layers;


    /// <summary>
    /// Seconds of Timer time after landing during which flyingAfter stays set; while it is set,
    /// applyRayMovements snaps to the target pose instead of easing.
    /// </summary>
    public float flyingAfterDELAY = 0.5f;
    /// <summary>
    /// True from takeoff to landing; the rigidbody uses gravity only in this state.
    /// </summary>
    public bool flying = false;
    public bool flyingAfter = false;
    public float flyingAfterStartTime = 0.0f;
    public bool onTremplins;
    /// <summary>
    /// Set through canJumpNow; only the slope-based takeoff checks it, and leaving a tremplins
    /// surface starts a flight regardless.
    /// </summary>
    private bool canJump = true;
    /// <summary>
    /// Name of the object ray 0 hit on the previous pass; it is handed to ManagerAch when the
    /// player's front ray leaves a tremplins surface.
    /// </summary>
    public string lastTremplins;

    /// <summary>
    /// Layer ray 0 hit on the previous pass; comparing it with the current hit detects the move off
    /// a tremplins surface.
    /// </summary>
    private int lastLayerFromRay0 = 0;
    public float lastDistanceRay0 = 0.0f;

    // physical material for ship (drag)
    private PhysicMaterial shipMaterial;

    // springs test
    private bool simulateSpringRunning = false;
    /// <summary>
    /// Start time, duration in seconds, oscillation speed and height of the landing bounce;
    /// simulateSpring overwrites the start, duration and height.
    /// </summary>
    private float simulateSpringTimeStart = 0.0f;
    private float simulateSpringDELAY = 0.25f;
    private float simulateSpringSpeed = 3f;
    private float simulateSpringAmplitude = 1f;
    /// <summary>
    /// Largest ray-0 gap recorded during a flight; simulateSpring needs at least 1 before it starts
    /// a bounce.
    /// </summary>
    private float flyingMaxHeight = 0f;


    /// <summary>
    /// Static, so all ships share it; the target gap between each repulsor and the ground.
    /// </summary>
    public static float hoverHeight = 0.6f;

    private bool useForceDirection = true;



    RayCastedShip()
    {
    }

    /// <summary>
    /// Must run before any physics method, because it stores the ship and builds the repulsor,
    /// spring and ray arrays that they all index.
    /// </summary>
    public void init(Ship ship)
    {
        this.ship = ship;
        initRayCastedObject();

        if (ship.isPlayer)
        {
            useForceDirection = true;
        }

        // The far-past start puts the wall speed ramp out of range: (now + 99999) /
        // hitWallTimeToSecondSpeed is well above 1, so neither resetVelocities nor
        // OnCollisionEnter treats a ramp as running.
        collidingWithBordersStartTime = -99999.0f;
    }

    /// <summary>
    /// Returns Rigidbody.angularVelocity, which Unity expresses in world space; no conversion to
    /// local axes is applied.
    /// </summary>
    public Vector3 getAngularVelocityLocal()
    {
        return ship.physicShip.GetComponent<Rigidbody>().angularVelocity;
    }

    public void setAngularVelocityFromLocal(Vector3 localAngularVelocity)
    {
        ship.physicShip.GetComponent<Rigidbody>().angularVelocity = localAngularVelocity;
    }

    /// <summary>
    /// Turns the mass-scaled steeringValue into a yaw acceleration about world y;
    /// ForceMode.Acceleration ignores the rigidbody's own mass.
    /// </summary>
    public void applySteering(float tpf)
    {

		bool letApplyForceSteer = true;

		if(!useForceDirection || (useForceDirection && letApplyForceSteer))
		{
			float multiplierSteer = 3.0f;
			// Example: steeringValue 100 at tpf 0.02 gives 100 × 3 × 0.000006 / 0.0004 = 4.5, so
			// the y torque is -4.5; positive steering yaws toward negative y.
			Vector3 tor = new Vector3(0, -steeringValue * multiplierSteer * 1f * 0.000006f / (tpf * tpf), 0);
			
			ship.physicShip.GetComponent<Rigidbody>().AddTorque(tor, ForceMode.Acceleration);
            
		}
		else if (ship.isPlayer)
			Debug.Log("no autorized!!");

    }

    public float getLinearVelocity()
    {
        return linearVelocity;
    }

    /// <summary>
    /// Pushes 3 units/s² along the ship's local back axis, independent of rigidbody mass.
    /// </summary>
    public void brake()
    {
        ship.physicShip.GetComponent<Rigidbody>().AddForce(ship.physicShip.GetComponent<Rigidbody>().transform.rotation * Vector3.back * 3, ForceMode.Acceleration);
    }


    /// <summary>
    /// Adds forward thrust while the cached forward speed is below a cap, or a speed-squared back
    /// force once the cap is reached; the cap is speedFactor, or the AI override for non-player
    /// ships.
    /// </summary>
    public void applyAccelerating(float tpf, bool boost = false, bool applyBackForce = true)
    {
		float velocity = getLinearVelocity();

		float maxVelocity = -1f;

		if (ship.isPlayer && ship.isAutoPilote) {
			maxVelocity = ship.getParameters().speedFactor;
		} else {
			maxVelocity = ship.getParameters().speedFactor;
		}

		// The && stops at isPlayer, so getAIDriverControllerKine is only called for AI ships.
		if (!ship.isPlayer && ship.getAIDriverControllerKine ().getParameters ().overrideSpeedFactor) {
			maxVelocity = ship.getAIDriverControllerKine ().getParameters ().overridedSpeedFactor;
		}

		// Boost ignores the cap. Back-force example at tpf 0.02: 200 × 50 × 0.0005681818 ×
		// 0.00000035 / 0.0004 ≈ 0.00497, so speed 100 gives about 49.7 × boostDecreaseFactor
		// units/s² backward.
		if (velocity < maxVelocity || boost) {
			// Thrust example: accelerationValue 1760 at tpf 0.02 gives 200 × 50 × 1 × 0.000001 /
			// 0.0004 = 25 units/s² along the ship's forward axis.
			ship.physicShip.GetComponent<Rigidbody> ().AddForce (
				ship.physicShip.GetComponent<Rigidbody> ().transform.rotation * Vector3.forward * 200f * 50 * (accelerationValue / 1760) * 0.000001f / (tpf * tpf), ForceMode.Acceleration);
					
		} 
		else if (applyBackForce){
					// apply drag from acceleration TRUE AT MAXIMAL SPEED 
					ship.physicShip.GetComponent<Rigidbody> ().AddForce (
						ship.physicShip.GetComponent<Rigidbody> ().transform.rotation * Vector3.back * 200f * velocity * velocity
						* ship.getParameters ().boostDecreaseFactor * 50f * 0.0005681818f * 0.00000035f / (tpf * tpf), ForceMode.Acceleration);
		}
    }

	// New controls system
	public void steer( float steeringValue, float tpf )
	{
		// Only stores the input; applySteering uses it on the next prePhysicsTick.
		this.steeringValue = steeringValue * getMass();
	}
	public void accelerate( float accelerationValue, float tpf )
	{
		// Multiplies by tpf here, and applyAccelerating then divides by tpf squared, so the thrust
		// scales as 1 / tpf overall.
		this.accelerationValue = accelerationValue * getMass() * tpf;
	}
	/// <summary>
	/// Applies steering, then acceleration with its defaults (no boost, back force on), and clears
	/// steering last so that both calls read this tick's value.
	/// </summary>
	public void prePhysicsTick(float tpf)
	{
		applySteering(tpf);
		applyAccelerating(tpf);
		
		steeringValue = 0f;
	}

    /// <summary>
    /// Called from LateUpdate while touching a border on the road: keeps only forward speed and
    /// removes all spin. Example: local velocity (3, 1, -5) becomes (0, 0, 0), and (3, 1, 20)
    /// becomes (0, 0, 20).
    /// </summary>
    public void resetVelocitiesOnCollisionEnter()
    {
        Vector3 localVelocity = ship.physicShip.GetComponent<Rigidbody>().transform.InverseTransformDirection(ship.physicShip.GetComponent<Rigidbody>().velocity);
        localVelocity.x = 0f;
        localVelocity.y = 0f;
		if (localVelocity.z < 0f) {
			localVelocity.z = 0f;
		}
        ship.physicShip.GetComponent<Rigidbody>().velocity = ship.physicShip.GetComponent<Rigidbody>().transform.rotation * localVelocity;

        Vector3 localAngularVelocity = getAngularVelocityLocal();
        localAngularVelocity.x = 0f;
        localAngularVelocity.z = 0f;
        localAngularVelocity.y = 0f;
        ship.physicShip.GetComponent<Rigidbody>().angularVelocity = localAngularVelocity;
		
    }

    /// <summary>
    /// Post-step velocity shaping. After contact with a ship or tremplins, sideways speed and yaw
    /// are capped and vertical speed removed; then either the flying rules or the road rules run,
    /// the latter with the wall-hit speed floor, drift-to-forward conversion, lateral drag, and yaw
    /// clamp and drag.
    /// </summary>
    public void resetVelocities()
    {
        if (collidingWithShip || collidingWithShipAndJustLeavingCollision || collidingWithTremplinsAndJustLeavingCollision)
        {
            Vector3 localVelocity = ship.physicShip.GetComponent<Rigidbody>().transform.InverseTransformDirection(ship.physicShip.GetComponent<Rigidbody>().velocity);
            // Example: local x of -12 with a cap of 5 becomes 5 × sign(-12) = -5. The vertical
            // term is min(|y|, 0), which comes out as 0, so vertical speed is removed.
            float dampingLateral = Mathf.Min(Mathf.Abs(localVelocity.x), ship.getParameters().aferShipCollisionMaxLinearVelocityX);
            float dampingVertical = Mathf.Min(Mathf.Abs(localVelocity.y), 0.0f);
            ship.physicShip.GetComponent<Rigidbody>().velocity = ship.physicShip.GetComponent<Rigidbody>().transform.rotation * new Vector3(dampingLateral * Mathf.Sign(localVelocity.x), dampingVertical * Mathf.Sign(localVelocity.y), localVelocity.z);

            // The cap parameter is in degrees and is converted to radians; only yaw survives, and
            // pitch and roll are set to zero.
            float dampingAngular = Mathf.Min(Mathf.Abs(getAngularVelocityLocal().y), ship.getParameters().aferShipCollisionMaxAngularVelocityDeg * Mathf.Deg2Rad);
            setAngularVelocityFromLocal(new Vector3(0, dampingAngular * Mathf.Sign(getAngularVelocityLocal().y), 0));

            // These one-shot flags let the clamp run on exactly one more pass after the contact
            // ends, and they also keep the three-ray solve for that pass.
            if (collidingWithShipAndJustLeavingCollision)
            {
                collidingWithShipAndJustLeavingCollision = false;
            }

            if (collidingWithTremplinsAndJustLeavingCollision)
            {
                collidingWithTremplinsAndJustLeavingCollision = false;
            }
        }

        // In flight, sideways and backward speeds are removed, but vertical speed is left for
        // gravity.
        if(flying)
        {
            Vector3 localVelocity = ship.physicShip.GetComponent<Rigidbody>().transform.InverseTransformDirection(ship.physicShip.GetComponent<Rigidbody>().velocity);
            localVelocity.x = 0f;
            
			if (localVelocity.z < 0f) {
				localVelocity.z = 0f;
			}

			ship.physicShip.GetComponent<Rigidbody>().velocity = ship.physicShip.GetComponent<Rigidbody>().transform.rotation * localVelocity;

            Vector3 localAngularVelocity = getAngularVelocityLocal();
            localAngularVelocity.x = 0f;
            
            localAngularVelocity.z = 0f;

            // Touching a border in flight stops yaw entirely; otherwise yaw is clamped to
            // maxAngularVelocityWhenFlying, converted from degrees.
            if (collidingWithBorders)
                localAngularVelocity.y = 0.0f;
			else if (Mathf.Abs(localAngularVelocity.y) > ship.getParameters().maxAngularVelocityWhenFlying * Mathf.Deg2Rad)
            {
				localAngularVelocity.y = ship.getParameters().maxAngularVelocityWhenFlying * Mathf.Deg2Rad * Mathf.Sign(localAngularVelocity.y);
            }

            
			setAngularVelocityFromLocal(localAngularVelocity);

            // Adds 0.002 × boostGivenByJump on every flying pass, so a longer flight earns more
            // boost.
            float boostValue = 0.002f * ship.getParameters().boostGivenByJump;
            // increase the boost
            ship.addBoost(boostValue);
            
        }
        else
        {
            // Wall ramp progress. Example: 0.5 s after the hit with hitWallTimeToSecondSpeed 2
            // gives 0.25; with a min speed of 20 and a second speed of 60, the floor is 20 + 40 ×
            // 0.25 = 30.
            float deltaMaxVelocity = (Timer.getTime() - collidingWithBordersStartTime) / ship.getParameters().hitWallTimeToSecondSpeed;
            if(deltaMaxVelocity > 0.0f && deltaMaxVelocity < 1.0f && !ship.forceDirectionReplace)
            {
                if (getLinearVelocity() < (ship.getParameters().hitWallMinSpeed + (ship.getParameters().hitWallSecondSpeed - ship.getParameters().hitWallMinSpeed) * deltaMaxVelocity))
                {
                    // A slower ship is rescaled to the floor along its current direction; a zero
                    // velocity normalizes to zero, so a stopped ship stays stopped.
                    ship.physicShip.GetComponent<Rigidbody>().velocity = ship.physicShip.GetComponent<Rigidbody>().velocity.normalized * (ship.getParameters().hitWallMinSpeed + (ship.getParameters().hitWallSecondSpeed - ship.getParameters().hitWallMinSpeed) * deltaMaxVelocity);
                }
            }
            
			
            Vector3 localVelocity = ship.physicShip.GetComponent<Rigidbody>().transform.InverseTransformDirection(ship.physicShip.GetComponent<Rigidbody>().velocity);
            // On a tremplins surface, vertical speed up or down is added to forward speed before y
            // is zeroed below.
            if (onTremplins)
                localVelocity.z += Mathf.Abs(localVelocity.y);
            
			float lateralVelocity = localVelocity.x;


            // increase boost on drag
			if (!collidingWithBorders && ship.bo != null && ship.boWillGainBoost) {
				// Drift earns boost only away from borders and when the ship's bo is set and
				// boWillGainBoost is true. Example: lateral speed 10 with factor 1 gives 0.002 per
				// pass.
				ship.addBoost (Mathf.Abs (lateralVelocity) * ship.getParameters ().boostGivenByDrag * 0.0002f);
			}

            // Sideways slide adds forward speed quadratically: lateralVelocity 1000 gives 1e6/1e7 = 0.1 ×
            // dragGivenToLinear.
            float accelerateOutTurn = Mathf.Abs(lateralVelocity) * Mathf.Abs(lateralVelocity) / 10000000f * ship.getParameters().dragGivenToLinear;
            localVelocity.z += accelerateOutTurn;

            // The sign is captured because the drag below removes x × speed / 45000 ×
            // dragLinearFactor. Example: speed 90 and factor 100 remove 20% of x each pass, so 10
            // becomes 8; a fraction above 1 would overshoot, and the guards clamp that to 0.
            bool lateralWasPositive = (localVelocity.x > 0);

            // apply drags
            localVelocity.x -= localVelocity.x * ship.physicShip.GetComponent<Rigidbody>().velocity.magnitude / 45000f * ship.getParameters().dragLinearFactor;
            if (lateralWasPositive && localVelocity.x < 0)
                localVelocity.x = 0;
            if (!lateralWasPositive && localVelocity.x > 0)
                localVelocity.x = 0;

            // On the road, height comes from the ray pose, so vertical velocity is dropped.
            localVelocity.y = 0;

			// Forward speed cannot go negative, so the ship never reverses here.
			if (localVelocity.z < 0) {
				localVelocity.z = 0f;
			}

            ship.physicShip.GetComponent<Rigidbody>().velocity = ship.physicShip.GetComponent<Rigidbody>().transform.rotation * localVelocity;

            Vector3 localAngularVelocity = getAngularVelocityLocal();
            localAngularVelocity.x = 0;
            localAngularVelocity.z = 0;
			// Yaw is clamped to ±maxAngularVelocityOnRoad as stored; pitch and roll are removed.
			if (Mathf.Abs(localAngularVelocity.y) > ship.getParameters().maxAngularVelocityOnRoad)
                localAngularVelocity.y = ship.getParameters().maxAngularVelocityOnRoad * Mathf.Sign(localAngularVelocity.y);

			// Yaw drag is y / max(speed, 1) / 1200 × dragAngularFactor. Example: y 2 at speed 50
			// with factor 600 loses 0.02, so slow ships shed yaw faster; the sign guards stop it
			// from flipping.
			bool yawWasPositive = (localAngularVelocity.y > 0);
			if(localAngularVelocity.y > 0)
				localAngularVelocity.y -= localAngularVelocity.y / (ship.physicShip.GetComponent<Rigidbody>().velocity.magnitude < 1.0f ? 1.0f : ship.physicShip.GetComponent<Rigidbody>().velocity.magnitude) / 1200.0f * ship.getParameters().dragAngularFactor;
			else
				localAngularVelocity.y -= localAngularVelocity.y / (ship.physicShip.GetComponent<Rigidbody>().velocity.magnitude < 1.0f ? 1.0f : ship.physicShip.GetComponent<Rigidbody>().velocity.magnitude) / 1200.0f * ship.getParameters().dragAngularFactor;

            if (yawWasPositive && localAngularVelocity.y < 0)
                localAngularVelocity.y = 0;
            if (!yawWasPositive && localAngularVelocity.y > 0)
                localAngularVelocity.y = 0;

            setAngularVelocityFromLocal(localAngularVelocity);
        }
    }

    public Vector3 getPhysicsLocation()
    {
        return ship.physicShip.GetComponent<Rigidbody>().transform.position;
    }
    public Quaternion getPhysicsRotation()
    {
        return ship.physicShip.GetComponent<Rigidbody>().transform.rotation;
    }


    /// <summary>
    /// Mass comes from the ship's parameters, not from the rigidbody; it scales steer and
    /// accelerate input.
    /// </summary>
    public float getMass()
    {
        return ship.getParameters().mass;
    }

    /// <summary>
    /// The physic ship needs children named frontRepulsor, rearRightRepulsor and rearLeftRepulsor;
    /// FindChild returns null for a missing name, and the ray methods dereference each entry.
    /// </summary>
    public void initRayCastedObject()
    {
        position = new Vector3[12];
        direction = new Vector3[12];

        for (int i = 0; i < 6; i++)
        {
            position[i] = new Vector3();
            direction[i] = new Vector3();
        }

        frontRepulsor = ship.physicShip.transform.FindChild("frontRepulsor");
        rearRightRepulsor = ship.physicShip.transform.FindChild("rearRightRepulsor");
        rearLeftRepulsor = ship.physicShip.transform.FindChild("rearLeftRepulsor");

        repulsors = new Transform[3];
        repulsors[0] = frontRepulsor;
        repulsors[1] = rearRightRepulsor;
        repulsors[2] = rearLeftRepulsor;

        springs = new Spring[3];
        springs[0] = new Spring(ship.getParameters().springsStiffness, ship.getParameters().springsDamping, ship.getParameters().springsMass);
        springs[1] = new Spring(ship.getParameters().springsStiffness, ship.getParameters().springsDamping, ship.getParameters().springsMass);
        springs[2] = new Spring(ship.getParameters().springsStiffness, ship.getParameters().springsDamping, ship.getParameters().springsMass);

        oldDistance = new float[3];
        layers = new int[3];

    }

    /// <summary>
    /// Snaps the target pose to the rigidbody's current pose so the next applyRayMovements does not
    /// pull toward an old target, and cancels any landing bounce.
    /// </summary>
    public void reset()
    {
        springs[0].reset();
        springs[1].reset();
        springs[2].reset();

        forceUpPosition = ship.physicShip.GetComponent<Rigidbody>().position;
        forceUpRotation = ship.physicShip.GetComponent<Rigidbody>().rotation;

        simulateSpringRunning = false;
    }

	/// <summary>
	/// Set by onCollisionBorder from whether the wall's name contains "right"; it picks the
	/// realignment direction.
	/// </summary>
	private bool inCollisionRight;
	/// <summary>
	/// Set when contact with a Ship ends; resetVelocities clears it after its clamped pass.
	/// </summary>
	public bool collidingWithShipAndJustLeavingCollision = false;
	public bool collidingWithShip = false;
	/// <summary>
	/// Forward speed recorded when contact with a Ship begins.
	/// </summary>
	public float collidingWithShipSpeedZBefore = 0.0f;

	/// <summary>
	/// Set when contact with a tremplins object ends; resetVelocities clears it after its clamped
	/// pass.
	/// </summary>
	public bool collidingWithTremplinsAndJustLeavingCollision = false;
	public bool collidingWithTremplins = false;

	public bool collidingWithBorders = false;
	/// <summary>
	/// Start of the wall speed ramp; OnCollisionEnter restarts it only when no ramp is in progress.
	/// </summary>
	public float collidingWithBordersStartTime = 0;

	/// <summary>
	/// Chooses the three-ray or one-ray solve, returns early while flying, and otherwise moves the
	/// rigidbody part of the way to the target pose through MoveRotation and MovePosition;
	/// noInterpolation, contact with a ship, or the post-landing window make it jump the whole way.
	/// </summary>
	public void applyRayMovements(float tpf, bool noInterpolation = false, bool forceThreeRays = false)
    {
		linearVelocity = ship.physicShip.GetComponent<Rigidbody>().transform.InverseTransformDirection(ship.physicShip.GetComponent<Rigidbody>().velocity).z;

        // One-shot request from the ship, consumed here so that only this pass snaps.
        if (ship.noInterpolationNextFrame)
        {
            ship.noInterpolationNextFrame = false;
            noInterpolation = true;
        }

        
        if(ship.isPlayer || forceThreeRays || collidingWithShip || collidingWithShipAndJustLeavingCollision || collidingWithTremplinsAndJustLeavingCollision)
            ForceUpPosition();
        else if (ship.forceUpPositionNextFrame)
        {
            ForceUpPosition();
            ship.forceUpPositionNextFrame = false;
        }
        else if ((World.instance.getTurnstileAI() + ship.worldShipId) % 2 == 1)
            ForceUpPosition();
        else if (flying)
            ForceUpPosition();
        else if (layers[0] == LayerMask.NameToLayer("tremplins") || layers[1] == LayerMask.NameToLayer("tremplins") || layers[2] == LayerMask.NameToLayer("tremplins"))
            ForceUpPosition();
        else
            ForceUpPositionOneRay();
        
        // While flying, the target pose is still computed but not applied; gravity moves the ship.
        if (flying)
            return;

        if (flyingAfter && Timer.getTime() - flyingAfterStartTime > flyingAfterDELAY)
            flyingAfter = false;

        firstTime++;

        // Raw factor is the quaternion difference norm times 500, clamped to 0.01–1 below; it
        // feeds the running extremes.
        float interpolateRotationF = MathUtils.Quatnorm(MathUtils.Quatsubtract(forceUpRotation, ship.physicShip.GetComponent<Rigidbody>().transform.rotation)) * 500.0f;
        if(firstTime > 10)
        {
            
            if (interpolateRotationF < interpolateRMin && interpolateRotationF != 0)
                interpolateRMin = interpolateRotationF;

            if (interpolateRotationF > interpolateRMax)
                interpolateRMax = interpolateRotationF;
        }

        if (interpolateRotationF < 0.01f)
            interpolateRotationF = 0.01f;

        else if (interpolateRotationF > 1)
        {
            interpolateRotationF = 1;
        }
        // The rotation applied each pass covers half the remaining gap, for example 20 degrees
        // becomes 10 and then 5, unless a case below raises the factor to 1.
        interpolateRotationF = 0.5f;

        if (collidingWithShip)
        {
            interpolateRotationF = 1.0f;
        }

		if (flyingAfter)
			interpolateRotationF = 1.0f;

        if(noInterpolation)
        {
            interpolateRotationF = 1.0f;
        }

        Quaternion newRotation = Quaternion.Slerp(ship.physicShip.GetComponent<Rigidbody>().transform.rotation, forceUpRotation, interpolateRotationF);
            ship.physicShip.GetComponent<Rigidbody>().MoveRotation(newRotation);


        // Raw factor is the distance to the target times 4.5, clamped to 0.1–1 below; it feeds the
        // running extremes.
        float interpolatePositionF = Vector3.Distance(ship.physicShip.GetComponent<Rigidbody>().transform.position, forceUpPosition) * 4.5f;

        if (firstTime > 10)
        {
            if (interpolatePositionF < interpolatePMin && interpolatePositionF != 0)
                interpolatePMin = interpolatePositionF;

            if (interpolatePositionF > interpolatePMax)
                interpolatePMax = interpolatePositionF;
        }

        if (interpolatePositionF < 0.1f)
            interpolatePositionF = 0.1f;

        else if (interpolatePositionF > 1)
        {
            interpolatePositionF = 1;
        }

        // The position applied each pass covers 30% of the gap, for example 1 unit becomes 0.7 and
        // then 0.49.
        interpolatePositionF = 0.3f;

        if (collidingWithShip)
        {
            interpolatePositionF = 1.0f;
        }

		if (flyingAfter)
			interpolatePositionF = 1.0f;

        if (noInterpolation)
        {
            interpolatePositionF = 1.0f;
        }

        ship.physicShip.GetComponent<Rigidbody>().MovePosition(Vector3.Lerp(ship.physicShip.GetComponent<Rigidbody>().transform.position, forceUpPosition, interpolatePositionF));
    }

    /// <summary>
    /// Keeps yaw and zeroes pitch and roll; it sets the rotation directly as well as through
    /// MoveRotation, so the level pose holds at once.
    /// </summary>
    private void putShipPerpendicularWhenFlying()
    {
        ship.physicShip.GetComponent<Rigidbody>().MoveRotation(Quaternion.Euler(0, ship.physicShip.GetComponent<Rigidbody>().transform.rotation.eulerAngles.y, 0));
        ship.physicShip.GetComponent<Rigidbody>().rotation = Quaternion.Euler(0, ship.physicShip.GetComponent<Rigidbody>().transform.rotation.eulerAngles.y, 0);
    }

    public void canJumpNow(bool canJump)
    {
        this.canJump = canJump;
    }

    /// <summary>
    /// Cheaper solve: one ray from the centroid of the three repulsors along the front repulsor's
    /// down axis (world down while flying). It moves only the target position and leaves
    /// forceUpRotation at its previous value.
    /// </summary>
    private void ForceUpPositionOneRay()
    {
        Vector3 center = (repulsors[0].transform.position + repulsors[1].transform.position + repulsors[2].transform.position) / 3.0f;
        

        Vector3 forceDirection = Vector3.up;
        if (flying)
        {
            forceDirection = -Vector3.up;
        }
        else
        {
            forceDirection = -repulsors[0].transform.up;
        }

        RaycastHit hit;
        hit = new RaycastHit();
        // The origin is lifted 8 units along the front repulsor's up axis so that ground slightly
        // above the repulsors is still hit; that 8 is subtracted from the hit distance below.
        Ray ray = new Ray((center) + repulsors[0].transform.up * 8, forceDirection * rayCastDistanceUp);
        if (ship.observeAI)
            Debug.DrawLine(center + repulsors[0].transform.up * 8, center - repulsors[0].transform.up * 2, Color.yellow, 1);

        // on prend tpilins et track
        int bitmask;
        bitmask = 1 << LayerMask.NameToLayer("tremplins") | 1 << LayerMask.NameToLayer("trackPhysic");

        // A miss falls back to the three-ray solve, which handles a ship off the track.
        if (!Physics.Raycast(ray, out hit, rayCastDistanceUp, bitmask))
        {
            ForceUpPosition();
            return;
        }
        // Example: hit.distance 8.6 gives 0.6, which equals hoverHeight, so the target does not
        // move.
        distance = hit.distance - 8;
        
        lastDistanceRay0 = distance;
        
        // The scale 0.0004 / fixedDeltaTime × 50 is exactly 1 at a 0.02 s step. Example: a gap of
        // 1.6 moves the target 1 unit along the ship's down axis; a 0.01 s step doubles that.
        Vector3 lR = center + -ship.physicShip.GetComponent<Rigidbody>().transform.up * (distance - hoverHeight) * (0.0004f / Time.fixedDeltaTime * 50);
        
        

        Vector3 lR2 = lR;

        // simulate spring is now over
        float springFactor = -1.0f;
        // Bounce progress runs from 0 to 1 over simulateSpringDELAY; once time runs out, the
        // running flag is cleared here.
        if (Timer.getTime() - simulateSpringTimeStart < simulateSpringDELAY && simulateSpringRunning)
        {
            springFactor = (Timer.getTime() - simulateSpringTimeStart) / simulateSpringDELAY;
        }
        else
        {
            simulateSpringRunning = false;
        }

        if (springFactor != -1.0f && simulateSpringRunning)
        {
            for (int i = 0; i < 3; i++)
            {
                // Same bounce curve as the three-ray solve; only positive values lift.
                float extraForce = 2.0f * (Mathf.Sin(Mathf.PI * 1f + 2f * Mathf.PI * springFactor * 1f * simulateSpringSpeed) * simulateSpringAmplitude * Mathf.Pow(1.0f - springFactor, 1.0f));
                if (extraForce < 0.0f)
                    extraForce = 0.0f;
                // One point takes the lift once, as each of the three-ray path's points does.
                lR2 = lR + ship.physicShip.GetComponent<Rigidbody>().transform.up * extraForce;
            }
        }
        forceUpPosition = lR2;
    }

    /// <summary>
    /// Three-ray solve. Each hit records its layer, lets ray 0 start or end a flight, and sets that
    /// repulsor's target point; a miss levels the ship, starts a flight, calls goingOut and returns
    /// with no new pose. It then evens out the rear points, adds the bounce, and builds the pose
    /// from the three points.
    /// </summary>
    private void ForceUpPosition()
    {
        if(flying)
        {
            putShipPerpendicularWhenFlying();
        
        }
        // for all vector that represent our "suspensions" (physical forces points)
        for (int i = 0; i < 3; i++)
        {
            // origin
            position[i] = repulsors[i].transform.position;	// origin

            // direction
            if (flying)
            {
                // World down while flying, so the rays measure height whatever the ship's tilt.
                direction[i] = -Vector3.up;
            }
            else
            {
                direction[i] = -repulsors[i].transform.up;	// direction
            }

            // the ray cast
            RaycastHit hit;
            hit = new RaycastHit();
            Ray ray = new Ray(position[i] + repulsors[i].transform.up * 8, direction[i] * rayCastDistanceUp);

            // on prend tpilins et track
            int bitmask;
            bitmask = 1 << LayerMask.NameToLayer("tremplins") | 1 << LayerMask.NameToLayer("trackPhysic");

            bool rayOut = Physics.Raycast(ray, out hit, rayCastDistanceUp, bitmask);


            if (rayOut)
            {
                // Fires when the player's front ray goes from tremplins to another layer;
                // lastTremplins still holds the previous pass's name because it is overwritten
                // only after the flight checks.
                if (i == 0 && lastLayerFromRay0 == LayerMask.NameToLayer("tremplins") && hit.collider.gameObject.layer != LayerMask.NameToLayer("tremplins") && ship.isPlayer)
                {
                    ManagerAch.instance.tookTremplins(lastTremplins);
                }
                layers[i] = hit.collider.gameObject.layer;
                if (i == 0 && hit.collider.gameObject.layer == LayerMask.NameToLayer("tremplins"))
                {
                    onTremplins = true;
                }
                else
                {
                    onTremplins = false;
                }


                rayDown[i] = true;

                if (flying && i == 0 && distance > flyingMaxHeight)
                    flyingMaxHeight = distance;


                 // The hit normal in ship space; a positive z means the ground under the front
                 // tilts away ahead of the ship.
                 Vector3 normal = (Quaternion.Inverse(ship.physicShip.GetComponent<Rigidbody>().rotation) * hit.normal).normalized;
                    distance = hit.distance - 8;

                // Ray 0 alone decides flight: a gap under 0.2 while flying lands the ship. It
                // takes off when the ground tilts away past angleWithNormalMiniForJump, with
                // canJump set, no border contact and track under the previous reading, or when the
                // ray leaves a tremplins surface.
                if (i == 0)
                {
                    lastDistanceRay0 = distance;
                    if (distance < 0.2f && flying)
                    {
                        fly(false);
                    }

                    else if ((canJump && normal.z > ship.getParameters().angleWithNormalMiniForJump && !collidingWithBorders && lastLayerFromRay0 == LayerMask.NameToLayer("trackPhysic"))
                        || (lastLayerFromRay0 == LayerMask.NameToLayer("tremplins") && hit.collider.gameObject.layer != LayerMask.NameToLayer("tremplins")))
                    {
                        // Takeoff also needs ship.canFly; passing the previous layer tells fly
                        // whether to use the lighter tremplins gravity.
                        if (!flying && ship.canFly)
                        {
                            fly(true, lastLayerFromRay0 == LayerMask.NameToLayer("tremplins"));
                        }
                        // Once flying, the pass ends here: rays 1 and 2 are skipped, the target
                        // pose keeps its old value, and lastLayerFromRay0 is not updated.
                        if (flying)
                        {
                            putShipPerpendicularWhenFlying();

                            return;
                        }
                    }
                }



                if (i == 0)
                {
                    // Recorded after the flight checks so that the next pass compares against this
                    // hit.
                    lastLayerFromRay0 = hit.collider.gameObject.layer;
                    lastTremplins = hit.collider.gameObject.name;
                }

                // update spring value
                springs[0].setValues(ship.getParameters().springsStiffness, ship.getParameters().springsDamping, ship.getParameters().springsMass);
                // All three springs take the current parameters on every hit, so parameter changes
                // apply at once.
                springs[1].setValues(ship.getParameters().springsStiffness, ship.getParameters().springsDamping, ship.getParameters().springsMass);
                springs[2].setValues(ship.getParameters().springsStiffness, ship.getParameters().springsDamping, ship.getParameters().springsMass);



                oldDistance[i] = distance;

                // Target point at the repulsor, shifted along the ship's down axis by (gap −
                // hoverHeight), with the same step scale as the one-ray solve.
                newPosition[i] = position[i] + -ship.physicShip.GetComponent<Rigidbody>().transform.up * (distance - hoverHeight) * (0.0004f / Time.fixedDeltaTime * 50);

                hitNormal[i] = hit.normal;
            }
            else
            {
                // A ray that hits neither layer within range ends the pass: Debug.Break pauses the
                // editor, the ship is levelled and starts flying, and goingOut is called without
                // any new target pose.
                rayDown[i] = false;
                Debug.Log("rayDown out force fly");
                Debug.Break();
                ship.physicShip.GetComponent<Rigidbody>().MoveRotation(Quaternion.Euler(0, ship.physicShip.GetComponent<Rigidbody>().transform.rotation.eulerAngles.y, 0));
                ship.physicShip.GetComponent<Rigidbody>().rotation = Quaternion.Euler(0, ship.physicShip.GetComponent<Rigidbody>().transform.rotation.eulerAngles.y, 0);
                fly(true);

                Debug.DrawLine(position[0] + repulsors[0].transform.up * 1f, position[0] + direction[0] * 5 + direction[0] * rayCastDistanceUp, Color.green, 5);
                Debug.DrawLine(position[1] + repulsors[1].transform.up * 1f, position[1] + direction[1] * 5 + direction[1] * rayCastDistanceUp, Color.red, 1);
                Debug.DrawLine(position[2] + repulsors[2].transform.up * 1f, position[2] + direction[2] * 5 + direction[2] * rayCastDistanceUp, Color.red, 1);

                Debug.Log("rposition [0]=" + position[0]);
                Debug.Log("rposition [1]=" + position[1]);
                Debug.Log("rposition [2]=" + position[2]);

                Debug.Log("ray " + i + " wrong :(origin=" + ray.origin + "direction =" + ray.direction);
                Debug.Log("speed =" + getLinearVelocity() + "flying=" + flying + " simulateSpringRunning=" + simulateSpringRunning + " lastLayerFromRay0=" + lastLayerFromRay0 + " onTremplins=" + onTremplins);

                ship.goingOut();

                return;
            }
        }
        
        // The bitmask limits layers to tremplins and trackPhysic, so differing rear layers mean
        // one rear point is on each. Checked case by case, the rear point whose layer differs from
        // the front's is rebuilt from the other rear point's gap.
        if (layers[1] != layers[2])
        {
            if ((layers[2] == LayerMask.NameToLayer("tremplins") && layers[0] == LayerMask.NameToLayer("tremplins")) || (layers[1] == LayerMask.NameToLayer("tremplins") && layers[0] != LayerMask.NameToLayer("tremplins")))
            {
                newPosition[1] = position[1] + -ship.physicShip.GetComponent<Rigidbody>().transform.up * (oldDistance[2] - hoverHeight) * (0.0004f / Time.fixedDeltaTime * 50);
            }
            else if ((layers[1] == LayerMask.NameToLayer("tremplins") && layers[0] == LayerMask.NameToLayer("tremplins")) || (layers[2] == LayerMask.NameToLayer("tremplins") && layers[0] != LayerMask.NameToLayer("tremplins")))
            {
                newPosition[2] = position[2] + -ship.physicShip.GetComponent<Rigidbody>().transform.up * (oldDistance[1] - hoverHeight) * (0.0004f / Time.fixedDeltaTime * 50);
            }
        }

        // simulate spring is now over
        float springFactor = -1.0f;
        // The landing bounce, when running, uses the same timing as in the one-ray solve.
        if (Timer.getTime() - simulateSpringTimeStart < simulateSpringDELAY && simulateSpringRunning)
        {
            springFactor = (Timer.getTime() - simulateSpringTimeStart) / simulateSpringDELAY;
        }
        else
        {
            simulateSpringRunning = false;
        }

        if (springFactor != -1.0f && simulateSpringRunning)
        {
            for (int i = 0; i < 3; i++)
            {
                // With speed 3 and amplitude 0.3, f = 0.25 gives sin(2.5π) = 1, so the lift is 2 ×
                // 0.3 × 0.75 = 0.45; negative phases are clamped to 0, so the bounce only lifts.
                float extraForce = 2.0f * (Mathf.Sin(Mathf.PI * 1f + 2f * Mathf.PI * springFactor * 1f * simulateSpringSpeed) * simulateSpringAmplitude * Mathf.Pow(1.0f - springFactor, 1.0f));
                if (extraForce < 0.0f)
                    extraForce = 0.0f;
                // The same lift is added to all three points, which raises the pose without
                // tilting it.
                newPosition[i] += ship.physicShip.GetComponent<Rigidbody>().transform.up * extraForce;
            }
        }


        // Extrapolate the position and forward vector to calculate the normal and forward vectors of the position the submarine will be next step
        
        Vector3 newRightVector = newPosition[1] - newPosition[2];
        // Right axis runs from the rear-left point to the rear-right point.
        newRightVector.Normalize();

        // Head axis runs from the midpoint of the rear points to the front point.
        Vector3 newHeadVector = newPosition[0] - ((newPosition[1] + newPosition[2]) * 0.5f);
        newHeadVector.Normalize();

        // Example: front (0,0,2) with rears (±1,0,-2) gives a rear midpoint of (0,0,-2) and a pose
        // at (0,0,0).
        forceUpPosition = (newPosition[0] + (newPosition[1] + newPosition[2]) * 0.5f) / 2;
        // Up is head × right; for a head of (0,0,1) and a right of (1,0,0), Unity's Cross gives
        // (0,1,0).
        forceUpRotation = Quaternion.LookRotation(newHeadVector, Vector3.Cross(newHeadVector, newRightVector));

        // last debug on active:
        if (ship.observeAI)
        {
            Debug.DrawLine(position[0] + repulsors[0].transform.up * 1f, position[0] + direction[0] * 5 + direction[0] * rayCastDistanceUp, Color.green, 5);
            Debug.DrawLine(position[1] + repulsors[1].transform.up * 1f, position[1] + direction[1] * 5 + direction[1] * rayCastDistanceUp, Color.red, 1);
            Debug.DrawLine(position[2] + repulsors[2].transform.up * 1f, position[2] + direction[2] * 5 + direction[2] * rayCastDistanceUp, Color.red, 1);
        }
    }

    // ray up and direction
    public void fly(bool fly, bool tremplin = false)
    {
        // Any call that does not start a flight runs the landing branch, including fly(true) while
        // ship.ignoreJump is set.
        if(fly && !ship.ignoreJump)
        {
            flyingMaxHeight = 0.0f;
            flying = true;
            ship.physicShip.GetComponent<Rigidbody>().useGravity = true;

            // Physics.gravity applies to the whole scene, so this setting affects every rigidbody
            // that uses gravity, not only this ship.
            if (tremplin)
                Physics.gravity = new Vector3(0, -30, 0);
            else
                Physics.gravity = new Vector3(0, -40, 0);

            if (ship.isPlayer)
                ManagerSound.instance.stopSound(0);
            else if (SaveManager.instance.sound)
            {
                ship.soundMotorOpponent.Stop();

            }

            // play storm in ears
            if (ship.isPlayer)
                ManagerSound.instance.playSound(SoundType.SFX_WINDJUMP, 0.0f, 6);


            if (ship.isPlayer && SaveManager.instance.vibrations)
                Handheld.Vibrate();

			// Reactor effects are stopped for the flight and restarted on landing.
			ship.getFxAndLodShip().stopReactors(true);
        }
        else
        {

			// A pending waitForOnRoad is consumed on the first landing, which calls
			// deactivateVisual(false).
			if (ship.waitForOnRoad)
			{
				ship.waitForOnRoad = false;
				
				ship.deactivateVisual(false);
			}

            ship.physicShip.GetComponent<Rigidbody>().useGravity = false;
            flying = false;

            // reception sound
            if (ship.isPlayer)
                ManagerSound.instance.playSound(SoundType.SFX_RECEPTION, false, false, -1);

            // simulate spring effect
            simulateSpring();

            // The bounce is scheduled before startCollisionDown, and flyingAfter then opens the
            // snap window in applyRayMovements.
            ship.startCollisionDown();

            

            flyingAfter = true;
            flyingAfterStartTime = Timer.getTime();

            // restart motor sound
            if (ship.isPlayer)
                ManagerSound.instance.restartSound(0); // motor
			else if (SaveManager.instance.sound && !ManagerSound.instance.noSound && ManagerGame.instance.motorOpponent)
				ship.soundMotorOpponent.Play();
            // stop fly sound
            if (ship.isPlayer)
                ManagerSound.instance.stopSound(6);


			ship.getFxAndLodShip().stopReactors(false);
        }
    }
    

    // simulate spring effect
    private void simulateSpring()
    {
        // Flights peaking under 1 unit get no bounce.
        if (flyingMaxHeight < 1.0f)
            return;

        simulateSpringTimeStart = Timer.getTime();
        // Both ternary branches give 10, so the duration is 10 / 20 × 1.2 = 0.6 s and, on the next
        // line, the amplitude is 10 / 20 × 0.6 = 0.3.
        simulateSpringDELAY = (flyingMaxHeight < 10.0f ? 10.0f : 10.0f) / 20.0f * 1.2f;
        simulateSpringAmplitude = (flyingMaxHeight < 10.0f ? 10.0f : 10.0f) / 20.0f * 0.6f;
        simulateSpringRunning = true;
    }

    /// <summary>
    /// Returns the index of the first contact point ahead of the ship's centre along its local z,
    /// or -1 when none is ahead.
    /// </summary>
    private int collisionIsInFront(Collision collision)
    {
        for (int i = 0; i < collision.contacts.Length; i++)
        {
            Vector3 vP = Quaternion.Inverse(ship.physicShip.GetComponent<Rigidbody>().transform.rotation) * (collision.contacts[i].point - ship.physicShip.GetComponent<Rigidbody>().transform.position);
            if (vP.z > 0)
                return i;

        }
        return -1;
    }

    /// <summary>
    /// Mean of the contact normals, not renormalized; for example, (1,0,0) and (0,0,1) give
    /// (0.5,0,0.5).
    /// </summary>
    private Vector3 averageOfNormals(Collision collision)
    {
        Vector3 sumOfNormals = Vector3.zero;
        foreach (ContactPoint cP in collision.contacts)
            sumOfNormals += cP.normal;

        sumOfNormals /= collision.contacts.Length;

        return sumOfNormals;
    }

	/// <summary>
	/// Runs on border enter and on each stay. It reports the first contact, takes a speed penalty,
	/// and, without steering input, turns the ship along the wall angled 40 degrees away from it
	/// and nudges it off the wall.
	/// </summary>
	private void onCollisionBorder(Collision collision, bool stay = false)
	{
		if (!collision.gameObject.name.Contains("right") && !collision.gameObject.name.Contains("left"))
		{
			return;
		}
		
		if (collision.gameObject.name.Contains("right") || collision.gameObject.name.Contains("left"))
		{
			ship.onCollisionBordersStay(collision.contacts[0].point);
		}

		if (World.instance.shipToFollow == ship.worldShipId)
		{
			foreach (ContactPoint contact in collision.contacts)
			{
				Debug.DrawRay(contact.point, contact.normal, Color.red, 4.0f);
			}
		}

        float totalMagnitueCollision = ship.physicShip.GetComponent<Rigidbody>().velocity.magnitude;
        // Each call above hitWallPenaltyMinSpeed removes hitWallSpeedPenaltyPerCycle; for example,
        // speed 50 with a penalty of 2 becomes 48 and keeps its direction.
        if (totalMagnitueCollision > ship.getParameters().hitWallPenaltyMinSpeed)
        {
            ship.physicShip.GetComponent<Rigidbody>().velocity = ship.physicShip.GetComponent<Rigidbody>().velocity.normalized * (totalMagnitueCollision - ship.getParameters().hitWallSpeedPenaltyPerCycle);

        }

        inCollisionRight = collision.gameObject.name.Contains("right");

			// For a right wall whose normal points left, -normal × up is the ship's forward; the
			// -40 degree turn then yaws away from the wall, and the left wall mirrors this with
			// +40.
			Vector3 vFacingDirection;
			if (inCollisionRight)
				vFacingDirection = Vector3.Cross(-averageOfNormals(collision), ship.physicShip.GetComponent<Rigidbody>().transform.up);
			else
				vFacingDirection = Vector3.Cross(averageOfNormals(collision), ship.physicShip.GetComponent<Rigidbody>().transform.up);

			Quaternion qNewRotation = Quaternion.LookRotation(vFacingDirection, ship.physicShip.GetComponent<Rigidbody>().transform.up);
			if (inCollisionRight)
				qNewRotation = qNewRotation * Quaternion.AngleAxis(-40f, ship.physicShip.GetComponent<Rigidbody>().transform.up);
			else
				qNewRotation = qNewRotation * Quaternion.AngleAxis(40f, ship.physicShip.GetComponent<Rigidbody>().transform.up);
		    

			if (ship.getControls().steer == 0)
			{
				// A Lerp factor of 1 sets the full target rotation in one step.
				ship.physicShip.GetComponent<Rigidbody>().MoveRotation(Quaternion.Lerp(ship.physicShip.GetComponent<Rigidbody>().transform.rotation, qNewRotation, 1));
			}

			// Moves 0.025 along the mean normal, and only 20% of that (0.005) is applied below.
			Vector3 newPos = ship.physicShip.GetComponent<Rigidbody>().position + averageOfNormals(collision) * 0.025f;

			if (ship.getControls().steer == 0)
			{
				ship.physicShip.GetComponent<Rigidbody>().MovePosition(Vector3.Lerp(ship.physicShip.GetComponent<Rigidbody>().position, newPos, 0.2f));
			}
	}

    public void Update()
    {
    }

    /// <summary>
    /// Runs every frame while a border is touched on the road, stripping sideways, vertical and
    /// backward speed and all spin.
    /// </summary>
    public void LateUpdate()
    {
		if (collidingWithBorders && !flying)
		{
			resetVelocitiesOnCollisionEnter();
		}
        
    }

    /// <summary>
    /// Classifies contacts by name substring in the order "right"/"left", then "Ship", then
    /// "tremplins"; a name that matches more than one is treated by the first match.
    /// </summary>
    public void OnCollisionEnter(Collision collision)
    {
		if (collision.gameObject.name.Contains("right") || collision.gameObject.name.Contains("left"))
		{
			float deltaMaxVelocity = (Timer.getTime() - collidingWithBordersStartTime) / ship.getParameters().hitWallTimeToSecondSpeed;
            // Example: with a ramp of 2 s, a hit 0.5 s after the last one gives 0.25 and keeps the
            // start time, while a hit 3 s later gives 1.5 and restarts the ramp.
            if (deltaMaxVelocity > 0.0f && deltaMaxVelocity < 1.0f)
            {

            }
            else
            {
                collidingWithBordersStartTime = Timer.getTime();
            }
			
			
            ship.onCollisionBordersEnter(collision.gameObject.name.Contains("right"));


			collidingWithBorders = true;


			onCollisionBorder(collision);
		}
        else if(collision.gameObject.name.Contains("Ship"))
        {
            collidingWithShip = true;
            collidingWithShipSpeedZBefore = getLinearVelocity();

            if (ship.isPlayer)
            {
                ship.onCollisionWithOppEnter(collision.contacts[0]);
            }
            // For the player, the other ship's object must carry a PhysicShipBind.
            if (ship.isPlayer)
                collision.gameObject.GetComponent<PhysicShipBind>().getShip().playSoundOpponent();
        }
        else if(collision.gameObject.name.Contains("tremplins"))
        {
            collidingWithTremplins = true;
            Debug.Log("collidingwithtremplins !!");
        }
    }

    /// <summary>
    /// Leaving a ship or tremplins contact raises the one-shot flags that resetVelocities and
    /// applyRayMovements consume on the next pass.
    /// </summary>
    public void OnCollisionExit(Collision collision)
    {
		if (collision.gameObject.name.Contains("right") || collision.gameObject.name.Contains("left"))
		{
			collidingWithBorders = false;
            ship.onCollisionBordersExit();
        }
        else if(collision.gameObject.name.Contains("Ship"))
        {
            collidingWithShip = false;
            collidingWithShipAndJustLeavingCollision = true;
            if (ship.isPlayer)
            {
                ship.onCollisionWithOppExit();
            }
        }
        else if (collision.gameObject.name.Contains("tremplins"))
        {
            Debug.Log("NOMOREcollidingwithtremplins !!");
            collidingWithTremplins = false;
            collidingWithTremplinsAndJustLeavingCollision = true;
        }
    }
    /// <summary>
    /// Border stay repeats the speed penalty and realignment each time; ship and tremplins contact
    /// flags are reasserted.
    /// </summary>
    public void OnCollisionStay(Collision collision)
    {
		if (collision.gameObject.name.Contains("right") || collision.gameObject.name.Contains("left"))
		{
			onCollisionBorder(collision, true);
		}
        else if(collision.gameObject.name.Contains("Ship"))
        {
            collidingWithShip = true;
            if(ship.isPlayer)
                ship.onCollisionWithOppStay(collision.contacts[0]);
        }
        else if (collision.gameObject.name.Contains("tremplins"))
        {
            Debug.Log("collidingwithtremplins !!");
            collidingWithTremplins = true;
        }
    }
    /// <summary>
    /// Lowercase name, so Unity does not invoke it as a message; it runs only when called directly.
    /// </summary>
    public void onTriggerEnter(Collider other)
    {

        if (ship.isPlayer && other.gameObject.name.Contains("Mountain"))
        {
            LODManager.instance.mountainTrigger(other.gameObject);
        }
    }
    public void onTriggerStay(Collider other)
    {

    }
    public void onTriggerExit(Collider other)
    {
    }
}
