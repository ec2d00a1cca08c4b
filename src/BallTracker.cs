/*
 * Keeps a ball moving at Ball.GetSpeed times its own multiplier. While forced inactive,
 * FixedUpdate only caps speed; otherwise a stopped ball gets a random direction and a slow one is
 * rescaled. Collisions rescale speed and count repeated hits near the last hit point to free a
 * stuck ball. SetVelocity stores a multiplier that later rescales keep.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class BallTracker : MonoBehaviour {

	[SerializeField]
	private int HitsBeforeReset = 2;

	private bool forceInactive = false;

	private float speedMultiplier = 1;

	private Rigidbody2D _rigidbody;

	private Ball ball;

	private Vector2 _lastHitPoint;
	private int _hitCount;

	private void Awake()
	{
		ball = GetComponent<Ball>();
		_rigidbody = GetComponent<Rigidbody2D>();
	}

	private void FixedUpdate()
	{
		if (forceInactive)
		{
			if (_rigidbody.velocity.magnitude > ball.GetSpeed())
			{
				ResetVelocity();
			}
			return;
		}

		// Example: speed 0.0005 takes a random direction at full speed, while 0.05 keeps its
		// direction and is brought up to full speed.
		if (_rigidbody.velocity.magnitude <= 0.001f)
		{
			Unstuck();
		} else if (_rigidbody.velocity.magnitude <= .1f)
		{
			ResetVelocity();
		}

	}

	private void OnCollisionEnter2D(Collision2D other)
	{
		if (forceInactive)
		{
			return;
		}

		if (!enabled)
		{
			return;
		}
		// This is an exact comparison, so nearly every hit rescales to GetMaxSpeed.
		if (_rigidbody.velocity.magnitude != ball.GetSpeed())
		{
			ResetVelocity();
		}


		Vector2 newHitPoint = other.contacts[0].point;

		if (HasLastHit())
		{
			// The ball counts as stuck when a hit lands within 0.2 of the last hit on either axis;
			// after HitsBeforeReset such hits (2 by default) it is sent in a random direction and the
			// count starts again.
			if (Mathf.Abs(newHitPoint.y - _lastHitPoint.y) < 0.2f || Mathf.Abs(newHitPoint.x - _lastHitPoint.x) < 0.2f)
			{
				_hitCount++;
				if (_hitCount >= HitsBeforeReset)
				{
					Unstuck();
					_hitCount = 0;
				}
			}
			else
			{
				// A distant hit clears the count and the last point; the new point is stored just
				// below.
				ResetDetection();
			}
		}

		_lastHitPoint = newHitPoint;
	}

	private void OnDisable()
	{
		_rigidbody.velocity = Vector2.zero;
	}

	public void ForceInactive()
	{
		forceInactive = true;
	}

	public void UnforceInactive()
	{
		forceInactive = false;
	}

	private float GetMaxSpeed()
	{
		return ball.GetSpeed() * speedMultiplier;
	}

	public void Unstuck()
	{
		_rigidbody.velocity = GetMaxSpeed() * Random.insideUnitCircle.normalized;
	}

	public void ResetVelocity()
	{
		_rigidbody.velocity = _rigidbody.velocity.normalized * GetMaxSpeed();
	}

	public void SetVelocity(Vector2 direction, float multiplier = 1)
	{
		// The multiplier persists, so later ResetVelocity and Unstuck calls keep a flipper boost
		// of 2 until another SetVelocity changes it.
		speedMultiplier = multiplier;
		_rigidbody.velocity = direction.normalized * GetMaxSpeed();
	}

	private bool HasLastHit()
	{
		// Vector2.zero means no previous hit, so a hit exactly at the origin starts counting
		// afresh.
		return _lastHitPoint != Vector2.zero;
	}

	private void ResetDetection()
	{
		_hitCount = 0;
		_lastHitPoint = Vector2.zero;
	}
}
