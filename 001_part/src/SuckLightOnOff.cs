/*
 * Each time it is enabled, turns this object's light off when the parent SuckLight is off, or, for
 * RED-named objects, when it is unlocked.
 */
using UnityEngine;

public class SuckLightOnOff : MonoBehaviour {
	private SuckLight SL;

	void Awake(){
		SL = gameObject.GetComponentInParent<SuckLight>();
	}
	
	void OnEnable(){
		if (SL){
			if (gameObject.name.Contains("RED") && !SL.LightLock){
				gameObject.light.enabled = false;
			} else if (!SL.LightsOn){
				gameObject.light.enabled = false;
			}
		}
	}
}
