/*
 * Drives the boss head through two sequences on one Animator. In the ray attack, AngryRay plays
 * the animation and starts the charge after half a second, and ChargeDone swaps the charge for the
 * ray. RayDone then returns the head to idle and enables the crystal rays unless PlayerHit
 * reported a hit in between. In grounding, DropGround plays the drop and HeadGround freezes the
 * animator and starts a timer. Grounding ends when Update sees the time run out or when WasHit
 * sees enough damage, and either one tells the boss it is over.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class BossHead : BossBase, ICombatable {
    public Boss boss;
    public CrystalRays crystalRays;
    public RayCharge rayCharge;
    public BossRay ray;

    public float groundMaxDamage;
    public float groundMaxTime;

    /// <summary>
    /// Set only by HeadGround; it gates both the timeout in Update and weapon contacts in
    /// OnTriggerEnter2D.
    /// </summary>
    private bool isGrounded = false;

    /// <summary>
    /// Reset only when the threshold in WasHit is crossed, so damage left over from a grounding
    /// that timed out still counts toward the next one.
    /// </summary>
    public float groundCurrentDamage;
    private float groundInitialTime;

    private readonly string ANIM_TRIGGER_ANGRY = "angry";
    private readonly string ANIM_TRIGGER_ANGRY_RAY = "angryRay";
    private readonly string ANIM_TRIGGER_RAY_SKY = "raySky";
    private readonly string ANIM_TRIGGER_BACK_TO_IDLE = "backToIdle";
    private readonly string ANIM_TRIGGER_HIT = "hit";
    private readonly string ANIM_TRIGGER_UP = "up";
    private readonly string ANIM_TRIGGER_DOWN = "down";
    private readonly string ANIM_BOOLEAN_LEFT = "left";

    private Animator animator;
    private bool playerHit;
    private bool left;

    public virtual void Awake() {
        animator = (Animator)GetComponent(typeof(Animator));
    }

    public virtual void Idle() {
        DebugMessage("Idle");
        animator.SetTrigger(ANIM_TRIGGER_BACK_TO_IDLE);
    }

    public virtual void Angry() {
        DebugMessage("Angry");
        animator.SetTrigger(ANIM_TRIGGER_ANGRY);
    }

    public virtual System.Collections.IEnumerator AngryRay(bool left) {
        DebugMessage("Angry Ray");
        // Stored for RayDone, which passes it to the crystal rays; playerHit is cleared so a hit
        // from an earlier ray cannot suppress them.
        this.left = left;
        playerHit = false;
        animator.SetTrigger(ANIM_TRIGGER_ANGRY_RAY);
        yield return new WaitForSeconds(0.5f);
        rayCharge.gameObject.SetActive(true);
        rayCharge.Charge();
    }

    public virtual void ChargeDone() {
        rayCharge.gameObject.SetActive(false);
        ray.gameObject.SetActive(true);
        ray.Ray();
    }

    public virtual void RayDone() {
        ray.gameObject.SetActive(false);
        DebugMessage("Ray Done");
        animator.SetTrigger(ANIM_TRIGGER_BACK_TO_IDLE);
        if (playerHit) {
            DebugMessage("Player was Hit. Ignore.");
            playerHit = false;
        } else {
            DebugMessage("Enable Crystal Rays");
            crystalRays.EnableRay(left, true);
        }
    }

    public virtual void Hit() {
        DebugMessage("Hit");
        animator.SetTrigger(ANIM_TRIGGER_HIT);
        boss.HeadHitByRay();
    }

    public virtual void DropGround() {
        animator.SetTrigger(ANIM_TRIGGER_DOWN);
    }
    
    public virtual void HeadGround() {
        DebugMessage("Head Ground");
        // Speed 0 holds the head on its current frame until Update or WasHit sets it back to 1.
        animator.speed = 0;
        groundInitialTime = Time.time;
        isGrounded = true;
    }

    public virtual void Update() {
        if (isGrounded) {
            // Example: grounded at 20 s with groundMaxTime 5, the head is released on the first
            // frame after 25 s.
            if (Time.time > groundInitialTime + groundMaxTime) {
                DebugMessage("Ground Time is Up");
                animator.speed = 1;
                isGrounded = false;
                boss.GroundedDone();
                Up();
            }
        }
    }

    public virtual void RaySky() {
        DebugMessage("Ray Sky");
        animator.SetTrigger(ANIM_TRIGGER_RAY_SKY);
    }

    public virtual void RaySkyDone() {
        DebugMessage("Ray Sky Done. Throwing rocks");
        boss.ThrowRocks();
    }

    public virtual void PlayerHit(bool hit) {
        DebugMessage("Player Hit");
        animator.SetBool(ANIM_BOOLEAN_LEFT, false);
        playerHit = hit;
        boss.Idle();
    }

    public virtual void WasHit(GameObject opponent, int damage, bool isHeavy) {
        DebugMessage("Hit by player with damage of " + damage);
        boss.TakeDamage(damage);
        groundCurrentDamage += damage;
        // Strictly greater: with groundMaxDamage 10, hits of 4, 4 and 4 reach 4, 8 and 12, so only
        // the third ends grounding, and exactly 10 would not. The health check keeps a killing
        // blow from ending grounding here, and unlike the timeout this path does not trigger Up.
        if (groundCurrentDamage > groundMaxDamage && boss.healthCurrent > 0) {
            DebugMessage("Ground Max Damage Reached");
            groundCurrentDamage = 0;
            animator.speed = 1;
            isGrounded = false;
            boss.GroundedDone();
        }
    }

    public virtual void Death() {
        animator.speed = 1;
        isGrounded = false;
        Up();
    }

    public virtual void Up() {
        Debug.Log("up head");
        animator.SetTrigger(ANIM_TRIGGER_UP);
    }

    public virtual void HitOpponent(GameObject opponent) {
    }

    public virtual void OnTriggerEnter2D(Collider2D other) {
        // Only while grounded, the weapon's owning ICombatable is told that it struck this head.
        if (other.tag == "Weapon" && isGrounded) {
            var combatable =  other.GetComponentInParent(typeof(ICombatable));
            if (combatable != null) {
                ((ICombatable)combatable).HitOpponent(gameObject);
            }
        }
    }
}
