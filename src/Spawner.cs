/*
 * Pools inactive copies of prefabs so objects can be reused instead of being created and
 * destroyed. A lazily created singleton keeps two parallel lists: the registered prefabs and, at
 * the same index, a queue of inactive copies parented under the spawner. Prefabs are registered
 * with InitPrefab, taken with Instantiate and given back with Destroy, and they are matched by
 * object name at every step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Spawner : MonoBehaviour {

	static Spawner instance;
	int preloadMin = 5;

	List<Queue<GameObject>> queue = new List<Queue<GameObject>>();
	List<GameObject> listPrefab = new List<GameObject>();


	/// <summary>
	/// Creates a persistent spawner object on first access, so callers need no spawner placed in
	/// the scene.
	/// </summary>
	public static Spawner Instance{
		get{
			if(instance == null)
			{
				GameObject go = new GameObject("Default Spawner");
				instance = go.AddComponent(typeof(Spawner)) as Spawner;
				DontDestroyOnLoad(instance);
			}

			return instance;
		}
	}

	#region InitPrefab
	public static void InitPrefab(GameObject prefab){
		Instance.initPrefab2 (prefab);
	}

	public static void InitPrefab(GameObject prefab, int nb){
		Instance.initPrefab2 (prefab, nb);
	}

	public void initPrefab2(GameObject prefab){
		initPrefab2 (prefab, preloadMin);
	}

	public void initPrefab2(GameObject prefab, int nb){
		// Registration is keyed by name, so a prefab whose name is already registered is ignored
		// and its queue size stays the same.
		for (int i=0; i<listPrefab.Count; i++) {
			if (listPrefab [i].name == prefab.name)
				return;
		}

		queue.Add (new Queue<GameObject> ());

		for (int i=0; i<nb; i++) {
			GameObject go = GameObject.Instantiate (prefab);
			// Renaming removes the clone suffix that Unity adds, so the copy's name matches the
			// prefab and destroy2 can find its queue.
			go.name = prefab.name;
			go.SetActive (false);
			go.transform.parent = transform;
			queue [queue.Count - 1].Enqueue (go);
		}

		listPrefab.Add (prefab);
	}

	#endregion

	#region DestroyPrefab
	public static void DestroyPrefab(GameObject prefab){
		Instance.destroyPrefab2 (prefab);
	}

	public void destroyPrefab2(GameObject prefab){
		int index = 0;
		for (index = 0; index < listPrefab.Count; index++) {
			if (listPrefab [index].name == prefab.name)
				break;
		}
		if (index >= listPrefab.Count) {
			Debug.LogError ("Prefab inexistant");
			return;
		}

		foreach (UnityEngine.Object go in queue[index]) {
			Destroy (go);
		}

		// Both lists are removed at the same index to keep them aligned.
		listPrefab.RemoveAt (index);
		queue.RemoveAt (index);
	}

	public static void DestroyAllPrefab(){
		Instance.destroyAllPrefab2 ();
	}

	public void destroyAllPrefab2(){
		foreach (Queue<GameObject> q in queue) {
			foreach (UnityEngine.Object go in q) {
				Destroy (go);
			}
		}
		queue.Clear ();
		listPrefab.Clear ();
	}
	#endregion

	#region Instantiate / Destroy
	public static GameObject Instantiate(GameObject prefab, Vector3 pos, Quaternion rot){
		return Instance.instantiate2 (prefab, pos, rot);
	}

	public static GameObject Instantiate(GameObject prefab, Vector3 pos){
		return Instance.instantiate2 (prefab, pos,Quaternion.identity);
	}

	public static GameObject Instantiate(GameObject prefab){
		return Instance.instantiate2 (prefab,Vector3.zero 	, Quaternion.identity);
	}

	public GameObject instantiate2(GameObject prefab, Vector3 pos, Quaternion rot){
		int index = 0;
		for (index = 0; index < listPrefab.Count; index++) {
			if (listPrefab [index].name == prefab.name)
				break;
		}
		if (index >= listPrefab.Count) {
			Debug.LogError ("Prefab inexistant :"+prefab.name);
			return null;
		}

		// An empty queue is refilled with preloadMin copies (five by default) before one is taken.
		if (queue[index].Count == 0) {
			for (int i=0; i < preloadMin; i++) {
				GameObject go = GameObject.Instantiate (prefab);
				go.name = prefab.name;
				go.SetActive (false);
				go.transform.parent = transform;
				queue [index].Enqueue (go);
			}
		}

		GameObject obj = queue[index].Dequeue();
		// Unparenting moves the object to the scene root, out from under the spawner.
		obj.transform.parent = null;
		obj.SetActive (true);
		obj.transform.position = pos;
		obj.transform.rotation = rot;

		return obj;
	}

	public static void Destroy(GameObject obj){
		Instance.destroy2 (obj);
	}

	public void destroy2(GameObject obj){
		int index = 0;
		for (index = 0; index < listPrefab.Count; index++) {
			if (listPrefab [index].name == obj.name)
				break;
		}
		if (index >= listPrefab.Count) {
			Debug.LogError ("Prefab inexistant :"+obj.name);
			return;
		}

		// The returned object is deactivated and put back under the spawner, ready for the next
		// instantiate2 call.
		obj.SetActive (false);
		queue [index].Enqueue (obj);
		obj.transform.parent = transform;
	}
	#endregion

}
