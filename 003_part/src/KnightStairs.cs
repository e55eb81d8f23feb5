/*
 * Drives stair climbs. The trigger callbacks record the Stairs component and a fallback position
 * while Knight.isWalkingStairs is false. MoveOnStairs, called once per frame during a climb, steps
 * toward the destination, picks the animation and clears the climbing flag on arrival.
 * IsOnStairsBottom and IsOnStairsTop tell which way a climb can begin, and like
 * GetStairsDestination they need stairs to be set, which holds only while inside a stairs trigger.
 */
using UnityEngine;
using System;

[Serializable]
public class KnightStairs : KnightBase {
	Knight knight;
	KnightAnimation anim;
	AudioEffectsMovement audioEffects;
	Stairs stairs;
	Vector3 currentPosition;
	Vector3 destStairs;
	
	public virtual  void Awake()
	{
		knight = (Knight)GetComponentInChildren(typeof(Knight));
		if (knight == null) {
			DebugError("Knight not found!");
		}
		anim = (KnightAnimation)GetComponent(typeof(KnightAnimation));
		if (anim == null) {
			DebugError("Animation not found!");
		}
		audioEffects = (AudioEffectsMovement)GetComponentInChildren(typeof(AudioEffectsMovement));
		if (audioEffects == null) {
			DebugError("Audio not found!");
		}
	}
	
	public virtual  void MoveOnStairs(float speed, bool movingUp, bool running)
	{
		// Must come before GetStairsDirection, which reads the destStairs field.
		destStairs = GetStairsDestination(movingUp);
		anim.SetDirection(GetStairsDirection());
		if (movingUp) {
			if (running) {
				anim.StairsUpRun();
			}
			else {
				anim.StairsUp();
			}
		}
		else {
			if (running) {
				anim.StairsDownRun();
			}
			else {
				anim.StairsDown();
			}
		}
		transform.position = Vector3.MoveTowards(transform.position, destStairs, speed * Time.deltaTime);
		// The stairs-up sound plays for both directions.
		audioEffects.PlayStairsUpSounds();
		// Within 0.15 units the knight snaps onto the destination and the climb ends.
		if (Vector3.Distance(transform.position, destStairs) < 0.15f) {
			transform.position = destStairs;
			knight.SetIsWalkingStairs(false);
		}
	}
	
	public virtual  bool IsOnStairsBottom()
	{
		bool isOnBottom = false;
		{
			// True when the waypoint is strictly above the knight; at equal height both this and
			// IsOnStairsTop return false.
			if (transform.position.y < stairs.nextWaypoint.position.y) {
				isOnBottom = true;
			}
		}
		return isOnBottom;
	}
	
	public virtual  bool IsOnStairsTop()
	{
		bool isOnTop = false;
		{
			if (transform.position.y > stairs.nextWaypoint.position.y) {
				isOnTop = true;
			}
		}
		return isOnTop;
	}
	
	/// <summary>
	/// Falls back to currentPosition when the waypoint is not in the requested direction.
	/// </summary>
	private Vector3 GetStairsDestination(bool movingUp)
	{
		Vector3 destination = currentPosition;
		{
			if (movingUp) {
				if (transform.position.y < stairs.nextWaypoint.position.y) {
					destination = stairs.nextWaypoint.position;
				}
			}
			else {
				if (transform.position.y > stairs.nextWaypoint.position.y) {
					destination = stairs.nextWaypoint.position;
				}
			}
		}
		return destination;
	}
	
	public virtual  KnightDirection GetStairsDirection()
	{
		KnightDirection destDirection = KnightDirection.Left;
		{
			if (transform.position.x < destStairs.x) {
				destDirection = KnightDirection.Right;
			}
		}
		return destDirection;
	}
	
	public virtual  void OnTriggerStay2D(Collider2D other)
	{
		// Skipped during a climb so currentPosition and stairs stay fixed while in use.
		if (!knight.isWalkingStairs) {
			if (other.gameObject.name.Contains("stairs")) {
				currentPosition = new Vector3(transform.position.x, transform.position.y, transform.position.z);
				stairs = (Stairs)other.gameObject.GetComponent("Stairs");
				knight.SetIsWithinStairs(true);
				knight.SetIsWalkingStairs(false);
			}
		}
	}
	
	public virtual  void OnTriggerExit2D(Collider2D other)
	{
		// An exit during a climb is ignored, so stairs and the within-stairs flag keep their
		// values.
		if (!knight.isWalkingStairs) {
			if (other.gameObject.name.Contains("stairs")) {
				stairs = null;
				knight.SetIsWithinStairs(false);
			}
		}
	}
}
