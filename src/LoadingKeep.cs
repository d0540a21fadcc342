/*
 * Keeps the object it is added to alive across scene loads, from its Start on.
 */
using UnityEngine;

public class LoadingKeep : MonoBehaviour
{
    void Start()
    {
        DontDestroyOnLoad(this);
    }
}
