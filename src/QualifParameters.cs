using UnityEngine;

/// <summary>
/// Sits on the track: how a computer ship left behind in a qualification is put back ahead of the
/// player, in metres.
/// </summary>
public class QualifParameters : MonoBehaviour
{
	public float distanceAfterPlayerForRespawn = 100f;
	public float distanceRespawnInFrontOfPlayerMin = 50f;
	public float distanceRespawnInFrontOfPlayerMax = 100f;
}
