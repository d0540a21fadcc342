using UnityEngine;

public class FixedSizeCameraMiniMap : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
    }

    //NGUI Marche bien qu'avec nos textures de 2048 x 1024 et quand on ferme le menu
    void LateUpdate()
    {

        // Same sizing as the track view, but using a smaller constant for the minimap.
        float percentSpeedScreen = 180.0f;//on teste à 1920 x 1080 (16 / 9 donc trop large, on se cale sur 1920) donc 180/(1920 * (9/16))
        // J'en déduit or que la reference doit etre :  180/(1920 * (img.width / img.height)) non adaptable à tous les format!!

        float sizeEntireScreenOnMap = percentSpeedScreen / (Screen.width * UIRoot.GetPixelSizeAdjustment(gameObject));

        

        // Centred on x 0.92, starting at y 0.62 and 0.17 of the screen tall.
        Rect rectOrigine = new Rect(0.92f - sizeEntireScreenOnMap / 2, 0.62f, sizeEntireScreenOnMap, 0.17f);

        GetComponent<Camera>().rect = rectOrigine;
        


    }

}
