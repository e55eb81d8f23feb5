using UnityEngine;
using System.Collections;

public class Skull : MonoBehaviour {

	public GameObject prefab; //The prefab of fireball that the skull will shoot
	public float waitMin;
	public float waitMax;

	private const string ANIM_TRIGGER_ALERT = "alert";

	private Animator animator; //The reference to the animator object controling this skull

	void Awake () {
		//This gets the reference to the animator on this gameobject
		animator = GetComponent<Animator>();
	}

	void Start () {
		//This initiates the coroutine that runs the alert and shoot animation after waiting for random time
		StartCoroutine(Shoot());
	}

	/// <summary>
	/// Each run fires one alert only; the loop continues because AlertDone restarts this coroutine
	/// after the animation event.
	/// </summary>
	IEnumerator Shoot () {
		//This line waits for random time
		yield return new WaitForSeconds(Random.Range(waitMin, waitMax));
		//This trigger plays the alert animation (becomes red). It also triggers playing shoot animation at the end of alert animation thanks to animation event.
		animator.SetTrigger (ANIM_TRIGGER_ALERT);
	}

	/// <summary>
	/// Each extra call starts another parallel Shoot loop, so this should run once per alert.
	/// </summary>
	public void AlertDone () {
		//This instantiates the fireball prefab at skulls position
		Instantiate(prefab, transform.position, Quaternion.identity);
		//This initiates the coroutine in which the skull will wait for random time, then play alert and shooting animations and then instantiate fireball. This keeps occuring throuhgout game runtime.
		StartCoroutine(Shoot());
	}
}
