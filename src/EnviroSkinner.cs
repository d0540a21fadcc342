/*
 * Sets the terrain and sky for World.instance.trackNumber once, at Start. For tracks 1 to 4 it
 * puts three textures and tilings from that track's lists on the terrain's splat slots and one
 * pair on the LOD material, then chooses the sky. Track 5 only changes the sky, and any other
 * number leaves everything as it is.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnviroSkinner : MonoBehaviour
{
    /// <summary>
    /// Each used list is read at indices 0 to 2, so it needs at least three entries. Each texture
    /// is paired with the tiling at the same index.
    /// </summary>
    public List<Texture> track1, track2,track3,track4;

    public List<Vector2> uvstrack1,uvstrack2, uvstrack3, uvstrack4;

    /// <summary>
    /// Indexed by track number minus one for tracks 2 to 5, so track 5 needs five entries. Track 1
    /// does not read this list.
    /// </summary>
    public List<Material> skyboxes;//oldschool terrain

    public GameObject oldSkyBox;

    /// <summary>
    /// These materials are changed in place, so every renderer that uses them picks up the new
    /// textures.
    /// </summary>
    public Material terrainMat;
    public Material terrainLODMat;


    // Use this for initialization
    void Start()
    {

        switch (World.instance.trackNumber)
        {
            case 1:
                terrainMat.SetTexture("_Splat0", track1[0]);
                terrainMat.SetTexture("_Splat1", track1[1]);
                terrainMat.SetTexture("_Splat2", track1[2]);
                terrainMat.SetTextureScale("_Splat0", uvstrack1[0]);
                terrainMat.SetTextureScale("_Splat1", uvstrack1[1]);
                terrainMat.SetTextureScale("_Splat2", uvstrack1[2]);

                terrainLODMat.SetTexture("_MainTex", track1[0]);
                terrainLODMat.SetTextureScale("_MainTex", uvstrack1[0]);

                // Track 1 removes the camera's Skybox component and shows oldSkyBox instead. The
                // other tracks hide oldSkyBox and set the Skybox material, which needs that
                // component to still be on the camera.
                Destroy(Camera.main.GetComponent<Skybox>());
                oldSkyBox.SetActive(true);

                break;
            case 2:
                terrainMat.SetTexture("_Splat0", track2[0]);
                terrainMat.SetTexture("_Splat1", track2[1]);
                terrainMat.SetTexture("_Splat2", track2[2]);

                terrainMat.SetTextureScale("_Splat0", uvstrack2[0]);
                terrainMat.SetTextureScale("_Splat1", uvstrack2[1]);
                terrainMat.SetTextureScale("_Splat2", uvstrack2[2]);

                Camera.main.GetComponent<Skybox>().material = skyboxes[1];

                // For tracks 2 and 4 the LOD material gets the third splat texture but the first
                // tiling.
                terrainLODMat.SetTexture("_MainTex", track2[2]);
                terrainLODMat.SetTextureScale("_MainTex", uvstrack2[0]);

                oldSkyBox.SetActive(false);
                break;
            case 3:
                terrainMat.SetTexture("_Splat0", track3[0]);
                terrainMat.SetTexture("_Splat1", track3[1]);
                terrainMat.SetTexture("_Splat2", track3[2]);
                terrainMat.SetTextureScale("_Splat0", uvstrack3[0]);
                terrainMat.SetTextureScale("_Splat1", uvstrack3[1]);
                terrainMat.SetTextureScale("_Splat2", uvstrack3[2]);

                terrainLODMat.SetTexture("_MainTex", track3[0]);
                terrainLODMat.SetTextureScale("_MainTex", uvstrack3[0]);
                oldSkyBox.SetActive(false);
                Camera.main.GetComponent<Skybox>().material = skyboxes[2];
                break;
            case 4:
                terrainMat.SetTexture("_Splat0", track4[0]);
                terrainMat.SetTexture("_Splat1", track4[1]);
                terrainMat.SetTexture("_Splat2", track4[2]);
                terrainMat.SetTextureScale("_Splat0", uvstrack4[0]);
                terrainMat.SetTextureScale("_Splat1", uvstrack4[1]);
                terrainMat.SetTextureScale("_Splat2", uvstrack4[2]);

                terrainLODMat.SetTexture("_MainTex", track4[2]);
                terrainLODMat.SetTextureScale("_MainTex", uvstrack4[0]);
                oldSkyBox.SetActive(false);
                Camera.main.GetComponent<Skybox>().material = skyboxes[3];
                break;
            // Track 5 leaves both terrain materials with the textures they already hold.
            case 5:
                oldSkyBox.SetActive(false);
                Camera.main.GetComponent<Skybox>().material = skyboxes[4];
                break;

        }
    }


    // Update is called once per frame
    void Update()
    {

    }



}
