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
			// Orange-red. This writes to the shared material, so every object using it changes.
			centre.GetComponent<Renderer>().sharedMaterial.color = new Color (1f, 69 / 255f, 0f);
		}
		
		if (state == 2) {
			centre.GetComponent<Renderer>().sharedMaterial.color = Color.green;
		}
	}

	public void getOut()
	{
	}
}
