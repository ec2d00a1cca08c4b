/*
 * Destroys any object carrying a Ball that collides with it.
 */
using UnityEngine;

public class BallPit : MonoBehaviour {

	private void OnCollisionEnter2D(Collision2D other)
	{
		if (other.gameObject.GetComponent<Ball>())
		{
			Destroy(other.gameObject);
		}
	}
}
