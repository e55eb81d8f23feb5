/*
 * Runs a boss fight as a cycle of an idle wait followed by an attack. The head, hand and body
 * parts report back through the public callbacks here. The isIdle flag gates the start of each
 * attack. In the second phase, it also gates the Update check that moves the boss to the player's
 * side of the crystal. Once an attack is due, attackTime stops side changes. The first phase
 * attacks by having each body part grab, the second by firing the head ray toward the player's
 * side. Damage reduces healthCurrent, and death is passed on to each body part and the head.
 */
#pragma warning disable 168, 219, 414
using System;
public class Boss : BossBase {
	[Serializable]
	public enum BossPhase
	{
		FIRST = 0,
		SECOND = 1,
	}
	
	[Serializable]
	enum PlayerSide
	{
		UNDEFINED = 0,
		LEFT = 1,
		RIGHT = 2,
	}
	
	public BossPhase currentPhase;
	
	private PlayerSide currentSide;
	
	private PlayerSide lastSide;
	
	public UnityEngine.GameObject leftPosition;
	
	UnityEngine.Vector3 initialPosition;
	
	public UnityEngine.GameObject player;
	
	public UnityEngine.GameObject crystal;
	
	public ShadowPortalsController portals;
	
	bool isWaitingForPortals;
	
	public RocksSpawner rocks;
	
	public RocksAreaSweep rocksAreaSweep;
	
	public BossHead head;
	
	public BossHand hand;
	
	public BossBody[] body;
	
	public float idleWaitMin;
	
	public float idleWaitMax;
	
	public bool isIdle = false;
	
	public float portalsWaitMin;
	
	public float portalsWaitMax;
	
	public float health;
	
	public float healthCurrent;
	
	UnityEngine.Vector3 initialScale;
	
	bool repositionDone = true;
	
	bool attackTime;
	
	/// <summary>
	/// The initial position and scale are kept so ChangeToSide can return the boss to the right
	/// side.
	/// </summary>
	public virtual void Start() {
		healthCurrent = health;
		initialScale = transform.localScale;
		initialPosition = transform.position;
		Idle();
	}
	
	public virtual void RevertIdle() {
		foreach (BossBody each in body) {
			each.Idle();
		}
	}
	
	public virtual void Idle() {
		DebugMessage("Idle");
		isWaitingForPortals = false;
		StartCoroutine(CoWaitInIdle());
	}
	
	/// <summary>
	/// After 1 s the boss becomes idle. After a further random wait the attack is due, and the
	/// coroutine then waits until isIdle is true again, since a reposition may have cleared it. For
	/// example, with min 2 and max 4, the attack comes 3 to 5 s after Idle unless a reposition
	/// delays it.
	/// </summary>
	public virtual System.Collections.IEnumerator CoWaitInIdle() {
		yield return new UnityEngine.WaitForSeconds(1);
		isIdle = true;
		yield return new UnityEngine.WaitForSeconds(UnityEngine.Random.Range(idleWaitMin, idleWaitMax));
		attackTime = true;
		while (!isIdle) {
			yield return null;
		}
		isIdle = false;
		Attack();
		attackTime = false;
		yield break;
	}
	
	public virtual void SummonPortals() {
		DebugMessage("Playing Angry");
		head.Angry();
		foreach (BossBody each in body) {
			each.Angry();
		}
	}
	
	public virtual void AngryDone() {
		DebugMessage("Angry Is Done");
		head.Idle();
		portals.SummonPortals();
		StartCoroutine(CoWaitWithPortals());
	}
	
	public virtual System.Collections.IEnumerator CoWaitWithPortals() {
		isWaitingForPortals = true;
		// isIdle is true during the portal wait, so second-phase side tracking keeps running.
		isIdle = true;
		yield return new UnityEngine.WaitForSeconds(UnityEngine.Random.Range(portalsWaitMin, portalsWaitMax));
		isWaitingForPortals = false;
		isIdle = false;
		Attack();
		yield break;
	}
	
	public virtual void PortalsDestroyed() {
		if (isWaitingForPortals) {
			DebugMessage("Portals Destroyed. Back to Idle");
			// StopAllCoroutines halts every coroutine on this component, including a running
			// ChangeToSide or CoRocksAreaSweep, before idling again.
			StopAllCoroutines();
			Idle();
		}
	}
	
