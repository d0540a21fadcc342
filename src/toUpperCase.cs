using UnityEngine;

public class toUpperCase : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Upper-cases the label once at Start with the current culture. Text set later is not
		// converted.
		gameObject.GetComponent<UILabel>().text = gameObject.GetComponent<UILabel>().text.ToUpper();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
