/*
 * Waypoint of the physics guidance model. Awake hides its renderer and, when useTrigger is set,
 * makes its box collider (added if absent) a trigger on Unity's built-in Ignore Raycast layer 2. A
 * collider carrying PhysicShipBind that enters pushes this waypoint's settings into the ship and
 * its NavigationSystem. Portals and the first-waypoint flag are applied on every entry, but jump
 * permission, lap-line count, path forcing and the current-waypoint update happen only when this
 * waypoint is not already current.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// AIWaypointKine est le script associé aux points de passage du modèle (physique) de guidance.
/// </summary>
public class AIWaypointKine : WayPointGraphNode
{



	public bool useTrigger = false;
	public bool forceDirection=true;
	public int speed = 100;
	
	public List<int> paths;
	public bool forceChangePath;
	
	public float distanceRight;
	public float distanceLeft;
	
	public bool forcePath;
	public bool canJumpFromHere;
	
	public Portal showPortal;
	public Portal hidePortal;
	
	private bool fromPortal;
	public int positionInSpLine;

	

	private void Awake(){
		GetComponent<Renderer>().enabled=false;
		if (useTrigger){
			BoxCollider col = gameObject.GetComponent<BoxCollider>();
			if (col == null ){
				
				BoxCollider bCol = gameObject.AddComponent<BoxCollider>();
				bCol.isTrigger = true;
				gameObject.layer = 2;							
			} else {
				col.isTrigger = true;
				gameObject.layer = 2;			
			}
		}
		

		
	}

	/// <summary>
	/// Replays an entry with fromPortal set, so the race-mode reverse check is skipped, then clears
	/// the flag.
	/// </summary>
	public void OnTriggerEnter2(Collider other){
		fromPortal= true;
		OnTriggerEnter(other);
		fromPortal= false;
	}
	
	public void OnTriggerEnter(Collider other)
	{
		if (this.useTrigger){
			if (other.GetComponent<PhysicShipBind>()!=null) {
				Ship ship = other.GetComponent<PhysicShipBind>().getShip();
				ship.forceDirectionFromWP = forceDirection;
				NavigationSystem nav = ship.getNavigationSystem();
				
				if (ManagerGame.instance.mode == Mode.RACE ) {
					// In a race, a player ship that enters a waypoint other than its current
					// waypoint's next[0] pauses the editor and stops here. This does not apply to
					// the first waypoint or to an entry through OnTriggerEnter2.
					if ( nav.currentWayPoint.next[0] != gameObject && !first &&  ! fromPortal && ship.isPlayer){
						print ("going reverse, problem ship number =" + ship.worldShipId+ " player="+ship.isPlayer);
						Debug.Break();
						return;
					}

				}
				
				if (nav!= null) {
				
					if (first) {
						nav.crossedFirstWP=true;
					}
					
					if (ship.isPlayer && showPortal != null && showPortal.gameObject.activeSelf){
						ship.showPortal(showPortal);
					}
					
					if (ship.isPlayer && hidePortal != null && hidePortal.gameObject.activeSelf){
						ship.hidePortal(hidePortal);
					}
					
					// Avoid crossing the same waypoint
					if (nav.currentWayPoint == this) {
						return;
					}
					
					
					ship.physics.canJumpNow(canJumpFromHere);
				
				
					if (enableLapLine) {
						nav.lapLineEnabled++;
					}
					
					if (first) {
						nav.crossedFirstWP=true;
					}
				
				// Only AI ships and autopiloted players get path forcing from forcePath.
				if (!ship.isPlayer || (ship.isPlayer && ship.isAutoPilote))
				{

						if(forcePath) {
							ship.getAIDriverControllerKine().forcePath (true);
						} else {
							ship.getAIDriverControllerKine().forcePath (false);
						}
					}
					
					// The current waypoint is set first, so that distanceToLapLine sees this
					// waypoint as current.
					nav.setCurrentWayPoint(this);
					ship.getNavigationSystem().distanceToLapLine();
				}
			}
		}
	}

	public void setPositionInSpLine(int positionInSpLine){
		this.positionInSpLine = positionInSpLine;
	}
	
}
