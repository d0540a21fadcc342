using UnityEngine;

/// <summary>
/// Holds the effect prefabs of the race scene and registers the pooled ones with Spawner, so
/// Spawner.Instantiate can hand out copies of them.
/// </summary>
public class SpawnerInstantiate : MonoBehaviour {

	public static SpawnerInstantiate instance;

	public GameObject flareCarBehind;
	public GameObject particlesCarDisappearPortal;
	public GameObject particlesCarAppearPortal;
	public GameObject particlesCollisionBorder;
	public GameObject particlesCollisionDown;
	public GameObject debugCube; // not pooled: Ship instantiates it directly

	void Awake () {
		instance = this;

		Spawner.InitPrefab(flareCarBehind);
		Spawner.InitPrefab(particlesCarDisappearPortal);
		Spawner.InitPrefab(particlesCarAppearPortal);
		Spawner.InitPrefab(particlesCollisionBorder);
		Spawner.InitPrefab(particlesCollisionDown);
	}
}
