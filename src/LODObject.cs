/*
 * Shows one model at a time, the entry of models whose index equals LOD, and deactivates the rest;
 * LODManager chooses the index.
 */
using UnityEngine;
using System.Collections.Generic;

public class LODObject : MonoBehaviour {
	
	public PortalCullingCube portal ;
	
	public List<GameObject> models;
	public List<float> distanceForLOD;
	public Light lightObject;
	public GameObject volumetrique ;
	public GameObject volumetriqueVertFleche ;
	public GameObject volumetriqueRougeFleche ;
	
	
	public int LOD=0;
	public int OldLOD=0;
	
	public void setLOD(int LOD)
	{
		// Returns at once for the current level; null models are skipped.
		if(this.LOD == LOD)return;
		
		for(int i = 0; i < (models.Count);i++)
		{
			if(i==LOD && models[i]!=null && !models[i].activeSelf)
			{
				models[i].SetActive(true);
			}else if(i!=LOD && models[i]!=null && models[i].activeSelf)
			{
				models[i].SetActive(false);
			}
		}
		
		this.LOD = LOD;
	}
	
	
	void Start () {
		// Starts at the last index; if that is 0, matching the initial LOD, nothing is toggled.
		setLOD(distanceForLOD.Count-1);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	
}
