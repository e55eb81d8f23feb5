/*
 * Runs the boss's left hand as a loop of idle, wait, attack and back to idle. Idle reads how many
 * fingers the right hand has left to pick the wait range and smash chance. CoAttack then starts
 * either a smash, during which Update slides the hand under the player, or a tower hit that spawns
 * rocks and later sweeps the area. Callbacks from BossLeftHandAnimation call Idle again when an
 * attack ends, and with fewer than two fingers the hand falls instead.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class BossLeftHand : MonoBehaviour {
    private float idleInitialTime;

    public float firstAttackWaitMin;
    public float firstAttackWaitMax;

    public float secondSmashChance;
    public float secondAttackWaitMin;
    public float secondAttackWaitMax;

    public float thirdSmashChance;
    public float thirdAttackWaitMin;
    public float thirdAttackWaitMax;

    private bool doSmashAttack;
    private float attackWaitMin;
    private float attackWaitMax;

    public BossLeftHandAnimation handAnimation;
    public BossRightHand handRigth;
    public float smashSpeed;

    public float smashFollowMin;
    public float smashFollowMax;

    public float smashWaitMin;
    public float smashWaitMax;

    public GameObject smashCollider;
    public GameObject smashColliderLimit;
    /// <summary>
    /// Horizontal gap from the hand to the smash collider, measured once in Awake; subtracting it
    /// from a target x puts the collider, not the hand, at that x.
    /// </summary>
    private float smashColliderOffset;

    private bool isSmashing;
    private bool isReturning;

    public RocksSpawner rocksSpawner;
    public RocksAreaSweep rocksAreaSweep;

    private bool isIdle;
    private GameObject player;
    private Vector3 initialPosition;

    private Vector3 targetPosition;
    public BossHandStandTrigger handStandTrigger;

    public virtual void Awake() {
        player = GameObject.FindGameObjectWithTag("Player");
        initialPosition = transform.position;
        smashColliderOffset = smashCollider.transform.position.x - transform.position.x;
    }

    public virtual void Start() {
        Idle();
    }

    public virtual void Update() {
        if (isSmashing) {
            var targetX = player.transform.position.x - smashColliderOffset;
            // Acts only as a lower bound: a player x of 2 with offset 1 gives 1, but a limit at 3
            // raises it to 2, so the collider never goes left of the limit object.
            targetX = Mathf.Clamp(targetX, smashColliderLimit.transform.position.x - smashColliderOffset, targetX);
            targetPosition = new Vector3(targetX, transform.position.y, transform.position.z);
            transform.position = Vector3.MoveTowards(transform.position, targetPosition, Time.deltaTime * smashSpeed);
        }

        if (isReturning) {
            transform.position = Vector3.MoveTowards(transform.position, initialPosition, Time.deltaTime * smashSpeed);
            // MoveTowards lands exactly on the target once it is within one step, so this equality
            // ends the return.
            if (transform.position == initialPosition) {
                isReturning = false;
            }
        }
    }

    public virtual void WaitToSmash() {
        StartCoroutine(CoWaitToSmash());
    }

    private IEnumerator CoWaitToSmash() {
        yield return new WaitForSeconds(Random.Range(smashFollowMin, smashFollowMax));

        // Following stops after the random follow time, and the hand then stays put for the smash
        // wait before the frozen animation resumes.
        isSmashing = false;
        yield return new WaitForSeconds(Random.Range(smashWaitMin, smashWaitMax));
        handAnimation.SmashResume();
    }

    public virtual void Idle() {
        isReturning = true;
        idleInitialTime = Time.time;
        Debug.Log("Initial Time: " + idleInitialTime);
        isIdle = true;
        var fingers = handRigth.GetFingersLeft();
        // Cleared before the switch so that only a roll made for this idle can enable a smash.
        // With four fingers the chance is -1, so no roll is made. Counts other than 4, 3 or 2 keep
        // the previous wait range.
        doSmashAttack = false;
        Debug.Log("Fingers Left: " + fingers);
        switch (fingers) {
            case (4) :
                SetChanceAndWaitTimes(-1, firstAttackWaitMin, firstAttackWaitMax);
                break;
            case (3) :
            	SetChanceAndWaitTimes(secondSmashChance, secondAttackWaitMin, secondAttackWaitMax);
                break;
            case (2) :
            	SetChanceAndWaitTimes (thirdSmashChance, thirdAttackWaitMin, thirdAttackWaitMax);
            	break;
        }

        if (fingers < 2) {
            handAnimation.Fall();
        } else {
            StartCoroutine(CoAttack());
        }
    }

    /// <summary>
    /// Random.Range with ints returns 0 to 99, and the test is &lt;. A chance of 50 therefore
    /// smashes on 50 of 100 rolls, 0 never smashes and 100 always smashes.
    /// </summary>
    public virtual void SetChanceAndWaitTimes (float chance, float waitMin, float waitMax) {
        if (chance != -1) {
            var roll = Random.Range(0, 100);
            if (roll < chance) {
                doSmashAttack = true;
            }
        }
        attackWaitMin = waitMin;
        attackWaitMax = waitMax;
    }

    public virtual IEnumerator CoAttack () {
        yield return new WaitForSeconds(Random.Range(attackWaitMin, attackWaitMax));
        Debug.Log ("Attacking at " + Time.time);
        isIdle = false;
        if (doSmashAttack) {
            isSmashing = true;
            handAnimation.Smash();
        } else {
            handAnimation.HitTower();
        }  
    }

    public virtual void FingerLost() {
        if (isIdle) {
            isSmashing = true;
            isIdle = false;
            // Cancels the pending CoAttack so that a lost finger triggers an immediate smash; when
            // the hand is not idle, the loss is ignored here.
            StopAllCoroutines();
            handAnimation.Smash();
        }
    }

    public virtual void RocksSpawn() {
        rocksSpawner.DoRocks();
    }

    public virtual void WaitForAreaSweep() {
        StartCoroutine(CoRocksAreaSweep());
    }

    private IEnumerator CoRocksAreaSweep() {
        yield return new WaitForSeconds(Random.Range(rocksAreaSweep.sweepWaitMin, rocksAreaSweep.sweepWaitMax));
        handAnimation.Sweep();
    }

    public virtual void RocksAreaSweep() {
        rocksAreaSweep.DoAreaSweep();
    }

    public virtual bool IsIdle() {
        return isIdle;
    }

    public virtual void DoGoingUp () {
        handAnimation.GoingUp();
    }

    public virtual void ReleasePlayer() {
        handStandTrigger.ReleasePlayer();
    }
}
