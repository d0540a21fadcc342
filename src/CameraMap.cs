using UnityEngine;

public class CameraMap : MonoBehaviour {

    public float offSetY;


	// Use this for initialization
	void Start () {


	}
	
	// Update is called once per frame
	void Update () {

        // Follows the ship currently selected by World.shipToFollow, raised by offSetY.
        Vector3 pos = World.instance.ships[World.instance.shipToFollow].physicShip.transform.position;
        pos.y += offSetY;
        gameObject.transform.position = pos;
        // A quarter turn about the ship's right axis, tipping forward down to look at the ship (AngleAxis takes degrees).
        gameObject.transform.rotation = World.instance.ships[World.instance.shipToFollow].modelWithoutRoll.transform.rotation * Quaternion.AngleAxis(90, Vector3.right);
        //rotation embeded to facilitate the position...,rendering suppress that !


	}


}
