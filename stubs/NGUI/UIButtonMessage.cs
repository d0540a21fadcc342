// Stand-in for NGUI: UIButtonMessage, which sends functionName to target when its object is clicked.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	// Null means this button's own GameObject.
	public GameObject target;
	public string functionName;

	// The clicked GameObject is passed with the message; a target without that method is ignored.
	void OnClick()
	{
		if (string.IsNullOrEmpty(functionName) || !enabled) return;
		GameObject to = target != null ? target : gameObject;
		to.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
