/*
 * Controls boosters that a player earns by watching rewarded videos. WatchRV shows a video after a
 * short delay, pauses every booster countdown, and registers a one-shot reward that increases the
 * chosen booster. When the video closes, each booster is pushed back by the time spent in the ad,
 * and all buttons stay inactive until another video is ready. Booster state is saved and loaded as
 * BoostersData, and static helpers format second counts for display.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class BoosterManager : MonoBehaviour
{

    public static BoosterManager Instance = null;

    [SerializeField]
    private List<Booster> boosters;

    private AdManager adManager;

    /// <summary>
    /// Set when a video is requested and read on close to measure how long the ad took.
    /// </summary>
    private DateTime rvStartedTime;

    /// <summary>
    /// Non-null while a watch request is pending, which blocks repeated taps.
    /// </summary>
    private Coroutine delayCoroutine;

    private Coroutine availabilityCoroutine;

    void Awake()
    {
        BoosterManager.Instance = this;
    }

    void Start()
    {

        // Run in Start rather than Awake, so AdManager has already set itself up in its own Awake.
        adManager = FindObjectOfType<AdManager>();
        adManager.OnRewardedClosedCallback += OnRVClosed;

        foreach (Booster b in boosters)
        {
            b.UpdateDescription();
        }

        UpdateButtonsAvailability();

    }

    public Booster GetBooster(int index)
    {
        // Wraps the index, so 5 with three boosters returns boosters[2].
        return boosters[index % boosters.Count];
    }

    void UpdateButtonsAvailability()
    {
        // At most one availability check runs at a time; later calls are ignored while one is
        // active.
        if (availabilityCoroutine == null)
        {
            availabilityCoroutine = StartCoroutine(WaitForRVAvailable());
        }
    }

    IEnumerator WaitForRVAvailable()
    {
        foreach (Booster b in boosters)
        {
            b.SetInactive();
        }
        // Waits one frame before polling, then checks readiness every frame until a video is
        // loaded.
        yield return null;
        while (!adManager.HasRewardedVideoReady())
        {
            yield return null;
        }
        foreach (Booster b in boosters)
        {
            b.SetActive();
        }
        // Cleared so a later close can start a new wait.
        availabilityCoroutine = null;
    }

    void DelayBoosters()
    {
        DateTime finished = DateTime.Now;
        foreach (Booster b in boosters)
        {
            // Example: a video started at 10:00:00 and closed at 10:00:35 adds 35 seconds to each
            // booster, offsetting the paused countdowns.
            b.AddSeconds((finished - rvStartedTime).TotalSeconds);
        }
    }

    void StopCountdowns()
    {
        foreach (Booster b in boosters)
        {
            b.StopCountdown();
        }
    }

    public IEnumerator WatchRVDelay(Booster booster)
    {
        // The 0.1 second wait happens before the countdowns stop and the ad is requested.
        yield return new WaitForSeconds(0.1f);
        if (adManager != null)
        {
            rvStartedTime = DateTime.Now;
            StopCountdowns();
            // The reward action is set before showing, so the reward event can only reach this
            // booster.
            adManager.SetCurrentRewardedCallback(() => 
            {
                OnRVWatched(booster);
            });
            adManager.ShowRewardedVideo(booster.Source);
        }
        // Cleared even when no AdManager was found, so the next tap can try again.
        delayCoroutine = null;
    }

    void OnRVWatchedTest()
    {
        OnRVClosed();
        OnRVWatched(currentBoosterTest);
    }

    /// <summary>
    /// Runs on every close, whether or not a reward was granted.
    /// </summary>
    void OnRVClosed()
    {
        DelayBoosters();
        UpdateButtonsAvailability();
    }

    void OnRVWatched(Booster booster)
    {
        booster.IncreaseBooster();
    }

    Booster currentBoosterTest;

    public void WatchRV(Booster booster)
    {
        if (delayCoroutine == null)
        {
            delayCoroutine = StartCoroutine(WatchRVDelay(booster));
        }
    }

    public BoostersData GetBoostersData()
    {
        var data = new BoostersData();
        foreach (var booster in boosters)
        {
            data.Data.Add(booster.GetData());
        }
        return data;
    }

    public void SaveData()
    {
        PlayerData.Save<BoostersData>(GetBoostersData());
    }

    public void LoadData()
    {
        // Nothing is loaded or started when no saved data exists.
        var data = PlayerData.Load<BoostersData>();
        if (data != null)
        {
            foreach (var booster in boosters)
            {
                var boosterSave = data.GetDataById(booster.Id);
                if (boosterSave != null)
                {
                    booster.Load(boosterSave);
                }
            }
            // Boosters start only after every booster has loaded its save.
            foreach (var booster in boosters)
            {
                booster.TryStart();
            }
        }
    }

    /// <summary>
    /// Compact form with only the non-zero parts. Example: 3725 gives "1h2m5s", 3600 gives "1h",
    /// and 0 gives "0s".
    /// </summary>
    public static string FormatHours(int seconds)
    {
        string timerText = string.Empty;

        int hours = seconds / 3600;
        seconds -= hours * 3600;
        int minutes = seconds / 60;
        seconds -= minutes * 60;

        if (hours > 0) timerText += hours + "h";
        if (minutes > 0) timerText += minutes + "m";
        if (seconds > 0) timerText += seconds + "s";

        if (timerText == string.Empty) return "0s";

        return timerText;
    }

    /// <summary>
    /// Zero-padded clock form. Example: 3725 gives "01:02:05" with hours; without hours, minutes
    /// are not reduced, so it gives "62:05".
    /// </summary>
    public static string FormatSeconds(int seconds, bool showHours)
    {
        string timerText = string.Empty;

        int hours = seconds / 3600;
        if (showHours)
        {
            seconds -= hours * 3600;
            if (hours < 10) timerText += "0";
            timerText += hours + ":";
        }
        int minutes = seconds / 60;
        seconds -= minutes * 60;
        // Add leading 0 for minutes/seconds < 10
        if (minutes < 10) timerText += "0";
        timerText += minutes + ":";

        if (seconds < 10) timerText += "0";
        timerText += seconds;

        return timerText;
    }

}

/// <summary>
/// Serializable wrapper for all booster records, written and read through PlayerData.
/// </summary>
[Serializable]
public class BoostersData
{
    public List<BoosterData> Data;

    public BoostersData()
    {
        Data = new List<BoosterData>();
    }

    /// <summary>
    /// Returns the first record with a matching Id, or null, in which case that booster keeps its
    /// current state.
    /// </summary>
    public BoosterData GetDataById(string id)
    {
        foreach (var d in Data)
        {
            if (d.Id == id)
            {
                return d; 
            }
        }
        return null;
    }
}


[Serializable]
public class BoosterData
{
    public string Id;
    public bool IsBoosterRunning;
    public int BoosterStack;
    /// <summary>
    /// The start time is kept as a string so the record stays serializable.
    /// </summary>
    public string BoosterStartedTime;
    public int BoosterTotalDuration;
}
