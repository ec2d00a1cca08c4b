/*
 * Scrolls the block spawner each frame by the static vertical and horizontal speeds. It asks
 * LevelSystem for a new block every 1 / rateOverDistance units travelled.
 */
using UnityEngine;

public class BlockScroller : MonoBehaviour
{
	public static float VerticalScrollingSpeed = 0;
	public static float HorizontalScrollingSpeed;
	[SerializeField]
	private BlockSpawner blockSpawner;
    [SerializeField]
    private LevelSystem levelSystem;

    [SerializeField]
	private bool scrollingEnabled;

    [SerializeField]
    private int rateOverDistance;
    private float positionMoved;

	private void Update()
	{
		if (scrollingEnabled)
		{
			var verticalAmount = VerticalScrollingSpeed * Time.deltaTime;
			var horizontalAmount = HorizontalScrollingSpeed * Time.deltaTime;
			var vector = (Vector3.up * verticalAmount) + (Vector3.right * horizontalAmount);
			blockSpawner.transform.position += vector;
            positionMoved += vector.magnitude;
            // Example: rate 4 gives a step of 0.25, so 0.3 travelled creates one block and keeps
            // 0.05. At most one block is made per frame, and rate 0 never creates one.
            if (positionMoved >= 1f / rateOverDistance)
            {
                positionMoved -= 1f / rateOverDistance;
                levelSystem.CreateBlock();
            }
        }
	}
}
