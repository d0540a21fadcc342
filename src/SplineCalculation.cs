/*
 * Turns a list of waypoints into a dense polyline by Catmull-Rom interpolation, along the waypoint
 * centers or offset to their right or left. Each NewCatmullRom overload emits the first node, then
 * for each segment picks the four control nodes around it and samples CatmullRom at evenly spaced
 * fractions; the overloads differ only in how many samples each segment gets. GetPosition supplies
 * the center or offset position of each control node.
 */
using System.Collections.Generic;
using UnityEngine;

public class SplineCalculation 
{
	/// <summary>
	/// Fewer than two nodes give an empty list, and a null list throws on Count. Each segment adds
	/// slices + 1 points after the first node, so 3 open nodes with slices 2 give 1 + 2 × 3 = 7
	/// points; with loop the closing segment back to node 0 adds 3 more, 10 in all, the last equal
	/// to node 0. If right and left are both true, right wins.
	/// </summary>
	public static List<Vector3> NewCatmullRom(List<AIWaypointKine> nodes, int slices, bool loop, bool right = false, bool left = false) 
	{
		List<Vector3> points = new List<Vector3>();
		if (nodes.Count >= 2)
        {
			points.Add(GetPosition(nodes[0]));

			for (int i = 0, max = nodes.Count  - 1; (loop == false && i < max) || (loop == true && i <= max); i++)
            {
				// At the ends of an open path a missing neighbour is replaced by the end node
				// itself; with loop the index wraps, so node 0's previous is the last node and the
				// closing segment runs from max to 0.
				int previousIndex = ((i == 0) ? ((loop) ? max : i) : i - 1);	
				int startIndex = i;
				int endIndex = ((i == max) ? ((loop) ? 0 : i) : i + 1);
				int nextIndex = ((endIndex == max) ? ((loop) ? 0 : endIndex) : endIndex + 1);

				// j starts at 1 because j = 0 would repeat the segment start, already emitted by
				// the previous segment or by the first add; j = numberOfSides lands exactly on the
				// end node.
				for (int j = 1, numberOfSides = slices + 1; j <= numberOfSides; j++)
                {
                    if (right == false && left == false)
                    {
                        points.Add(CatmullRom(GetPosition(nodes[previousIndex]), GetPosition(nodes[startIndex]),
                        GetPosition(nodes[endIndex]), GetPosition(nodes[nextIndex]),
                        j, numberOfSides));
                    }
                    else if (right == true)
                    {
                        points.Add(CatmullRom(GetPosition(nodes[previousIndex],true), GetPosition(nodes[startIndex],true),
                        GetPosition(nodes[endIndex],true), GetPosition(nodes[nextIndex],true),
                        j, numberOfSides));
                    }
                    else
                    {
                        points.Add(CatmullRom(GetPosition(nodes[previousIndex],false,true), GetPosition(nodes[startIndex],false,true),
                        GetPosition(nodes[endIndex],false,true), GetPosition(nodes[nextIndex],false,true),
                        j, numberOfSides));
                    }
				}
			}
		}
		return points;
	}
    /// <summary>
    /// Same as the overload above, but the point count per segment comes from its straight-line
    /// length, at least one so that the end node is emitted. Example: a 10 unit segment with
    /// distanceForASlice 2 gives 5 points.
    /// </summary>
    public static List<Vector3> NewCatmullRom(List<AIWaypointKine> nodes, bool loop, float distanceForASlice,  bool right = false, bool left = false) 
	{
		List<Vector3> points = new List<Vector3>();
		if (nodes.Count >= 2)
        {
			points.Add(GetPosition(nodes[0]));

			for (int i = 0, max = nodes.Count  - 1; (loop == false && i < max) || (loop == true && i <= max); i++)
            {
				int previousIndex = ((i == 0) ? ((loop) ? max : i) : i - 1);	
				int startIndex = i;
				int endIndex = (i == max) ? ((loop) ? 0 : i) : i + 1;
				int nextIndex = (endIndex == max) ? ((loop) ? 0 : endIndex) : endIndex + 1;

                // Truncates, so a segment shorter than distanceForASlice gives just its end node. A
                // distanceForASlice of 0 divides by zero: the float result is infinity or NaN,
                // and the int cast does not give a usable count.
                int numberOfSides = Mathf.Max(1, (int)(( GetPosition(nodes[endIndex]) - GetPosition(nodes[startIndex]) ).magnitude / distanceForASlice));
				for (int j = 1; j <= numberOfSides; j++)
                {
                    if (right == false && left == false)
                    {
                        points.Add(CatmullRom(GetPosition(nodes[previousIndex]), GetPosition(nodes[startIndex]),
                        GetPosition(nodes[endIndex]), GetPosition(nodes[nextIndex]),
                        j, numberOfSides));
                    }
                    else if (right == true)
                    {
                        points.Add(CatmullRom(GetPosition(nodes[previousIndex],true), GetPosition(nodes[startIndex],true),
                        GetPosition(nodes[endIndex],true), GetPosition(nodes[nextIndex],true),
                        j, numberOfSides));
                    }
                    else
                    {
                        points.Add(CatmullRom(GetPosition(nodes[previousIndex],false,true), GetPosition(nodes[startIndex],false,true),
                        GetPosition(nodes[endIndex],false,true), GetPosition(nodes[nextIndex],false,true),
                        j, numberOfSides));
                    }
				}
			}
		}
		return points;
	}

	/// <summary>
	/// Catmull-Rom blend with the usual 0.5 weights on f = elapsedTime / duration: f = 0 returns
	/// start and f = 1 returns end, so the curve passes through every node. A duration of 0 divides
	/// by zero.
	/// </summary>
	public static Vector3 CatmullRom(Vector3 previous, Vector3 start, Vector3 end, Vector3 next, float elapsedTime, float duration)
    {
		float f = elapsedTime / duration;
		float f2 = f * f;
		float f3 = f2 * f;
		return previous * (-0.5f * f3 + 1.0f * f2 - 0.5f * f) + start * (1.5f * f3 + -2.5f * f2 + 1.0f) + end * (-1.5f * f3 + 2.0f * f2 + 0.5f * f) 
            + next * (0.5f * f3 - 0.5f * f2);
	}

    /// <summary>
    /// right takes precedence over left; the offset runs along the node's local right axis, scaled
    /// by distanceRight, or by minus distanceLeft for the left side.
    /// </summary>
    private static Vector3 GetPosition(AIWaypointKine t, bool right = false, bool left = false)
    {
        if (right == false && left == false)
            return t.transform.position;
        else
            if (right == true)
                return t.transform.position + t.transform.right * t.distanceRight;
            else
                return t.transform.position + t.transform.right * -t.distanceLeft;
    }
}