	void Attack() {
		DebugMessage("Attack");
		bool left = false;
		// An UNDEFINED side, such as before the first check, counts as right.
		if (currentSide == PlayerSide.LEFT) {
			left = true;
		}
		switch (currentPhase) {
			case BossPhase.FIRST:
				foreach (BossBody each in body) {
					each.Grab();
				}
				break;
			case BossPhase.SECOND:
				// The int Range gives 0, 1 or 2, and all three fire the head ray.
				int attackType = UnityEngine.Random.Range(0, 3);
				switch (attackType) {
					case 0:
					case 1:
					case 2:
						DebugMessage("Head Ray");
						StartCoroutine(head.AngryRay(left));
						break;
					default:
						break;
				}
				break;
			default:
				break;
		}
	}
	
	public virtual void GrabDone() {
		hand.Grab();
	}
	
	public virtual void HeadHitByRay() {
		foreach (BossBody each in body) {
			each.HitByRay();
		}
	}
	
	public virtual void GroundedDone() {
		foreach (BossBody each in body) {
			each.GroundedDone();
		}
		head.RaySkyDone();
	}
	
	public virtual void HitDone() {
		head.DropGround();
	}
	
	public virtual void ThrowRocks() {
		DebugMessage("Throwing rocks");
		rocks.DoRocks();
		StartCoroutine(CoRocksAreaSweep());
	}
	
	System.Collections.IEnumerator CoRocksAreaSweep() {
		yield return new UnityEngine.WaitForSeconds(UnityEngine.Random.Range(rocksAreaSweep.sweepWaitMin, rocksAreaSweep.sweepWaitMax));
		hand.Sweep();
		yield break;
	}
	
	/// <summary>
	/// This destroys every object tagged Rock in the scene, not just the rocks spawned here.
	/// </summary>
	public virtual void RocksAreaSweep() {
		UnityEngine.GameObject[] objs = UnityEngine.GameObject.FindGameObjectsWithTag("Rock");
		for (int i = 0; i < objs.Length; i++) {
			UnityEngine.Object.Destroy(objs[i]);
		}
	}
	
	public virtual void TakeDamage(int damage) {
		// The killing hit can take healthCurrent below zero. Later hits are ignored, so the death
		// calls run once.
		if (healthCurrent <= 0) {
			return;
		}
		DebugMessage("Took Damage");
		healthCurrent -= damage;
		if (healthCurrent <= 0) {
			DebugMessage("Dead");
			foreach (BossBody each in body) {
				each.Death();
			}
			head.Death();
			// Clearing isIdle stops the side tracking in Update.
			isIdle = false;
		}
		else {
			DebugMessage("Still Alive with " + healthCurrent);
		}
	}
	
	public virtual void RestartScene() {
		DebugMessage("Restarting Scene");
		((KnightHit)this.player.GetComponent(typeof(KnightHit))).RespawnAndLoadScene("Boss Stage 3");
	}
	
	public virtual void NextPhase() {
		DebugMessage("Second Phase");
		currentPhase = BossPhase.SECOND;
		Idle();
	}
	
	public virtual void Update() {
		if (currentPhase == BossPhase.SECOND && isIdle && !attackTime) {
			GetPlayerSide();
		}
	}
	
	void GetPlayerSide() {
		// A player exactly at the crystal's x counts as LEFT. Because lastSide starts as
		// UNDEFINED, the first second-phase check always triggers a reposition.
		if (player.transform.position.x <= crystal.transform.position.x) {
			currentSide = PlayerSide.LEFT;
		}
		else {
			currentSide = PlayerSide.RIGHT;
		}
		if (currentSide != lastSide) {
			isIdle = false;
			lastSide = currentSide;
			repositionDone = false;
			StartCoroutine(ChangeToSide(currentSide));
		}
	}
	
	/// <summary>
	/// The boss moves only after FinishedReposition(true) sets repositionDone. isIdle stays false
	/// until FinishedReposition(false), which holds back the CoWaitInIdle loop.
	/// </summary>
	System.Collections.IEnumerator ChangeToSide(PlayerSide side) {
		if (side == PlayerSide.LEFT) {
			foreach (BossBody each in body) {
				each.Reposition();
			}
			while (!repositionDone) {
				yield return null;
			}
			transform.position = leftPosition.transform.position;
			transform.localScale = new UnityEngine.Vector3(-initialScale.x, initialScale.y, initialScale.z);
		}
		else {
			foreach (BossBody each in body) {
				each.Reposition();
			}
			while (!repositionDone) {
				yield return null;
			}
			transform.position = initialPosition;
			transform.localScale = new UnityEngine.Vector3(initialScale.x, initialScale.y, initialScale.z);
		}
		yield break;
	}
	
	/// <summary>
	/// true marks the midpoint of a reposition, when the boss can be moved. false marks the end,
	/// when the boss may attack again.
	/// </summary>
	public virtual void FinishedReposition(bool first) {
		if (first) {
			repositionDone = true;
		}
		else {
			isIdle = true;
		}
	}
}
