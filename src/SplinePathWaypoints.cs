/*
 * Builds the race line graph from this object's child waypoints and derives paths, splines and
 * distances from it. FillPath repositions and binds the waypoints, clears their numbers and
 * rebuilds previous links, then walks from the waypoint flagged first along next links to list
 * each path that reaches a node flagged last, and computes distances to the lap line along them.
 * FillSequence then replaces the SplinePath components with one per path and colors the waypoints.
 * This runs in Start when activated, and in the editor from OnDrawGizmos at most every five
 * seconds.
 */
using System.Collections.Generic;
using UnityEngine;

public class SplinePathWaypoints : MonoBehaviour
{
	/// <summary>
	/// Static, so shared by every instance; FillPath resets it to 1 and each path found adds 1,
	/// leaving paths.Count + 1.
	/// </summary>
	public static int pathNumber = 1;
    public bool show = false;
    public float AIWayPointPrecision = 2.0f;
	public int steps = 5;
	public List<List<AIWaypointKine>> paths;
	public AIWaypointKine first;
	public AIWaypointKine last;
    public AIWaypointKine second;
    public GameObject lapLine;
	public GameObject wpInstance;
    public bool showBox = false;
	public GameObject box;	
	public int boxAt;
    public bool activated = true;
    /// <summary>
    /// Starts at 0, so the first gizmo pass after five seconds of real time rebuilds.
    /// </summary>
    private float lastTimeDrawGizmo = 0.0f;
	private string m_waypointPreName = "MyWaypoint";
	private string m_waypointFolder = "Waypoints";

    public Transform olds;

    public Material matRed;
    public Material matBlue;

	// Use this for initialization
	protected void Awake()
    {
	}
    private void Start()
    {
        if(activated == true)
			Init();
    }
	
	// Draw all gizmos
	protected void OnDrawGizmos()
	{
		if (activated == true)
		{
            // To avoid lags, redraw paths every 5 seconds
            if (Application.isPlaying == false || show == true)
            {

                // realtimeSinceStartup runs in edit mode too, where Time.time stands still.
                if (Time.realtimeSinceStartup - lastTimeDrawGizmo > 5)
                {
                    GetWaypointNames();
                    FillPath();
                    FillSequence();

                    lastTimeDrawGizmo = Time.realtimeSinceStartup;

                    if (box != null)
                    {
                        // boxAt must be a valid index into the sequence of the SplinePath that
                        // GetComponent returns.
                        box.transform.position = gameObject.GetComponent<SplinePath>().sequence[boxAt];
                    }
                }
            }
		}
	}
	
	// Init before start!
	private void Init()
	{
        GetWaypointNames();
		FillPath();
        FillSequence();
        // Only Init assigns path indices to waypoints; the editor rebuild in OnDrawGizmos does
        // not.
        assignPossiblePathsToWayPoints();
	}

    private void putWaypointsToOld()
    {
        for (int i = 0; i < transform.childCount; ++i)
        {
            if (transform.GetChild(i).GetComponent<AIWaypointKine>() != null)
            {
                transform.GetChild(i).parent = olds;
            }
        }
    }

    private void CreateNewWaypoints()
    {
        
    }

    /// <summary>
    /// Take all paths computed and regenrate everything
    /// </summary>
    public void FillSequence()
    {
        destroyOldSplines();

        for (int i = 0; i < paths.Count; i++)
        {
            List<AIWaypointKine> p = this.paths[i];
            SplinePath sp = this.gameObject.AddComponent<SplinePath>();
            this.splineComponents.Add(sp);

            // Each SplinePath gets its own copy of the path list.
            List<AIWaypointKine> points = new List<AIWaypointKine>();
            for (int j = 0; j < p.Count; j++)
            {
                points.Add(p[j]);
            }
            sp.path = points;
            sp.FillSequence(AIWayPointPrecision);
        }

        colorWPs();
    }

    public void colorWPs()
    {
        // Needs at least one path, since paths[0] throws on an empty list. Blue goes on every
        // child waypoint first so that red wins on waypoints of paths[0].
        List<AIWaypointKine> p = this.paths[0];

        // render all wps blue (not centerline of the circuit)
        for (int i = 0; i < transform.childCount; ++i)
        {
            if (transform.GetChild(i).GetComponent<AIWaypointKine>() != null)
            {
                transform.GetChild(i).gameObject.GetComponent<Renderer>().material = matBlue;
            }
        }

        // render centerline of the circuit into red
        foreach (AIWaypointKine w in p)
        {
            w.gameObject.GetComponent<Renderer>().material = matRed;
        }
    }

