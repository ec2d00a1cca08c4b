using UnityEngine;

/// <summary>
/// Destroys its object Duration seconds after the countdown starts, by itself in Start when
/// startOnStart is set, otherwise when StartCountdown is called.
/// </summary>
public class TempObject : MonoBehaviour
{
    public float Duration;

    [SerializeField] private bool startOnStart;

    private void Start()
    {
        if (startOnStart)
        {
            StartCountdown();
        }
    }

    public void StartCountdown()
    {
        Destroy(gameObject, Duration);
    }
}
