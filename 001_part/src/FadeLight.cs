using UnityEngine;

/// <summary>
/// Moves its object's light intensity toward a target, velocity units per second, until it gets
/// there. LightControlHighLight starts it through ActiveFade.
/// </summary>
public class FadeLight : MonoBehaviour {

	private float targetIntensity;
	private float velocity;
	private bool fading;

	public void ActiveFade(float target, float vel) {
		targetIntensity = target;
		velocity = vel;
		fading = true;
	}

	void Update () {
		if (!fading)
			return;
		light.intensity = Mathf.MoveTowards(light.intensity, targetIntensity, velocity * Time.deltaTime);
		if (light.intensity == targetIntensity)
			fading = false;
	}
}
