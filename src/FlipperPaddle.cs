/*
 * Rotates a paddle to maxRotation on Flip and back to its starting angle on Retract, each call
 * killing the other's tween. While the flip tween runs, balls that hit the paddle leave at twice
 * the normal speed.
 */
using DG.Tweening;
using UnityEngine;

public class FlipperPaddle : MonoBehaviour {

	[SerializeField]
	private float flipDuration;
	[SerializeField]
	private float retractDuration;
	[SerializeField]
	private float maxRotation;

	private float defaultRotation;

	private bool isFlipping;
	private Tween flipTween;
	private Tween retractTween;

	private void Awake()
	{
		// Euler z at Awake, in the 0 to 360 range.
		defaultRotation = RotationZ;
	}

	private float RotationZ
	{
		get { return transform.localRotation.eulerAngles.z; }
		set
		{
			var euler = transform.localRotation.eulerAngles;
			euler.z = value;
			transform.localRotation = Quaternion.Euler(euler);
		}
	}

	private void OnCollisionEnter2D(Collision2D other)
	{
		if (other.gameObject.GetComponent<Ball>())
		{
			Ball ball = other.gameObject.GetComponent<Ball>();
			BallTracker ballTracker = ball.GetComponent<BallTracker>();

			// Aimed from the contact point to the ball's centre.
			Vector2 direction = ball.transform.position.ToVector2() - other.contacts[0].point;

			ballTracker.SetVelocity(direction, isFlipping ? 2 : 1);
		}
	}

	public void Flip()
	{
		if (retractTween != null)
		{
			retractTween.Kill();
		}

		if (flipTween != null)
		{
			flipTween.Kill();
		}

		isFlipping = true;
		// OnKill and OnComplete both clear isFlipping, so a flip cut short by Retract or another
		// Flip stops boosting.
		flipTween = transform.DORotate(new Vector3(0, 0, maxRotation), flipDuration).OnKill(StopFlip).OnComplete(StopFlip);
	}

	private void StopFlip()
	{
		isFlipping = false;
	}

	public void Retract()
	{
		if (retractTween != null)
		{
			retractTween.Kill();
		}

		if (flipTween != null)
		{
			flipTween.Kill();
		}

		retractTween = transform.DORotate(new Vector3(0, 0, defaultRotation), retractDuration);
	}

}
