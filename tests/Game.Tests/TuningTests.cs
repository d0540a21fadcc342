/*
 * Round-trips AIParameters and ShipParameters through write and read on XML files under
 * persistentDataPath. distinct gives every public float and bool field its own non-default value.
 * A field that is dropped or swapped then shows up as a text difference when the read copy writes
 * again. Lists are checked both at five entries and at two, and the format is checked across a
 * culture change.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class TuningTests : GameTest
{
	// Gives every number and flag a value unlike its default and unlike the others.
	static void distinct(object parameters)
	{
		// Floats get 1.25, 2.25, 3.25 and so on in field order. These values are exact in binary,
		// so text comparison is stable. Bools are flipped, and other field types are left alone.
		int n = 0;
		foreach (FieldInfo f in parameters.GetType().GetFields())
			if (f.FieldType == typeof(float)) f.SetValue(parameters, ++n + 0.25f);
			else if (f.FieldType == typeof(bool)) f.SetValue(parameters, !(bool)f.GetValue(parameters));
	}

	[Fact]
	public void TuningFilesReadBackTheValuesWritten()
	{
		// The files go under persistentDataPath, which is created first so the writes have a
		// folder.
		Directory.CreateDirectory(Application.persistentDataPath);
		string first = Path.Combine(Application.persistentDataPath, "first.xml"), again = Path.Combine(Application.persistentDataPath, "again.xml");
		AIParameters ai = null, aiRead = null;
		ShipParameters ship = null, shipRead = null;
		Loop.Build(() =>
		{
			var g = new GameObject("tuning");
			ai = g.AddComponent<AIParameters>();
			// Two of each component sit on one GameObject: one writes and the other reads back.
			aiRead = g.AddComponent<AIParameters>();
			ship = g.AddComponent<ShipParameters>();
			shipRead = g.AddComponent<ShipParameters>();
		});

		distinct(ai);
		ai.AIDifficulty = Difficulty.HARD;
		ai.waitForPlayerDistance = new List<int> { 10, 20, 40, 80, 160 };
		ai.waitForPlayerPercentChances = new List<float> { 0.9f, 0.7f, 0.5f, 0.3f, 0.125f };
		// The readers get zeroed lists of the same length as the writers' lists, five.
		aiRead.waitForPlayerDistance = new List<int>(new int[5]);
		aiRead.waitForPlayerPercentChances = new List<float>(new float[5]);
		ai.write(first);
		aiRead.read(first);
		aiRead.write(again);
		// Comparing the re-written file with the first catches any field read back wrong without
		// naming fields.
		Assert.Equal(File.ReadAllText(first), File.ReadAllText(again));
		Assert.Equal(Difficulty.HARD, aiRead.AIDifficulty);
		Assert.Equal(ai.waitForPlayerPercentChances, aiRead.waitForPlayerPercentChances);

		distinct(ship);
		ship.steerFactorSpeed = new List<int> { 0, 50, 100, 150, 200 };
		ship.steerFactorValues = new List<float> { 30f, 25f, 20f, 15f, 10.5f };
		shipRead.steerFactorSpeed = new List<int>(new int[5]);
		shipRead.steerFactorValues = new List<float>(new float[5]);
		ship.write(first);
		shipRead.read(first);
		shipRead.write(again);
		Assert.Equal(File.ReadAllText(first), File.ReadAllText(again));
		// A speed of 25 lies halfway between the speeds 0 and 50, whose values are 30 and 25.
		// Linear interpolation gives 27.5.
		Assert.Equal(27.5f, shipRead.getMaxSteerAngle(25f));

		// Lists of two pairs, as the race scene gives them, written under a comma-decimal culture
		// and read back under a dot-decimal one.
		ship.steerFactorSpeed = new List<int> { 0, 100 };
		ship.steerFactorValues = new List<float> { 3f, 2.5f };
		ai.waitForPlayerDistance = new List<int> { 50, 100 };
		ai.waitForPlayerPercentChances = new List<float> { 0f, 0.3f };
		// CurrentCulture is shared state, so it is saved here and restored in finally.
		CultureInfo culture = CultureInfo.CurrentCulture;
		try
		{
			// Under fr-FR, 2.5 formats as "2,5". Reading under en-US must still yield 2.5.
			CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
			ship.write(first);
			ai.write(again);
			CultureInfo.CurrentCulture = new CultureInfo("en-US");
			shipRead.read(first);
			aiRead.read(again);
		}
		finally { CultureInfo.CurrentCulture = culture; }
		Assert.Equal(ship.steerFactorValues, shipRead.steerFactorValues);
		// These fields still hold the values distinct set, so they check the scalars across the
		// culture change too.
		Assert.Equal((ship.trajectoryCorrector, ship.boostGivenByJump), (shipRead.trajectoryCorrector, shipRead.boostGivenByJump));
		Assert.Equal(ai.waitForPlayerPercentChances, aiRead.waitForPlayerPercentChances);
		Assert.Equal(ai.bonusDistance, aiRead.bonusDistance);
	}
}
