/*
 * Lazily created singleton that sends Mixpanel events and profile properties for a sampled share
 * of installs. Construction resets and applies the A/B test settings and registers the test group
 * as a super property. It then draws two coin flips kept in PlayerPrefs: 1 % for profile tracking
 * and, for event tracking, a chance taken from the current A/B test. Each Track and Set method
 * returns at once when its flag is off, so an unsampled install sends nothing.
 */
using System;
using UnityEngine;
using mixpanel;

public class MixpanelManager
{
    // Singleton instance
    private static MixpanelManager _instance;

    /// <summary>
    /// Its presence marks that the first-launch event was sent; it is written only for installs
    /// sampled for event tracking.
    /// </summary>
    public static string MIXPANEL_KEY = "MIXPANEL_INIT";
    public static string ABTEST_KEY = "ABTEST_KEY";

    private const string AB_TEST_PROP = "AB test group";
    private const string APP_VERSION_CREATED_PROP = "App version created";

    private const string k_appVersionCreated = "Mixpanel_appVersionCreated";

    /// <summary>
    /// Stored draw results, 1 for tracked and 0 for not; once written, an install gives the same
    /// answer on every launch.
    /// </summary>
    private const string k_IsTracked = "Mixpanel_IsTracked";
    private const string k_IsTrackedEvent = "Mixpanel_IsTrackedEvent";

    // Track
    private bool isTrackedPeople;
    private bool isTrackedEvent;

    public MixpanelManager()
    {
        InitializeABTest();
        RegisterABTest();

        GenerateOrEnablePeopleTracking(0.01f);
        // Runs after InitializeABTest because the event-tracking chance is read from the test just
        // applied.
        GenerateOrEnableEventTracking(ABTestManager.Instance.GetEventTrackingChance(ABTestManager.Instance.GetCurrentABTestPercent()));

        // Needs both tracking flags already drawn, as the two calls above do.
        CreatePeopleFirstTime();
        TrackAppLaunched();
    }

    public static MixpanelManager Instance
    {
        get
        {
            // The first access constructs the instance, so it also runs the whole setup and sends
            // the launch event.
            if (_instance == null)
            {
                _instance = new MixpanelManager();
            }
            return _instance;
        }
        private set
        {
            _instance = value;
        }
    }

    public static void InitializeABTest(bool apply = true)
    {
        ABTestManager.Reset();

        // These fixed defaults are set before any A/B test is generated or applied.
        Misc.Preload.currentSceneBuildIndex = 1;
        PassiveGenerationUI.AnimationDuration = 2.5f;
        PassiveGenerationUI.ButtonsDisplayDelay = 3.0f;
        ScoreManager.UseTempScore = true;
        AdManager.SecondsBetweenFS = 30;

        //Apply a ABTest By Default
        if(apply && ABTestManager.Instance.GenerateOrApplyABTest())
        {
            GAManager.Instance.TrackAbTest(ABTestManager.Instance.GetCurrentABTestName());
        }
    }

    /// <summary>
    /// Forces construction of the singleton; the getter never returns null, so this returns true.
    /// </summary>
    public static bool Instantiate()
    {
        return Instance != null;
    }

    void RegisterABTest()
    {
        if(ABTestManager.Instance.HasABTest())
        {
            string abtest = ABTestManager.Instance.GetCurrentABTestName();
            Mixpanel.Register(AB_TEST_PROP, abtest);
        }
        else
        {
            // With no test, the super property is removed so events carry no group.
            Mixpanel.Unregister(AB_TEST_PROP);
        }
    }

    void GenerateOrEnablePeopleTracking(float percent)
    {
        isTrackedPeople = false;

        if(!PlayerPrefs.HasKey(k_IsTracked))
        {
            // Random.value lies in [0, 1], so a percent of 0.01 marks about one install in a
            // hundred.
            PlayerPrefs.SetInt(k_IsTracked, UnityEngine.Random.value <= percent ? 1 : 0);
        }

        isTrackedPeople = PlayerPrefs.GetInt(k_IsTracked) >= 1;
    }

    void GenerateOrEnableEventTracking(float percent)
    {
        isTrackedEvent = false;

        if (!PlayerPrefs.HasKey(k_IsTrackedEvent))
        {
            PlayerPrefs.SetInt(k_IsTrackedEvent, UnityEngine.Random.value <= percent ? 1 : 0);
        }

        isTrackedEvent = PlayerPrefs.GetInt(k_IsTrackedEvent) >= 1;
    }

