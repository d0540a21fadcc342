/*
 * Holds one waypoint path and turns it into three polylines, center, right and left, by calling
 * SplineCalculation with the same slice length for each. FillSequence stores that length, builds
 * the lists and records where each waypoint falls in the center list. Once a length is set,
 * OnDrawGizmos rebuilds them on each pass; DrawGizmos draws them and sums their horizontal lengths
 * into the three distance fields.
 */
using System.Collections.Generic;
using UnityEngine;

public class SplinePath : MonoBehaviour
{
	public bool loop = true;
		
	/// <summary>
	/// Must be set before FillSequence; a null list makes the spline calls throw.
	/// </summary>
	public List<AIWaypointKine> path;

    /// <summary>
    /// Index in sequence of each waypoint of path that was found there, in path order.
    /// </summary>
    public List<int> pathPositionInSpLine;

	private Vector3[] pathPositions;

    public List<Vector3> sequence;
    public List<Vector3> sequenceRight;
    public List<Vector3> sequenceLeft;

	public Color color = Color.white;
    public Color colorRight = Color.blue;
    public Color colorLeft = Color.red;
	
	public float distanceRight = 0;
	public float distanceCenter = 0;
	public float distanceLeft = 0;

    private float AIWayPointPrecision;

    public void Awake()
    {

    }

	/// <summary>
	/// The spline is recomputed on every gizmo pass. AIWayPointPrecision is only set through
	/// FillSequence; until then it is 0, and the sequence is drawn as it stands.
	/// </summary>
	public void OnDrawGizmos()
	{
        if (AIWayPointPrecision > 0)
            FillSequence(AIWayPointPrecision);
		DrawGizmos();
	}
	
	public void DrawGizmoLine(Vector3 start, Vector3 end, Color color)
	{
		Gizmos.color = color;
		Gizmos.DrawLine(start + new Vector3(0,0,0), end + new Vector3(0,0,0));
	}
	
    public void DrawGizmos()
    {
        if (sequence != null)
        {
            // The three lists line up index for index: the slice count of each segment comes from
            // the center positions in all three builds, so their lengths are equal.
            distanceRight = distanceCenter = distanceLeft = 0;
            // Only the last index takes the loop branch that closes the circuit.
            for (int count = sequence.Count, j = 0; j < count; j++)
            {                
                if (j < count - 1)
                {
                    Gizmos.color = color;
                    DrawGizmoLine(sequence[j], sequence[j + 1], color);
                    DrawGizmoLine(sequenceRight[j], sequenceRight[j + 1], colorRight);
                    DrawGizmoLine(sequenceLeft[j], sequenceLeft[j + 1], colorLeft);

                    // These distances are summed afresh on every call. Only x and z count, so
                    // height changes add nothing.
                    distanceRight += Vector2.Distance(new Vector2(sequenceRight[j + 1].x, sequenceRight[j + 1].z), new Vector2(sequenceRight[j].x, sequenceRight[j].z));
                    distanceLeft += Vector2.Distance(new Vector2(sequenceLeft[j + 1].x, sequenceLeft[j + 1].z), new Vector2(sequenceLeft[j].x, sequenceLeft[j].z));
                    distanceCenter += Vector2.Distance(new Vector2(sequence[j + 1].x, sequence[j + 1].z), new Vector2(sequence[j].x, sequence[j].z));
                }
                else if (loop == true)
                {
                    distanceRight += Vector2.Distance(new Vector2(sequenceRight[0].x, sequenceRight[0].z), new Vector2(sequenceRight[count - 1].x, sequenceRight[count - 1].z));
                    distanceLeft += Vector2.Distance(new Vector2(sequenceLeft[0].x, sequenceLeft[0].z), new Vector2(sequenceLeft[count - 1].x, sequenceLeft[count - 1].z));
                    distanceCenter += Vector2.Distance(new Vector2(sequence[0].x, sequence[0].z), new Vector2(sequence[count - 1].x, sequence[count - 1].z));

                    Gizmos.color = color;
                    DrawGizmoLine(sequence[count - 1] + new Vector3(0,1,0), sequence[0], color);
                    DrawGizmoLine(sequenceRight[count - 1], sequenceRight[0], colorRight);
                    DrawGizmoLine(sequenceLeft[count - 1], sequenceLeft[0], colorLeft);
                }
            }
        }
    }

    public void FillSequence(float AIWayPointPrecision)
    {
        this.AIWayPointPrecision = AIWayPointPrecision;

        sequence = SplineCalculation.NewCatmullRom(path, loop, AIWayPointPrecision);
        sequenceRight = SplineCalculation.NewCatmullRom(path, loop, AIWayPointPrecision, true);
        sequenceLeft = SplineCalculation.NewCatmullRom(path, loop, AIWayPointPrecision, false, true);

        findWPNumbers();
    }

    /// <summary>
    /// Matches by exact position equality, which works because each segment ends at f = 1 and so
    /// yields the end node's position exactly. The first match wins, so in a loop node 0 maps to
    /// index 0, not to the closing point. A waypoint moved since the build matches nothing and gets
    /// no entry.
    /// </summary>
    private void findWPNumbers()
    {
        pathPositionInSpLine = new List<int>();
        foreach (AIWaypointKine p in path)
        {
            for (int i = 0; i < this.sequence.Count; i++)
            {
                if (p.transform.position == this.sequence[i])
                {
                    pathPositionInSpLine.Add(i);
                    p.setPositionInSpLine(i);
                    break;
                }
            }
        }
    }
}
