/*
 * Lazily created singleton that sends design events to GameAnalytics. Each method builds an event
 * ID from a fixed prefix and its argument, with colons separating the levels of the event name.
 */
using UnityEngine;

public class GAManager
{
    static GAManager _instance;
    public static GAManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GAManager();
            }
            return _instance;
        }
        private set
        {
            _instance = value;
        }
    }

    public void TrackAbTest(string abTestName)
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("AB Test:" + abTestName);
    }

    public void TrackLevelAchieved(int level)
    {
        // Example: level 3 gives the event "Level achieved:3_level_achieved".
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Level achieved:" + level + "_level_achieved");
    }

    public void TrackAdShown(string adType)
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Ad shown:" + adType);
    }
}
