/*
 * Moves a 2D body along x only, toward a target transform. FixedUpdate starts or steps a
 * moveToTarget coroutine, which sets a speed multiplier that ramps down near the target, and
 * moveStep turns that multiplier into x velocity. The same multiplier drives the WalkState
 * animation value. Follow mode restarts movement whenever the target drifts past the stopping
 * distance, while target mode moves once and then waits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HumanoidMovementController : MonoBehaviour {
	protected Animator animator;
    protected Rigidbody2D rigidBody;
    protected Transform movementTarget;

	/// <summary>
	/// Fraction of baseMovementSpeed chosen by moveToTarget and read by moveStep and the animator.
	/// </summary>
	float currentMovementMultiplier;
	/// <summary>
	/// Handle of the running movement coroutine, cleared on stop; while it is set, FixedUpdate
	/// steps the body instead of starting a new routine.
	/// </summary>
	Coroutine currentMovementRoutine;

	[SerializeField] protected float baseMovementSpeed = 3.0f;
	[SerializeField] protected float minMovementMultiplier = 0.25f;
	[SerializeField] protected float movementSlowingDist = 2.0f;
	[SerializeField] protected float movementStoppingDist = 0.5f;
	[SerializeField] protected float movementSlowingDuration = 1.0f;

	[SerializeField][Tooltip("When animations state jumps from one value to another, this is the time it takes.")] float animationDampingLength = 0.1f;

	bool canMove = true;
	float currentStoppingDist = 0.5f;
	bool trackTarget = true;

    protected virtual void Awake() {
		rigidBody = GetComponent<Rigidbody2D>();
		animator = GetComponent<Animator>();
		currentStoppingDist = movementStoppingDist;
	}

	void FixedUpdate() {
		if (canMove && movementTarget != null) {
			float xDist = movementTarget.position.x - rigidBody.position.x;

			// Only follow mode starts movement here, and only when the x gap exceeds the stopping
			// distance, so a follower within range stays still.
			if (currentMovementRoutine == null && trackTarget && Mathf.Abs(xDist) > currentStoppingDist) {
				currentMovementRoutine = StartCoroutine(moveToTarget());
			} else if (currentMovementRoutine != null){
				moveStep(movementTarget.position);
			}
		}
		animator.SetFloat("WalkState", currentMovementMultiplier, animationDampingLength, Time.fixedDeltaTime);	//time of damping should be same as update frequency
	}

	void moveStep(Vector2 position) {
		float movementBasedOnPos = position.x - rigidBody.position.x;

		// Only the sign of the gap is used and speed comes from the multiplier: a gap of -4 with
		// multiplier 0.5 and base 3 gives x velocity -1.5, and y velocity is forced to 0.
		movementBasedOnPos = Mathf.Sign(movementBasedOnPos) * currentMovementMultiplier * baseMovementSpeed;
		rigidBody.velocity = new Vector2(movementBasedOnPos, 0);

		if (Mathf.Abs(movementBasedOnPos) > 0.01) {
			setSpriteDirection(movementBasedOnPos);
		}
	}

	/// <summary>
	/// Runs in three phases. A target already in range ends at once. A far target is approached at
	/// full speed until within the slowing plus stopping distance. The multiplier then lerps toward
	/// minMovementMultiplier over slowingDuration until the gap is within the stopping distance.
	/// </summary>
	IEnumerator moveToTarget() {
		float xDist = Mathf.Abs(movementTarget.position.x - rigidBody.position.x);

		if (xDist <= currentStoppingDist) {
			// Reached a step later, once StartCoroutine has returned the handle for the base to clear.
			currentMovementMultiplier = 0.0f;
			yield return new WaitForFixedUpdate();
			onReachedMovementTarget();
			yield break;
		}

		currentMovementMultiplier = 1.0f;
		float slowingDuration = movementSlowingDuration;

		if (xDist <= movementSlowingDist + currentStoppingDist) {	//start slowing down immediately if target is within the slowing distance
			currentMovementMultiplier = 0.5f;		//when lerps are called, the start value isn't the current value, so we have to call one to change the acceleration
			// For example, with slowing distance 2 and duration 1, a 1-unit gap slows over 0.5 s
			// from the 0.5 start.
			slowingDuration = (xDist / movementSlowingDist) * movementSlowingDuration;	//decrease time in proportion to the distance to travel - allows smooth transition between acceleration and deceleration
		} else {
			while (xDist > movementSlowingDist + currentStoppingDist) {		//default case
				currentMovementMultiplier = 1.0f;
				xDist = Mathf.Abs(movementTarget.position.x - rigidBody.position.x);
				yield return new WaitForFixedUpdate();
			}
		}
		
		float initialValue = currentMovementMultiplier;
		float elapsedTime = 0.0f;
		while (xDist > currentStoppingDist) {
			xDist = Mathf.Abs(movementTarget.position.x - rigidBody.position.x);
			// After slowingDuration the multiplier keeps its last value until arrival. If the
			// target moves back beyond the slowing zone, the multiplier lerps up toward full speed
			// instead.
			if (elapsedTime < slowingDuration) {
				if (xDist > movementSlowingDist + currentStoppingDist) {
					currentMovementMultiplier = Mathf.Lerp(initialValue, 1, elapsedTime / slowingDuration);
				} else {
					currentMovementMultiplier = Mathf.Lerp(initialValue, minMovementMultiplier, elapsedTime / slowingDuration);
				}
				elapsedTime += Time.fixedDeltaTime;
			}
			yield return new WaitForFixedUpdate();
		}
		currentMovementMultiplier = 0.0f;
		onReachedMovementTarget();
	}

	protected virtual void onReachedMovementTarget() {
		stopCurrentMovementRoutine();
	}

	protected virtual void setSpriteDirection(float movementDelta) {
		if (movementDelta > 0) {
			transform.rotation = Quaternion.Euler(0f, 0f, 0f);
		} else {
			transform.rotation = Quaternion.Euler(0f, 180f, 0f);
		}
	}

	public virtual void setMovementTarget(Transform movementTarget) {
		stopCurrentMovementRoutine();

		// Non-tracking mode means FixedUpdate won't restart movement after arrival, so the
		// character stays put even if the target moves.
		trackTarget = false;
		this.movementTarget = movementTarget;
		currentMovementRoutine = StartCoroutine(moveToTarget());
	}

	public virtual void setFollowTarget(Transform movementTarget) {
		stopCurrentMovementRoutine();

		trackTarget = true;
		this.movementTarget = movementTarget;
		currentMovementRoutine = StartCoroutine(moveToTarget());
	}

	public void clearMovementTarget() {
		stopCurrentMovementRoutine();
		movementTarget = null;
	}

	void stopCurrentMovementRoutine() {
		if (currentMovementRoutine != null) {
			StopCoroutine(currentMovementRoutine);
			currentMovementRoutine = null;
			// Zeroing velocity stops the body at once, since moveStep would otherwise leave its
			// last speed applied.
			rigidBody.velocity = Vector2.zero;
		}
	}

	public void setCanMove(bool setting) {
		stopCurrentMovementRoutine();
		canMove = setting;
		currentMovementMultiplier = 0.0f;
	}

	public void setStoppingDist(float dist) {
		currentStoppingDist = dist;
	}

	public void setBaseMovementSpeed(float movementSpeed) {
		baseMovementSpeed = movementSpeed;
	}

	public void setSlowingDist(float slowingDist) {
		movementSlowingDist = slowingDist;
	}
}
