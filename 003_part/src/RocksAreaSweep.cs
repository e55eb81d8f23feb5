/*
 * Sweeps every object tagged Rock sideways by handing each one to its RockDestroyable displacement
 * coroutine, with its own random duration.
 */
using System;
using UnityEngine;

[Serializable]
public class RocksAreaSweep : MonoBehaviour
{
	public float sweepWaitMin;
	public float sweepWaitMax;
	public float sweepDurationMin;
	public float sweepDurationMax;
	public BossLeftHand leftHand;
	private GameObject[] rocks;
	private BoxCollider2D boxCollider;
	private bool sweepToLeft = true;

	public virtual void Awake()
	{
		boxCollider = (BoxCollider2D)GetComponent(typeof(BoxCollider2D));
	}

	public virtual void DoAreaSweepToLeft(bool toLeft)
	{
		sweepToLeft = toLeft;
		DoAreaSweep();
	}

	public virtual void DoAreaSweep()
	{
		rocks = GameObject.FindGameObjectsWithTag("Rock");
		for (int i = 0; i < rocks.Length; i++)
		{
			// Distance is measured from the left edge of this object's box collider, so rocks
			// farther right travel farther; the same amount is used for both directions.
			float amount = rocks[i].transform.position.x - boxCollider.bounds.min.x;
			rocks[i].transform.GetChild(0).gameObject.SetActive(false);
			float duration = UnityEngine.Random.Range(sweepDurationMin, sweepDurationMax);
			((RockDestroyable)rocks[i].transform.GetComponent(typeof(RockDestroyable))).AreaDisplace(amount, duration, sweepToLeft);
		}
	}
}
