/*
 * Wraps the right hand's Animator and mirrors hit and finger-loss states onto each finger that is
 * still active, using the finger array handed over by BossRightHand.Start. LoseAFingerCallback
 * returns control to BossRightHand.LoseFinger.
 */
using UnityEngine;

[System.Serializable]
public class BossRightHandAnimation : MonoBehaviour {
    private string ANIM_TRIGGER_HIT = "hit";
    private string ANIM_BOOL_LOSEFINGER = "loseFinger";
    
    private Animator animator;
    private BossRightHandFinger[] fingers;

    private BossRightHand handRight;

    public virtual void Awake() {
        animator = (Animator)GetComponent(typeof(Animator));
        handRight = (BossRightHand)GetComponentInParent(typeof(BossRightHand));
    }

    public virtual void SetFingers(BossRightHandFinger[] fingers) {
        this.fingers = fingers;
    }

    public virtual void Hit() {
        animator.SetTrigger(ANIM_TRIGGER_HIT);
        for (int i = 0; i < fingers.Length; i++) {
            if (fingers[i].gameObject.activeSelf) {
                fingers[i].Hit();
            }
        }
    }

    /// <summary>
    /// Called with false on every hit to clear the flag, then with true once the break threshold is
    /// passed, so the flag is set only on the hit that breaks a finger.
    /// </summary>
    public virtual void LoseAFinger(bool lose) {
        animator.SetBool(ANIM_BOOL_LOSEFINGER, lose);
        for (int i = 0; i < fingers.Length; i++) {
            if (fingers[i].gameObject.activeSelf) {
                fingers[i].LoseFinger(lose);
            }
        }
    }

    public virtual void LoseAFingerCallback() {
        handRight.LoseFinger();
    }

    private void SetTrigger(string key) {
        ResetTriggers();
        animator.SetTrigger(key);
    }

    private void ResetTriggers() {
        animator.ResetTrigger(ANIM_TRIGGER_HIT);
    }
}
