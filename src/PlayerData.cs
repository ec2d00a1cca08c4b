/*
 * Reads and writes every piece of the player's progress in PlayerPrefs. Objects are stored as JSON
 * under their type name or a "Ball_" key. Doubles are stored as round-trip strings, and the
 * multiplier and tap level as ints. Each getter supplies a default when the key is missing.
 */
using System.Globalization;
using UnityEngine;

/// <summary>
/// The save, in PlayerPrefs: objects as JSON, doubles as invariant strings.
/// </summary>
public static class PlayerData
{
    const string k_Ball = "Ball_";
    const string k_Score = "Score";
    const string k_TotalScore = "TotalScore";
    const string k_TempScore = "TempScore";
    const string k_RevenueMultiplier = "RevenueMultiplier";
    const string k_TapLevel = "TapLevel";

    /// <summary>
    /// A locked ball (null) is saved empty and loads as null.
    /// </summary>
    public static void SaveBall(string id, BallSaveData data)
    {
        PlayerPrefs.SetString(k_Ball + id, data == null ? string.Empty : JsonUtility.ToJson(data));
    }

    public static BallSaveData GetBall(string id)
    {
        return Load<BallSaveData>(k_Ball + id);
    }

    public static void Save<T>(T data)
    {
        // Keyed by the type's short name, so LevelSystemData lands under "LevelSystemData". Two
        // types sharing a name would share one slot.
        PlayerPrefs.SetString(typeof(T).Name, JsonUtility.ToJson(data));
    }

    public static T Load<T>()
    {
        return Load<T>(typeof(T).Name);
    }

    private static T Load<T>(string key)
    {
        string json = PlayerPrefs.GetString(key, string.Empty);
        // A missing or empty entry gives default(T), which is null for classes, so a locked ball
        // loads as null.
        return json.Length == 0 ? default(T) : JsonUtility.FromJson<T>(json);
    }

    public static void SaveLevelSystemData(LevelSystemData data)
    {
        Save(data);
    }

    public static LevelSystemData GetLevelSystemData()
    {
        return Load<LevelSystemData>();
    }

    public static void SaveScore(double value)
    {
        SaveDouble(k_Score, value);
    }

    public static double GetScore()
    {
        return GetDouble(k_Score);
    }

    public static void SaveTotalScore(double value)
    {
        SaveDouble(k_TotalScore, value);
    }

    public static double GetTotalScore()
    {
        return GetDouble(k_TotalScore);
    }

    public static void SaveTempScore(double value)
    {
        SaveDouble(k_TempScore, value);
    }

    public static double GetTempScore()
    {
        return GetDouble(k_TempScore);
    }

    public static void SaveRevenueMultiplier(int value)
    {
        PlayerPrefs.SetInt(k_RevenueMultiplier, value);
    }

    public static int GetRevenueMultiplier()
    {
        // A missing key reads as a multiplier of 1, so revenue is unboosted.
        return PlayerPrefs.GetInt(k_RevenueMultiplier, 1);
    }

    public static void SaveTapLevel(int value)
    {
        PlayerPrefs.SetInt(k_TapLevel, value);
    }

    public static int GetTapLevel()
    {
        return PlayerPrefs.GetInt(k_TapLevel, 0);
    }

    private static void SaveDouble(string key, double value)
    {
        // "R" writes a string that parses back to the same double, and InvariantCulture keeps the
        // decimal point the same in any locale.
        PlayerPrefs.SetString(key, value.ToString("R", CultureInfo.InvariantCulture));
    }

    private static double GetDouble(string key)
    {
        // A missing key parses as 0. A stored value that is not a number makes Parse throw.
        return double.Parse(PlayerPrefs.GetString(key, "0"), CultureInfo.InvariantCulture);
    }
}
