/*
 * Moves the knight sideways and along stairs once per frame. Update reads the run button and the
 * Horizontal and Vertical axes, picks a speed and a KnightBehaviour/KnightDirection pair, moves
 * the transform and plays matching sounds through audioController. A changed pair reaches
 * playerController through UpdateState at the start of the following Update, so each change is
 * reported one frame late. The stairs trigger callbacks fill stairs, inStairs and currentPosition,
 * which Update uses to start a climb (walkingStairs); a climb blocks horizontal control until the
 * knight snaps onto its destination. StopKnight freezes Update completely.
 */
using UnityEngine;
using System;
using Boo.Lang.Runtime;

[Serializable]
public class KnightMovement : MonoBehaviour {
	public AudioEffectsMovement audioController;
	public KnightController playerController;
	public System.String inputRun;
	public float speed;
	public float focusSpeed;
	public float runningSpeed;
	public float stairsSpeed;
	public KnightDirection currentDirection;
	public KnightBehaviour currentBehaviour;
	/// <summary>
	/// The pair last sent to playerController; Update compares the current pair with these to
	/// decide whether to resend.
	/// </summary>
	KnightDirection lastDirection;
	KnightBehaviour lastBehaviour;
	/// <summary>
	/// Units per second for this frame, chosen in Update from speed, focusSpeed, runningSpeed or
	/// stairsSpeed. Equality tests against those fields pick the walk, run or stairs-run animation.
	/// </summary>
	private float currentSpeed;
	private Stairs stairs;
	private Vector3 currentPosition;
	private bool walkingStairs;
	private bool inStairs;
	private Vector3 destStairs;
	public bool isRolling;
	public bool StopKnightStatus;
	/// <summary>
	/// Written only by StopKnight.
	/// </summary>
	KnightDirection knDirection;
	KnightBehaviour knBehaviour;
	
	/// <summary>
	/// focusSpeed and runningSpeed are not set here, so they stay at 0 unless given another value.
	/// </summary>
	public KnightMovement()
	{
		speed = 0.1f;
		stairsSpeed = 1f;
	}
	
	public virtual  void Start()
	{
		currentDirection = KnightDirection.Left;
		currentBehaviour = KnightBehaviour.Idle;
		// Reporting the initial pair also fills lastDirection and lastBehaviour, so the first
		// Update does not resend it.
		UpdateState(currentDirection, currentBehaviour);
		currentSpeed = speed;
	}
	
