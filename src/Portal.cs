/*
 * Runs one portal of a linked pair. Outside the menu, only the portal assigned to the followed
 * ship updates the HUD. An entrance opens while that ship is faster than speedPortal or the
 * always-on bonus is owned, and closes one second after that stops. activate and deActivate go
 * through grow, which sets growTime, growDELAY and growing; Update eases the visuals from these.
 * Init reads the bonus purchase and sets the starting visuals.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class Portal : MonoBehaviour
{
	public GameObject portalMesh;
	public GameObject visual;
	public GameObject visualParticles;
	public GameObject visualParticlesOff;
	public GameObject visualOff;
	public GameObject volumetriqueRouge ;
	public GameObject volumetriquevert ;
	public AudioSource sound ;
	public static int speedPortal = 105;
	public bool entrance;
	public float minSpeed;
	public GameObject RTT;
	public Portal other;
	public int number;
	public bool useRTT;
	public Transform outTransform;
	public AIWaypointKine wp;
	public int newWayPointForAI;
	public GameObject feu1, feu2;
	public PortalShaderFade portalShaderFade;




	private bool BONUS_PORTAL_ALWAYS = false ;

	public bool activated ;
	bool deactivating;
	bool activatedInBetween;
	float finalScale = 25;
	float finalScalParticles = 8.5f;
	float finalScalParticlesOff = 11;
	float growTime ;
	/// <summary>
	/// growDELAY is the running animation's length; growDELAYBASE is the normal length and
	/// growDELAYOff the off-particles'.
	/// </summary>
	float growDELAY =0.5f;
	float growDELAYOff =0.35f;
	float growDELAYBASE =0.5f;
	bool growing =false;
	/// <summary>
	/// Records the direction last requested of grow, so a repeat request in that direction is
	/// ignored.
	/// </summary>
	bool growingAtThisMoment=false;
	
	// Use this for initialization
	void Start ()
	{
	}
	
	void OnBecameVisible() {
	}
	
	public void Init()
	{
		visual.transform.localScale = new Vector3(finalScale,finalScale,1f);
		BONUS_PORTAL_ALWAYS = ManagerInApp.instance.isBought(ShopItm.BONUS_PORTAL_ALWAYS);

		visualParticlesOff.SetActive(true);
		sound.enabled = false ;
	}

	void LateUpdate()
	{
	}

	void Update ()
	{
		if ( ManagerGame.instance.mode == Mode.MENU)return ;

		// Only the followed ship's assigned portal continues, so the HUD reflects that ship alone.
		if ( World.instance.ships[World.instance.shipToFollow].portal != this)return ;

		if(ManagerGame.instance.usePortals && World.instance.ships[World.instance.shipToFollow].portalEnabled)
		{
			if (World.instance.ships[World.instance.shipToFollow].physics.getLinearVelocity () > speedPortal || BONUS_PORTAL_ALWAYS) {
				ManagerHUD.instance.displayPortal(true,true);
			}
			
			if (World.instance.ships[World.instance.shipToFollow].physics.getLinearVelocity () < speedPortal && !BONUS_PORTAL_ALWAYS) {
				ManagerHUD.instance.displayPortal (true,false);
			}
		}else if(!World.instance.ships[World.instance.shipToFollow].portalEnabled)
		{
			ManagerHUD.instance.displayPortal(false,false);
		}

		// Closing goes through the coroutine; deactivating keeps a second one from starting
		// meanwhile.
		if ((World.instance.ships[World.instance.shipToFollow].physics.getLinearVelocity () > speedPortal || BONUS_PORTAL_ALWAYS) && ManagerGame.instance.usePortals && World.instance.ships[World.instance.shipToFollow].portalEnabled) {
			if (entrance && !activated) {
				activate(false);
			} 
		} else {
			if (activated && entrance && !deactivating) {
				StartCoroutine(deActivateC());
			}
		}

		float t = ( Timer.getTime()-growTime)/growDELAY;
		float tOff = ( Timer.getTime()-growTime)/growDELAYOff;

		if ( tOff >1 && growing ) visualParticlesOff.SetActive(false);

		// During the animation the scales ease toward finalScale and finalScalParticles while the
		// off-particles shrink from finalScalParticlesOff; when shrinking, the same curves run on
		// 1 - t.
		if(t < 1) {
			if(growing )
			{
				float visualScale = Interpolate.EaseOutCubic(0.0001f,finalScale,t,1);
				float particlesScale = Interpolate.EaseOutCubic(0.0001f,finalScalParticles,t,1);
				float offShrink = Interpolate.EaseOutCubic(0.0001f,finalScalParticlesOff,tOff,1);


				visual.transform.localScale = new Vector3(visualScale,visualScale,1);
				visualParticles.transform.localScale = new Vector3(particlesScale,particlesScale,1);
				visualParticlesOff.transform.localScale = new Vector3((finalScalParticlesOff-offShrink),(finalScalParticlesOff-offShrink),1);


			}else {

				float ti = ( 1-t );
				float tiOff = ( 1-t );

				float visualScale = Interpolate.EaseOutCubic(0.0001f,finalScale,ti,1);
				float particlesScale = Interpolate.EaseOutCubic(0.0001f,finalScalParticles,ti,1);
				float offShrink = Interpolate.EaseOutCubic(0.0001f,finalScalParticlesOff,tiOff,1);


				visual.transform.localScale = new Vector3(visualScale,visualScale,1);
				visualParticles.transform.localScale = new Vector3(particlesScale,particlesScale,1);
				visualParticlesOff.transform.localScale = new Vector3(finalScalParticlesOff-offShrink,finalScalParticlesOff-offShrink,1);



			}
		}else if(t>=1 && !growing) {

				// After a shrink ends the closed state is applied: red lights and volume, visuals
				// hidden, off-particles shown, activated cleared and sound off. It repeats every
				// frame while closed.
				feu1.GetComponent<Renderer>().sharedMaterial = Enviro.instance.matRouge;
				feu2.GetComponent<Renderer>().sharedMaterial = Enviro.instance.matRouge;
				

				volumetriqueRouge.SetActive(true);
				volumetriquevert.SetActive(false);
				visual.SetActive(false);

				visualParticles.SetActive(false);
				visualParticlesOff.SetActive(true);

				activated = false;

				sound.enabled = false ;
		}
	}
	/// <summary>
	/// Called by LODManager before hiding a distant portal; leaves only the off-particles, at full
	/// size, and returns at once if visualParticles is unset.
	/// </summary>
	public void deActivateFromLOD()
	{
		if(visualParticles==null)return;

		visualParticles.SetActive(false);
		visualParticlesOff.SetActive(true);
		visualParticlesOff.transform.localScale = new Vector3(finalScalParticlesOff,finalScalParticlesOff,1);
	}
	/// <summary>
	/// Waits one second. If activate ran meanwhile the close is dropped; otherwise deActivate runs
	/// with force true, starting the shrink.
	/// </summary>
	public IEnumerator deActivateC(bool force = true)
	{
		deactivating = true;
		
		yield return new WaitForSeconds(1);
		
		if(activatedInBetween){activatedInBetween=false;deactivating=false;yield break;}
		
		deActivate (force);
		
		activatedInBetween=false;
		deactivating = false;
	}

	/// <summary>
	/// now closes at once and resets the grow flags; otherwise grow(false) starts the shrink and
	/// Update completes the close. Returns early when already closed, unless forced.
	/// </summary>
	public void deActivate(bool force = false,bool now=false)
	{
		if(!activated && !force)return;

		if(now)
		{
			feu1.GetComponent<Renderer>().sharedMaterial = Enviro.instance.matRouge;
			feu2.GetComponent<Renderer>().sharedMaterial = Enviro.instance.matRouge;
			

			volumetriqueRouge.SetActive(true);
			volumetriquevert.SetActive(false);
			visual.SetActive(false);
			
			visualParticles.SetActive(false);
			
			activated = false;

			sound.enabled = false ;
			deactivating=false;

			growing =false;
			growingAtThisMoment =false;

		}else
		{
			grow(false);
		}
	}
	
	public void activate(bool force=false)
	{
		if(activated && !force)return;
		
		// Flags a pending deActivateC so it drops its close.
		if(deactivating)
			activatedInBetween = true;
		

		feu1.GetComponent<Renderer>().sharedMaterial = Enviro.instance.matVert;
		feu2.GetComponent<Renderer>().sharedMaterial = Enviro.instance.matVert;


		
		volumetriqueRouge.SetActive(false);
		volumetriquevert.SetActive(true);
		visual.SetActive(true);
		
		sound.enabled = true ;
		if (!ManagerSound.instance.noSound && SaveManager.instance.sound) sound.Play ();
		
		if(LODManager.instance.LODLEVEL==0)
			visualParticles.SetActive(true);
		else
			visualParticles.SetActive(false);;

		activated = true;

		ManagerSound.instance.playSound(SoundType.SFX_PORTAL_OPENING);

		grow (true);

	}
	
	/// <summary>
	/// A reversal before the running animation ends makes the new one last as long as the old one
	/// ran: a 0.5 second shrink reversed after 0.2 seconds gives a 0.2 second grow. Otherwise the
	/// length resets to growDELAYBASE.
	/// </summary>
	public void grow(bool grow)
	{
		if(growingAtThisMoment && grow)return;
		
		if(!growingAtThisMoment && !grow)return;
		
		if(grow){
			if(!growing && Timer.getTime()-growTime<growDELAY)
			{
				growing =true;
				growDELAY = Timer.getTime()-growTime;
			}else{
				growDELAY = growDELAYBASE;
				growing =true;
			}
				
			growTime=Timer.getTime();
			growingAtThisMoment =true;
		}else{
			if(growing && Timer.getTime()-growTime<growDELAY)
			{
				growing =false;
				growDELAY = Timer.getTime()-growTime;
				growTime=Timer.getTime();
			}else{
				growDELAY = growDELAYBASE;
				growTime=Timer.getTime();
				growing =false;
			}
			
			growingAtThisMoment =false;
		}
		
		
	}
	public void OnTriggerEnter(Collider collider)
	{
		if (!entrance) return;
		if(collider.GetComponent<PhysicShipBind>()!=null)
		{
			Ship s = collider.GetComponent<PhysicShipBind>().getShip();
			// Teleports to other when the player enters while this portal is open, when an AI ship
			// had portal speed within the last 1.5 seconds, when an AI has the always-on portal
			// parameter, or when the player owns the bonus.
			if (( s.isPlayer && activated) || (!s.isPlayer && Timer.getTime()-s.lastTimeSpeedForPortal<=1.5f || (!s.isPlayer && s.getAIDriverControllerKine().getParameters().bonusPortalAlways) || (s.isPlayer && BONUS_PORTAL_ALWAYS)))
			{
				s.teleportAt(this, other);
			}
		}
	}
		
	
}
