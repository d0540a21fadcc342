using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One group of arrow objects. Serializable so Unity shows the list in the inspector.
/// </summary>
[Serializable]
public class FlechesEnviro
{
	public List<GameObject> fleches = new List<GameObject>();

}