    private List<SplinePath> splineComponents;

    private void destroyOldSplines()
    {

        if (splineComponents != null)
        {
            for (int i = 0; i < splineComponents.Count; ++i)
            {
                // DestroyImmediate is needed: Destroy is not allowed in edit mode, and because
                // Destroy is deferred, GetComponent would keep finding the component and the loop
                // below would not end. That loop also removes SplinePath components not in the
                // list.
                DestroyImmediate(splineComponents[i]);
            }
        }

        bool hasComponent;

        do
        {
            hasComponent = GetComponent<SplinePath>() != null;

            if (hasComponent)
            {
                DestroyImmediate(GetComponent<SplinePath>());
            }
        }
        while (hasComponent == true);

        if (splineComponents == null)
        {
            splineComponents = new List<SplinePath>();
        }

    }

    /// <summary>
    /// Depth-first walk: each branch gets a copy of the path so far, so siblings never share a
    /// list, and a path is stored only when it reaches a node whose last flag is set; other
    /// branches are dropped. A cycle that avoids every last node makes the recursion endless. A
    /// node keeps the depth of the first branch to reach it: if A leads to D directly and through
    /// B, with B as next[0], D gets 2.
    /// </summary>
    public void collectPathsRecur(AIWaypointKine node, List<AIWaypointKine> path, int pathNodeNumber)
    {
        // Remember last visited node in the path 
        path.Add(node);

        // Set the "number" of this point
        if(node.GetComponent<WayPointGraphNode>().number == -1)
            node.GetComponent<WayPointGraphNode>().number = pathNodeNumber;
        pathNodeNumber++;
    
        if (node.GetComponent<WayPointGraphNode>().last == true)
        {
            paths.Add(path);
            pathNumber++;
        }
        else
        {
            for (int i = 0; i < node.GetComponent<AIWaypointKine>().next.Count; i++)
            {
                if (node.GetComponent<WayPointGraphNode>().next[i] != null)
                {
                    List<AIWaypointKine> newPath = path.GetRange(0, path.Count);
                    collectPathsRecur(node.GetComponent<AIWaypointKine>().next[i].GetComponent<AIWaypointKine>(), newPath, pathNodeNumber);
                }
            }

        }
    }

    private void resetPathNumbers()
    {
        for (int i = 0; i < transform.childCount; ++i)
        {
            if (transform.GetChild(i).GetComponent<AIWaypointKine>() != null)
            {
                 transform.GetChild(i).GetComponent<AIWaypointKine>().number = -1;
            }
        }
    }
    /// <summary>
    /// previous is cleared on every waypoint before any is refilled, so repeated FillPath runs do
    /// not pile up duplicates.
    /// </summary>
    private void linkPrevious()
    {
        for (int i = 0; i < transform.childCount; ++i)
        {
            if (transform.GetChild(i).GetComponent<AIWaypointKine>() != null)
            {
                 transform.GetChild(i).GetComponent<AIWaypointKine>().previous.Clear();
            }
        }
        for (int i = 0; i < transform.childCount; ++i)
        {
            if (transform.GetChild(i).GetComponent<AIWaypointKine>() != null)
            {
                for (int j = 0; j < transform.GetChild(i).GetComponent<AIWaypointKine>().next.Count; ++j)
                {
                    transform.GetChild(i).GetComponent<AIWaypointKine>().next[j].GetComponent<AIWaypointKine>().previous.Add(transform.GetChild(i).gameObject);
                }
            }
        }
    }

    private void repositionWPs()
    {
        for (int i = 0; i < transform.childCount; ++i)
        {
            if (transform.GetChild(i).GetComponent<AIWaypointKine>() != null)
            {
                GameObject wp = transform.GetChild(i).gameObject;
                wp.transform.localScale = new Vector3(wp.transform.localScale.x, 23, 2);
                World.putObjectOntheTrack(wp);
            }
        }
    }
	
	// Collect all waypoint path
	private void FillPath()
	{
        // The order matters: repositioning and binding come before the path walk, and numbers and
        // previous links are reset before collectPathsRecur reads them.
        pathNumber = 1;

        repositionWPs();
		bindSplinePath();
		paths = new List<List<AIWaypointKine>>();

        resetPathNumbers();
        linkPrevious();
        // findFirst and findLast return null when no child has the flag, and the GetComponent call
        // then throws.
        first = findFirst().GetComponent<AIWaypointKine>();
        last = findLast().GetComponent<AIWaypointKine>();

        // The scene must hold an object named lapLine, or calculateDistances throws.
        lapLine = GameObject.Find("lapLine");

        collectPathsRecur(first.GetComponent<AIWaypointKine>(), new List<AIWaypointKine>(), 0);

        calculateDistances();
        autoRename();
	}

