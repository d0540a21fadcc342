/*
 * A damped spring for one position, with the same stiffness, damping and mass on every axis.
 * mVelocity carries over between updateCameraSpring calls until reset clears it.
 */
using UnityEngine;

public class Spring
{
    Vector3 mCameraPos;
    public Vector3 mDesiredPosition = new Vector3(0,0,0);
    Vector3 mStretch = new Vector3(0,0,0),
    mDampenedVelocity = new Vector3(0,0,0),
    mForce = new Vector3(0,0,0),
    mAcceleration = new Vector3(0,0,0),
    mVelocity = new Vector3(0,0,0);

    //Exemple de valeurs s'approchant de la CameraChase pour avoir un aperçu des possibilites
    // stiffnes = 4f,damp = 5f , mass = 5f 

    private float mStiffness = 1,mDampening = 2,mMass = 3; //exemple pour que les deux cameras aient le mm comportement!

	public Spring (float stiffness, float dampening, float mass)
	{
        this.mStiffness = stiffness;
        this.mDampening = dampening;
        this.mMass = mass;
	}

    public void setValues(float stiffness, float dampening, float mass)
    {
        this.mStiffness = stiffness;
        this.mDampening = dampening;
        this.mMass = mass;
    }

    /// <summary>
    /// mCameraPos is not cleared here, but each update overwrites it.
    /// </summary>
    public void reset()
    {
        mDesiredPosition = new Vector3(0, 0, 0);
        mStretch = new Vector3(0, 0, 0);
        mDampenedVelocity = new Vector3(0, 0, 0);
        mForce = new Vector3(0, 0, 0);
        mAcceleration = new Vector3(0, 0, 0);
        mVelocity = new Vector3(0, 0, 0);
    }

    /// <summary>
    /// The parameter hides the field with the same name, and only the this-prefixed line stores it.
    /// </summary>
    public Vector3 updateCameraSpring(Vector3 currentPos, Vector3 mDesiredPosition, float dt)
    {
        this.mDesiredPosition = mDesiredPosition;
        this.mCameraPos = currentPos;

        mStretch.x = (mCameraPos.x - mDesiredPosition.x) * -mStiffness;
        mStretch.y = (mCameraPos.y - mDesiredPosition.y) * -mStiffness;
        mStretch.z = (mCameraPos.z - mDesiredPosition.z) * -mStiffness;

        mDampenedVelocity.x = mVelocity.x * mDampening;
        mDampenedVelocity.y = mVelocity.y * mDampening;
        mDampenedVelocity.z = mVelocity.z * mDampening;

        mForce = mStretch - mDampenedVelocity;

        mAcceleration.x = mForce.x * (1 / mMass);
        mAcceleration.y = mForce.y * (1 / mMass);
        mAcceleration.z = mForce.z * (1 / mMass);

        // Velocity is updated first, and the new velocity then moves the position. Example:
        // stiffness 4, damping 5, mass 5, position 1, target 0, velocity 0 and dt 0.1 give a
        // stretch of -4, an acceleration of -0.8, a velocity of -0.08 and a position of 0.992.
        mVelocity += mAcceleration * dt;
        mCameraPos += mVelocity * dt;

        return mCameraPos;
    }

}
