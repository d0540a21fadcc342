/*
 * Drives a race's rendering detail as a singleton. Start links each environment object to the
 * portal culling cube containing it, sets shaders and applies full detail. After that, every
 * unpaused frame advances any main light fade, finds the cubes holding the player and refreshes
 * one of eleven object groups, so each group is revisited every eleventh frame. LODLEVEL, set by
 * decreaseLOD, also decides whether Portal shows its particles. Tunnel triggers call
 * mountainTrigger to switch flares and fade the light.
 */
using UnityEngine;
using System.Collections.Generic;

public class LODManager : MonoBehaviour
{

	public GameObject particlesCar ;
	/// <summary>
	/// When FORCELOD is set, decreaseLOD applies FORCELODTO to the visuals instead of the requested
	/// level, while LODLEVEL still records the request.
	/// </summary>
	public bool FORCELOD=false;
	public int FORCELODTO=0;

	public List<Texture> texturesForcedInAPK ;

	public Texture atlasTrackTexture;
	public Texture atlasTrackLightMapTexture1;
	public Texture atlasTrackLightMapTexture2;

	public bool aniso =false;
	public bool anisoApply =false;

	public Material terrainLOD;
	public bool LIGHTING=false;
	public List<Material> terrainsMat ;

	public Material trackMat12,trackMat34;

	public Material atlas;
	public Material atlasUnlit;
	public Material atlasNoCull;
	private static LODManager _instance;

	public static LODManager instance
	{
		get { return _instance; }
	}

	void Awake()
	{
		//Singleton
		if (_instance != null && _instance != this)
		{
			GameObject.Destroy(this);
			GameObject.Destroy(this.gameObject);
			return;
		}
		else _instance = this;

		if(ManagerVars.fromMenu)
		{
			LODLEVEL=ManagerVars.instance.DEBUG_EFFECT ? 0 : 2;
		}
	}



	public bool USEPORTALS = false ;
	public List<PortalCullingCube> portals;
	public List<PortalCullingCube> playerPortal;
	public float distanceForParticlesPortalRender;

	/// <summary>
	/// 0 is full detail and any higher level is reduced; 2 also hides ship effects and pins
	/// environment objects to model 0.
	/// </summary>
	public int LODLEVEL =0 ;

	public List<float> shipsDistanceForLOD ;

	public Light mainLight;
	public float mainLightIntensityMin;
	public float mainLightIntensityMax;
	public float mainLightFadeDELAY;
	/// <summary>
	/// Fade state shared by the two fadeMainLight overloads: the public one starts a fade and the
	/// per-frame one advances it.
	/// </summary>
	float mainLightFadeTimeStart =0 ;
	bool mainLightFade =false;
	bool mainLightFadeIn =false;
	/// <summary>
	/// Index of the object group Update refreshes this frame, cycling from 0 to 10.
	/// </summary>
	int turnStileLODENV =0;
    
	public void fadeMainLight(bool fadeIn)
	{
		mainLightFadeTimeStart=Timer.getTime();
		mainLightFade = true;
		mainLightFadeIn =fadeIn;
	}

	/// <summary>
	/// When a test ran, its loading object tagged loadingToDestroy is removed. The chase camera's
	/// CameraFade is then enabled, set to black and faded toward transparent with 5 as its duration
	/// argument.
	/// </summary>
	public void endLODTest(bool weMadeATest)
	{
		if(weMadeATest)
		{
			Object.Destroy(GameObject.FindGameObjectWithTag("loadingToDestroy"));
		}



		ManagerGame.instance.chaseCam.gameObject.GetComponent<CameraFade>().enabled = true;
		ManagerGame.instance.chaseCam.gameObject.GetComponent<CameraFade>().SetScreenOverlayColor(Color.black);
		ManagerGame.instance.chaseCam.gameObject.GetComponent<CameraFade>().StartFade(new Color(0.0f, 0.0f, 0.0f, 0.0f), 5.0f);

	}

