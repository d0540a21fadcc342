using UnityEngine;
using System.Collections.Generic;
using System.Xml;

[ExecuteInEditMode]
public class ShipParameters : MonoBehaviour {

	
	[HideInInspector]
	public float mass = 160f;	//this is named like this because otherwise the rigidbody set the max Angular rotation value and the physic engine look to break the limit.

	public string FILENAME;

	public float accelerationFactor;
	public float boostFactorBooster;
	public float boostFactorNitro;
	public float boostDecreaseFactor;
	
	public float dragGivenToLinear;
	public float dragLinearFactor;
	public float dragAngularFactor;
	
	public float speedFactor;
	public float steerFactorFlying;
	
	public float steerAccumulatorStepsMax;
	public float steerAccumulatorGiveRatioOnOne;
	
	public List<int> steerFactorSpeed;
	public List<float> steerFactorValues;
	

	public bool trajectoryCorrector;
	public float trajectoryCorrectorThresholdDegrees;
	public float trajectoryCorrectorForce;

	public bool checkDirectionAutorized;
	public float checkDirectionAutorizedAngleMaxDeg;
	public float checkDirectionAutorizedAnglePut;

	public bool forceDirection;

	public float hitWallSpeedPenaltyPerCycle;
	public float hitWallPenaltyMinSpeed;
	public float hitWallAngleMinForForceTorque;
	public float hitWallForceTorque;
	
	public float angleWithNormalMiniForJump;
	public float gravityFactor;

	public bool FAKEBOOST;
	public float amountOfBoostAtStart;
	
	public float springsStiffness ;
	public float springsDamping;
	public float springsMass ;

	public float maxAngularVelocityWhenFlying;
	public float maxAngularVelocityOnRoad;

	public float visual_maxRoll;

	public float steerAddWhenColliding;
	public float steerAddWhenCollidingFront;

	
	
	public float hitWallMinSpeed;
	public float hitWallTimeToSecondSpeed;
	public float hitWallSecondSpeed;

	public float aferShipCollisionMaxLinearVelocityX;
	public float aferShipCollisionMaxAngularVelocityDeg;

	public float boostGivenByDrag;
	public float boostGivenByJump;


	// Use this for initialization
	void Start () {
		
	}

	protected virtual void OnDrawGizmos() {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}


