// Stand-in for the GameAnalytics SDK (namespace GameAnalyticsSDK), a stand-in written from the
// callers in src/ and GameAnalytics' public docs: each event is written to the log, and that is all.
using UnityEngine;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static void NewDesignEvent(string eventName)
        {
            Debug.Log("GameAnalytics: NewDesignEvent " + eventName);
        }
    }
}