	public void decreaseLOD(int LOD)
	{

		LODLEVEL = LOD;

		// The override only changes the local LOD used below.
		if(FORCELOD)
			LOD=FORCELODTO;


		// Level 0 restores the lit terrain material, the lightmapped track, full car effects and
		// lens flares.
		if (LOD == 0) {

			Enviro.instance.terrain.GetComponent<Renderer>().material = terrainsMat[0];
			setLighting(true);

			World.instance.player.getFxAndLodShip().useCameraMotionBlurAndEndParticles=true;
			World.instance.player.getFxAndLodShip().cameraFadeFromWhiteEnabled=true;
			World.instance.player.getFxAndLodShip().LODForCar(0);

			World.instance.player.getFxAndLodShip().useCameraMotionBlurAndEndParticles=true;
			World.instance.player.getFxAndLodShip().cameraFadeFromWhiteEnabled=true;

			Enviro.instance.activeLensFlares.SetActive(true);
		} else if (LOD > 0) {

			// Any positive level swaps in the cheap terrain material, the unlit track and car LOD
			// 2, and turns off motion blur, white fade and lens flares; a negative level matches
			// neither branch.
			Enviro.instance.terrain.GetComponent<Renderer>().material = terrainLOD;
			setLighting(false);



			World.instance.player.getFxAndLodShip().LODForCar(2);
			World.instance.player.getFxAndLodShip().useCameraMotionBlurAndEndParticles=false;
			World.instance.player.getFxAndLodShip().cameraFadeFromWhiteEnabled=false;
			Enviro.instance.activeLensFlares.SetActive(false);
		}


		// Level 2 also hides, on every ship, front and rear flares, reactors and the three
		// particle transforms, skipping null entries.
		if (LOD == 2) {
			foreach (Ship s in World.instance.ships) {
				foreach (GameObject go in s.getFxAndLodShip().flaresFront){
					if(go==null)continue;
					go.SetActive(false);
				}
				foreach (GameObject go in s.getFxAndLodShip().flaresRear){
					if(go==null)continue;
					go.SetActive(false);
				}
				foreach (ParticleSystem reactor in s.getFxAndLodShip().reactors){
					if(reactor==null)continue;
					reactor.gameObject.SetActive(false);
				}
				if(s.getFxAndLodShip().particleTransformLeft!=null)
					s.getFxAndLodShip().particleTransformLeft.gameObject.SetActive(false);
				if(s.getFxAndLodShip().particleTransformRight!=null)
					s.getFxAndLodShip().particleTransformRight.gameObject.SetActive(false);
				if(s.getFxAndLodShip().particleTransformCollisionDown!=null)
					s.getFxAndLodShip().particleTransformCollisionDown.gameObject.SetActive(false);
			}
		}
		
	}

	/// <summary>
	/// Example: intensities 0.2 to 1.0, delay 2, fading in, 1 second elapsed gives t 0.5 and
	/// intensity 0.6. Fading out uses 1 - t, so it starts at 1.0.
	/// </summary>
	void fadeMainLight()
	{
		if(!mainLightFade) return;
		float t = (Timer.getTime()-mainLightFadeTimeStart)/mainLightFadeDELAY;
		// On the frame where t passes 1 the fade ends on its final intensity.
		if (t > 1) {
			mainLightFade = false;
			t = 1;
		}
		if (!mainLightFadeIn) t = 1 - t;
		mainLight.intensity = mainLightIntensityMin + (mainLightIntensityMax - mainLightIntensityMin) * t;
	}

	/// <summary>
	/// Portal culling runs first so each LODObject has its portal before Update reads it; an indoor
	/// start begins with the dim light and no camera flares.
	/// </summary>
	void Start()
	{
		computePortalCulling();
		atlas.shader = Shader.Find("Mobile/Unlit (Supports Lightmap) ok");
		atlasNoCull.shader = Shader.Find("Magma Mobile/UnlitColoredNoCull");
		atlasUnlit.shader = Shader.Find("Mobile/Unlit (Supports Lightmap) ok");
		mainLight.intensity = Track.instance.inDoorStart ? mainLightIntensityMin : mainLightIntensityMax;
		// decreaseLOD(0) also sets LODLEVEL to 0.
		decreaseLOD(0);
		enableFlares( ! Track.instance.inDoorStart );

	}

