using UnityEngine;

/// <summary>
/// Tunnel trigger that LODManager.mountainTrigger reads to decide on flares and light fading.
/// </summary>
public class TriggerMountain : MonoBehaviour {

	public bool entrance;
	public int number;
	public bool onlyForFlares;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