	/// <summary>
	/// Writes one child element per value in a fixed order. read() ignores element names and goes
	/// by position only, so the order here and the indices in read() must change together.
	/// </summary>
	public void write(string fileName) {
		XmlWriterSettings ws = new XmlWriterSettings();
		ws.CloseOutput = true;
		XmlWriter xmlWriter = XmlWriter.Create(fileName, ws);
		xmlWriter.WriteStartDocument();
		xmlWriter.WriteStartElement("root");
		
		// "" + float uses the current culture's number format. float.Parse in read() uses the
		// same, so a file reads back correctly only under a matching culture.
		xmlWriter.WriteElementString("accelerationFactor",""+accelerationFactor);
		xmlWriter.WriteElementString("boostFactorBooster", "" + boostFactorBooster);
		xmlWriter.WriteElementString("boostFactorNitro", "" + boostFactorNitro);
		xmlWriter.WriteElementString("boostDecreaseFactor", "" + boostDecreaseFactor);
		xmlWriter.WriteElementString("dragGivenToLinear", "" + dragGivenToLinear);
		xmlWriter.WriteElementString("dragLinearFactor", "" + dragLinearFactor);
		xmlWriter.WriteElementString("dragAngularFactor", "" + dragAngularFactor);
		xmlWriter.WriteElementString("speedFactor", "" + speedFactor);
		xmlWriter.WriteElementString("steerFactorFlying", "" + steerFactorFlying);
		xmlWriter.WriteElementString("steerAccumulatorStepsMax", "" + steerAccumulatorStepsMax);
		xmlWriter.WriteElementString("steerAccumulatorGiveRatioOnOne", "" + steerAccumulatorGiveRatioOnOne);

		// Writes one speed/value pair per entry of steerFactorSpeed. steerFactorValues needs at
		// least as many entries.
		for (int i = 0; i < steerFactorSpeed.Count; i++) {
			xmlWriter.WriteElementString("steerFactorSpeed" + i, "" + steerFactorSpeed[i]);
			xmlWriter.WriteElementString("steerFactorValues" + i, "" + steerFactorValues[i]);

		}

		// bool is written as "True" or "False", which bool.Parse accepts.
		xmlWriter.WriteElementString("trajectoryCorrector", "" + trajectoryCorrector);
		xmlWriter.WriteElementString("trajectoryCorrectorThresholdDegrees", "" + trajectoryCorrectorThresholdDegrees);
		xmlWriter.WriteElementString("trajectoryCorrectorForce", "" + trajectoryCorrectorForce);

		xmlWriter.WriteElementString("checkDirectionAutorized", "" + checkDirectionAutorized);
		xmlWriter.WriteElementString("checkDirectionAutorizedAngleMaxDeg", "" + checkDirectionAutorizedAngleMaxDeg);
		xmlWriter.WriteElementString("checkDirectionAutorizedAnglePut", "" + checkDirectionAutorizedAnglePut);

		xmlWriter.WriteElementString("forceDirection", "" + forceDirection);

		xmlWriter.WriteElementString("hitWallSpeedPenaltyPerCycle", "" + hitWallSpeedPenaltyPerCycle);
		xmlWriter.WriteElementString("hitWallPenaltyMinSpeed", "" + hitWallPenaltyMinSpeed);
		xmlWriter.WriteElementString("hitWallAngleMinForForceTorque", "" + hitWallAngleMinForForceTorque);
		xmlWriter.WriteElementString("hitWallForceTorque", "" + hitWallForceTorque);
		
		xmlWriter.WriteElementString("angleWithNormalMiniForJump", "" + angleWithNormalMiniForJump);
		xmlWriter.WriteElementString("gravityFactor", "" + gravityFactor);

		xmlWriter.WriteElementString("FAKEBOOST", "" + FAKEBOOST);
		xmlWriter.WriteElementString("amountOfBoostAtStart", "" + amountOfBoostAtStart);
		
		xmlWriter.WriteElementString("springsStiffness", "" + springsStiffness);
		xmlWriter.WriteElementString("springsDamping", "" + springsDamping);
		xmlWriter.WriteElementString("springsMass", "" + springsMass);

		xmlWriter.WriteElementString("maxAngularVelocityWhenFlying", "" + maxAngularVelocityWhenFlying);
		xmlWriter.WriteElementString("maxAngularVelocityOnRoad", "" + maxAngularVelocityOnRoad);

		xmlWriter.WriteElementString("visual_maxRoll", "" + visual_maxRoll);

		xmlWriter.WriteElementString("steerAddWhenColliding", "" + steerAddWhenColliding);
		xmlWriter.WriteElementString("steerAddWhenCollidingFront", "" + steerAddWhenCollidingFront);
		
		
		
		xmlWriter.WriteElementString("hitWallMinSpeed", "" + hitWallMinSpeed);
		xmlWriter.WriteElementString("hitWallTimeToSecondSpeed", "" + hitWallTimeToSecondSpeed);
		xmlWriter.WriteElementString("hitWallSecondSpeed", "" + hitWallSecondSpeed);

		xmlWriter.WriteElementString("aferShipCollisionMaxLinearVelocityX", "" + aferShipCollisionMaxLinearVelocityX);
		xmlWriter.WriteElementString("aferShipCollisionMaxAngularVelocityDeg", "" + aferShipCollisionMaxAngularVelocityDeg);

		xmlWriter.WriteElementString("boostGivenByDrag", "" + boostGivenByDrag);
		xmlWriter.WriteElementString("boostGivenByJump", "" + boostGivenByJump);

		xmlWriter.WriteEndElement();
		xmlWriter.WriteEndDocument();
		xmlWriter.Close();
	}
	
