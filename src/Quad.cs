using System;
using UnityEngine;

/// <summary>
/// Un quad représente un plan de la course.
/// Il contient tous les points permettant de le construire
/// et a des fonctions d'intersection de plan.
/// </summary>
public class Quad
{
	private Vector3[] p;
	private Vector3[] pUp;
	private Vector3 center;
	private Vector3 normal;
	private Vector3 normalRight;
	private Vector3 normalLeft;
	private Quaternion rotation;

	// The minimum height of the 4 points
	private float minHeight;
	public static bool firstQuad = true;
	
	/// <summary>
	/// Shared scratch objects reused by every Quad to avoid allocating per test; pointInQuad and
	/// distanceToQuad therefore overwrite them and are not reentrant across threads.
	/// </summary>
	public static Ray2 ray = new Ray2();
	public static Ray2 ray2 = new Ray2();
	public static Vector3 loc = new Vector3();
	public static Vector3 loc2 = new Vector3();
	
	public Quad(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
    {
		p = new Vector3[4];

		p [0] = p0;
		p [1] = p1;
		p [2] = p2;
		p [3] = p3;

		// Average of the four corners, e.g. corners at x = 0, 0, 4, 4 give center x = 2.
		center = (p0+p1+p2+p3)*0.25f;

		minHeight = Mathf.Min(Mathf.Min(p0.y, p1.y), Mathf.Min(p2.y,p3.y));

		computeNormal();
		computePointsUpAndNormalsSide ();

		computeRotation();

		// Static flag, so DisplayDebugQuad runs only for the first Quad built in the process.
		if (firstQuad) {
			DisplayDebugQuad();
			firstQuad= false;
		}
    }
	
	// Get the normal to the course plane
	public Vector3 getNormal() {
		return normal;
	}
	
	// Get the normal to the next right course plane
	public Vector3 getNormalRight() {
		return normalRight;
	}
	
	// Get the normal to the next left course plane
	public Vector3 getNormalLeft() {
		return normalLeft;
	}
	
	// Get the point at index i
	public Vector3 getP(int i) {
		return p [i];
	}

	// Get the point at index i, pulled by distance along the edge: corners 0 and 3 toward p1-p0,
	// corners 1 and 2 toward p0-p1
	public Vector3 getPLess(int i, float distance) {
		if (i == 0 || i == 3) {
			return p [i] + Vector3.Normalize (p [1] - p [0]) * distance;
		} else {
			return p [i] + Vector3.Normalize (p [0] - p [1]) * distance;
		}
	}
	
	// Get the point above the index i
	public Vector3 getPUp(int i)
	{
		return pUp[i];
	}
	
	// Get the point above the index i, with a custom distance
	public Vector3 getPUp(int i, float dist) {
		return p [i] + normal * dist;
	}
	
	// Get the center
	public Vector3 getCenter() {
		return center;
	}
	
	// Get the minimum height
	public float getMinHeight(){
		return minHeight;
	}
	
	// Get the rotation
	public Quaternion getRotation()
	{
		return rotation;
	}

	// For now, always false
	public bool letAIIgnore() {
		return false;
	}
	
	private void DisplayDebugQuad()
	{
	}
	
	// Compute the normal of the quad
	private void computeNormal()
	{
		normal = -MathUtils.calculateNormal (p [0].x, p [0].y, p [0].z, p [1].x, p [1].y, p [1].z, p [2].x, p [2].y, p [2].z);
	}
	
	// Compute the planes for the side
	private void computePointsUpAndNormalsSide ()
	{
		pUp = new Vector3[4];

		pUp [0] = p [0] + normal * WipeOutConfig.quadNormalSidesUp;
		pUp [1] = p [1] + normal * WipeOutConfig.quadNormalSidesUp;
		pUp [2] = p [2] + normal * WipeOutConfig.quadNormalSidesUp;
		pUp [3] = p [3] + normal * WipeOutConfig.quadNormalSidesUp;

		normalRight = -MathUtils.calculateNormal (p [2].x, p [2].y, p [2].z, p [0].x, p [0].y, p [0].z, pUp [0].x, pUp [0].y, pUp [0].z);
		normalLeft = -MathUtils.calculateNormal (p [0].x, p [0].y, p [0].z, p [3].x, p [3].y, p [3].z, pUp [3].x, pUp [3].y, pUp [3].z);
		normal = -MathUtils.calculateNormal (p [0].x, p [0].y, p [0].z, p [1].x, p [1].y, p [1].z, p [2].x, p [2].y, p [2].z);

	}
	
	// Get the average normal of the quad
	public Vector3 getAverageNormal()
	{
		Vector3 n2 = -MathUtils.calculateNormal (p [0].x, p [0].y, p [0].z, p [1].x, p [1].y, p [1].z, p [2].x, p [2].y, p [2].z);
		Vector3 n1 = -MathUtils.calculateNormal (p [2].x, p [2].y, p [2].z, p [3].x, p [3].y, p [3].z, p [0].x, p [0].y, p [0].z);

		return (n1 + n2) / 2;
	}

	/// <summary>
	/// Checks if a Vector3 is in the Quad.
	/// </summary>
	/// <returns><c>true</c>, if the Vector3 is in the quad, <c>false</c> otherwise.</returns>
	/// <param name="p">The Vector3 in World space.</param>
	/// <param name="normal">The direction vector in World space.</param>
	public bool pointInQuad(Vector3 p, Vector3 normal, float distance)
	{

		ray.direction = normal;
		ray.origin = p;
		
		// The ray intersect inside the triangle 
		bool result = ray.intersectWhere(this.p[0],this.p[1],this.p[2], ref loc);		
		if ( result ){
			if ( (p - loc ).magnitude < distance ) {
				
				return true; 
			}
		}

		ray2.direction = normal;
		ray2.origin = p;

		bool result2 = ray2.intersectWhere(this.p[2],this.p[3],this.p[0], ref loc2);		
		if ( result2 ){
			if ( (p - loc2 ).magnitude < distance ) {
				
				return true; 
			}
		}
		
		return false;		
	}
	
	// Compute the intersection of the quad with a point
	public float  distanceToQuad(Vector3 p, Vector3 normal, float distance)
	{

		ray.direction = normal;
		ray.origin = p;
		
		// The ray intersect inside the triangle 
		bool result = ray.intersectWhere(this.p[0],this.p[1],this.p[2], ref loc);		
		if ( result ){
			if ( (p - loc ).magnitude < distance ) {
				
				return (p - loc).magnitude; 
			}
		}
		
		ray2.direction = normal;
		ray2.origin = p;
		
		bool result2 = ray2.intersectWhere(this.p[2],this.p[3],this.p[0], ref loc2);		
		if ( result2 ){
			if ( (p - loc2 ).magnitude < distance ) {
				
				return (p - loc2).magnitude; 
			}
		}
		
		return -1;
	}

	private void transform(Transform t, Quad result)
	{
	}
	
	// Get the roll difference between 2 quad
	public float angleFrom(Quad previousQuad) {
		Vector3 forward = Vector3.Normalize(previousQuad.p[1]-previousQuad.p[0]);
		Vector3 up = Vector3.Normalize(previousQuad.p[2]-previousQuad.p[1]);
		Vector3 right = Vector3.Normalize(Vector3.Cross(up, forward));
		
		Quaternion q1 = new Quaternion();
		q1.SetLookRotation(up, right);
		Vector3 target = Quaternion.Inverse(q1) * (center - previousQuad.center);


		return MathUtils.getRoll(target);
	}
	
	// Compute the rotation of the quad
	private void computeRotation()
	{
		// Compute quad V1
		Vector3 forwardV = Vector3.Normalize(p[0]-p[1]);
		Vector3 upV = Vector3.Normalize(p[2]-p[1]);
		Vector3 rightV = Vector3.Normalize(Vector3.Cross(forwardV, upV));
		Quaternion q1 = new Quaternion();
		q1.SetLookRotation(upV, rightV);
		
		// Compute quad V2
		Vector3 forwardH = Vector3.Normalize(p[3]-p[2]);
		Vector3 upH = Vector3.Normalize(p[3]-p[0]);
		Vector3 rightH = Vector3.Normalize(Vector3.Cross(forwardH, upH));
		Quaternion q2 = new Quaternion();
		q2.SetLookRotation(upH, rightH);
		
		// Halfway blend of the frames built from the two opposite corner pairs.
		rotation = Quaternion.Lerp(q1, q2, 0.5f);
	}
	
}

public class RayResult{
	public bool intersec;
	public Vector3 Point;
	public float distance;
	public int quad;
	
