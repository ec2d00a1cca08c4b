/*
 * Picks at most one A/B test per player, remembers it in PlayerPrefs, and applies that test's
 * setting change to static tuning values elsewhere in the game. The constructor looks up any saved
 * test name. GenerateOrApplyABTest draws a test only when no choice has been saved, then applies
 * it. The name and percent getters and GetEventTrackingChance describe the player's group so that
 * tracking can be thinned per group. Reset drops the instance, so the next Instance call reads the
 * saved choice again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Created on first use; the player's test is drawn once, stored under MixpanelManager.ABTEST_KEY
/// and applied on every launch. Players outside every test keep the defaults.
/// </summary>
public class ABTestManager
{
    /// <summary>
    /// Share of all players tracked in each group, whatever the group's size.
    /// </summary>
    const float k_TrackedShare = 0.05f;

    static ABTestManager _instance;
    public static ABTestManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ABTestManager();
            }
            return _instance;
        }
    }

    class ABTest
    {
        public string Name;
        public float Percent;
        public Action Apply;

        public ABTest(string name, float percent, Action apply)
        {
            Name = name;
            Percent = percent;
            Apply = apply;
        }
    }

    /// <summary>
    /// Each Percent is a slice of the [0,1] roll range. Together they cover 0.4, so the remaining
    /// 0.6 of players get no test.
    /// </summary>
    private List<ABTest> tests = new List<ABTest>
    {
        new ABTest("FS_45s", 0.1f, () => AdManager.SecondsBetweenFS = 45),
        new ABTest("NoTempScore", 0.1f, () => ScoreManager.UseTempScore = false),
        new ABTest("ShortRewardAnim", 0.1f, () => PassiveGenerationUI.AnimationDuration = 1.5f),
        new ABTest("FastRewardButtons", 0.1f, () => PassiveGenerationUI.ButtonsDisplayDelay = 1.5f),
    };

    private ABTest current;

    ABTestManager()
    {
        string name = PlayerPrefs.GetString(MixpanelManager.ABTEST_KEY, "");
        // A missing key reads as "", and "" or an unknown name matches no test, so current stays
        // null.
        current = tests.Find(test => test.Name == name);
    }

    public static void Reset()
    {
        _instance = null;
    }

    public bool GenerateOrApplyABTest()
    {
        if (!PlayerPrefs.HasKey(MixpanelManager.ABTEST_KEY))
        {
            // Slices are tried in order against a running sum. A roll of 0.25 misses FS_45s (sum
            // 0.1) and NoTempScore (sum 0.2), then lands in ShortRewardAnim (sum 0.3). Any roll of
            // 0.4 or more picks nothing.
            float roll = UnityEngine.Random.value;
            float sum = 0;
            current = null;
            foreach (ABTest test in tests)
            {
                sum += test.Percent;
                if (roll < sum)
                {
                    current = test;
                    break;
                }
            }
            // An empty name is saved for "no test", so HasKey stays true and the player is never
            // drawn again.
            PlayerPrefs.SetString(MixpanelManager.ABTEST_KEY, current != null ? current.Name : "");
        }

        if (current != null)
        {
            current.Apply();
        }
        return HasABTest();
    }

    public bool HasABTest()
    {
        return current != null;
    }

    public string GetCurrentABTestName()
    {
        return current != null ? current.Name : "";
    }

    public float GetCurrentABTestPercent()
    {
        if (current != null)
        {
            return current.Percent;
        }

        // The no-test group's share is whatever the tests leave: 1 - 0.4 = 0.6, up to float
        // rounding.
        float sum = 0;
        foreach (ABTest test in tests)
        {
            sum += test.Percent;
        }
        return 1 - sum;
    }

    public float GetEventTrackingChance(float percent)
    {
        if (percent <= 0)
        {
            return 1;
        }
        // Tracks a fixed 5% of all players per group. For a 0.1 group that is 0.05 / 0.1 = 0.5,
        // and for the 0.6 group it is about 0.083. Groups smaller than 0.05 clamp to 1.
        return Mathf.Clamp01(k_TrackedShare / percent);
    }
}
