/*
 * Drives the ship's visual side. LODForCar swaps shaders and textures on the referenced materials.
 * At Start, the component spawns particle prefabs, moves their emitter children onto the ship or
 * onto side anchors, and destroys the spawned roots. Most methods read the ship reference and the
 * emitter arrays that Start fills, so Start must have run before they are called. The public hooks
 * for boost, border and ground collisions, portal appear/disappear and shadow placement only play,
 * stop, recolor or reposition what Start prepared.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class FXAndLodShip : MonoBehaviour {

    //materials referencement

	public Material bodyMat;
	public Material body2Mat;
	public Material feuxMat;
	public Material vitresMat;
	public Material chromeMat;

	/// <summary>
	/// LODForCar sets bodyTexture as _MainTex on both body materials at every LOD, but sets
	/// bodyTextureNormal as _BumpMap only at LOD 0.
	/// </summary>
	public Texture bodyTexture;
	public Texture bodyTextureNormal;
	

	/// <summary>
	/// putShadowAt0 and putShadowAt place this relative to the ship's rolled model.
	/// </summary>
	public GameObject shadow;

	public GameObject chassis;
	public GameObject chassis2; //for ship with two materials - LOD0
	
	public GameObject chassisLOD;
	public GameObject chassisLOD2; //for ship with two materials - LOD1
	
	public List<GameObject> flaresRear;
	public List<GameObject> flaresFront;

	/// <summary>
	/// colorReactors recolors these and stopReactors toggles their emission; stopReactors skips
	/// null entries.
	/// </summary>
	public List<ParticleSystem> reactors;

	private Ship ship; //script of the physics of the ship

	public bool useCameraMotionBlurAndEndParticles; //if true then the motion blur will happen at boost
	public GameObject particlesCar; //particles on the dust near the carCamera

	public bool cameraFadeFromWhiteEnabled;
	/// <summary>
	/// initCollisionParticles refills these at Start with two emitters per side, so any values set
	/// in the inspector are replaced.
	/// </summary>
	public ParticleSystem[] collisionRight;
	public ParticleSystem[] collisionLeft;
	public ParticleSystem collisionDown;


	public Transform particleTransformCollisionDown;
	public Transform particleTransformRight;
	public Transform particleTransformLeft;
	

	public ParticleSystem[] particleDisappears; //0 for the cube bit , 1 for the pattern
	public ParticleSystem[] particleAppears; //0 and 1 for the cube bit , 1 for the pattern

	
	
	
	/// <summary>
	/// Looks the component up on every call and returns null if none is attached.
	/// </summary>
	public shipLOD getShipLOD(){
		return gameObject.GetComponent<shipLOD>();
	}
	
	/// <summary>
	/// LOD 0 selects the detailed body shaders (with or without environment maps), sets both
	/// texture slots and may attach camera dust particles. Any other value uses the LOD1 body
	/// shaders and sets only _MainTex. The chrome, glass and light shaders are the same in both
	/// branches.
	/// </summary>
	public void LODForCar(int LOD){
		if(LOD==0){
			chromeMat.shader= Shader.Find("RenriVan/Mobile/Reflective/unlit");
			vitresMat.shader= Shader.Find("RenriVan/Mobile/Reflective/DiffuseSimplified");
			feuxMat.shader= Shader.Find("Mobile/Diffuse");
			
			
			if(ManagerVars.instance.useEnvMaps){
				bodyMat.shader= Shader.Find("RenriVan/Mobile/Bumped Specular Colored two textures with envmap");
				body2Mat.shader= Shader.Find("RenriVan/Mobile/Bumped Specular Colored with envmap");
			}
			else{
				bodyMat.shader= Shader.Find("RenriVan/Mobile/Bumped Specular Colored two textures");
				body2Mat.shader= Shader.Find("RenriVan/Mobile/Bumped Specular Colored");
			}
			
			
			if(ManagerVars.instance.useParticlesOnCar){
				// A new instance is created each time LOD 0 is applied with the option on. It is
				// parented to the main camera 5 units ahead and tilted 346 degrees about X, so it
				// follows the view rather than the ship.
				particlesCar=Instantiate(LODManager.instance.particlesCar);
				particlesCar.transform.parent=Camera.main.transform;
				particlesCar.transform.localRotation= Quaternion.Euler( new Vector3(346,0,0));
				particlesCar.transform.localPosition= new Vector3(0,0,5);
			}
			
			
			
			bodyMat.SetTexture ("_MainTex", bodyTexture);
			bodyMat.SetTexture ("_BumpMap",bodyTextureNormal);
			
			body2Mat.SetTexture ("_MainTex", bodyTexture);
			body2Mat.SetTexture ("_BumpMap",bodyTextureNormal);
			
		}
		
		else{
			chromeMat.shader= Shader.Find("RenriVan/Mobile/Reflective/unlit");
			vitresMat.shader= Shader.Find("RenriVan/Mobile/Reflective/DiffuseSimplified");
			feuxMat.shader= Shader.Find("Mobile/Diffuse");
			
			bodyMat.shader= Shader.Find("RenriVan/Mobile/Bumped Specular Colored two textures LOD1");
			body2Mat.shader= Shader.Find("RenriVan/Mobile/Bumped Specular Colored LOD1");
			
			
			bodyMat.SetTexture ("_MainTex", bodyTexture);
			body2Mat.SetTexture ("_MainTex", bodyTexture);
		}
		
		//change custo material on player if plater
		CustoManager.instance.custoPlayer();
	}
	
	void Start () {
		
		// Must come first: the isPlayer check, colorReactors and the particle setup all read ship.
		ship=GetComponent<Ship>();

		if(!ship.isPlayer){
			deactivateFlares();
		}
		
		// Starts the reactors in their non-boost color and speed.
		colorReactors(false);
		
		initCollisionParticles ();
		initParticlesDisappear ();
		
		
		//init motion blur at false
		World.instance.player.cameraMotionBlur.activate(false,0);
		
		//put shadow at height 0.1
		putShadowAt0 ();

		initParticlesCollisionPlayerOpp ();

	}

	/// <summary>
	/// Hides every rear and front flare object; Start calls this for non-player ships only.
	/// </summary>
	void deactivateFlares(){

		foreach( GameObject f in flaresRear){
			f.SetActive(false);
		}
		
		foreach ( GameObject f in flaresFront) {
			f.SetActive(false);
		}		
		
	}

	//----only called if player
	public void cameraFadeFromWhite(){


		// Does nothing unless enabled in the inspector.
		if( !cameraFadeFromWhiteEnabled) return;

		// Enables the chase camera's CameraFade, covers the screen with white at 0.75 alpha, then
		// fades to fully transparent over 0.8.
		ManagerGame.instance.chaseCam.gameObject.GetComponent<CameraFade>().enabled=true;
		ManagerGame.instance.chaseCam.gameObject.GetComponent<CameraFade>().SetScreenOverlayColor(new Color(1,1,1,0.75f));
		ManagerGame.instance.chaseCam.gameObject.GetComponent<CameraFade>().StartFade( new Color(0,0,0,0),0.8f);
	}

	public void cameraFadeFromWhiteExitTunnel(){
		
	}

	void Update () {

	}

	/// <summary>
	/// Spawns one flareCarBehind under each non-null rear anchor, snapped to the anchor with
	/// identity rotation and unit local scale.
	/// </summary>
	void makeFlares(){ 
		foreach( GameObject f in flaresRear){
			if(f==null) continue;
			GameObject flare=Spawner.Instantiate(SpawnerInstantiate.instance.flareCarBehind); 
			flare.transform.parent=f.transform; 
			
			flare.transform.localScale= new Vector3( 1.0f, 1.0f, 1.0f);
			
			flare.transform.localPosition= new Vector3(  0, 0, 0);
			flare.transform.localRotation= Quaternion.identity;
			
		}
		
	

	}

	/// <summary>
	/// true turns emission off on each non-null reactor and false turns it back on; no other
	/// particle setting is changed.
	/// </summary>
	public void stopReactors(bool stop){

		foreach(ParticleSystem r in reactors){
			if(stop){
				if(r!=null){
					r.enableEmission=false;
				}
			}
			else{
				if(r!=null){
					r.enableEmission=true;
				}
			}
		}

	}

	public void colorReactors(bool boost=false){
		foreach( ParticleSystem r in reactors){
			// Boost gives white, otherwise a fixed color. Only ships with SHIP_ASSOCIATED 2 change
			// speed with boost (2.2 against 1.5); all others stay at 1.5.
			r.startColor=boost?Color.white:new Color(0.9647059f,0.14117648f,0.000000f,0.654902f);
			if ( ship.SHIP_ASSOCIATED==2){
				r.startSpeed=boost?2.2f:1.5f;
			}else{
				r.startSpeed=1.5f;
			}
			
		}
	}

	public void noMoreBoostEffect(float delay){
		// Calls boostEffect(false) after delay seconds through a coroutine. A boost started within
		// that window is still switched off when the coroutine fires.
		StartCoroutine (noMoreBoostEffectC (delay));
	}

	IEnumerator noMoreBoostEffectC(float delay){
		yield return new WaitForSeconds(delay);
		boostEffect( false);
	}

	/// <summary>
	/// Reactor color always follows boost. Motion blur is toggled only for the player, while the
	/// race is not terminated and when useCameraMotionBlurAndEndParticles is set.
	/// </summary>
	public void boostEffect(bool boost){
		if(boost){ //boost
			
			if(ship.isPlayer && !World.instance.raceTerminated && useCameraMotionBlurAndEndParticles){
				ship.cameraMotionBlur.activate(true,0);
			}
			
			colorReactors(true);
		}
		else{
			if(ship.isPlayer && !World.instance.raceTerminated && useCameraMotionBlurAndEndParticles){
				ship.cameraMotionBlur.activate(false,0);
			}
			
			colorReactors(false);
		}	
	}
	
	public void putShadowAt0(){

		


		float offset=0.1f ;
		// Lifts the shadow 0.1 along the rolled model's up axis.
		shadow.transform.position= ship.modelWithRoll.transform.position+ship.modelWithRoll.transform.up*offset;

		// A halfway slerp between the unrolled and rolled rotations makes the shadow show half the
		// roll: a 20 degree roll tilts it 10.
		shadow.transform.rotation= Quaternion.Slerp( ship.modelWithoutRoll.transform.rotation,ship.modelWithRoll.transform.rotation ,0.5f);
	}
	
	public void putShadowAt(Vector3 position,Quaternion rotation){
		

		
		float d=ship.physics.lastDistanceRay0;

		// offset is min(0.3 - d, 0.1), where d is the last ray distance. For example, d 0.5 gives
		// -0.2, moving the shadow below the model, while d 0.1 gives 0.2, which is capped to 0.1.
		float offset=- d+0.3f<0.1f?- d+0.3f:0.1f ;

		shadow.transform.position= ship.modelWithRoll.transform.position+ship.modelWithRoll.transform.up*offset;

		shadow.transform.rotation= Quaternion.Slerp( ship.modelWithoutRoll.transform.rotation,ship.modelWithRoll.transform.rotation ,0.5f);
	}
	
	
	/// <summary>
	/// true plays both right-side emitters, otherwise both left ones; onCollisionBordersExit stops
	/// both sides at once.
	/// </summary>
	public void onCollisionBordersEnter(bool right){

		if( right){
			collisionRight[0].Play();
			collisionRight[1].Play();
		}
		else{
			collisionLeft[0].Play();
			collisionLeft[1].Play();
		}
	}
	
	/// <summary>
	/// initCollisionParticles spawns collisionDown only for the player; for other ships it keeps
	/// whatever the inspector assigned.
	/// </summary>
	public void onCollisionDown(bool enable){
		if( enable){
			collisionDown.Play();
		}
		else{
			collisionDown.Stop();
		}
	}
	
	public void onCollisionBordersExit(){

		collisionRight[0].Stop();
		collisionRight[1].Stop();
		collisionLeft[0].Stop();
		collisionLeft[1].Stop();
	}

	/// <summary>
	/// Each spawned root only supplies its emitter children, which are reparented to the ship,
	/// reset to its origin and stopped. Only slot 0 of particleDisappears is filled, so slot 1
	/// stays null.
	/// </summary>
	public void initParticlesDisappear(){
		
		GameObject particlesDisappear =Spawner.Instantiate(SpawnerInstantiate.instance.particlesCarDisappearPortal);
		
		particleDisappears=  new ParticleSystem[2];
		particleDisappears[0]= particlesDisappear.transform.GetChild(0).GetComponent<ParticleSystem>();

		particleDisappears[0].transform.parent=ship.transform;
		particleDisappears[0].transform.localRotation= Quaternion.identity;
		particleDisappears[0].transform.localPosition= new Vector3(  0, 0, 0);
		particleDisappears[0].Stop();

		// The child was reparented first; otherwise it would be destroyed along with the root.
		Destroy(particlesDisappear);
		
		GameObject particlesAppear =Spawner.Instantiate(SpawnerInstantiate.instance.particlesCarAppearPortal);
		
		particleAppears=  new ParticleSystem[2];
		particleAppears[0]= particlesAppear.transform.GetChild(0).GetComponent<ParticleSystem>();
		particleAppears[1]= particlesAppear.transform.GetChild(1).GetComponent<ParticleSystem>();
		
		particleAppears[0].transform.parent=ship.transform;
		particleAppears[1].transform.parent=ship.transform;
		particleAppears[0].transform.localRotation= Quaternion.identity;
		particleAppears[0].transform.localPosition= new Vector3(  0, 0, 0);
		particleAppears[1].transform.localRotation= Quaternion.identity;
		particleAppears[1].transform.localPosition= new Vector3(  0, 0, 0);
		particleAppears[0].Stop();
		particleAppears[1].Stop();
		
		Destroy(particlesAppear);
	}
	
	
	// 0 for one emitter
	// 1 for the other child particle emitter

	public void initCollisionParticles(){


		// The same prefab is spawned twice, one copy per side, and children 0 and 1 of each copy
		// move under that side's anchor at zero local offset.
		GameObject particles=Spawner.Instantiate(SpawnerInstantiate.instance.particlesCollisionBorder);
		
		collisionRight= new ParticleSystem[2];
		collisionRight[0]= particles.transform.GetChild(0).GetComponent<ParticleSystem>();
		collisionRight[1]= particles.transform.GetChild(1).GetComponent<ParticleSystem>();

		for( int i=0;i<2;i++){
			collisionRight[i].transform.parent=particleTransformRight;
			collisionRight[i].transform.localRotation= Quaternion.identity;
			collisionRight[i].transform.localPosition= new Vector3(  0, 0, 0);
		}

		GameObject particles2=Spawner.Instantiate(SpawnerInstantiate.instance.particlesCollisionBorder);
		
		collisionLeft= new ParticleSystem[2];
		collisionLeft[0]= particles2.transform.GetChild(0).GetComponent<ParticleSystem>();
		collisionLeft[1]= particles2.transform.GetChild(1).GetComponent<ParticleSystem>();

		for( int i=0;i<2;i++){
			collisionLeft[i].transform.parent=particleTransformLeft;
			collisionLeft[i].transform.localRotation= Quaternion.identity;
			collisionLeft[i].transform.localPosition= new Vector3(  0, 0, 0);
		}
		// The emptied roots are not the pool's any more.
		Destroy(particles);
		Destroy(particles2);

		// Only the player gets a ground collision emitter.
		if(ship.isPlayer){
			GameObject particlesDown=Spawner.Instantiate(SpawnerInstantiate.instance.particlesCollisionDown);
			
			collisionDown= new ParticleSystem();
			collisionDown= particlesDown.transform.GetChild(0).GetComponent<ParticleSystem>();

			collisionDown.transform.parent=particleTransformCollisionDown;
			collisionDown.transform.localRotation= Quaternion.identity;
			collisionDown.transform.localPosition= new Vector3(  0, 0, 0);
			collisionDown.Stop();
		}


		// Stopped so that nothing plays until a border hit calls onCollisionBordersEnter.
		collisionRight[0].Stop();
		collisionRight[1].Stop();
		collisionLeft[0].Stop();
		collisionLeft[1].Stop();
	}
	

	public void initParticlesCollisionPlayerOpp(){
		
	}

	public void addParticlesCollisionPlayerOpp( Vector3 pos,Quaternion rot){

	}

	public void deActivateParticlesCollisionPlayerOpp(){

	}

	public void playParticlesDisappear(Transform particleDisappearTransform){

		// Skipped entirely above LOD 0.
		if(LODManager.instance.LODLEVEL>0) return;

		particleDisappears[0].transform.position=particleDisappearTransform.position;
		particleDisappears[0].transform.rotation=particleDisappearTransform.rotation;
		
		// Stop before Play restarts the effect from the beginning, even if the previous one is
		// still running.
		particleDisappears[0].Stop();
		particleDisappears[0].Play();

	}
	
	public void playParticlesAppear(Transform particleAppearTransform){
		if(LODManager.instance.LODLEVEL>0) return;


		// Only position is copied; rotation keeps following the ship, unlike
		// playParticlesDisappear, which copies rotation too.
		particleAppears[0].transform.position=particleAppearTransform.position;
		particleAppears[1].transform.position=particleAppearTransform.position;
		
		particleAppears[0].Stop();
		particleAppears[1].Stop();
		particleAppears[0].Play();
		particleAppears[1].Play();
	}
	

}
