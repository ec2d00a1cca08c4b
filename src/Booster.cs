/*
 * A timed multiplier on taps, ball speed or revenue. IncreaseBooster starts it or stacks more time
 * onto it, and a per-frame coroutine counts down on the button until End takes the multiplier off.
 * Time left is worked out from a stored start time and the wall clock, so a boost keeps running
 * while the game is closed. After Load, TryStart must be called to reapply the boost or expire it.
 * While an ad plays, StopCountdown pauses the display and AddSeconds credits the ad's length back.
 */
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

public enum BoosterType
{
    Tap,
    Speed,
    Revenue
}

/// <summary>
/// A rewarded-video boost: each watch adds its duration; the multiplier holds until the time runs out.
/// </summary>
public class Booster : MonoBehaviour
{
    public string Id;
    public string Source;

    [SerializeField] private BoosterType type;
    [SerializeField] private int multiplier;
    [SerializeField] private int duration;
    [SerializeField] private BoosterBtn button;

    private bool isRunning;
    private int boosterStack;
    private DateTime startedTime;
    /// <summary>
    /// Seconds since startedTime that the boost lasts in total. The start time never moves;
    /// extensions only grow this value.
    /// </summary>
    private int totalDuration;
    /// <summary>
    /// Records whether this session really added the multiplier, so End only removes a tap
    /// multiplier that was added.
    /// </summary>
    private bool applied;
    private bool available;
    private bool paused;
    private Coroutine countdown;

    private void Start()
    {
        button.SetName(multiplier);
    }

    public void UpdateDescription()
    {
        if (!isRunning)
        {
            button.SetDescription(BoosterManager.FormatHours(duration));
            UpdateLabel();
        }
    }

    public void SetActive()
    {
        available = true;
        button.SetActive();
        UpdateLabel();
    }

    public void SetInactive()
    {
        available = false;
        button.SetInactive();
    }

    /// <summary>
    /// SetInactive shows "unavailable"; the Boost or Extend label only comes back with SetActive.
    /// </summary>
    void UpdateLabel()
    {
        if (!available) return;
        if (isRunning)
        {
            button.SetExtend();
        }
        else
        {
            button.SetBoost();
        }
    }

    public void IncreaseBooster()
    {
        if (isRunning)
        {
            boosterStack++;
            // With a duration of 3600, a second watch makes the total 7200, still counted from the
            // first start. The multiplier is not applied a second time.
            totalDuration += duration;
        }
        else
        {
            isRunning = true;
            boosterStack = 1;
            startedTime = DateTime.Now;
            totalDuration = duration;
            Apply();
        }
        StartCountdown();
    }

    public void StopCountdown()
    {
        if (countdown != null)
        {
            StopCoroutine(countdown);
            countdown = null;
            // Set only if a countdown was running, so AddSeconds can tell a paused boost from one
            // the ad itself started.
            paused = true;
        }
    }

    /// <summary>
    /// Only a countdown that the ad stopped gets the ad's time; a boost that the ad started has lost none.
    /// </summary>
    public void AddSeconds(double seconds)
    {
        if (isRunning && paused)
        {
            paused = false;
            // Rounded to whole seconds, so an ad of 29.6 s adds 30.
            totalDuration += (int)Math.Round(seconds);
            StartCountdown();
        }
    }

    public BoosterData GetData()
    {
        return new BoosterData
        {
            Id = Id,
            IsBoosterRunning = isRunning,
            BoosterStack = boosterStack,
            BoosterStartedTime = startedTime.ToString("o", CultureInfo.InvariantCulture),
            BoosterTotalDuration = totalDuration
        };
    }

    public void Load(BoosterData data)
    {
        isRunning = data.IsBoosterRunning;
        boosterStack = data.BoosterStack;
        startedTime = DateTime.Parse(data.BoosterStartedTime, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        // Only restores state; nothing is applied and no countdown starts until TryStart.
        totalDuration = data.BoosterTotalDuration;
    }

    /// <summary>
    /// After Load: a boost with time left applies again; one that ran out puts its multiplier back.
    /// </summary>
    public void TryStart()
    {
        if (isRunning)
        {
            if (GetTimeLeft() > 0)
            {
                Apply();
                StartCountdown();
            }
            else
            {
                End();
            }
        }
    }

    double GetTimeLeft()
    {
        // Negative once the boost has run out, including time spent while the game was closed.
        return (startedTime.AddSeconds(totalDuration) - DateTime.Now).TotalSeconds;
    }

    void Apply()
    {
        switch (type)
        {
            case BoosterType.Tap:
                TapManager.Instance.AddTapMultiplier(multiplier);
                break;
            case BoosterType.Speed:
                BallsManager.Instance.SetSpeedMultiplier(multiplier);
                break;
            case BoosterType.Revenue:
                ScoreManager.Instance.SetRevenueMultiplier(multiplier);
                break;
        }
        applied = true;
    }

    /// <summary>
    /// The revenue multiplier is saved too: boosters load before ScoreManager reads the saved one.
    /// </summary>
    void End()
    {
        isRunning = false;
        boosterStack = 0;
        switch (type)
        {
            case BoosterType.Tap:
                if (applied)
                {
                    TapManager.Instance.RemoveTapMultiplier(multiplier);
                }
                break;
            case BoosterType.Speed:
                // Speed and revenue are reset to 1 whether or not this session applied them, so an
                // expired saved boost still clears a leftover value.
                BallsManager.Instance.SetSpeedMultiplier(1);
                break;
            case BoosterType.Revenue:
                ScoreManager.Instance.SetRevenueMultiplier(1);
                PlayerData.SaveRevenueMultiplier(1);
                break;
        }
        applied = false;
        UpdateDescription();
    }

    void StartCountdown()
    {
        if (countdown != null)
        {
            // Only one countdown runs at a time; a restart picks up the new totalDuration.
            StopCoroutine(countdown);
        }
        countdown = StartCoroutine(Countdown());
    }

    IEnumerator Countdown()
    {
        UpdateLabel();
        double left = GetTimeLeft();
        while (left > 0)
        {
            // Rounded up, so 12.3 s left shows as 13.
            button.SetTimeLeft(BoosterManager.FormatSeconds((int)Math.Ceiling(left), false));
            yield return null;
            left = GetTimeLeft();
        }
        // Cleared before End, so a StopCountdown call after expiry finds nothing to pause.
        countdown = null;
        End();
    }
}
