using UnityEngine;

public class StaticGetChild : MonoBehaviour
{

	/// <summary>
	/// Field t is public for the Inspector; this class reads it nowhere.
	/// </summary>
	public GameObject t;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
