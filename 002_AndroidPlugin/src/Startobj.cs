using UnityEngine;

public class Startobj : MonoBehaviour {
	
	public GameObject centre ;
	public GameObject droite;
	public GameObject gauche;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void setState(int state)
	{
		if (state == 0) {
			centre.GetComponent<Renderer>().sharedMaterial.color = Color.red;
		}
		
		if (state == 1) {
			// The channels are given on a 0 to 255 scale although Color expects 0 to 1, and this
			// writes to the shared material, so every object using it changes.
			centre.GetComponent<Renderer>().sharedMaterial.color = new Color (255, 69, 0, 0);
		}
		
		if (state == 2) {
			centre.GetComponent<Renderer>().sharedMaterial.color = Color.green;
		}
	}

	public void getOut()
	{
	}
}
