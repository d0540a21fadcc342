/*
 * Scrolls the attached renderer's main texture diagonally as game time passes.
 */
using System;
using UnityEngine;

[Serializable]
public partial class mvortex : MonoBehaviour
{
    public float scrollSpeed = 0.01f;

    public void Update()
    {
        // Offset is based on total elapsed time, so with the default speed it is 0.1 after 10
        // seconds.
        var offset = Time.time * scrollSpeed;
        renderer.material.mainTextureOffset = new Vector2(offset, offset);
    }
}
