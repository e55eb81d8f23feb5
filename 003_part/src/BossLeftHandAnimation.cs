/*
 * Wraps the left hand's Animator. BossLeftHand calls the trigger methods, and the other methods
 * hand control back to it. These chain a tower hit to rock spawning and a delayed sweep, pause a
 * smash while the hand follows the player, and return to Idle when a smash or sweep is done.
 */
using UnityEngine;

[System.Serializable]
public class BossLeftHandAnimation : MonoBehaviour {
    private string ANIM_TRIGGER_HIT_TOWER = "hitTower";
    private string ANIM_TRIGGER_SMASH = "smash";
    private string ANIM_TRIGGER_FALL = "fall";
    private string ANIM_TRIGGER_GOING_UP = "goingUp";
    private string ANIM_TRIGGER_SHOO = "shoo";    
    
    private Animator animator;
    private BossLeftHand handLeft;

    public virtual void Awake() {
        animator = (Animator)GetComponent(typeof(Animator));
        handLeft = (BossLeftHand)GetComponentInParent(typeof(BossLeftHand));
    }

    public virtual void HitTower() {
        SetTrigger(ANIM_TRIGGER_HIT_TOWER);
    }

    public virtual void SpawnRocksCallback() {
        handLeft.RocksSpawn();
    }

    public virtual void HitTowerDone() {
        handLeft.WaitForAreaSweep();
    }
    
    public virtual void Smash() {
        SetTrigger(ANIM_TRIGGER_SMASH);
    }
    
   public virtual void SmashPause() {
        // Freezes the smash mid-animation; CoWaitToSmash in BossLeftHand later calls SmashResume
        // to continue it.
        animator.speed = 0;
        handLeft.WaitToSmash();
    }

    public virtual void SmashResume() {
        animator.speed = 1;
    }
    
    public virtual void SmashDone() {
        handLeft.Idle();
    }
    
    public virtual void Sweep() {
        SetTrigger(ANIM_TRIGGER_SHOO);
    }
    
    public virtual void AreaSweepCallback() {
        handLeft.RocksAreaSweep();
    }

   public virtual void SweepDone() {
        handLeft.Idle();
    }
    
    public virtual void Fall() {
        SetTrigger(ANIM_TRIGGER_FALL);
    }

    public virtual void GoingUp() {
        SetTrigger(ANIM_TRIGGER_GOING_UP);
    }

    public virtual void GoingUpDone() {
        handLeft.ReleasePlayer();
    }

    private void SetTrigger(string key) {
        // Clearing all five triggers first stops a trigger that was set earlier but not yet
        // consumed from firing a second transition later.
        ResetTriggers();
        animator.SetTrigger(key);
    }

    private void ResetTriggers() {
        animator.ResetTrigger(ANIM_TRIGGER_HIT_TOWER);
        animator.ResetTrigger(ANIM_TRIGGER_SMASH);
        animator.ResetTrigger(ANIM_TRIGGER_FALL);
        animator.ResetTrigger(ANIM_TRIGGER_GOING_UP);
        animator.ResetTrigger(ANIM_TRIGGER_SHOO);
    }
}
