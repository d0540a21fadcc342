using UnityEngine;

public class Fleche : MonoBehaviour
{
    
    public GameObject flecheColored;
	// Use this for initialization
	void Start ()
    {

	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

}
