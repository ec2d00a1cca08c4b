/*
 * Singleton that starts inactive and, while the mouse button is held, eases toward an x
 * proportional to the touch. With gameRange 2 and touchRange 4, a touch at x -1 targets -0.5, and
 * touches beyond touchRange on either side target 2 or -2.
 */
using UnityEngine;

public class Paddle : MonoBehaviour {

	public static Paddle Instance;

	[SerializeField]
	private float gameRange;

	[SerializeField]
	private float touchRange;

	private void Awake()
	{
		Instance = this;
		gameObject.SetActive(false);
	}

	void Update()
	{
		if (Input.GetMouseButton(0))
		{
			Vector2 touchPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			float sign = Mathf.Sign(touchPosition.x);
			float scale = Mathf.Clamp01(Mathf.Abs(touchPosition.x) / touchRange);
			float Xpos = gameRange * sign * scale;
			Vector3 destination = new Vector3(Xpos, transform.position.y);
			transform.position = Vector3.Lerp(transform.position, destination, Time.deltaTime * 10);
		}
	}

}
