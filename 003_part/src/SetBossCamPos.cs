/*
 * A coroutine slides this object's local y to 12.45, leaving x and z alone.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class SetBossCamPos : MonoBehaviour {
    public virtual void SetBossPosition() {
		StartCoroutine(
			SetBossPositionRoutine()
		);
	}
	
	public virtual IEnumerator SetBossPositionRoutine () {
		var start = transform.localPosition.y;
		var end = 12.45f;		
		float i = 0;
		
		while (i < 1) {
			// Dividing by 5 makes i reach 1 after about five seconds. x and z are reread each
			// frame, so other changes to them persist.
			i += Time.deltaTime / 5;
			transform.localPosition = new Vector3(transform.localPosition.x, Mathf.Lerp(start, end, i), transform.localPosition.z);			
			yield return null;		
		}
		transform.localPosition = new Vector3(transform.localPosition.x, end, transform.localPosition.z);		
	}	
	
	public virtual void Update () {
		
	}
	
	public virtual void Main () {
	}
}