	/// <summary>
	/// The parameter shadows the LIGHTING field, which is written first so the field mirrors the
	/// current track lighting.
	/// </summary>
	void setLighting(bool LIGHTING)
	{
		this.LIGHTING=LIGHTING;
        if(LIGHTING)
        {
			// Lit mode gives both track materials the lightmapped shader, the shared atlas, their
			// own lightmap and the same force and clamp range.
			trackMat12.shader = Shader.Find("Magma Mobile/UnlitColoredLightMapped");
			trackMat12.SetTexture ("_MainTex", atlasTrackTexture);
			trackMat12.SetTexture ("_LightMap", atlasTrackLightMapTexture1);
			trackMat12.SetFloat ("_LightMapForce", 2.5f);
			trackMat12.SetFloat ("_LightMapClampMin", 0.4f);
			trackMat12.SetFloat ("_LightMapClampMax", 1f);

			trackMat34.shader = Shader.Find("Magma Mobile/UnlitColoredLightMapped");
			trackMat34.SetTexture ("_MainTex", atlasTrackTexture);
			trackMat34.SetTexture ("_LightMap", atlasTrackLightMapTexture2);
			trackMat34.SetFloat ("_LightMapForce", 2.5f);
			trackMat34.SetFloat ("_LightMapClampMin", 0.4f);
			trackMat34.SetFloat ("_LightMapClampMax", 1f);
        }
        else
        {
			// Unlit mode keeps only the atlas texture and has Enviro remove its lights.
			trackMat12.shader = Shader.Find("Mobile/Unlit (Supports Lightmap) ok");
			trackMat12.SetTexture ("_MainTex", atlasTrackTexture);
			trackMat34.shader = Shader.Find("Mobile/Unlit (Supports Lightmap) ok");
			trackMat34.SetTexture ("_MainTex", atlasTrackTexture);
			Enviro.instance.removeLights();

        }

	}

	void Update()
	{
		if (ManagerGame.instance.PAUSED) return ;


		fadeMainLight();

		findPlayerPortal();


        // Only one group is refreshed per frame to spread the cost; with 11 cases, each group
        // comes round every 11 unpaused frames.
        switch(turnStileLODENV)
        {
            case 0:
                LODEnv(Enviro.instance.enviroCommun.GetComponent<EnviroObjects>().lights);
                break;
            case 1:
                foreach(FlechesEnviro f in Enviro.instance.enviroCommun.GetComponent<EnviroObjects>().flechesNormal)
                {
                    LODEnv(f.fleches);
                }
                break;
            case 2:
                LODEnv(Enviro.instance.enviroTrack.GetComponent<EnviroObjects>().lights);
                break;
            case 3:
                foreach(FlechesEnviro f in Enviro.instance.enviroTrack.GetComponent<EnviroObjects>().flechesNormal)
                {
                    LODEnv(f.fleches);
                }
                break;
            case 4:
                LODEnv(Enviro.instance.enviroCommun.GetComponent<EnviroObjects>().arches);
                break;
			case 5:
				foreach(FlechesEnviro f in Enviro.instance.enviroCommun.GetComponent<EnviroObjects>().flechesReverse)
				{
					LODEnv(f.fleches);
				}
				break;
			case 6:
				// Rings beyond 400 units are hidden and return within 400 only if still activated;
				// at exactly 400 nothing changes.
				foreach(Ring o in Track.instance.rings)
				{
					if(o==null)continue;
					float dist = distanceToPlayer(o.gameObject);
					if(dist>400 && o.gameObject.activeSelf)
					{
						o.gameObject.SetActive(false);
					}else if(dist<400 && !o.gameObject.activeSelf && o.activated)
					{
						o.gameObject.SetActive(true);
					}
				}

				break;
            case 7:
                LODEnv(Enviro.instance.enviroTrack.GetComponent<EnviroObjects>().arches);
                break; 
			case 8:
				// Portals use 500; deActivateFromLOD switches their particles to the off state
				// before the portal is hidden.
				foreach(Portal o in Track.instance.portals)
				{
					if(o==null)continue;
					
					float dist = distanceToPlayer(o.gameObject);
					if(dist>500 && o.gameObject.activeSelf)
					{
						o.deActivateFromLOD();
						o.gameObject.SetActive(false);
					}else if(dist<500 && !o.gameObject.activeSelf)
					{
						o.gameObject.SetActive(true);
					}
				}
				
				break;

			case 9:
				foreach(FlechesEnviro f in Enviro.instance.enviroTrack.GetComponent<EnviroObjects>().flechesReverse)
				{
					LODEnv(f.fleches);
				}
				break;
			case 10:

				LODShips();
				break;
        }

		// A one-shot request: aniso on sets forced anisotropic filtering and 2x anti-aliasing, off
		// disables both.
		if (anisoApply)
		{
			anisoApply = false;
			QualitySettings.anisotropicFiltering = aniso ? AnisotropicFiltering.ForceEnable : AnisotropicFiltering.Disable;
			QualitySettings.antiAliasing = aniso ? 2 : 0;
		}

		turnStileLODENV ++;
		if (turnStileLODENV > 10) turnStileLODENV = 0;
		
	}

