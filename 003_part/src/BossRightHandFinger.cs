/*
 * Fans hit and finger-loss states out to every animator of one finger. Deactivating the object is
 * what marks the finger as lost, since the other classes skip inactive fingers.
 */
using UnityEngine;

[System.Serializable]
public class BossRightHandFinger : MonoBehaviour {
    private readonly string ANIM_TRIGGER_HIT = "hit";
    private readonly string ANIM_BOOL_LOSEFINGER = "loseFinger";
    public Animator[] fingerParts;

    public virtual void Hit() {
        for (int i = 0; i < fingerParts.Length; i++) {
            fingerParts[i].SetTrigger(ANIM_TRIGGER_HIT);
        }
    }

    public virtual void LoseFinger(bool lose) {
        for (int i = 0; i < fingerParts.Length; i++) {
            fingerParts[i].SetBool(ANIM_BOOL_LOSEFINGER, lose);
        }
    }

    public virtual void LoseFinger() {
       gameObject.SetActive(false);
    }
}
