/*
 * Places the main camera behind a ship and aims it at a point ahead of it. init stores the ship
 * and the followed object and snaps the camera into place. Each updateCam call builds the back and
 * look-at points from the roll-free model's rotation, moves the camera through a per-axis spring
 * kept in ship-local space, can add shake, and gives the camera part of the ship's roll. Update
 * only switches ships when FORCESHIP is set.
 */
using UnityEngine;

public class ChaseCam : MonoBehaviour
{

    public int SHIP_ASSOCIATED;//pour le shader qui marche pour seulement IA1ACCUEIL, pour eviter d'avoir a calculer la distance en boucle,(en plus on a peut etre acces a d'autres infos )
    public string SHIP_ASSOCITED_NAME;//pour l'instant marchera que pour le joueur1 et l'AIAccueil (avantage la camera aura acces à plus de choses(par ex roll,position,colliders(si on a acces au physicShip)) et localement si 3 camera on peut faire localment 

    private Ship ship;
    private GameObject target;

    public Vector3 offsetBack;
    public Vector3 offsetLookAt;

    private Vector3 lastPos,
    targetBackPos;
    public Vector3 targetLookAt;

    public bool useSpring;

    public bool DEBUG360ONZFORBLOOM;//pour avoir l'angle que l'on veut

    private Vector3 newPos = new Vector3();


    private Vector3 shipModelUP = new Vector3(),
    shipUP = new Vector3(),
    cameraUp = new Vector3();

    private Quaternion targetRot = new Quaternion();

    public bool FORCESHIP;
    public int FORCESHIPNUMBER;

    private bool paused, 
    shake;


    public float percentRollWithTheShip;

    //6 values sin lerp va change celons les axes  0 <= value <= 1
    public float mStiffness;
    public float mStiffnessZ;
    public float mStiffnessY;
    public float mDampening ;
    public float mDampeningZ;
    public float mDampeningY;
    public float mMass;
    public float mMassZ;
    public float mMassY;

    public float maxX;
    public float maxZ;

    private Vector3 lastVelocity;

    private Vector3 mDesiredPosition = new Vector3(0, 0, 0),
    mCameraPos = new Vector3(0, 0, 0),
    mStretch = new Vector3(0, 0, 0),
    mDampenedVelocity = new Vector3(0, 0, 0),
    mForce = new Vector3(0, 0, 0),
    mAcceleration = new Vector3(0, 0, 0);
    public Vector3 mVelocity = new Vector3(0, 0, 0);

    void Awake()
    {
     
    }


	// Use this for initialization
	public void init (Ship ship, GameObject target) {

        // init must run before updateCam, reset or pause, because all of them read target and
        // updateCam also reads ship.
        this.ship = ship;
        this.target = target;
        
        lastPos = target.transform.position + target.transform.rotation * offsetBack;

        targetBackPos = target.transform.position + target.transform.rotation * offsetBack;
        targetLookAt = target.transform.position + target.transform.rotation * offsetLookAt;
                
        Vector3 dir = target.transform.up;
        Camera.main.transform.position = targetBackPos;
        Camera.main.transform.LookAt(targetLookAt,dir);

	}

    void Update()
    {
        // The flag is cleared here, so the ship is reassigned only once each time it is set.
        if (FORCESHIP)
        {
            ship = World.instance.ships[FORCESHIPNUMBER];
            target = World.instance.ships[FORCESHIPNUMBER].modelWithRoll;
            FORCESHIP = false;
            
        }

    }


    /// <summary>
    /// Only lastPos is moved back to the rest point behind the ship; mVelocity keeps its value.
    /// </summary>
    public void reset()
    {
        lastPos = target.transform.position + target.transform.rotation * offsetBack;
    }

    public void pause(bool pause)
    {
        paused = pause;
        reset();
    }

