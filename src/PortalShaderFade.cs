/*
 * Pulses the portal material's _FadeToColor between min and max, following a sine of period DELAY
 * in Timer time; it holds while paused.
 */
using UnityEngine;

public class PortalShaderFade : MonoBehaviour 
{

	public float DELAY, min, max;
	public float timeStart;
	public Material portalMaterial;

	
	void Start()
	{
		timeStart = Timer.getTime();
	}
	
	public void activate(bool activate)
	{
	}
	
	void Update()
	{
		if (Timer.paused) return;
		
		float t = (Timer.getTime() - timeStart) / DELAY;
		t = (Mathf.Sin(Mathf.PI * 2 * t) + 1) / 2;
		if (t > 1)
		{
			timeStart = Timer.getTime();
		}
		else
		{
			// Folds the sine value into a triangle: 0.25 and 0.75 both give 0.5.
			float ret = t < 0.5f ? t * 2 : 1 - (t - 0.5f) * 2;
			portalMaterial.SetFloat("_FadeToColor", min + ret * (max - min));
		}
	}
}
