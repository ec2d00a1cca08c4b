using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps the spendable score, a held-back temp score and a lifetime total, all scaled by an integer
/// revenue multiplier.
/// </summary>
public class ScoreManager : MonoBehaviour
{
    public static ScoreManager Instance;
    public static bool UseTempScore;
    
    private double score;
    private double tempScore;
    private double totalScore;
    private int revenueMultplier;

    [SerializeField] private UnityEventString OnTempScoreChange;

    private void Awake()
    {
        // Instance
        Instance = this;
    }
    
    private void Update()
    {

    }

    #region Save
    /// <summary>
    /// Reads every value from PlayerData before the first UI refresh, so the display never shows
    /// unloaded fields.
    /// </summary>
    public void LoadData()
    {
        // Score multiplier
        revenueMultplier = PlayerData.GetRevenueMultiplier();

        // Total score
        totalScore = PlayerData.GetTotalScore();

        // Score
        score = PlayerData.GetScore();

        // Temporal score
        tempScore = PlayerData.GetTempScore(); 
        UpdateUI();
    }

    /// <summary>
    /// Clears score and temp score only; the lifetime total and the multiplier survive a restart.
    /// </summary>
    public void Restart()
    {
        score = 0;
        tempScore = 0;
        UpdateUI();
    }
    
    public void SaveData()
    {
        PlayerData.SaveScore(score);
        PlayerData.SaveTotalScore(totalScore);
        PlayerData.SaveTempScore(tempScore);
        PlayerData.SaveRevenueMultiplier(revenueMultplier);
    }
    #endregion

    public double GetScore()
    {
        return score;
    }

    public double GetTotalScore()
    {
        return totalScore;
    }

    public int GetRevenueMultiplier()
    {
        return revenueMultplier;
    }

    public void SetRevenueMultiplier(int newValue)
    {
        revenueMultplier = newValue;
    }

    /// <summary>
    /// Adds the amount as given, with no multiplier and no change to the lifetime total.
    /// </summary>
    public void IncrementDirectScore(double amount)
    {
        score += amount;
        UpdateUI();
    }

    /// <summary>
    /// Increments the score by the amount times the revenue multiplier
    /// </summary>
    public void IncrementScore(double amount)
    {
        // The multiplier is applied here, so callers pass unscaled amounts; a multiplier of 0
        // makes every increment zero.
        amount *= revenueMultplier;
        totalScore += amount;

        if (UseTempScore)
        {
            tempScore += amount;
        }
        else
        {
            score += amount;
        }

        UpdateUI();
    }

    /// <summary>
    /// Slowly increments the score
    /// </summary>
    private IEnumerator RewardAnim(float duration, double amount)
    {
        // The amount comes already multiplied: AddReward applies the multiplier, and a temp score
        // was multiplied when earned.
        GameUIManager.Instance.SetRewardText("+" + amount.ToShortString());
        
        yield return new WaitForSeconds(0.5f);
        
        float seconds = 0;
        double reward = amount;
        double amountAdded = 0;
        
        while (seconds < duration)
        {
            // Each frame pays its share of the duration, never more than what is left.
            double rewardPerLoop = System.Math.Min((Time.deltaTime / duration) * amount, reward);
            reward -= rewardPerLoop;
            amountAdded += rewardPerLoop;

            // The amount goes straight into score, because IncrementScore would multiply it a
            // second time (and send it to tempScore in temp mode).
            if (UseTempScore)
            {
                score += rewardPerLoop;
                UpdateUI();
            }
            else
            {
                totalScore += rewardPerLoop;
                score += rewardPerLoop;
                UpdateUI();
            }
            
            GameUIManager.Instance.SetRewardText("+" + reward.ToShortString());

            seconds += Time.deltaTime;
            
            yield return null;
        }

        GameUIManager.Instance.SetRewardText(string.Empty);

        // Add the last bit of reward that might be lost through deconstructing
        double lastAmount = (amount - amountAdded);
        if (lastAmount > 0)
        {
            if (UseTempScore)
            {
                score += lastAmount;
                UpdateUI();
            }
            else
            {
                totalScore += lastAmount;
                score += lastAmount;
                UpdateUI();
            }
        }

        reward -= lastAmount;
        amountAdded += lastAmount;
    }

    /// <summary>
    /// Adds a reward and does the whole animation
    /// </summary>
    public void AddReward(double amount)
    {
        // Example: amount 50 with multiplier 3 shows "+150" and pays out 150 over the duration.
        StartCoroutine(RewardAnim(1, amount * GetRevenueMultiplier()));
    }

    public void RemoveScore(double value)
    {
        score -= value;

        UpdateUI();
    }

    public void CollectTempScore()
    {
        if(AdManager.Instance.CanShowFS()) {
            AdManager.Instance.ShowInterstitial("Collect score button");
        }

        // The coroutine takes the value before tempScore is cleared, so the payout is unaffected
        // by the reset.
        StartCoroutine(RewardAnim(1, tempScore));
        tempScore = 0;
    }
    
    private void UpdateUI()
    {
        // Increment the score UI
        GameUIManager.Instance.SetScoreText(score.ToShortString());

        // If temp scores are needed, update those too
        if (UseTempScore)
        {
            GameUIManager.Instance.SetTempScoreText(tempScore.ToShortString());
            OnTempScoreChange?.Invoke(tempScore.ToShortString());
        }

        BallsManager.Instance.UpdateUI();
    }
}
