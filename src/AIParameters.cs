/*
 * Holds the tuning values for one AI racer as inspector fields, and turns a distance to the player
 * into a chance that the racer waits. Start jitters the wait distances and the fake-boost distance
 * once, so racers that share a setup still differ. getWaitForPlayerPercentChances rolls a random
 * value against getWaitforPlayer, which interpolates piecewise-linearly between the paired
 * distance and chance lists. write and read save and restore the settings as an XML file whose
 * child elements are matched by position, not by name, so the two methods must keep the same
 * order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using System.Globalization;

public class AIParameters : MonoBehaviour
{
	public string FILENAME = "";
	public bool DEBUG = false;

	public bool FAKEBOOST = false;
	/// <summary>
	/// Start rescales this once to between 70% and 100% of the set value, so 30 becomes a value
	/// from 21 to 30.
	/// </summary>
	public float FAKEBOOSTWHENATDISTANCEBEHIND = 30;
	public float FAKEBOOSTDELAYBETWEENTWO = 2f;

	public Difficulty  AIDifficulty = Difficulty.Normal;

	public bool takeBoosters= true;
	public bool takeNitros = true;
	public bool useBoost = true;
	public bool usePortal = true;
	public bool bonusPortalAlways = false;
	public bool accelerateForPortals = true;
	public bool overrideSpeedFactor = false;
	public float overridedSpeedFactor = 1.3f;
	public bool overrideAmountOfBoostAtStart = false;
	public float overridedAmountOfBoostAtStart = -30f;
	public float bonusDistance = 70f;//donne un meilleur angle au depart (permet de recuperer le chemin plus rapidement || d'arriver avant sur un tournant)
	public float bonusDistanceAngleRatio = 7.2f;
	public float useBoostIfAtDistanceBehindPlayer = 5f;//on need setAtDistanceBehind in the script that use that
	public float useBoostStraightLineDistance = 110f;
	public float useBoostStraightLineAngleMaxForThisDistance = 4f;
	public float useBoostStraightLineIfSpeedUnder = 0.86f;
	public float useBoostIfUnderThisSpeedAnyway = 0.59f;
	public float useBoostIfLastLapAndDistanceToLLInferiorTo = 40f;
	public float steerAngleUnderIgnore = 11.2f;
	public float delayBetweenTwoBoosts = 5.5f;
	public float boostAmountMinForPreferBooster = 40;

	public float changePathDelayMin = 8f;
	public float changePathDelayMax = 16f;
	public float changePathMinChange = - 1.3f;
	public float changePathMaxChange = 1.3f;

	public bool waitForPlayer = true;
	/// <summary>
	/// Paired by index with waitForPlayerPercentChances; getWaitforPlayer needs both lists
	/// non-empty, of equal length, and with distances in ascending order.
	/// </summary>
	public List<int> waitForPlayerDistance; //in meters
	public float waitForPlayerDistancePercentRandom = 0.3f;
	public List<float> waitForPlayerPercentChances;

	/// <summary>
	/// Returns true with a probability equal to the interpolated chance, so a chance of 0.25 gives
	/// true about one call in four.
	/// </summary>
	public bool getWaitForPlayerPercentChances(float distance){
		if (UnityEngine.Random.value < getWaitforPlayer(distance))
			return true;
		else
			return false;
	}

	/// <summary>
	/// Below the first distance the first chance holds, beyond the last distance the last chance
	/// holds, and between two distances the chance moves linearly between their two chances.
	/// </summary>
	public float getWaitforPlayer(float distance){

		if (distance <= waitForPlayerDistance[0]) {
			return waitForPlayerPercentChances[0];
		} else {

			int lastIndex = waitForPlayerDistance.Count-1;
			if(distance >= waitForPlayerDistance[lastIndex]){
				return waitForPlayerPercentChances[lastIndex];
			}else{
				// Finds the first distance at or above the input; the distance before it is below
				// the input because the first-distance case was handled above. With distances 10,
				// 50, 100 and chances 0.8, 0.4, 0.1, a distance of 30 stops at i = 1, fraction =
				// (30 - 10) / (50 - 10) = 0.5, and the result is 0.6.
				for(int i = 1; i <= lastIndex; i++){
					if(distance <= waitForPlayerDistance[i]){
						float fraction = (distance - waitForPlayerDistance[i-1])/(waitForPlayerDistance[i] - waitForPlayerDistance[i-1]);
						return Mathf.Lerp(waitForPlayerPercentChances[i-1], waitForPlayerPercentChances[i], fraction);

					}

				}
			}
		}

		// Reached only when none of the comparisons above hold, as with a NaN distance;
		// Debug.Break pauses the editor and 0 is returned.
		Debug.Break ();
		return 0;
	}
	// Use this for initialization
	void Start ()
	{
		// Each distance is moved up or down by a random share of itself, up to
		// waitForPlayerDistancePercentRandom, then truncated to int, so 100 with 0.3 lands between
		// 70 and 130. If read() runs after Start, the lists it loads keep their file values
		// without this jitter.
		for(int i = 0; i < waitForPlayerDistance.Count; i++)
			waitForPlayerDistance[i] = (int)( waitForPlayerDistance[i] + (UnityEngine.Random.value > 0.5f ? 1 : -1) * waitForPlayerDistance[i] * UnityEngine.Random.value * waitForPlayerDistancePercentRandom);
	 	//Pourcentage qui fait que waitForPlayerDistance n'est pas toujours le meme
		FAKEBOOSTWHENATDISTANCEBEHIND = (FAKEBOOSTWHENATDISTANCEBEHIND * 0.7f) + (UnityEngine.Random.value * 0.3f)  * FAKEBOOSTWHENATDISTANCEBEHIND ;
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}


	
	/// <summary>
	/// Writes the settings in the fixed order that read() expects at positions 0 to 24, then the
	/// wait pairs from 25 on. Booleans come out as True or False, which Boolean.Parse accepts;
	/// floats use the invariant culture, so a decimal point is written whatever the device's
	/// culture.
	/// </summary>
	public void write(string fileName){

		Debug.Log("SAVING AT  ="+fileName);
		
		XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
		xmlWriterSettings.CloseOutput = true;
		using XmlWriter xWriter = XmlWriter.Create(fileName, xmlWriterSettings);
		xWriter.WriteStartDocument();
		xWriter.WriteStartElement("root");
		
		// The enum is stored by its name and parsed back with Enum.Parse in read().
		xWriter.WriteElementString("AIDifficulty", AIDifficulty.ToString());
		xWriter.WriteElementString("takeBoosters", takeBoosters.ToString());
		xWriter.WriteElementString("takeNitros", takeNitros.ToString());
		xWriter.WriteElementString("useBoost", useBoost.ToString());
		xWriter.WriteElementString("usePortal", usePortal.ToString());
		xWriter.WriteElementString("accelerateForPortals", accelerateForPortals.ToString());
		xWriter.WriteElementString("overrideSpeedFactor", overrideSpeedFactor.ToString());
		xWriter.WriteElementString("overridedSpeedFactor", overridedSpeedFactor.ToString(CultureInfo.InvariantCulture));
		xWriter.WriteElementString("overrideAmountOfBoostAtStart", overrideAmountOfBoostAtStart.ToString());
		xWriter.WriteElementString("overridedAmountOfBoostAtStart", overridedAmountOfBoostAtStart.ToString(CultureInfo.InvariantCulture));
		xWriter.WriteElementString("bonusDistance", bonusDistance.ToString(CultureInfo.InvariantCulture));
		xWriter.WriteElementString("bonusDistanceAngleRatio", bonusDistanceAngleRatio.ToString(CultureInfo.InvariantCulture));
		xWriter.WriteElementString("useBoostStraightLineDistance", useBoostStraightLineDistance.ToString(CultureInfo.InvariantCulture));
		xWriter.WriteElementString("useBoostStraightLineAngleMaxForThisDistance", useBoostStraightLineAngleMaxForThisDistance.ToString(CultureInfo.InvariantCulture));
		xWriter.WriteElementString("useBoostStraightLineIfSpeedUnder", useBoostStraightLineIfSpeedUnder.ToString(CultureInfo.InvariantCulture));
		xWriter.WriteElementString("useBoostIfUnderThisSpeedAnyway", useBoostIfUnderThisSpeedAnyway.ToString(CultureInfo.InvariantCulture));
		xWriter.WriteElementString("useBoostIfLastLapAndDistanceToLLInferiorTo", useBoostIfLastLapAndDistanceToLLInferiorTo.ToString(CultureInfo.InvariantCulture));
		xWriter.WriteElementString("steerAngleUnderIgnore", steerAngleUnderIgnore.ToString(CultureInfo.InvariantCulture));
		xWriter.WriteElementString("delayBetweenTwoBoosts", delayBetweenTwoBoosts.ToString(CultureInfo.InvariantCulture));
		xWriter.WriteElementString("boostAmountMinForPreferBooster", boostAmountMinForPreferBooster.ToString(CultureInfo.InvariantCulture));

		xWriter.WriteElementString("changePathDelayMin", changePathDelayMin.ToString(CultureInfo.InvariantCulture));
		xWriter.WriteElementString("changePathDelayMax", changePathDelayMax.ToString(CultureInfo.InvariantCulture));
		xWriter.WriteElementString("changePathMinChange", changePathMinChange.ToString(CultureInfo.InvariantCulture));
		xWriter.WriteElementString("changePathMaxChange", changePathMaxChange.ToString(CultureInfo.InvariantCulture));

		xWriter.WriteElementString("waitForPlayer", waitForPlayer.ToString());
		// Writes one distance and chance pair per entry using indexed element names; read() takes
		// them by position, as many as there are.
		for(int i = 0; i < waitForPlayerDistance.Count; i++ ){
			// Only as many chances are written as there are distances, so
			// waitForPlayerPercentChances must have at least that many entries.
			xWriter.WriteElementString("waitForPlayerDistance"+i, waitForPlayerDistance[i].ToString());
			xWriter.WriteElementString("waitForPlayerPercentChances"+i, waitForPlayerPercentChances[i].ToString(CultureInfo.InvariantCulture));
		}

		xWriter.WriteEndElement();
		xWriter.WriteEndDocument();
		xWriter.Close();
		
		Debug.Log("SAVED AT  ="+fileName);
		
	}

	
	/// <summary>
	/// Overwrites the fields from a file made by write(), taking each value from the root child at
	/// a fixed position. A comment or any extra node before these elements shifts every later
	/// index, and the parses then fail or pick up the wrong value; a file with fewer than 25
	/// children throws.
	/// </summary>
	public void read(string fileName){
		
		XmlDocument xmlDoc = new XmlDocument(); // xmlDoc is the new xml document.
		// With no resolver, external references in the file are not fetched while loading.
		xmlDoc.XmlResolver = null;
		xmlDoc.Load(fileName); // load the file.
		XmlElement root = xmlDoc.DocumentElement;
		
		Debug.Log("xml read number of elems ="+root.ChildNodes.Count);
		
		
		// Child 0 must hold a name of the Difficulty enum; Enum.Parse throws on any other text.
		AIDifficulty = (Difficulty)Enum.Parse(typeof(Difficulty), root.ChildNodes[0].InnerText);
		
		takeBoosters = Boolean.Parse(root.ChildNodes[1].InnerText);
		takeNitros = Boolean.Parse(root.ChildNodes[2].InnerText);
		useBoost = Boolean.Parse(root.ChildNodes[3].InnerText);
		usePortal = Boolean.Parse(root.ChildNodes[4].InnerText);
		accelerateForPortals = Boolean.Parse(root.ChildNodes[5].InnerText);
		overrideSpeedFactor = Boolean.Parse(root.ChildNodes[6].InnerText);
		// Numbers are read in the invariant culture that write() uses, whatever the device's culture.
		overridedSpeedFactor = float.Parse(root.ChildNodes[7].InnerText, CultureInfo.InvariantCulture);
		overrideAmountOfBoostAtStart = Boolean.Parse(root.ChildNodes[8].InnerText);
		overridedAmountOfBoostAtStart = float.Parse(root.ChildNodes[9].InnerText, CultureInfo.InvariantCulture);
		bonusDistance = float.Parse(root.ChildNodes[10].InnerText, CultureInfo.InvariantCulture);
		bonusDistanceAngleRatio = float.Parse(root.ChildNodes[11].InnerText, CultureInfo.InvariantCulture);
		useBoostStraightLineDistance = float.Parse(root.ChildNodes[12].InnerText, CultureInfo.InvariantCulture);
		useBoostStraightLineAngleMaxForThisDistance = float.Parse(root.ChildNodes[13].InnerText, CultureInfo.InvariantCulture);
		useBoostStraightLineIfSpeedUnder = float.Parse(root.ChildNodes[14].InnerText, CultureInfo.InvariantCulture);
		useBoostIfUnderThisSpeedAnyway = float.Parse(root.ChildNodes[15].InnerText, CultureInfo.InvariantCulture);
		useBoostIfLastLapAndDistanceToLLInferiorTo = float.Parse(root.ChildNodes[16].InnerText, CultureInfo.InvariantCulture);
		steerAngleUnderIgnore = float.Parse(root.ChildNodes[17].InnerText, CultureInfo.InvariantCulture);
		delayBetweenTwoBoosts = float.Parse(root.ChildNodes[18].InnerText, CultureInfo.InvariantCulture);
		boostAmountMinForPreferBooster = float.Parse(root.ChildNodes[19].InnerText, CultureInfo.InvariantCulture);
		
		changePathDelayMin = float.Parse(root.ChildNodes[20].InnerText, CultureInfo.InvariantCulture);
		changePathDelayMax = float.Parse(root.ChildNodes[21].InnerText, CultureInfo.InvariantCulture);
		changePathMinChange = float.Parse(root.ChildNodes[22].InnerText, CultureInfo.InvariantCulture);
		changePathMaxChange = float.Parse(root.ChildNodes[23].InnerText, CultureInfo.InvariantCulture);
		waitForPlayer = Boolean.Parse(root.ChildNodes[24].InnerText);


		// As many distance and chance pairs are read as write() wrote, from slot 25 to the end.
		waitForPlayerDistance = new List<int>();
		waitForPlayerPercentChances = new List<float>();
		// The i + 1 bound takes only complete pairs: 31 children give pairs at 25, 27 and 29,
		// while 30 children give two pairs and leave child 29 unread.
		for (int i = 25; i + 1 < root.ChildNodes.Count; i += 2) {
			waitForPlayerDistance.Add(int.Parse(root.ChildNodes[i].InnerText));
			waitForPlayerPercentChances.Add(float.Parse(root.ChildNodes[i + 1].InnerText, CultureInfo.InvariantCulture));
		}

		
	}


}
