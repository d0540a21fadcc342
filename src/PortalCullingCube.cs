using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Culling zone whose collider bounds set which scenery objects are processed while the player is
/// inside it.
/// </summary>
public class PortalCullingCube : MonoBehaviour
{
	public List<PortalCullingCube> enabledPortals ;
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