	/// <summary>
	/// Reads values by child position, not by name, so the file must have the layout write()
	/// produces. Too few children, or a value that does not parse, throws partway through. Fields
	/// already assigned keep their new values.
	/// </summary>
	public void read(string fileName) {



		XmlDocument doc = new XmlDocument();
		// With no resolver, external DTDs or entities referenced by the file are not fetched.
		doc.XmlResolver = null;
		doc.Load(fileName);
		XmlElement root = doc.DocumentElement;
		Debug.Log("xml read number of elems ="+root.ChildNodes.Count );

		accelerationFactor 		= 		float.Parse(root.ChildNodes[0].InnerText);
		boostFactorBooster 		= 		float.Parse(root.ChildNodes[1].InnerText);
		boostFactorNitro 		= 		float.Parse(root.ChildNodes[2].InnerText);
		boostDecreaseFactor 	= 		float.Parse(root.ChildNodes[3].InnerText);
		dragGivenToLinear 		= 		float.Parse(root.ChildNodes[4].InnerText);
		dragLinearFactor 		= 		float.Parse(root.ChildNodes[5].InnerText);
		dragAngularFactor 		= 		float.Parse(root.ChildNodes[6].InnerText);
		speedFactor 			= 		float.Parse(root.ChildNodes[7].InnerText);
		steerFactorFlying 		= 		float.Parse(root.ChildNodes[8].InnerText);
		steerAccumulatorStepsMax = 		float.Parse(root.ChildNodes[9].InnerText);
		steerAccumulatorGiveRatioOnOne 	= 		float.Parse(root.ChildNodes[10].InnerText);


		
		// Always reads exactly five speed/value pairs into slots 11 to 20. Both lists must already
		// hold five entries, and the file must have been written from five, or every later index
		// shifts.
		steerFactorSpeed[0] = 	int.Parse(root.ChildNodes[11].InnerText);
		steerFactorValues[0] = 	float.Parse(root.ChildNodes[12].InnerText);
		
		steerFactorSpeed[1] = 	int.Parse(root.ChildNodes[13].InnerText);
		steerFactorValues[1] = 	float.Parse(root.ChildNodes[14].InnerText);
		
		steerFactorSpeed[2] = 	int.Parse(root.ChildNodes[15].InnerText);
		steerFactorValues[2] = 	float.Parse(root.ChildNodes[16].InnerText);
		
		steerFactorSpeed[3] = 	int.Parse(root.ChildNodes[17].InnerText);
		steerFactorValues[3] =	float.Parse(root.ChildNodes[18].InnerText);
		
		steerFactorSpeed[4] = 	int.Parse(root.ChildNodes[19].InnerText);
		steerFactorValues[4] = 	float.Parse(root.ChildNodes[20].InnerText);

		trajectoryCorrector = 					bool.Parse(root.ChildNodes[21].InnerText);
		trajectoryCorrectorThresholdDegrees = 	float.Parse(root.ChildNodes[22].InnerText);
		trajectoryCorrectorForce = 				float.Parse(root.ChildNodes[23].InnerText);

		checkDirectionAutorized = 				bool.Parse(root.ChildNodes[24].InnerText);
		checkDirectionAutorizedAngleMaxDeg = 	float.Parse(root.ChildNodes[25].InnerText);
		checkDirectionAutorizedAnglePut = 		float.Parse(root.ChildNodes[26].InnerText);

		forceDirection = 						bool.Parse(root.ChildNodes[27].InnerText);

		hitWallSpeedPenaltyPerCycle = 			float.Parse(root.ChildNodes[28].InnerText);	
		hitWallPenaltyMinSpeed = 				float.Parse(root.ChildNodes[29].InnerText);	
		hitWallAngleMinForForceTorque = 		float.Parse(root.ChildNodes[30].InnerText);
		hitWallForceTorque = 					float.Parse(root.ChildNodes[31].InnerText);
		
		angleWithNormalMiniForJump = 			float.Parse(root.ChildNodes[32].InnerText);
		gravityFactor = 						float.Parse(root.ChildNodes[33].InnerText);

		FAKEBOOST = 							bool.Parse(root.ChildNodes[34].InnerText);
		amountOfBoostAtStart = 					float.Parse(root.ChildNodes[35].InnerText);
		
		
		springsStiffness = 						float.Parse(root.ChildNodes[36].InnerText);
		springsDamping = 						float.Parse(root.ChildNodes[37].InnerText);
		springsMass = 							float.Parse(root.ChildNodes[38].InnerText);

		maxAngularVelocityWhenFlying = 			float.Parse(root.ChildNodes[39].InnerText);
		maxAngularVelocityOnRoad =				float.Parse(root.ChildNodes[40].InnerText);

		visual_maxRoll  =						float.Parse(root.ChildNodes[41].InnerText);
		
		steerAddWhenColliding = float.Parse(root.ChildNodes[42].InnerText);	
		steerAddWhenCollidingFront = float.Parse(root.ChildNodes[43].InnerText);	
		
		
		
		hitWallMinSpeed = 						float.Parse(root.ChildNodes[44].InnerText);	
		hitWallTimeToSecondSpeed = 				float.Parse(root.ChildNodes[45].InnerText);	
		hitWallSecondSpeed = 					float.Parse(root.ChildNodes[46].InnerText);	

		aferShipCollisionMaxLinearVelocityX = 			float.Parse(root.ChildNodes[47].InnerText);	
		aferShipCollisionMaxAngularVelocityDeg = 				float.Parse(root.ChildNodes[48].InnerText);	

		boostGivenByDrag = 						float.Parse(root.ChildNodes[49].InnerText);	
		boostGivenByJump = 						float.Parse(root.ChildNodes[50].InnerText);	
	}


	/// <summary>
	/// Piecewise-linear lookup of the steer limit by speed. steerFactorSpeed must be ascending and
	/// at least as long as steerFactorValues. Example: speeds [0, 50], values [30, 20], speed 25
	/// gives diff 25, gamme 50, prct 0.5, result 25.
	/// </summary>
	public float getMaxSteerAngle(float speed) {
		// At or below the first speed, the first value is returned without interpolation.
		if (speed <= steerFactorSpeed[0]) {
			return steerFactorValues[0];
		}
		int maxIndice = steerFactorValues.Count-1;
		// At or above the last speed, the last value is returned without interpolation.
		if (speed >= steerFactorSpeed[maxIndice]) {
			return steerFactorValues[maxIndice];
		}
		for (int i = 1; i <= maxIndice; i++) {
			// A zero gamme cannot reach the division. Equal neighbouring speeds would already have
			// matched at the earlier index or the first check.
			if (speed <= steerFactorSpeed[i]) {
				float diff = speed - steerFactorSpeed[i-1];
				float gamme = steerFactorSpeed[i] - steerFactorSpeed[i-1];
				float prct = diff/gamme;

				return (Mathf.Lerp(steerFactorValues[i-1], steerFactorValues[i], prct));
			}
		}
		// Reached only when no comparison holds, for example a NaN speed or unsorted speeds. It
		// pauses the editor, and the method returns 0.
		Debug.Break(); 





		return (0f);
	}


}
