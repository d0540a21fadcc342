using UnityEngine;

public class CameraFlareDecreaseSize : MonoBehaviour {

    public float threshold;


	// Use this for initialization
	void Start () {
        //taille de l'objet
        transform.localScale = new Vector3(0, 0, 0);
	}
	
	// Update is called once per frame
	void Update () {
	
        // Direction the object faces, expressed in camera space, so the x and z components
        // describe its position relative to the view.
        Vector3 a = Quaternion.Inverse(Camera.main.transform.rotation) * -transform.forward;
        a.Normalize();
        // Acos of x in degrees minus 90 gives the angle from the camera's forward plane; 0 means
        // straight ahead.
        float result = Mathf.Acos(a.x) * Mathf.Rad2Deg - 90;

        
        if (Mathf.Abs(result) < threshold && a.z < 0)
        {
            // Scale falls linearly from 1 when dead ahead to 0 at the threshold angle, e.g. a
            // threshold of 20 and an angle of 5 give 0.75.
            float alpha = threshold - Mathf.Abs(result);
            alpha /= threshold;
            transform.localScale = new Vector3(alpha, alpha, alpha);//taille en ligne droite est 1 !!!
        }
        else
        {
            transform.localScale = new Vector3(0, 0, 0);//taille en ligne droite est 1 !!!
        }


    }

}
