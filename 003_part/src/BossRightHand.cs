/*
 * Tracks damage to the boss's right hand and breaks off its fingers. Each accepted hit adds to a
 * break counter. When the counter passes breakDamageMin, the hand starts losing a finger, blocks
 * further hits and makes the left hand smash. LoseFinger later removes one finger and unblocks
 * hits, and GetFingersLeft drives the left hand's choice of attack.
 */
using UnityEngine;

[System.Serializable]
public class BossRightHand : MonoBehaviour, ICombatable {
    public BossRightHandAnimation handAnimation;
    public BossLeftHand handLeft;
    public int health;
    public int healthCurrent;
    public int breakDamageMin;
    private int breakDamageCurrent;
    private bool isBreakDamage;
    public BossRightHandFinger[] fingers;
    public bool loseRandomFinger;

    private int fingersLost;
    private bool isLosingFinger;
    private BoxCollider2D boxCollider;

    public virtual void Awake() {
        boxCollider = (BoxCollider2D)GetComponentInChildren(typeof(BoxCollider2D));
    }

    public virtual void Start () {
        healthCurrent = health;
        handAnimation.SetFingers(fingers);
    }

    public virtual void WasHit(GameObject opponent, int damage, bool isHeavy) {
        // Hits are ignored once three fingers are lost or while a loss is pending.
        if (fingersLost < 3 && !isLosingFinger) {
            healthCurrent -= damage;
            breakDamageCurrent += damage;
            handAnimation.LoseAFinger(false);
            // Strictly greater: with breakDamageMin 10, hits of 6 and 6 reach 12 and break a
            // finger.
            if (breakDamageCurrent > breakDamageMin) {
                breakDamageCurrent = 0;
                isBreakDamage = true;
                handAnimation.LoseAFinger(true);
                isLosingFinger = true;
                handLeft.FingerLost();
            }
            handAnimation.Hit();
        }
    }

    public virtual void HitOpponent(GameObject opponent) {
    }

    public virtual void LoseFinger() {
        int fingerToLose = 0;
        if (loseRandomFinger) {
            var activeFingers = new UnityScript.Lang.Array();
            for (int i = 0; i < fingers.Length; i++) {
                if (fingers[i].gameObject.activeSelf) {
                    activeFingers.Add(i);
                }

            }
            // Random.Range with ints excludes the upper bound, so any active index can be picked.
            fingerToLose = (int)activeFingers[Random.Range(0, activeFingers.length)];
        } else {
            fingerToLose = fingersLost;
        }
        fingers[fingerToLose].LoseFinger();
        fingersLost++;
        isLosingFinger = false;
    }

    public virtual int GetFingersLeft () {
        return fingers.Length - fingersLost;
    }
}