	/// <summary>
	/// Covers arches, lights and both arrow lists of the shared and track environments.
	/// </summary>
	public void computePortalCulling()
	{	
		computePortalCullingObject(Enviro.instance.enviroCommun.GetComponent<EnviroObjects>().arches);
		computePortalCullingObject(Enviro.instance.enviroTrack.GetComponent<EnviroObjects>().arches);

		computePortalCullingObject(Enviro.instance.enviroCommun.GetComponent<EnviroObjects>().lights);
		computePortalCullingObject(Enviro.instance.enviroTrack.GetComponent<EnviroObjects>().lights);

		foreach(FlechesEnviro f in Enviro.instance.enviroCommun.GetComponent<EnviroObjects>().flechesNormal)
		{
			computePortalCullingObject(f.fleches);

		}

		foreach(FlechesEnviro f in Enviro.instance.enviroCommun.GetComponent<EnviroObjects>().flechesReverse)
		{
			computePortalCullingObject(f.fleches);

		}

		foreach(FlechesEnviro f in Enviro.instance.enviroTrack.GetComponent<EnviroObjects>().flechesNormal)
		{
			computePortalCullingObject(f.fleches);

		}

		foreach(FlechesEnviro f in Enviro.instance.enviroTrack.GetComponent<EnviroObjects>().flechesReverse)
		{
			computePortalCullingObject(f.fleches);
			
		}

	}

	/// <summary>
	/// Each entry's first child carries the LODObject, so that child is tested and linked.
	/// </summary>
	public void computePortalCullingObject(List<GameObject> l)
	{
		foreach(GameObject go in l)
		{
			if(go==null)continue;
			computePortalCullingObject(go.transform.GetChild(0).gameObject);
		}
	}

	/// <summary>
	/// Links the object to the first cube in portals whose collider bounds contain its position; if
	/// none does, or portals is empty, the existing portal stays.
	/// </summary>
	public void computePortalCullingObject(GameObject o)
	{
		foreach(PortalCullingCube p in portals)
		{
			LODObject lod = o.GetComponent<LODObject>();
			if(p.GetComponent<Collider>().bounds.Contains(o.transform.position))
			{
				lod.portal =p;
				return;
			}
		}
	}

	public void LODEnviro12()
    {

    }

	public void LODEnviro21()
	{
		
	}

	public void LODEnviro22()
	{
		
	}




