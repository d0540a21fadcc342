/*
 * Holds a set of tuning values and saves them to, or loads them from, an XML file. write() emits a
 * root element with one child per value, with the numbered speed/steer pairs in the middle. read()
 * assigns the values back by child position, finds the number of pairs by name and offsets the
 * later fields to match. getMaxSteerAngle turns the pair table into a limit by linear
 * interpolation between neighbouring speed breakpoints, so the table must be filled, in the
 * inspector or by read(), before it is called. mass and FILENAME are not part of the file.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;

/// <summary>
/// ExecuteInEditMode makes Unity run this component's callbacks in the editor outside play mode as
/// well.
/// </summary>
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
	
	/// <summary>
	/// Breakpoint table for getMaxSteerAngle: each speed pairs with the value at the same index, so
	/// both lists need the same length.
	/// </summary>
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
	/// Writes one child element per value in a fixed order. read() goes by position, counting only
	/// the steer pairs by name, so the order here and the indices in read() must change together.
	/// </summary>
	public void write(string fileName) {
		// CloseOutput makes the writer close the underlying file stream when the writer itself is
		// closed.
		XmlWriterSettings ws = new XmlWriterSettings();
		ws.CloseOutput = true;
		using XmlWriter xmlWriter = XmlWriter.Create(fileName, ws);
		// XmlWriter.Create on a path replaces any existing file there, so a failed write partway
		// leaves a truncated file.
		xmlWriter.WriteStartDocument();
		xmlWriter.WriteStartElement("root");
		
		// Numbers are written in the invariant culture, as read() parses them, so a file reads back
		// the same under any device culture.
		xmlWriter.WriteElementString("accelerationFactor",accelerationFactor.ToString(CultureInfo.InvariantCulture));
		xmlWriter.WriteElementString("boostFactorBooster", boostFactorBooster.ToString(CultureInfo.InvariantCulture));
		xmlWriter.WriteElementString("boostFactorNitro", boostFactorNitro.ToString(CultureInfo.InvariantCulture));
		xmlWriter.WriteElementString("boostDecreaseFactor", boostDecreaseFactor.ToString(CultureInfo.InvariantCulture));
		xmlWriter.WriteElementString("dragGivenToLinear", dragGivenToLinear.ToString(CultureInfo.InvariantCulture));
		xmlWriter.WriteElementString("dragLinearFactor", dragLinearFactor.ToString(CultureInfo.InvariantCulture));
		xmlWriter.WriteElementString("dragAngularFactor", dragAngularFactor.ToString(CultureInfo.InvariantCulture));
		xmlWriter.WriteElementString("speedFactor", speedFactor.ToString(CultureInfo.InvariantCulture));
		xmlWriter.WriteElementString("steerFactorFlying", steerFactorFlying.ToString(CultureInfo.InvariantCulture));
		xmlWriter.WriteElementString("steerAccumulatorStepsMax", steerAccumulatorStepsMax.ToString(CultureInfo.InvariantCulture));
		xmlWriter.WriteElementString("steerAccumulatorGiveRatioOnOne", steerAccumulatorGiveRatioOnOne.ToString(CultureInfo.InvariantCulture));

		// The loop runs over steerFactorSpeed.Count, so steerFactorValues needs at least as many
		// entries or indexing throws. Each pair is written as steerFactorSpeedN followed by
		// steerFactorValuesN, and read() relies on this by stepping two slots at a time; three
		// pairs occupy children 11 to 16.
		for (int i = 0; i < steerFactorSpeed.Count; i++) {
			xmlWriter.WriteElementString("steerFactorSpeed" + i, "" + steerFactorSpeed[i]);
			xmlWriter.WriteElementString("steerFactorValues" + i, steerFactorValues[i].ToString(CultureInfo.InvariantCulture));

		}

		// Booleans go out as True or False through string concatenation, and bool.Parse in read()
		// accepts these regardless of case.
		xmlWriter.WriteElementString("trajectoryCorrector", "" + trajectoryCorrector);
		xmlWriter.WriteElementString("trajectoryCorrectorThresholdDegrees", trajectoryCorrectorThresholdDegrees.ToString(CultureInfo.InvariantCulture));
		xmlWriter.WriteElementString("trajectoryCorrectorForce", trajectoryCorrectorForce.ToString(CultureInfo.InvariantCulture));

		xmlWriter.WriteElementString("checkDirectionAutorized", "" + checkDirectionAutorized);
		xmlWriter.WriteElementString("checkDirectionAutorizedAngleMaxDeg", checkDirectionAutorizedAngleMaxDeg.ToString(CultureInfo.InvariantCulture));
		xmlWriter.WriteElementString("checkDirectionAutorizedAnglePut", checkDirectionAutorizedAnglePut.ToString(CultureInfo.InvariantCulture));

		xmlWriter.WriteElementString("forceDirection", "" + forceDirection);

		xmlWriter.WriteElementString("hitWallSpeedPenaltyPerCycle", hitWallSpeedPenaltyPerCycle.ToString(CultureInfo.InvariantCulture));
		xmlWriter.WriteElementString("hitWallPenaltyMinSpeed", hitWallPenaltyMinSpeed.ToString(CultureInfo.InvariantCulture));
		xmlWriter.WriteElementString("hitWallAngleMinForForceTorque", hitWallAngleMinForForceTorque.ToString(CultureInfo.InvariantCulture));
		xmlWriter.WriteElementString("hitWallForceTorque", hitWallForceTorque.ToString(CultureInfo.InvariantCulture));
		
		xmlWriter.WriteElementString("angleWithNormalMiniForJump", angleWithNormalMiniForJump.ToString(CultureInfo.InvariantCulture));
		xmlWriter.WriteElementString("gravityFactor", gravityFactor.ToString(CultureInfo.InvariantCulture));

		xmlWriter.WriteElementString("FAKEBOOST", "" + FAKEBOOST);
		xmlWriter.WriteElementString("amountOfBoostAtStart", amountOfBoostAtStart.ToString(CultureInfo.InvariantCulture));
		
		xmlWriter.WriteElementString("springsStiffness", springsStiffness.ToString(CultureInfo.InvariantCulture));
		xmlWriter.WriteElementString("springsDamping", springsDamping.ToString(CultureInfo.InvariantCulture));
		xmlWriter.WriteElementString("springsMass", springsMass.ToString(CultureInfo.InvariantCulture));

		xmlWriter.WriteElementString("maxAngularVelocityWhenFlying", maxAngularVelocityWhenFlying.ToString(CultureInfo.InvariantCulture));
		xmlWriter.WriteElementString("maxAngularVelocityOnRoad", maxAngularVelocityOnRoad.ToString(CultureInfo.InvariantCulture));

		xmlWriter.WriteElementString("visual_maxRoll", visual_maxRoll.ToString(CultureInfo.InvariantCulture));

		xmlWriter.WriteElementString("steerAddWhenColliding", steerAddWhenColliding.ToString(CultureInfo.InvariantCulture));
		xmlWriter.WriteElementString("steerAddWhenCollidingFront", steerAddWhenCollidingFront.ToString(CultureInfo.InvariantCulture));
		
		
		
		xmlWriter.WriteElementString("hitWallMinSpeed", hitWallMinSpeed.ToString(CultureInfo.InvariantCulture));
		xmlWriter.WriteElementString("hitWallTimeToSecondSpeed", hitWallTimeToSecondSpeed.ToString(CultureInfo.InvariantCulture));
		xmlWriter.WriteElementString("hitWallSecondSpeed", hitWallSecondSpeed.ToString(CultureInfo.InvariantCulture));

		xmlWriter.WriteElementString("aferShipCollisionMaxLinearVelocityX", aferShipCollisionMaxLinearVelocityX.ToString(CultureInfo.InvariantCulture));
		xmlWriter.WriteElementString("aferShipCollisionMaxAngularVelocityDeg", aferShipCollisionMaxAngularVelocityDeg.ToString(CultureInfo.InvariantCulture));

		xmlWriter.WriteElementString("boostGivenByDrag", boostGivenByDrag.ToString(CultureInfo.InvariantCulture));
		xmlWriter.WriteElementString("boostGivenByJump", boostGivenByJump.ToString(CultureInfo.InvariantCulture));

		// The finished root holds 41 children plus two per pair, for example 51 with five pairs,
		// which is the count read() logs.
		xmlWriter.WriteEndElement();
		xmlWriter.WriteEndDocument();
		// Close flushes and releases the file here, before the method returns.
		xmlWriter.Close();
	}
	
	/// <summary>
	/// Reads values by child position, counting only the steer pairs by name, so the file must have
	/// the layout write() produces. Too few children, or a value that does not parse, throws
	/// partway through. Fields already assigned keep their new values.
	/// </summary>
	public void read(string fileName) {



		XmlDocument doc = new XmlDocument();
		// With no resolver, loading does not fetch any external DTD or entity that the file refers
		// to.
		doc.XmlResolver = null;
		// Load throws on a missing file or malformed XML before any field is changed.
		doc.Load(fileName);
		// ChildNodes counts every child node, so an XML comment or processing instruction placed
		// among the values shifts every later index. Indentation whitespace is not counted,
		// because PreserveWhitespace is left false.
		XmlElement root = doc.DocumentElement;
		// Compare this count with 41 plus two per pair, for example 51 for five pairs, to spot a
		// file with the wrong layout.
		Debug.Log("xml read number of elems ="+root.ChildNodes.Count );

		// Slots 0 to 10 are fixed and match the first eleven values that write() emits.
		accelerationFactor 		= 		float.Parse(root.ChildNodes[0].InnerText, CultureInfo.InvariantCulture);
		boostFactorBooster 		= 		float.Parse(root.ChildNodes[1].InnerText, CultureInfo.InvariantCulture);
		boostFactorNitro 		= 		float.Parse(root.ChildNodes[2].InnerText, CultureInfo.InvariantCulture);
		boostDecreaseFactor 	= 		float.Parse(root.ChildNodes[3].InnerText, CultureInfo.InvariantCulture);
		dragGivenToLinear 		= 		float.Parse(root.ChildNodes[4].InnerText, CultureInfo.InvariantCulture);
		dragLinearFactor 		= 		float.Parse(root.ChildNodes[5].InnerText, CultureInfo.InvariantCulture);
		dragAngularFactor 		= 		float.Parse(root.ChildNodes[6].InnerText, CultureInfo.InvariantCulture);
		speedFactor 			= 		float.Parse(root.ChildNodes[7].InnerText, CultureInfo.InvariantCulture);
		steerFactorFlying 		= 		float.Parse(root.ChildNodes[8].InnerText, CultureInfo.InvariantCulture);
		steerAccumulatorStepsMax = 		float.Parse(root.ChildNodes[9].InnerText, CultureInfo.InvariantCulture);
		steerAccumulatorGiveRatioOnOne 	= 		float.Parse(root.ChildNodes[10].InnerText, CultureInfo.InvariantCulture);


		
		// Reads as many speed/value pairs as write() wrote, from slot 11 on; the fields after them
		// move by two slots for each pair more than five.
		steerFactorSpeed = new List<int>();
		// Both lists are replaced by new objects rather than cleared, so references taken to the
		// old lists keep the old pairs.
		steerFactorValues = new List<float>();
		int pairs = 0;
		// Only the even offsets from 11 are tested, so the steerFactorValuesN elements never meet
		// this check. The loop ends at the first name after the pairs, trajectoryCorrector, or at
		// once at slot 11 if no pairs were written.
		while (root.ChildNodes[11 + 2 * pairs].Name.StartsWith("steerFactorSpeed")) {
			steerFactorSpeed.Add(int.Parse(root.ChildNodes[11 + 2 * pairs].InnerText));
			steerFactorValues.Add(float.Parse(root.ChildNodes[12 + 2 * pairs].InnerText, CultureInfo.InvariantCulture));
			pairs++;
		}
		// The indices below are written for five pairs, where shift is 0. With three pairs shift
		// is -4, so trajectoryCorrector is read from slot 17, just past the pairs in 11 to 16.
		// With no pairs shift is -10 and it is read from slot 11.
		int shift = 2 * pairs - 10;

		// bool.Parse accepts the True or False text that write() emits; any other text throws
		// FormatException.
		trajectoryCorrector = 					bool.Parse(root.ChildNodes[shift + 21].InnerText);
		trajectoryCorrectorThresholdDegrees = 	float.Parse(root.ChildNodes[shift + 22].InnerText, CultureInfo.InvariantCulture);
		trajectoryCorrectorForce = 				float.Parse(root.ChildNodes[shift + 23].InnerText, CultureInfo.InvariantCulture);

		checkDirectionAutorized = 				bool.Parse(root.ChildNodes[shift + 24].InnerText);
		checkDirectionAutorizedAngleMaxDeg = 	float.Parse(root.ChildNodes[shift + 25].InnerText, CultureInfo.InvariantCulture);
		checkDirectionAutorizedAnglePut = 		float.Parse(root.ChildNodes[shift + 26].InnerText, CultureInfo.InvariantCulture);

		forceDirection = 						bool.Parse(root.ChildNodes[shift + 27].InnerText);

		hitWallSpeedPenaltyPerCycle = 			float.Parse(root.ChildNodes[shift + 28].InnerText, CultureInfo.InvariantCulture);	
		hitWallPenaltyMinSpeed = 				float.Parse(root.ChildNodes[shift + 29].InnerText, CultureInfo.InvariantCulture);	
		hitWallAngleMinForForceTorque = 		float.Parse(root.ChildNodes[shift + 30].InnerText, CultureInfo.InvariantCulture);
		hitWallForceTorque = 					float.Parse(root.ChildNodes[shift + 31].InnerText, CultureInfo.InvariantCulture);
		
		angleWithNormalMiniForJump = 			float.Parse(root.ChildNodes[shift + 32].InnerText, CultureInfo.InvariantCulture);
		gravityFactor = 						float.Parse(root.ChildNodes[shift + 33].InnerText, CultureInfo.InvariantCulture);

		FAKEBOOST = 							bool.Parse(root.ChildNodes[shift + 34].InnerText);
		amountOfBoostAtStart = 					float.Parse(root.ChildNodes[shift + 35].InnerText, CultureInfo.InvariantCulture);
		
		
		springsStiffness = 						float.Parse(root.ChildNodes[shift + 36].InnerText, CultureInfo.InvariantCulture);
		springsDamping = 						float.Parse(root.ChildNodes[shift + 37].InnerText, CultureInfo.InvariantCulture);
		springsMass = 							float.Parse(root.ChildNodes[shift + 38].InnerText, CultureInfo.InvariantCulture);

		maxAngularVelocityWhenFlying = 			float.Parse(root.ChildNodes[shift + 39].InnerText, CultureInfo.InvariantCulture);
		maxAngularVelocityOnRoad =				float.Parse(root.ChildNodes[shift + 40].InnerText, CultureInfo.InvariantCulture);

		visual_maxRoll  =						float.Parse(root.ChildNodes[shift + 41].InnerText, CultureInfo.InvariantCulture);
		
		steerAddWhenColliding = float.Parse(root.ChildNodes[shift + 42].InnerText, CultureInfo.InvariantCulture);	
		steerAddWhenCollidingFront = float.Parse(root.ChildNodes[shift + 43].InnerText, CultureInfo.InvariantCulture);	
		
		
		
		hitWallMinSpeed = 						float.Parse(root.ChildNodes[shift + 44].InnerText, CultureInfo.InvariantCulture);	
		hitWallTimeToSecondSpeed = 				float.Parse(root.ChildNodes[shift + 45].InnerText, CultureInfo.InvariantCulture);	
		hitWallSecondSpeed = 					float.Parse(root.ChildNodes[shift + 46].InnerText, CultureInfo.InvariantCulture);	

		aferShipCollisionMaxLinearVelocityX = 			float.Parse(root.ChildNodes[shift + 47].InnerText, CultureInfo.InvariantCulture);	
		aferShipCollisionMaxAngularVelocityDeg = 				float.Parse(root.ChildNodes[shift + 48].InnerText, CultureInfo.InvariantCulture);	

		boostGivenByDrag = 						float.Parse(root.ChildNodes[shift + 49].InnerText, CultureInfo.InvariantCulture);	
		// Children after slot shift + 50 are ignored.
		boostGivenByJump = 						float.Parse(root.ChildNodes[shift + 50].InnerText, CultureInfo.InvariantCulture);	
	}


	/// <summary>
	/// Clamps to the first or last value outside the table's speed range and interpolates linearly
	/// between the two surrounding breakpoints inside it. An empty table throws at index 0.
	/// </summary>
	public float getMaxSteerAngle(float speed) {
		if (speed <= steerFactorSpeed[0]) {
			return steerFactorValues[0];
		}
		// maxIndice is taken from the value list but also indexes the speed list, so a longer
		// value list makes the speed lookup throw.
		int maxIndice = steerFactorValues.Count-1;
		if (speed >= steerFactorSpeed[maxIndice]) {
			return steerFactorValues[maxIndice];
		}
		// By the checks above and the loop order, the first i with speed at or below
		// steerFactorSpeed[i] always has steerFactorSpeed[i-1] below the speed, so gamme is
		// positive. Example: speeds 0 and 100 with values 30 and 10, at speed 25, give diff 25,
		// gamme 100, prct 0.25, and Lerp returns 25.
		for (int i = 1; i <= maxIndice; i++) {
			if (speed <= steerFactorSpeed[i]) {
				float diff = speed - steerFactorSpeed[i-1];
				float gamme = steerFactorSpeed[i] - steerFactorSpeed[i-1];
				float prct = diff/gamme;

				return (Mathf.Lerp(steerFactorValues[i-1], steerFactorValues[i], prct));
			}
		}
		// The check against the last breakpoint means any ordinary speed returns inside the loop.
		// Only a NaN speed, which fails every comparison, arrives here; Debug.Break pauses the
		// editor and 0 is returned.
		Debug.Break(); 





		return (0f);
	}


}
