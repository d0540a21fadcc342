/*
 * Serializable container holding one list of GameObjects named tunnel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Tunnels
{
	public List<GameObject> tunnel;

}
