using UnityEngine;

/// <summary>
/// What drives a ship's controls; the ship keeps it (Ship.setController, getController).
/// </summary>
public class Controller : MonoBehaviour
{
}
