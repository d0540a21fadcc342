using UnityEngine;
public class PortalTrigger : MonoBehaviour
{
	public Portal portal;
	// Use this for initialization
	void Start ()
	{
		// Expects the Portal on the grandparent of this trigger.
		portal=transform.parent.parent.GetComponent<Portal>();
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	void OnTriggerEnter(Collider collider)
	{
		portal.OnTriggerEnter(collider);
	}
}
