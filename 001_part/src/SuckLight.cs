/*
 * Drains a set of lights when a Monster-tagged collider enters while they are on, flashes a red
 * light midway, and turns the lights on or off on request. OnTriggerEnter2D notifies the monster
 * and starts SuckLightIterator. That coroutine locks the light and its switch and lowers each
 * light to zero over SuckTime. Halfway through, it starts FadeOutRedLight, which pulses the red
 * light over RedLightTime and then calls DisableLight. LightsOn and LightLock are the state that
 * the switch methods and SuckLightOnOff read.
 */
using UnityEngine;
using System.Collections;

public class SuckLight : MonoBehaviour {
	public bool LightsOn;
	public bool LightLock = false;
	private float actualLightPower;
	public Light[] Lights;
	/// <summary>
	/// Cached in Awake; RestoreLight rescales these rather than current values, so a drained light
	/// returns at full strength.
	/// </summary>
	private float[] LightIntensityIni;
	private float[] LightIntensityIncre;
	private float Div = 100;
	private GameObject GhostObj;
	public GameObject RedLight;
	public float SuckTime;
	public float RedLightTime;
	public float RedLightIntensity;
	public GameObject LightSwitch;
	private LightControlHighLight LControl;
	
	void Awake(){
		LightIntensityIni= new float[Lights.Length];
		LightIntensityIncre= new float[Lights.Length];
		LightLock = false;
		LightsOn = true;
		RedLight.light.enabled = false;
		for (var a=0;a<Lights.Length;a++){
			LightIntensityIni[a] = Lights[a].intensity;
		}
		// A Sun-tagged object with LightControlHighLight must exist; its fac scales every restored
		// intensity.
		LControl = GameObject.FindGameObjectWithTag("Sun").GetComponent<LightControlHighLight>();
	}

	public void StopAll(){
		Debug.Log("StopAllStopAllStopAllStopAllStopAllStopAllStopAllStopAllStopAllStopAll"+gameObject.name);
		StopAllCoroutines();
		DisableLight();
	}

	public void ChangeStatusLight(bool status){
		Debug.LogWarning ("ChangeStatusLight"+gameObject.name);
		LightsOn = status;
		if (LightsOn) {
			RestoreLight();
		} else {
			DisableLight();
		}
	}
	
	/// <summary>
	/// Toggles on LightsOn alone; the Light argument is not read.
	/// </summary>
	public void CanDoIt(Light L){
		if (!LightsOn){
			RestoreLight();
		} else {
			DisableLight();
		}
	}

	public void DisableLight(){
		Debug.Log ("DisableLight"+gameObject.name);
		for (var a=0;a<Lights.Length;a++){
			Lights[a].enabled = false;
		}
		RedLight.light.intensity = 0;
		RedLight.light.enabled = false;
		LightsOn = false;
		LightLock = false;
		if (LightSwitch){
			LightSwitch.SendMessage("UnLockSw");
		}
	}
	
	public void RestoreLight(){
		Debug.Log ("RestoreLight"+gameObject.name);
		for (var a=0;a<Lights.Length;a++){
			Lights[a].enabled = true;
			Lights[a].intensity = LightIntensityIni[a] * LControl.fac;
		}
		RedLight.light.intensity = 0;
		RedLight.light.enabled = false;
		LightsOn = true;
		LightLock = false;
	}

	void OnTriggerEnter2D(Collider2D other) {
		if (other.tag == "Monster" && LightsOn == true){
			GhostObj = other.gameObject;
			GhostObj.gameObject.SendMessage("SuckLight",gameObject);
			StopAllCoroutines();
			StartCoroutine(SuckLightIterator());
		}
	}
	
	IEnumerator FadeOutRedLight(){
		Debug.Log ("FadeOutRedLight"+gameObject.name);
		// angle steps from π/Div up to π, so with Div 100 the sine peaks at full RedLightIntensity
		// on step 49 (angle π/2) and falls to near 0 on the last step.
		float angleStep = Mathf.PI/Div;
		float angle = 0;
		for (var ii = 0; ii < Div ; ii++){
			angle += angleStep;
			RedLight.light.intensity = Mathf.Sin(angle) * RedLightIntensity;
			yield return new WaitForSeconds(RedLightTime/Div);
		}
		LightsOn = false;
		LightLock = false;
		if (LightSwitch){
			LightSwitch.SendMessage("UnLockSw",SendMessageOptions.DontRequireReceiver);
		}
		RedLight.light.intensity = 0;
		RedLight.light.enabled = false;
		// This also ends SuckLightIterator if it is still draining, as happens when RedLightTime
		// is shorter than the remaining half of SuckTime. The lights then go off through
		// DisableLight, and BeginEndSuckLight is not sent.
		StopAllCoroutines();
		DisableLight();
		Debug.Log ("ACABO "+RedLight.name);
	}

	public IEnumerator SuckLightIterator() {
		Debug.Log("SuckLightIterator"+gameObject.name);
		LightLock = true;
		if (LightSwitch){
			LightSwitch.SendMessage("LockSw",SendMessageOptions.DontRequireReceiver);
		}
		for (var a=0;a<Lights.Length;a++){
			// Draining by initial/Div each step takes a light from its initial intensity to zero
			// after Div steps. The loop after the last step clears any leftover.
			LightIntensityIncre[a] = LightIntensityIni[a]/Div;
		}
		for (var ii = 0; ii < Div ; ii++){
			for (var a=0;a<Lights.Length;a++){
				Lights[a].intensity -= LightIntensityIncre[a];
			}
			yield return new WaitForSeconds(SuckTime/Div);
			// With Div 100 this fires after the 51st step, about halfway through SuckTime.
			if (ii == (Mathf.CeilToInt(Div/2))){
				RedLight.light.enabled = true;
				RedLight.light.intensity = RedLightIntensity;
				StartCoroutine(FadeOutRedLight());
			}
		}
		for (var a=0;a<Lights.Length;a++){
			Lights[a].intensity = 0;
		}
		LightsOn = false;
		if (GhostObj){
			GhostObj.SendMessage("BeginEndSuckLight",SendMessageOptions.DontRequireReceiver);
		}
	}
}