    private void autoRename()
    {
    }

    public void calculateDistances()
    {
        for (int i = 0; i < paths.Count; ++i)
        {
            for (int j = paths[i].Count - 1; j >= 0; --j)
            {
                paths[i][j].distancesToEnd.Clear();
            }
        }

        // Only last is seeded, so each path must end at last; any other end node has an empty list
        // and the index below goes out of range.
        last.distancesToEnd.Add(Vector3.Distance(last.transform.position,lapLine.transform.position));

        for (int i = 0; i < paths.Count; ++i)
        {
            for (int j = paths[i].Count - 2; j >= 0; --j)
            {
                paths[i][j].distancesToEnd.Add(paths[i][j + 1].distancesToEnd[paths[i][j + 1].distancesToEnd.Count - 1] + Vector3.Distance(paths[i][j + 1].transform.position, paths[i][j].transform.position));
            }
        }

        for (int i = 0; i < GameObject.Find("Waypoints").transform.childCount; ++i)
        {
            var child = GameObject.Find("Waypoints").transform.GetChild(i);
            if (child.GetComponent<AIWaypointKine>() != null)
            {
                AIWaypointKine w = child.GetComponent<AIWaypointKine>();
                w.calculateAverageDistance();
            }
        }

        // Adds the gap from the lap line back to first, closing the lap.
        lapLength = first.distanceToEnd + Vector3.Distance(lapLine.transform.position, first.transform.position);
    }

    /// <summary>
    /// Each waypoint records the index of every path it lies on, once each, so a waypoint on paths
    /// 0 and 1 holds both.
    /// </summary>
    private void assignPossiblePathsToWayPoints()
    {
        for (int i = 0; i < paths.Count; ++i)
        {
            for (int j = 0; j < paths[i].Count; ++j)
            {
                if (paths[i][j].paths.Contains(i) == false)
                {
                    paths[i][j].paths.Add(i);
                }
            }
        }
    }

    public float lapLength;

    /// <summary>
    /// Hierarchy order decides: the first child with the flag is returned, later ones are ignored;
    /// findLast works the same way.
    /// </summary>
    public GameObject findFirst()
    {
        for (int i = 0; i < transform.childCount; ++i)
        {
            if (transform.GetChild(i).GetComponent<AIWaypointKine>() != null)
            {
                if (transform.GetChild(i).GetComponent<AIWaypointKine>().first == true)
                {
                    return transform.GetChild(i).gameObject;
                }
            }
        }
        return null;
    }

    public GameObject findLast()
    {
        for (int i = 0; i < transform.childCount; ++i)
        {
            if (transform.GetChild(i).GetComponent<AIWaypointKine>() != null)
            {
                if (transform.GetChild(i).GetComponent<AIWaypointKine>().last == true)
                {
                    return transform.GetChild(i).gameObject;
                }
            }
        }
        return null;
    }

	// Bind the spline for each waypoint
	public void bindSplinePath()
	{
        for (int i = 0; i < transform.childCount; ++i)
        {
            if (transform.GetChild(i).GetComponent<AIWaypointKine>() != null)
            {
                transform.GetChild(i).GetComponent<AIWaypointKine>().bindSplinePath(this);
            }
        }
    }

    // Get the waypoint names from editor
    private void GetWaypointNames()
    {
        // Without an AIWaypointEditor on this object, the default name fields stay as they are.
        AIWaypointEditor editor = this.GetComponent("AIWaypointEditor") as AIWaypointEditor;
        if (editor != null)
        {
            this.m_waypointPreName = editor.preName + "_";
            this.m_waypointFolder = editor.folderName;
        }
    }

    private void SetDrawLineToNext()
    {
        bool wpNotFound = true;
        int count = 1;
        while(wpNotFound)
        {
            GameObject go;
            string path = m_waypointFolder + "/" + m_waypointPreName + count.ToString();
            go = GameObject.Find(path);

            if(go != null)
            {
                DrawLineToNext script = go.GetComponent<DrawLineToNext>();
                if(script != null)
                {
                    if(activated == true)
                    {
                        script.gameObject.SetActive(false);
                    }
                    else
                    {
                        script.gameObject.SetActive(true);
                    }
                }
                count++;
            }
            else
            {
                wpNotFound = false;
            }
        }
    }
}