    public void SetPeopleMute(bool muted)
    {
        if (!isTrackedPeople)
            return;

        Mixpanel.people.Set("Mute", muted);
    }

    public void SetPeopleScore(double score, double totalScore)
    {
        if (!isTrackedPeople)
            return;

        Mixpanel.people.Set("Score", score);
        Mixpanel.people.Set("Total score", totalScore);
    }

    public void SetPeopleLevel(int level)
    {
        if (!isTrackedPeople)
            return;

        Mixpanel.people.Set("Level", level);
    }

    public void SetPeople(double score, double totalScore, int level)
    {
        SetPeopleScore(score, totalScore);
        SetPeopleLevel(level);
    }

    public static bool IsFirstTimeAppLaunched()
    {
        return !PlayerPrefs.HasKey(MIXPANEL_KEY);
    }




    public void CreatePeopleFirstTime()
    {
        // For an install sampled for profiles but not for events the key is never written, so the
        // profile values are set again on each launch.
        if (IsFirstTimeAppLaunched())
        {
            if (isTrackedEvent)
            {
                PlayerPrefs.SetInt(MIXPANEL_KEY, 1);

                TrackFirstTimeAppLaunched();
            }

            if (isTrackedPeople)
            {
                Value values = new Value();

                values["App version"] = Application.version;
                values["Type"] = "Guest";
                // UTC time in a sortable ISO 8601 form without a zone suffix.
                values["$created"] = DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss");
                values["$first_name"] = "Anonymous";
                values["$last_name"] = SystemInfo.deviceUniqueIdentifier;

                if (ABTestManager.Instance.HasABTest())
                {
                    string abtest = ABTestManager.Instance.GetCurrentABTestName();
                    values[AB_TEST_PROP] = abtest;
                }

                Mixpanel.people.Set(values);
            }
        }
    }

    // Events
    public void TrackFirstTimeAppLaunched()
    {
        if (!isTrackedEvent)
        {
            return;
        }

        // Records the first launch's version both locally and as a super property sent with every
        // later event.
        PlayerPrefs.SetString(k_appVersionCreated, Application.version);
        Mixpanel.Register(APP_VERSION_CREATED_PROP, Application.version);

        Mixpanel.Track("First time app launched");
    }

    public void TrackAppLaunched()
    {
        if (!isTrackedEvent)
        {
            return;
        }

        Mixpanel.Track("App launched");
    }

    public void TrackLevelUp(int newLevel, double score, double totalScore)
    {
        if (!isTrackedEvent)
            return;

        // Event sampling gates this method, but the profile updates inside still check their own
        // flag.
        SetPeopleScore(score, totalScore);
        SetPeopleLevel(newLevel);

        Value values = new Value();
        values["Level"] = newLevel;
        values["Score"] = score;
        values["Total score"] = totalScore;
        Mixpanel.Track("Level up", values);
    }

    public void TrackNewBallUnlocked(string ballId, double score, double totalScore)
    {
        if (!isTrackedEvent)
            return;

        SetPeopleScore(score, totalScore);

        Value values = new Value();
        values["Ball id"] = ballId;
        values["Score"] = score;
        values["Total score"] = totalScore;
        Mixpanel.Track("New ball unlocked", values);
    }

    public void TrackPassiveGeneration(double currencyEarned, int secondsElapsed)
    {
        if (!isTrackedEvent)
            return;

        Value values = new Value();
        values["Currency earned"] = currencyEarned;
        values["Seconds elapsed"] = secondsElapsed;
        Mixpanel.Track("Passive generation", values);
    }

    public void TrackAdEvent(string adEvent, string source = "")
    {
        if (!isTrackedEvent)
            return;

        // A null or empty source sends the event without properties.
        if (source != null && source != String.Empty)
        {
            Value values = new Value();
            values["Ad Source"] = source;
            Mixpanel.Track(adEvent, values);
        }
        else
            Mixpanel.Track(adEvent);
    }

    public void TrackPurchase(string item)
    {
        if (!isTrackedEvent)
            return;

        Value values = new Value();
        values["Item purchased"] = item;
        Mixpanel.Track("Purchase", values);
    }

    public void TrackRestorePurchases()
    {
        if (!isTrackedEvent)
            return;

        Mixpanel.Track("Restore purchases");
    }
}
