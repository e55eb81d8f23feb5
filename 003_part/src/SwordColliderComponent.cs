/*
 * Swaps the sword's animator controller for each attack and direction, and starts with no
 * controller and its box collider off.
 */
using UnityEngine;

[System.Serializable]
public class SwordColliderComponent : MonoBehaviour {
    public RuntimeAnimatorController[] controllerAttack;
    public RuntimeAnimatorController[] controllerAttackSecond;
    public RuntimeAnimatorController[] controllerAttackThird;

    private Animator animator;

    public virtual void Start() {
        animator = (Animator) GetComponent(typeof(Animator));
        Reset();
    }

    public virtual void Attack(KnightDirection direction, int attackNumber) {
        // Right maps to index 1 and every other direction to 0, so each controller array needs at
        // least two entries; attack 1 facing Right uses controllerAttackSecond[1].
        int directionIndex = GetAnimatorIndex(direction);
        // Attack numbers other than 0 to 2 leave the current controller in place.
        switch (attackNumber) {
            case (0) :
                animator.runtimeAnimatorController = controllerAttack[directionIndex];
                break;
            case (1) :
                animator.runtimeAnimatorController = controllerAttackSecond[directionIndex];
                break;
            case (2) :
                animator.runtimeAnimatorController = controllerAttackThird[directionIndex];
                break;
        }
    }

    public virtual void Reset() {
        animator.runtimeAnimatorController = null;
        ((BoxCollider2D)GetComponent(typeof(BoxCollider2D))).enabled = false;
    }

    public virtual void SetAnimatorSpeed(float speed) {
        animator.speed = speed;
    }

    public virtual int GetAnimatorIndex(KnightDirection direction) {
        int resultIndex = 0;
        if (direction == KnightDirection.Right) {
            resultIndex = 1;
        }
        return resultIndex;
    }
}