	public void LODEnv(List<GameObject> e)
	{
		foreach(GameObject go in e)
        {
			if(go==null)continue;
			LODEnvObject(go);
        }
	}

	void LODEnvObject(GameObject a)
	{
		GameObject cube = a.transform.GetChild(0).gameObject;
		LODObject lod = cube.GetComponent<LODObject>();
		bool isInPortal = false ;
		
		if(USEPORTALS)
		{
			// Objects whose cube does not hold the player return early and keep their current
			// state.
			if(!playerPortal.Contains(lod.portal)) return;
			else isInPortal=true;
		}else {
			isInPortal=true;
		}

		lod.gameObject.SetActive(isInPortal);

		if(!isInPortal)return;

		// At level 2 every refreshed object shows model 0, whatever its distance.
		if(LODLEVEL==2)
		{
			lod.setLOD(0);
			return;
		}
			
		// The first threshold the distance exceeds picks the model, so thresholds run largest
		// first. With [300, 100, 0], 150 units picks index 1 and 50 picks index 2; a distance
		// above no threshold leaves the model unchanged.
		float dist = distanceToPlayer(cube);
		for(int i = 0; i< lod.distanceForLOD.Count;i++)
		{
            
			if(dist > lod.distanceForLOD[i])
			{
                
				lod.setLOD(i);

				break;
			}
		}
	}

	/// <summary>
	/// Needs two entries in shipsDistanceForLOD and skips the player. With [200, 80], a ship 120
	/// units away gets LOD 1.
	/// </summary>
	public void LODShips()
	{
		foreach(Ship s in World.instance.ships)
		{
			if(!s.isPlayer)
			{
				float dist = distanceToShip(s);
				
				if(dist > shipsDistanceForLOD[0])
				{
					s.getFxAndLodShip().getShipLOD().setLOD(0);
				}else if(dist > shipsDistanceForLOD[1])
				{
					s.getFxAndLodShip().getShipLOD().setLOD(1);
				}else 
				{
					s.getFxAndLodShip().getShipLOD().setLOD(2);
				}
			}
		}
	}

	public float distanceToShip(Ship ship)
	{
		return (World.instance.player.physicShip.GetComponent<Rigidbody>().position-ship.physicShip.GetComponent<Rigidbody>().position).magnitude;
	}

	public float distanceToPlayer(GameObject go)
	{
		return (World.instance.player.physicShip.GetComponent<Rigidbody>().position-go.transform.position).magnitude;
	}

	public void findPlayerPortal()
	{
		// Rebuilt every call; overlapping cubes can hold the player at once.
		playerPortal.Clear();
		foreach(PortalCullingCube c in portals)
		{
			if(c.GetComponent<Collider>().bounds.Contains(World.instance.player.getPosition()))
			{
				playerPortal.Add(c);
			}
		}
	}


	/// <summary>
	/// Entering turns lights on unless ManagerGame.order is 0, and leaving turns them on only when
	/// it is 0. onlyForFlares triggers switch flares only, skipping the exit white fade and the
	/// light fade.
	/// </summary>
	public void mountainTrigger(GameObject go)
	{
		TriggerMountain tm = go.GetComponent<TriggerMountain>();
		bool lightsOn = false;
		if (tm.entrance)
		{
			if (ManagerGame.instance.order == 0) lightsOn = false;
			else lightsOn = true;
		}
		else 
		{
			if (!tm.onlyForFlares) World.instance.player.getFxAndLodShip().cameraFadeFromWhiteExitTunnel();
			if (ManagerGame.instance.order == 0) lightsOn = true;
			else lightsOn = false;
		}

		enableFlares(lightsOn);
		if (!tm.onlyForFlares) fadeMainLight(lightsOn);

	}

	void enableFlares(bool flaresEnabled)
	{
		
		// The flare layer is fetched by type name; if the main camera has none, nothing changes.
		Behaviour flareLayer = (Behaviour)Camera.main.GetComponent("FlareLayer");
		if (flareLayer != null) flareLayer.enabled = flaresEnabled;
	}
}
