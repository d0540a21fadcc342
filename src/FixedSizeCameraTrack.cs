using UnityEngine;

public class FixedSizeCameraTrack : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
    }

    //NGUI Marche bien qu'avec nos textures de 2048 x 1024 et quand on ferme le menu
    void LateUpdate()
    {

        // The width fraction is this constant divided by the screen width in NGUI-adjusted pixels,
        // so the viewport keeps the same size in UI pixels whatever the resolution.
        float percentSpeedScreen = 580.800f;//on teste à 1920 x 1080 (16 / 9 donc trop large, on se cale sur 1920) donc 180/(1920 * (9/16))
                                            // J'en déduit or que la reference doit etre :  180/(1920 * (img.width / img.height)) non adaptable à tous les format!!

        float sizeEntireScreenOnMap = percentSpeedScreen / (Screen.width * UIRoot.GetPixelSizeAdjustment(gameObject));


        // Centred horizontally on 0.64 of the screen and always full height, so a wider
        // sizeEntireScreenOnMap grows the viewport equally to both sides.
        Rect rectOrigine = new Rect(0.64f - sizeEntireScreenOnMap / 2, 0f, sizeEntireScreenOnMap, 1f);

        GetComponent<Camera>().rect = rectOrigine;



    }

}