	public virtual  void Update()
	{
		if (!StopKnightStatus) {
			// Values set later in this frame are seen by this check, and sent, on the next frame.
			if (currentDirection != lastDirection || currentBehaviour != lastBehaviour) {
				UpdateState(currentDirection, currentBehaviour);
			}
			// Input is handled when the player is not busy, or when focused even if busy. In the
			// busy-but-focused case only the speed and behaviour choice below runs, because
			// movement is gated again further down.
			if (!playerController.IsPlayerBusy() || playerController.IsPlayerFocused()) {
				// Horizontal control is skipped during a stair climb or a roll.
				if (!walkingStairs && !isRolling) {
					if (Input.GetButton(inputRun)) {
						// When focused, holding run arms a crouch: CrouchFocus turns the next
						// horizontal press into a roll instead of a step.
						if (playerController.IsPlayerFocused()) {
							currentBehaviour = KnightBehaviour.CrouchFocus;
						}
						else {
							// Idle is provisional; a move in either direction below replaces it
							// with Run.
							currentBehaviour = KnightBehaviour.Idle;
							currentSpeed = runningSpeed;
						}
					}
					else {
						if (playerController.IsPlayerFocused()) {
							currentBehaviour = KnightBehaviour.IdleFocus;
							currentSpeed = focusSpeed;
						}
						else {
							currentSpeed = speed;
						}
					}
					if (!playerController.IsPlayerBusy()) {
						// With no horizontal input the knight faces the focus direction while
						// focused. Otherwise it returns to Idle.
						if (Input.GetAxis("Horizontal") == 0) {
							if (currentBehaviour != KnightBehaviour.CrouchFocus) {
								if (playerController.IsPlayerFocused()) {
									currentDirection = playerController.GetFocusDirection();
									playerController.ForceDirectionUpdate(currentDirection);
									if (playerController.IsPlayerBlocking()) {
										currentBehaviour = KnightBehaviour.BlockFocus;
										playerController.ForceElementStateUpdate(currentDirection, currentBehaviour);
									}
									else {
										currentBehaviour = KnightBehaviour.IdleFocus;
									}
								}
								else {
									currentBehaviour = KnightBehaviour.Idle;
								}
							}
						        else {
								// A crouching knight with no input keeps its crouch and turns
								// toward the focus direction.
								currentDirection = playerController.GetFocusDirection();
								playerController.ForceDirectionUpdate(currentDirection);
							}
						}
						if (Input.GetAxis("Horizontal") < 0) {
							// Crouch plus left starts a roll through playerController. The
							// position is not changed here.
							if (currentBehaviour == KnightBehaviour.CrouchFocus) {
								currentBehaviour = KnightBehaviour.RollFocus;
								playerController.Roll(KnightDirection.Left);
							}
							else {
								Vector3 position = transform.position;
								// For example, currentSpeed 2 at deltaTime 0.02 moves x by 0.04.
								position.x -= currentSpeed * Time.deltaTime;
								transform.position = position;
								// Walk versus run is decided by which configured speed is in use.
								// If runningSpeed equals speed, running is shown and heard as
								// walking.
								if (currentSpeed == speed || currentSpeed == focusSpeed) {
									if (playerController.IsPlayerFocused()) {
										currentDirection = playerController.GetFocusDirection();
										playerController.ForceDirectionUpdate(currentDirection);
										if (playerController.IsPlayerBlocking()) {
											currentBehaviour = KnightBehaviour.BlockFocusWalking;
											playerController.ForceElementStateUpdate(currentDirection, currentBehaviour);
										}
										else {
											currentBehaviour = KnightBehaviour.WalkFocus;
										}
									}
									else {
										currentBehaviour = KnightBehaviour.Walk;
									}
									audioController.PlayWalkingSounds();
								}
								else {
									currentBehaviour = KnightBehaviour.Run;
									audioController.PlayRunningSounds();
								}
								// Set after the branch, so this frame's direction is Left even
								// when a focus direction was read above.
								currentDirection = KnightDirection.Left;
							}
						}
						// Mirror of the left branch, moving along +x and facing Right.
						if (Input.GetAxis("Horizontal") > 0) {
							if (currentBehaviour == KnightBehaviour.CrouchFocus) {
								currentBehaviour = KnightBehaviour.RollFocus;
								playerController.Roll(KnightDirection.Right);
							}
							else {
								Vector3 position = transform.position;
								position.x += currentSpeed * Time.deltaTime;
								transform.position = position;
								if (currentSpeed == speed || currentSpeed == focusSpeed) {
									if (playerController.IsPlayerFocused()) {
										currentDirection = playerController.GetFocusDirection();
										playerController.ForceDirectionUpdate(currentDirection);
										if (playerController.IsPlayerBlocking()) {
											currentBehaviour = KnightBehaviour.BlockFocusWalking;
											playerController.ForceElementStateUpdate(currentDirection, currentBehaviour);
										}
										else {
											currentBehaviour = KnightBehaviour.WalkFocus;
										}
									}
									else {
										currentBehaviour = KnightBehaviour.Walk;
									}
									audioController.PlayWalkingSounds();
								}
								else {
									currentBehaviour = KnightBehaviour.Run;
									audioController.PlayRunningSounds();
								}
								currentDirection = KnightDirection.Right;
							}
						}
					}
				}
				// A climb can start only inside a stairs trigger, and only toward the waypoint. Up
				// starts one only when below the waypoint; down only when above it.
				if (inStairs && !walkingStairs) {
					if (Input.GetAxis("Vertical") > 0) {
						if (transform.position.y < stairs.nextWaypoint.position.y) {
							walkingStairs = true;
						}
					}
					if (Input.GetAxis("Vertical") < 0) {
						if (transform.position.y > stairs.nextWaypoint.position.y) {
							walkingStairs = true;
						}
					}
				}
				if (walkingStairs) {
					// During a climb, running uses runningSpeed and otherwise stairsSpeed. The
					// horizontal code above never sets stairsSpeed.
					if (Input.GetButton(inputRun)) {
						currentSpeed = runningSpeed;
					}
					else {
						currentSpeed = stairsSpeed;
					}
					if (Input.GetAxis("Vertical") == 0) {
						// Releasing the vertical axis shows Idle but keeps walkingStairs set, so
						// the knight stays where it is on the stairs.
						currentBehaviour = KnightBehaviour.Idle;
					}
					if (Input.GetAxis("Vertical") > 0) {
						// If the waypoint is not in the pressed direction, the destination falls
						// back to currentPosition. Reversing mid-climb therefore heads back to the
						// spot recorded before the climb.
						destStairs = GetStairsDestination(true);
						// Must follow the assignment above, because GetStairsDirection reads the
						// destStairs field.
						currentDirection = GetStairsDirection();
						transform.position = Vector3.MoveTowards(transform.position, destStairs, currentSpeed * Time.deltaTime);
						if (currentSpeed == runningSpeed) {
							currentBehaviour = KnightBehaviour.StairsUpRun;
						}
						else {
							currentBehaviour = KnightBehaviour.StairsUp;
						}
						audioController.PlayStairsUpSounds();
					}
					if (Input.GetAxis("Vertical") < 0) {
						destStairs = GetStairsDestination(false);
						currentDirection = GetStairsDirection();
						transform.position = Vector3.MoveTowards(transform.position, destStairs, currentSpeed * Time.deltaTime);
						if (currentSpeed == runningSpeed) {
							currentBehaviour = KnightBehaviour.StairsDownRun;
						}
						else {
							currentBehaviour = KnightBehaviour.StairsDown;
						}
						audioController.PlayStairsDownSounds();
					}
					// Within 0.15 units the knight snaps exactly onto the destination and the
					// climb ends. OnTriggerStay2D then resumes recording positions.
					if (Vector3.Distance(transform.position, destStairs) < 0.15f) {
						transform.position = destStairs;
						walkingStairs = false;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Returns the waypoint when it lies in the requested direction, otherwise currentPosition, the
	/// position recorded by the last trigger stay. movingUp is boxed and converted with
	/// RuntimeServices.ToBool.
	/// </summary>
	private Vector3 GetStairsDestination(System.Object movingUp)
	{
		// For example, moving up at y 1 with the waypoint at y 3 returns the waypoint. Moving down
		// at the same spot returns currentPosition.
		Vector3 destStairs = currentPosition;
		{
			if (RuntimeServices.ToBool(movingUp)) {
				if (transform.position.y < stairs.nextWaypoint.position.y) {
					destStairs = stairs.nextWaypoint.position;
				}
			}
			else {
				if (transform.position.y > stairs.nextWaypoint.position.y) {
					destStairs = stairs.nextWaypoint.position;
				}
			}
		}
		return destStairs;
	}
	
	private KnightDirection GetStairsDirection()
	{
		// Left unless destStairs lies strictly to the right; equal x gives Left.
		KnightDirection destDirection = KnightDirection.Left;
		{
			if (transform.position.x < destStairs.x) {
				destDirection = KnightDirection.Right;
			}
		}
		return destDirection;
	}
	
	/// <summary>
	/// Runs every physics step inside any trigger whose object name contains "stairs"
	/// (case-sensitive). It is skipped during a climb, so currentPosition keeps the last position from
	/// before the climb started.
	/// </summary>
	public virtual  void OnTriggerStay2D(Collider2D other)
	{
		if (!walkingStairs) {
			if (other.gameObject.name.Contains("stairs")) {
				currentPosition = new Vector3(transform.position.x, transform.position.y, transform.position.z);
				stairs = (Stairs)other.gameObject.GetComponent("Stairs");
				inStairs = true;
				walkingStairs = false;
			}
		}
	}
	
	public virtual  void OnTriggerExit2D(Collider2D other)
	{
		// An exit during a climb is ignored, so stairs and inStairs keep their values if the
		// trigger is left mid-climb.
		if (!walkingStairs) {
			if (other.gameObject.name.Contains("stairs")) {
				stairs = null;
				inStairs = false;
			}
		}
	}
	
	/// <summary>
	/// The parameters shadow the fields of the same names. Only lastDirection and lastBehaviour are
	/// written.
	/// </summary>
	public virtual  void UpdateState(KnightDirection currentDirection, KnightBehaviour currentBehaviour)
	{
		lastDirection = currentDirection;
		lastBehaviour = currentBehaviour;
		playerController.UpdateElementState(lastDirection, lastBehaviour);
	}
	
	public virtual  KnightDirection GetLastDirection()
	{
		return lastDirection;
	}
	
	public virtual  KnightBehaviour GetLastBehaviour()
	{
		return lastBehaviour;
	}
	
	/// <summary>
	/// Sends Right/Idle straight to playerController without touching lastDirection or
	/// lastBehaviour. Because StopKnightStatus is never cleared in this class, Update does nothing
	/// from then on.
	/// </summary>
	public virtual  void StopKnight()
	{
		StopKnightStatus = true;
		knDirection = KnightDirection.Right;
		knBehaviour = KnightBehaviour.Idle;
		playerController.UpdateElementState(knDirection, knBehaviour);
	}
	
	public virtual  bool IsWalkingOnStairs()
	{
		return walkingStairs;
	}
	
	public virtual  void IsRolling(bool roll)
	{
		// While true, Update ignores horizontal input and cannot start a climb.
		isRolling = roll;
	}
	
	public virtual  void Main()
	{
	}
}
