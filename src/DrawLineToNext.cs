/*
 * In the editor only, draws a debug line from this waypoint to each waypoint in the next list of
 * its AIWaypointKine, and passes its show flag on to them.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DrawLineToNext : MonoBehaviour
{
	public bool show = false;
	private Color color = Color.cyan;
	
	public void OnDrawGizmos()
	{
		if (!Application.isPlaying)
		{
			color = Color.yellow;
            // The object must carry an AIWaypointKine, or reading next fails.
            int nextSize = gameObject.GetComponent<AIWaypointKine>().next.Count;

            GameObject[] next = nextSize != 0 ? gameObject.GetComponent<AIWaypointKine>().next.ToArray() : null;
            if(next != null)
            {
                for (int i = 0; i < next.Length; ++i)
                {
                    if (next[i] == null)
                        continue;

                    Transform n = next[i].transform;
                    if (show == true)
                    {
                        // sharedMaterial is the material asset itself, so this recolors every
                        // renderer that uses the next waypoint's material, not just that one.
                        n.GetComponent<Renderer>().sharedMaterial.color = this.GetComponent<Renderer>().sharedMaterial.color;
                        Debug.DrawLine(this.transform.position, n.position, this.color);
                    }

                    DrawLineToNext script = n.gameObject.GetComponent<DrawLineToNext>();

                    if (script != null)
                    {
                        // Each waypoint passes the flag on from its own OnDrawGizmos, so setting
                        // show on one waypoint spreads down the chain of next links.
                        script.show = this.show;
                    }
                }
            }
		}
	}
}
