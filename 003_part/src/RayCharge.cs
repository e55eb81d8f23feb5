/*
 * Relays a ray charge: Charge fires the Animator trigger, and ChargeDone passes completion on to
 * bossHead.
 */
using UnityEngine;
using System;

[Serializable]
public class RayCharge : MonoBehaviour {
	public BossHead bossHead;
	Animator animator;
	
	public virtual  void Awake()
	{
		animator = (Animator)GetComponent(typeof(Animator));
	}
	
	public virtual  void Charge()
	{
		animator.SetTrigger("charge");
	}
	
	public virtual  void ChargeDone()
	{
		bossHead.ChargeDone();
	}
	
	public virtual  void Update()
	{
	}
	
	public virtual  void Main()
	{
	}
}
