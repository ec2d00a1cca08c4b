using UnityEngine;

public class Tap : MonoBehaviour
{
    public Upgrade Upgrade;

    private double totalScore;

    /// <summary>
    /// Counts the damage that taps actually dealt, as Ball.OnBlockHit does for a ball.
    /// </summary>
    public void OnBlockHit(double damage)
    {
        totalScore += damage;
    }
}
