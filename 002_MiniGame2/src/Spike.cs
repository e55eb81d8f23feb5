/*
 * Falls at speed and hurts the player through the base class. It destroys itself on any collision
 * or once below y -5.
 */
using UnityEngine;

public class Spike : EnemyBaseVertical {

	public float speed;

	void Update () {
		transform.Translate(-Vector2.up * speed * Time.deltaTime);

		if ( transform.position.y < -5 ) {
			Destroy(gameObject);
		}
	}

	protected override void OnCollisionEnter2D (Collision2D other) {
		base.OnCollisionEnter2D(other);
		Destroy(gameObject);
	}
}
