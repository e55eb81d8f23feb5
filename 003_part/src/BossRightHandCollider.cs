/*
 * When a weapon enters this trigger, tells the weapon's owning ICombatable that it struck the
 * right hand and shakes the main camera, which must carry a CameraShake.
 */
using UnityEngine;

[System.Serializable]
public class BossRightHandCollider : MonoBehaviour {
    public BossRightHand hand;

    public virtual void OnTriggerEnter2D(Collider2D other) {
        if (other.tag == "Weapon") {
            var combatable = other.GetComponentInParent(typeof(ICombatable));
            if (combatable != null) {
                ((ICombatable)combatable).HitOpponent(hand.gameObject);
                var cameraShake = (CameraShake)Camera.main.GetComponent(typeof(CameraShake));
                cameraShake.DoShake();
            }
        }
    }
}
