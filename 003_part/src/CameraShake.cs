using UnityEngine;
using System.Collections;

/// <summary>
/// Sits on the camera. A shake moves the camera's local position by a random offset of up to the
/// amount each frame for the duration, then puts it back. The calls that give no amount or
/// duration use the ones set here.
/// </summary>
public class CameraShake : MonoBehaviour {
	public float shakeAmount = 0.1f;
	public float shakeDuration = 0.5f;

	private bool shaking;
	private Vector3 restPosition;

	public void DoShake() {
		DoShakeDuration(shakeAmount, shakeDuration);
	}

	public void DoShake(float amount) {
		DoShakeDuration(amount, shakeDuration);
	}

	public void DoShakeDuration(float amount, float duration) {
		if (shaking) {
			StopAllCoroutines();
			transform.localPosition = restPosition;
		}
		StartCoroutine(Shake(amount, duration));
	}

	IEnumerator Shake(float amount, float duration) {
		shaking = true;
		restPosition = transform.localPosition;
		float end = Time.time + duration;
		while (Time.time < end) {
			transform.localPosition = restPosition + (Vector3)(Random.insideUnitCircle * amount);
			yield return null;
		}
		transform.localPosition = restPosition;
		shaking = false;
	}
}
