/*
 * Scrolls the renderer's main texture by an offset that grows at SPEED per second, applied to X, Y
 * or both by the flags. With neither flag set, nothing is applied.
 */
using UnityEngine;

public class TextureUVScroll : MonoBehaviour
{
	private float lastTrailUVCoord = 0.0f;
	
	public bool changeX;
	public bool changeY;

	public float SPEED;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Scaled by frame time, so SPEED 0.5 adds 0.5 per second.
		lastTrailUVCoord+=SPEED*Time.deltaTime;
		
		if(changeX && changeY)
		GetComponent<Renderer>().material.SetTextureOffset ("_MainTex", new Vector2 (lastTrailUVCoord, lastTrailUVCoord));
		else if(changeX)
			GetComponent<Renderer>().material.SetTextureOffset ("_MainTex", new Vector2 (lastTrailUVCoord,0));
		else if(changeY)
			GetComponent<Renderer>().material.SetTextureOffset ("_MainTex", new Vector2 (0,lastTrailUVCoord));
	}
	


}
