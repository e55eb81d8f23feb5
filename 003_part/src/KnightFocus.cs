/*
 * Manages lock-on targeting: it gathers active objects tagged "Enemy" that lie inside a rectangle
 * offset from the knight by focusCenter, sorts them nearest first into focusableEnemies, and keeps
 * one of them as currentEnemy. The chosen enemy is told about the lock through "EnemyIsLocked"
 * messages, true when picked and false when dropped. Entering and leaving focus zooms the main
 * camera's CameraZoom and plays an enter or exit animation while the knight is marked busy.
 * focusableEnemies stays null until UpdateFocusableEnemies runs, and Start must run before
 * ExitFocusMode because it records the camera target's resting offset.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class KnightFocus : KnightBase {
	private Knight knight;
	private KnightAnimation anim;
    public Vector2 focusRange;
    public Vector2 focusCenter;
    private GameObject[] enemies;
    private GameObject currentEnemy;
    private int enemyIndex;
    private ArrayList focusableEnemies;

    public GameObject cameraTarget;
    public float cameraTargetYOffset;
    private Vector3 cameraTargetInitialPosition;
	
	public virtual void Awake () {
		anim = GetComponent(typeof(KnightAnimation)) as KnightAnimation;
		if(anim == null)
			DebugError("Animation not found!");
		knight = GetComponentInChildren(typeof(Knight)) as Knight;
		if(knight == null)
			DebugError("Knight not found!");
	}
	
	public virtual void Start () {
		cameraTargetInitialPosition = cameraTarget.transform.localPosition;
	}

	public virtual bool EnterFocusMode () {
		bool canFocus = false;
		// The trying-to-focus flag is set before any enemy is known, and the camera zooms in at
		// once, zooming back out below when nobody is in range.
		knight.SetIsTryingToFocus(true);
		Camera.main.GetComponent<CameraZoom>().ZoomIn();
		UpdateFocusableEnemies();
		if(focusableEnemies.Count > 0) {
			DebugMessage("Enter Focus!");
			// The list is sorted nearest first, so index 0 selects the closest enemy.
			enemyIndex = 0;
			currentEnemy = GetCurrentEnemy();
			StartCoroutine(PlayEnterAnimation());
			knight.SetIsFocused(true);
			canFocus = true;
		}
		else {
			Camera.main.GetComponent<CameraZoom>().ZoomOut();
		}
		return canFocus;
	}

	public virtual IEnumerator PlayEnterAnimation() {
		knight.SetIsBusy(true);
		anim.IdleFocusEnter();
		// The animation length is read only after the end of the frame in which IdleFocusEnter was
		// called; the knight stays busy for that length before the focus change is reported.
		yield return new WaitForEndOfFrame();
		yield return new WaitForSeconds(anim.GetAnimationLength());
		knight.FocusHasChanged(true);
		knight.SetIsBusy(false);
	}

	public virtual void ExitFocusMode () {
		DebugMessage("Exit Focus!");
		if(currentEnemy != null) {
			// The unlock message goes only to an enemy that is still active and has an EnemyBase
			// on itself or a parent; SendMessageUpwards also reaches its parents.
			if(currentEnemy.active && currentEnemy.GetComponentInParent(typeof(EnemyBase)) != null) {
				currentEnemy.SendMessageUpwards("EnemyIsLocked", false);
			}
			currentEnemy = null;
		}
		knight.SetIsFocused(false);
		StartCoroutine(PlayExitAnimation());
		Camera.main.GetComponent<CameraZoom>().ZoomOut();
		ResetCameraTarget();
	}

	public virtual IEnumerator PlayExitAnimation() {
		knight.SetIsBusy(true);
		anim.IdleFocusExit();
		yield return new WaitForEndOfFrame();
		yield return new WaitForSeconds(anim.GetAnimationLength());
		knight.FocusHasChanged(false);
		knight.SetIsBusy(false);
	}

	public virtual GameObject GetCurrentEnemy () {
		// A new pick happens only when no enemy is held, otherwise the held one is returned
		// unchanged; enemyIndex must be a valid index into focusableEnemies, or the ArrayList
		// indexer throws.
		if(currentEnemy == null && focusableEnemies[enemyIndex] != null) {
			currentEnemy = focusableEnemies[enemyIndex] as GameObject;
			// An inactive object still becomes currentEnemy, but it is neither locked nor logged.
			if(currentEnemy.active) {
				if(currentEnemy.GetComponentInParent(typeof(EnemyBase)) != null) {
					currentEnemy.SendMessageUpwards("EnemyIsLocked", true);
				}
				DebugMessage("Current Enemy: " + currentEnemy.name);
			}
		}
		return currentEnemy;
	}

	public virtual void MoveToNextEnemy (float sign) {
		UpdateFocusableEnemies();
		if(currentEnemy != null) {
			// The list was rebuilt, so the old index may point elsewhere or past its end; re-find
			// the current enemy before searching sideways from it, or the nearest if it is gone.
			enemyIndex = Mathf.Max(0, focusableEnemies.IndexOf(currentEnemy));

			if(currentEnemy.active && currentEnemy.GetComponentInParent(typeof(EnemyBase)) != null) {
				currentEnemy.SendMessageUpwards("EnemyIsLocked", false);
			}
			currentEnemy = null;
		}
		// If no enemy lies on the requested side, the index stays put and the same enemy is picked
		// again and re-locked.
		enemyIndex = GetNextEnemyOnTheSide(sign);
		currentEnemy = GetCurrentEnemy();
	}

	public virtual void UpdateFocusableEnemies () {
		enemies = GameObject.FindGameObjectsWithTag("Enemy");
        // The filter runs before sorting, so only active enemies inside the rectangle get sorted.
        focusableEnemies = GetFocusableEnemies();
        OrderEnemiesByDistance();
	}

	public virtual bool IsFocusedEnemyValid () {
		bool isValid = true;
		if(currentEnemy == null)
			isValid = false;
		else {
			if(!IsWithinRange(currentEnemy))
				isValid = false;

			if(!IsFocusedEnemyAlive())
				isValid = false;
		}
		return isValid;
	}

	public virtual bool IsFocusedEnemyWithinRange () {
		// A null currentEnemy yields false, because IsWithinRange rejects null.
		bool withinRange = true;
		if(!IsWithinRange(currentEnemy))
			withinRange = false;
		return withinRange;
	}

	public virtual bool IsFocusedEnemyAlive () {
		bool isAlive = false;
		if(currentEnemy != null)
			isAlive = currentEnemy.active;
		return isAlive;
	}

	public virtual bool IsNewEnemyAvailable () {
		bool isAvailable = false;
		if(currentEnemy != null) {
			if(currentEnemy.active && currentEnemy.GetComponentInParent(typeof(EnemyBase)) != null) {
				currentEnemy.SendMessageUpwards("EnemyIsLocked", false);
			}
			currentEnemy = null;
		}
		UpdateFocusableEnemies();
		// The previous target is always dropped first; afterwards the nearest enemy in range, if
		// any, becomes the new target.
		enemyIndex = 0;
		if(focusableEnemies.Count > 0) {
			currentEnemy = GetCurrentEnemy();
			isAvailable = true;
		}
		return isAvailable;
	}

	private ArrayList GetFocusableEnemies () {
		ArrayList focusableEnemy = new ArrayList();
		for (int i = 0; i < enemies.Length; i++) 
			if(enemies[i].active && IsWithinRange(enemies[i]))
				focusableEnemy.Add(enemies[i]);
		return focusableEnemy;
	}

	private bool IsWithinRange (GameObject enemy) {
		bool withinRange = false;
		if(enemy != null)
			if(Mathf.Abs(transform.position.x + focusCenter.x - enemy.transform.position.x) < focusRange.x / 2)
				if(Mathf.Abs(transform.position.y + focusCenter.y - enemy.transform.position.y) < focusRange.y / 2)
                    withinRange = true;
		return withinRange;
	}

	/// <summary>
	/// Works as a selection sort: each pass moves the closest remaining entry, measured from the
	/// focus center rather than the knight, into order, so the loop ends after one pass per entry.
	/// </summary>
	private void OrderEnemiesByDistance () {
		ArrayList order = new ArrayList();
		while(focusableEnemies.Count > 0) {
	        float minimumDistance = 0;
	        int nearestIndex = 0;
	        for (int i = 0; i < focusableEnemies.Count; i++) {
				GameObject enemy = focusableEnemies[i] as GameObject;
				if(enemy.active) {
			        float distance = Vector3.Distance(transform.position + (Vector3)focusCenter, enemy.transform.position);
			        if(i == 0 || distance < minimumDistance) {
			            minimumDistance = distance;
			            nearestIndex = i;
			        }
		        }
	        }
	        order.Add(focusableEnemies[nearestIndex]);
	        focusableEnemies.RemoveAt(nearestIndex);
	    }
	    focusableEnemies = order;
	}

	/// <summary>
	/// Among enemies strictly right of the current one (sign above 0) or strictly left (sign below
	/// 0), this picks the one nearest to it in 2D. For example, with the current enemy at x 2 and
	/// others at (3, 0) and (5, 0), sign 1 picks x 3. A nextDistance of 0 means no candidate has
	/// been found yet.
	/// </summary>
	private int GetNextEnemyOnTheSide (float sign) {
		int nextEnemyIndex = enemyIndex;
		GameObject currEnemy = focusableEnemies[enemyIndex] as GameObject;
        float nextDistance = 0;
        for (int i = 0; i < focusableEnemies.Count; i++) {
			GameObject enemy = null;
			GameObject nextEnemy = focusableEnemies[i] as GameObject;
			if(nextEnemy != currEnemy) {
				if(sign > 0 && nextEnemy.transform.position.x > currEnemy.transform.position.x)
					enemy = nextEnemy;
				if(sign < 0 && nextEnemy.transform.position.x < currEnemy.transform.position.x)
					enemy = nextEnemy;
				if(enemy != null)
					if(nextDistance == 0 || Vector2.Distance(currEnemy.transform.position, enemy.transform.position) < nextDistance) {
						nextDistance = Vector2.Distance(currEnemy.transform.position, enemy.transform.position);
						nextEnemyIndex = i;
					}
			}
        }
        return nextEnemyIndex;
	}

	public virtual KnightDirection GetFocusDirection () {
		// Left is the default, both with no target and when the target shares the knight's x.
		KnightDirection direction = KnightDirection.Left;
		if(currentEnemy != null)
			if(transform.position.x < currentEnemy.transform.position.x)
				direction = KnightDirection.Right;
		return direction;
	}

	public virtual void UpdateCameraTarget () {
		// Detaching keeps the camera target from following the knight, so it stays at the midpoint
		// between knight and enemy, raised by cameraTargetYOffset with its z kept; currentEnemy
		// must not be null here.
		cameraTarget.transform.parent = null;
		Vector3 focusPosition = Vector3.Lerp(transform.position, currentEnemy.transform.position, 0.5f);
		cameraTarget.transform.position = new Vector3(focusPosition.x, focusPosition.y + cameraTargetYOffset, cameraTarget.transform.position.z);
	}

	private void ResetCameraTarget() {
		// Reparents to the knight and restores the local offset saved in Start, undoing
		// UpdateCameraTarget.
		if(cameraTarget.transform.parent == null)
			cameraTarget.transform.parent = transform;
		if(cameraTarget.transform.localPosition != cameraTargetInitialPosition)
			cameraTarget.transform.localPosition = cameraTargetInitialPosition;
	}

	public virtual void OnDrawGizmosSelected () {
		Gizmos.color = Color.yellow;
		// Draws the same rectangle that IsWithinRange tests, so the focus area is visible in the
		// editor.
		Gizmos.DrawWireCube (transform.position + (Vector3)focusCenter, new Vector3(focusRange.x, focusRange.y, 0)); 
	}
}
