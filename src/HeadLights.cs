/*
 * Cycles a set of lights through OFF, NEAR and FAR, where each ChangeLight call advances one step,
 * sets range, intensity and flare for every light, and returns the new state. Each light is read
 * for a LensFlare component at every step.
 */
using UnityEngine;

public class HeadLights : MonoBehaviour {

	public Light[] lights;
	public LightStates lightState;

	void OnEnable(){
		// Starting from FAR means the ChangeLight call below moves to OFF, so the lights begin
		// switched off.
		lightState = LightStates.FAR;
		ChangeLight();
	}

	/// <summary>
	/// Order is OFF to NEAR to FAR and back to OFF; a state outside these three is returned
	/// unchanged and no light is touched.
	/// </summary>
	public LightStates ChangeLight(){

		if(lightState == LightStates.OFF){
			lightState = LightStates.NEAR;
			foreach(Light light in lights)
			{
				light.range = 20;
				light.intensity = 3;
				light.GetComponent<LensFlare>().brightness = 0.4f;
				light.enabled = true;
				light.GetComponent<LensFlare>().enabled = true;
			}
		}else if(lightState == LightStates.NEAR){
			lightState = LightStates.FAR;
			foreach(Light light in lights)
			{
				light.range = 30;
				light.intensity = 8;
				light.GetComponent<LensFlare>().brightness = 0.6f;
				light.enabled = true;
				light.GetComponent<LensFlare>().enabled = true;
			}
		}else if(lightState == LightStates.FAR){
			lightState = LightStates.OFF;
			foreach(Light light in lights)
			{
				light.enabled = false;
				light.GetComponent<LensFlare>().enabled = false;
			}
		}
		
		return lightState;
		
	}
}
