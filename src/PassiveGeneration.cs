using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class PassiveGeneration : MonoBehaviour
{
    public static PassiveGeneration Instance;
    [Obsolete("Use WatchingAd")][HideInInspector]
    public bool Disabled;

    private bool rewardCollected = true;
    private bool callbackAssigned;
    public bool watchingAd;

    private double _lastScore;
    private double _currentReward;

    private const int PassiveGenerationMultiplier = 2;
    private const float minimumSecondsWhileAway = 3f;
    private const string LAST_TIME_PLAYED_KEY = "LastTimePlayed";

    public PassiveGenerationUI UI;

    private void Awake()
    {
        // Instance
        UI.Hide();
        Instance = this;
    }

    private void OnApplicationPause(bool paused)
    {
        // Game exiting
        if (paused)
        {
            if (rewardCollected)
            {
                SetLastTimeAsNow();
            }
        }
        // Game resumes
        else
        {
#if !UNITY_EDITOR
            DisplayReward(true, true);
#endif
        }
    }

    private void OnApplicationQuit()
    {
        // Game is exiting
        if (rewardCollected)
        {
            SetLastTimeAsNow();
        }
    }

    public void DisplayReward(bool track = true, bool needSeconds = true)
    {
        if (!BallsManager.Instance.HasLoadedPower())
        {
            return;
        }

        if (watchingAd)
        {
            return;
        }

        int seconds = (int)GetElapsedSecondsClamped();
        double gain = GetIncomePerSecond() * seconds;

        if (needSeconds && seconds <= minimumSecondsWhileAway)
        {
            return;
        }

        // Got reward
        if (gain > 0)
        {
            UI.Show();
            GameUIManager.Instance.SetCollectButton(false);
            rewardCollected = false;

            if (!callbackAssigned)
            {
                callbackAssigned = true;
                UI.OnCollectClickBtn += GiveReward;
                UI.OnDoubleCollectClickBtn += GiveDoubleReward;
            }

            _currentReward = gain;
            if (track)
            {
                MixpanelManager.Instance.TrackPassiveGeneration(_currentReward * ScoreManager.Instance.GetRevenueMultiplier(), seconds);
            }
            

            UI.SetRewardTextWithAnim(_currentReward * ScoreManager.Instance.GetRevenueMultiplier());
        }
    }

    public void DisplayFSReward()
    {
        DisplayReward(false, false);
        StartCoroutine(DoubleGainsAnimation(1f, 1f, "While watching the ad," + Environment.NewLine + "you earned <color=#FFD209FF>x2</color>:"));
    }

    public void GiveReward()
    {
        callbackAssigned = false;
        UI.OnCollectClickBtn -= GiveReward;
        UI.OnDoubleCollectClickBtn -= GiveDoubleReward;

        CollectReward();

        UI.Hide();
    }

    public bool IsDisplayed()
    {
        return UI.IsDisplayed();
    }

    private void CollectReward()
    {
        rewardCollected = true;

        if (_currentReward != 0)
        {
            ScoreManager.Instance.AddReward(_currentReward);
            Invoke(nameof(OnEndReward), 2f);
            _currentReward = 0;
        }
    }

    private void OnEndReward()
    {
        GameUIManager.Instance.SetCollectButton(true);
    }

    public void GiveDoubleReward()
    {
        callbackAssigned = false;
        UI.OnCollectClickBtn -= GiveReward;
        UI.OnDoubleCollectClickBtn -= GiveDoubleReward;

        StartCoroutine(DoubleGainsAnimation(1f, 1f, "Your <color=#FFD209FF>x2</color> earnings are:"));
    }

    private IEnumerator DoubleGainsAnimation(float delay, float duration, string header)
    {
        UI.HideButtons();
        UI.SetHeader(header);
        
        yield return new WaitForSeconds(delay);

        float seconds = 0;
        double startAmount = _currentReward * ScoreManager.Instance.GetRevenueMultiplier();
        double endAmount = startAmount * 2;
        while (seconds < duration)
        {
            float percent = Mathf.Clamp01(seconds / duration);
            UI.SetRewardText((startAmount + (endAmount - startAmount) * percent).ToShortString());

            seconds += Time.deltaTime;

            yield return null;
        }

        _currentReward *= 2;
        UI.SetRewardText((_currentReward * ScoreManager.Instance.GetRevenueMultiplier()).ToShortString());

        yield return new WaitForSeconds(1f);

        CollectReward();
        UI.ResetHeader();
        UI.Hide();
    }

    public double GetIncomePerSecond()
    {
        return BallsManager.Instance.GetTotalPower() * PassiveGenerationMultiplier;
    }

    public double GetGainForSeconds(int seconds)
    {
        return GetIncomePerSecond() * seconds;
    }

    #region Save Time
    /// <summary>
    /// Returns the time elapsed since the last stored play time
    /// </summary>
    private static TimeSpan GetElapsedTime()
    {
        return DateTime.Now - GetLastTime();
    }

    /// <summary>
    /// Returns the seconds elapsed since the last stored play time
    /// Clamped to 7 days
    /// </summary>
    public static double GetElapsedSecondsClamped()
    {
        return Math.Min(GetElapsedTime().TotalSeconds, 60 * 60 * 24 * 7);
    }

    public void SetLastTimeAsNow()
    {
        PlayerPrefs.SetString(LAST_TIME_PLAYED_KEY, DateTime.Now.ToString(CultureInfo.InvariantCulture));
    }

    public static void SetLastTimeAsNowPlusSeconds(float seconds)
    {
        PlayerPrefs.SetString(LAST_TIME_PLAYED_KEY, DateTime.Now.AddSeconds(seconds).ToString(CultureInfo.InvariantCulture));
    }

    private static DateTime GetLastTime()
    {
        return DateTime.Parse(PlayerPrefs.GetString(LAST_TIME_PLAYED_KEY, DateTime.Now.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
    }
    #endregion Save Time
}
