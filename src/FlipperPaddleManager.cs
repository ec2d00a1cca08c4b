/*
 * Singleton that starts inactive and, while active, flips the left or right paddle for each new
 * touch according to its world x. A coroutine per touch holds the paddle up until that finger
 * ends, or until the mouse button is released when fingerId is -1, then retracts it. Two touches
 * on one side each start a coroutine, and the first to end retracts the paddle while the other is
 * still held.
 */
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

public class FlipperPaddleManager : MonoBehaviour
{

    public static FlipperPaddleManager Instance;

    [SerializeField]
    private FlipperPaddle leftFlipper;
    [SerializeField]
    private FlipperPaddle rightFlipper;

    private void Awake()
    {
        // Starts hidden; the debug menu's flipper mode activates it through Instance.
        Instance = this;
        gameObject.SetActive(false);
    }

    void Update()
    {
        foreach (var touch in Input.touches)
        {
            if (touch.phase == TouchPhase.Began)
            {
                Touch(touch);
            }
        }
    }


    private void Touch(Touch touch)
    {
        // Left of world x 0 uses the left flipper.
        if (Camera.main.ScreenToWorldPoint(touch.position).x < 0)
        {
            StartFlip(touch, leftFlipper);
        }
        else
        {
            StartFlip(touch, rightFlipper);
        }
    }

    private void StartFlip(Touch touch, FlipperPaddle paddle)
    {
        StartCoroutine(Flip(touch, paddle));
    }

    private IEnumerator Flip(Touch touch, FlipperPaddle paddle)
    {
        paddle.Flip();

        if (touch.fingerId != -1)
        {
            TouchPhase phase = touch.phase;
            while (phase != TouchPhase.Ended)
            {
                yield return null;
                phase = GetTouchPhase(touch.fingerId);
            }
        }
        else
        {
            while (Input.GetMouseButton(0))
            {
                yield return null;
            }
        }
        paddle.Retract();
    }

    private static TouchPhase GetTouchPhase(int fingerId)
    {
        foreach (var current in Input.touches)
        {
            if (current.fingerId == fingerId)
            {
                return current.phase;
            }
        }
        // A finger no longer listed counts as ended, so the paddle retracts.
        return TouchPhase.Ended;
    }

}
