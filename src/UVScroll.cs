using UnityEngine;
 
public class UVScroll : MonoBehaviour
{
	private float lastTrailUVCoord = 0.0f;
	
	// Use this for initialization
	void Start ()
	{
		
	}

	// Update is called once per frame
	void Update ()
	{
		// Scrolls back one full texture width every 4.66 seconds.
		lastTrailUVCoord-= Time.deltaTime/4.66f;
		
		GetComponent<LineRenderer>().GetComponent<Renderer>().material.SetTextureOffset ("_MainTex", new Vector2 (lastTrailUVCoord,0));
		
	}
	
	
}
