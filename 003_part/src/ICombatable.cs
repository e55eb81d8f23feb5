/*
 * Contract for objects that deal hits and take damage, possibly heavy.
 */
using UnityEngine;

public interface ICombatable {	
	void HitOpponent (GameObject opponent);
	void WasHit (GameObject opponent, int damage, bool isHeavy);
}
