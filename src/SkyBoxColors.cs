/*
 * Each frame, moves two values back and forth between 0.8 and 1 at separate speeds and writes them
 * into the _Color of every material in the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkyBoxColors : MonoBehaviour
{	
	public List<Material> materials;

	private float speed;

	public float pingPong1Speed = 0.1f;
	private float pingPong1Min = 0.8f;
	private float pingPong1Max = 1f;
	private int pingPong1Direction = 1;
	private float pingPong1Actual = 0.9f;

	public float pingPong2Speed = 0.3f;
	private float pingPong2Min = 0.8f;
	private float pingPong2Max = 1f;
	private int pingPong2Direction = 1;
	private float pingPong2Actual = 0.9f;




	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		float delta = Time.deltaTime;

		pingPong1Actual += delta*pingPong1Speed*pingPong1Direction;

		// Clamping at a bound and flipping direction gives a triangle wave; for example, starting
		// from 0.9 at speed 0.1, the value reaches 1 after one second and then falls.
		if (pingPong1Actual  > pingPong1Max) {
			pingPong1Actual = pingPong1Max;
			pingPong1Direction *=-1;
		}
		if (pingPong1Actual < pingPong1Min) {
			pingPong1Actual = pingPong1Min;
			pingPong1Direction *=-1;
		}

		pingPong2Actual += delta*pingPong2Speed*pingPong2Direction;

		if (pingPong2Actual  > pingPong2Max) {
			pingPong2Actual = pingPong2Max;
			pingPong2Direction *=-1;
		}
		if (pingPong2Actual < pingPong2Min) {
			pingPong2Actual = pingPong2Min;
			pingPong2Direction *=-1;
		}
		 
		// Red and alpha stay at 1, green follows the second oscillator and blue the first.
		foreach(Material material in materials)
			material.SetColor("_Color",new Color(1,pingPong2Actual,pingPong1Actual,1));
	}
}
