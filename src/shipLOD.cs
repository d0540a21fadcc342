/*
 * Switches a ship between three model detail levels by activating one of the LOD0, LOD1 and LOD2
 * objects and deactivating the other two.
 */
using UnityEngine;

public class shipLOD : MonoBehaviour {
	
	public GameObject LOD2Model;
	public GameObject LOD1Model;
	public GameObject LOD0Model;

	public int LOD;
	public int OldLOD;
	
	public void setLOD(int LOD) {
		// Returns early when the level is unchanged. A value outside 0 to 2 activates nothing but
		// is still stored in LOD.
		if (this.LOD == LOD) {
			return; 
		}
		if (LOD == 0) {
			LOD0Model.SetActive(true);
			LOD1Model.SetActive(false);
			LOD2Model.SetActive(false);
		}
		if (LOD == 1) {
			LOD0Model.SetActive(false);
			LOD1Model.SetActive(true);
			LOD2Model.SetActive(false);
		}
		if (LOD == 2) {
			LOD0Model.SetActive(false);
			LOD1Model.SetActive(false);
			LOD2Model.SetActive(true);
		}

		this.LOD=LOD;

	}
	
	// Use this for initialization
	void Start () {
		// If LOD already holds 2 from the inspector, this call returns early and the models stay
		// as they were placed.
		setLOD(2);
		putDiffuseOnly();
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void putDiffuseOnly() {
		
	}
}
