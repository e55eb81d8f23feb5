/*
 * Plays the head's ray animation on request and forwards its completion to BossHead.RayDone, which
 * hides this object and returns the head to idle.
 */
using UnityEngine;

[System.Serializable]
public class BossRay : MonoBehaviour {
    public BossHead bossHead;
    private Animator animator;

    public virtual void Awake() {
        animator = (Animator)GetComponent(typeof(Animator));
    }

    public virtual void Ray() {
        animator.SetTrigger("ray");
    }

    public virtual void RayDone() {
        bossHead.RayDone();
    }

    public virtual void Update() {
    }
}