	public RayResult (){}
	public void reset(){
		intersec = false;
	}

	
}

public class Ray2 {
	
	
	public Vector3 origin;
	public Vector3 direction;
	
	public Ray2 ()
	{
		
		
	}
	
	public void  setOrigin ( Vector3 origin)
	{
		this.origin = origin;
	}
	
	public void  setDirection ( Vector3 direction)
	{
		this.direction = direction;
	}
	
	public  bool intersectWhere ( 
	                             Vector3 v0, 
	                             Vector3 v1, 	
	                             Vector3 v2
	                             )
	{
		// The result is discarded, and with quad false and doPlanar false onlyCheck logs and
		// returns before any point is written.
		Vector3 store = Vector3.zero; 
		return intersects ( v0, v1, v2, ref store,false ,false, true  );
	}
	public  bool intersectWhere ( 
	                             Vector3 v0, 
	                             Vector3 v1, 	
	                             Vector3 v2,
	                             ref Vector3 loc
	                             )
	{
		return intersects ( v0, v1, v2, ref loc,false ,false);
	}
	
	/// <summary>
	/// Möller–Trumbore style ray/triangle test against the triangle v0,v1,v2. With quad false the
	/// hit must satisfy u&gt;=0, v&gt;=0 and u+v&lt;=1 (all scaled by DdN); with quad true only
	/// v&lt;=1 is checked, so the test covers the parallelogram spanned by edge1 and edge2. A
	/// negative or zero distance along the ray is rejected, so only hits in front of origin count.
	/// </summary>
	private bool intersects ( 
	                        Vector3 v0, 
	                        Vector3 v1, 
	                        Vector3 v2, 
	                        ref Vector3 store,
	                        bool doPlanar,
	                        bool quad,
	                        bool onlyCheck = false  ){
		
		
		float wmin = 0;
		
		Vector3 normal;	   
		Vector3 diff = origin - v0;
		Vector3 edge1 = v1 - v0;
		Vector3 edge2 = v2 - v0;
		
		
		normal = Vector3.Cross(edge1,edge2);
		float DdN = Vector3.Dot(direction,normal);
		float sign;
		
		
		// Rays parallel to the plane (|DdN| within FLT_EPSILON) never hit. Otherwise sign flips
		// the terms so DdN is positive and the barycentric comparisons below work for either
		// winding.
		if (DdN > MathUtils.FLT_EPSILON )
		{
			sign = 1;
		} else if (DdN < -MathUtils.FLT_EPSILON )
		{
			sign = -1;
			DdN = -DdN;
		}
		else
		{
			return false;
		}
		
		edge2 = Vector3.Cross(diff,edge2);
		float DdQxE2 = sign * Vector3.Dot(direction,edge2);
		
		if ( !(DdQxE2 >= wmin) )
		{
			return false;
		}
		
		edge1 = Vector3.Cross(edge1,diff);
		float DdE1xQ = sign * Vector3.Dot(direction,edge1);
		
		if ( !(DdE1xQ >= wmin) )
		{
			return false;
		}
		
		if (quad )
		{
			if ( !(DdE1xQ <= DdN) )
			{
				return false;
			}
			
			float QdN = -sign * Vector3.Dot(diff,normal);
			
			if ( !(QdN >= wmin) )
			{
				return false;
			}
			
			if (onlyCheck)  {
				Debug.Log("onlycheck=true");
				return true;
			}
			
			// t is the ray parameter, so store is origin + direction*t; it equals a world distance
			// only when direction is unit length. With doPlanar, store holds (t, u, v) instead of
			// a point.
			float inv = 1f / DdN;
			float t = QdN * inv;
			
			if (!doPlanar) {
				
				
				store = origin + new Vector3(direction.x*t, direction.y*t, direction.z*t);
				
			} else {
				float u = DdQxE2 * inv;
				float v = DdE1xQ * inv;
				store.Set(t, u, v);
			}
			
			return true;
			
		}
		else if ( DdQxE2 + DdE1xQ <= DdN )
		{
			float QdN = -sign * Vector3.Dot(diff,normal);
			
			if ( !(QdN >= wmin) )
			{
				return false;
			}
			
			if (onlyCheck)  {
				Debug.Log("onlycheck=true");
				return true;
			}
			
			float inv = 1f / DdN;
			float t = QdN * inv;
			
			if (!doPlanar) {
				store = origin + new Vector3(direction.x*t, direction.y*t, direction.z*t);
			} else {
				
				float u = DdQxE2 * inv;
				float v = DdE1xQ * inv;
				store.Set(t, u, v);
			}
			
			return true;
		}
		
		return false;
	}
	
}