	public void updateCam()
	{
        if(paused)
            return;
        
        
        // The rotation comes from the model without roll, so the back and look-at offsets do not
        // swing when the ship rolls, while the position still follows target.
        targetRot = ship.modelWithoutRoll.transform.rotation;

       targetBackPos = target.transform.position + targetRot * offsetBack;
       targetLookAt = target.transform.position + targetRot * offsetLookAt;
       
       // The spring runs even when useSpring is off, and lastPos takes its result, so its state
       // stays continuous if useSpring is turned on later.
       newPos = updateCameraSpring(lastPos,targetBackPos,targetRot,target.transform.position);
       
       if (useSpring)
       {
           
           Camera.main.transform.position = newPos;


           float shakeAmount = 0.01f;
           if (shake)
           {
               // Adds a random offset of up to 0.01 units, in either direction, along this
               // object's up axis and along its right axis.
               Vector3 shake1 = transform.up * Random.value * shakeAmount * (Random.value > 0.5f ? 1 : -1);
               Vector3 shake2 = transform.right * Random.value * shakeAmount * (Random.value > 0.5f ? 1 : -1);
               Camera.main.transform.position = newPos + shake1 + shake2;
           }

       }
       else
       {
           Camera.main.transform.position = targetBackPos;
           
       }


       lastPos = newPos;
       
       
       shipModelUP = target.transform.up;
       shipUP = ship.modelWithoutRoll.transform.up;
       // A value of 0 keeps the camera upright with the roll-free model and 1 takes target's up.
       // Values in between blend the two up vectors.
       cameraUp = Vector3.Lerp(shipUP, shipModelUP, percentRollWithTheShip); // pourcentage de l'angle de roulis que l'on souhaite donner à la camera

       //to look at target with good angle
       Camera.main.transform.LookAt(targetLookAt, cameraUp);
       
       if (DEBUG360ONZFORBLOOM)
       {
           // Turns the view 180 degrees about its own forward axis after LookAt, so the picture is
           // upside down.
           Camera.main.transform.rotation *= Quaternion.Euler(0, 0, 180); //avoid view of 360 to implement the flareBLoom
       }
       

	}

    public void doShake(bool shake)
    {
        this.shake = shake;
        
    }

    private Vector3 updateCameraSpring(Vector3 camPos,Vector3 offsetPos, Quaternion shipRotation, Vector3 shipPosition )
    {

        // Both points are moved into the ship's local frame, so stiffness, damping, mass and the
        // limits act along the ship's own axes.
        Vector3 result =  Quaternion.Inverse(shipRotation) * (camPos - shipPosition); //local
        Vector3 localOffsetPos = Quaternion.Inverse(shipRotation) * (offsetPos - shipPosition);//local

        mDesiredPosition = localOffsetPos;
        mCameraPos = result;



        // Example on x: camera at 1, rest point at 0, stiffness 0.5, mass 2 and velocity 0 give a
        // stretch of -0.5 and an acceleration of -0.25. The new velocity is then -0.25 and the new
        // position 0.75.
        mStretch.x = (mCameraPos.x - mDesiredPosition.x) * -mStiffness;
        mStretch.y = (mCameraPos.y - mDesiredPosition.y) * -mStiffnessY;
        mStretch.z = (mCameraPos.z - mDesiredPosition.z) * -mStiffnessZ;

        mDampenedVelocity.x = mVelocity.x * mDampening;
        mDampenedVelocity.y = mVelocity.y * mDampeningY;
        mDampenedVelocity.z = mVelocity.z * mDampeningZ;

        mForce = mStretch - mDampenedVelocity;

        mAcceleration.x = mForce.x * (1 / mMass);
        mAcceleration.y = mForce.y * (1 / mMassY);
        mAcceleration.z = mForce.z * (1 / mMassZ);

        // Each call makes one step with no time factor, so the motion depends on how often
        // updateCam runs. Each mass must be nonzero.
        mVelocity += mAcceleration;
        mCameraPos += mVelocity;


        // Local x is held within ±maxX and local z within ±maxZ, while y is not limited. With maxX
        // 2, a value of 3 becomes 2 and -3 becomes -2.
        if (mCameraPos.x > 0)
        {
            mCameraPos.x = Mathf.Min(maxX, mCameraPos.x);
        }
        else
            mCameraPos.x = Mathf.Max(-1 * maxX, mCameraPos.x);

        if (mCameraPos.z > 0)
        {
            mCameraPos.z = Mathf.Min(maxZ, mCameraPos.z);
        }
        else
            mCameraPos.z = Mathf.Max(-1 * maxZ, mCameraPos.z);


        // Back to world space, around the ship's current position.
        mCameraPos = shipRotation * mCameraPos;//global
        mCameraPos += shipPosition;

        return mCameraPos;
    }
}
