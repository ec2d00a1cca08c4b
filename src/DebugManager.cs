/*
 * Creates the shared debug helper objects in Awake and exposes them through static fields for menu
 * code. It also offers static toggles and actions that act on scene objects, player preferences
 * and scene loading. On every scene load it has the UI helper reapply its stored gauge settings to
 * the new scene's objects.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DebugManager : MonoBehaviour
{
    /// <summary>
    /// These fields stay null until Awake assigns them, so anything that binds to them must run
    /// after it.
    /// </summary>
    public static DebugBallsManager     BallsManager;
    public static DebugBlocksManager    BlocksManager;
    public static DebugAdsManager       AdsManager;
    public static DebugCheatsManager    CheatsManager;
    public static DebugGameplayManager  GameplayManager;
    public static DebugUIManager        UIManager;

    private static bool bottomRepeat = false;
    private static bool accelerometer = false;

    private void Awake()
    {
        SceneManager.sceneLoaded += ResetManagers;

        BallsManager    = new DebugBallsManager();
        BlocksManager   = new DebugBlocksManager();
        AdsManager      = new DebugAdsManager();
        CheatsManager   = new DebugCheatsManager();
        GameplayManager = new DebugGameplayManager();
        UIManager       = new DebugUIManager();
    }

    private void ResetManagers(Scene scene, LoadSceneMode mode)
    {
        UIManager.Initialize();
    }

    public static void ResetData()
    {
        PlayerPrefs.DeleteAll();

        // Build index 0 is never reloaded here. Any later active scene is reloaded after the
        // preferences are wiped.
        if (SceneManager.GetActiveScene().buildIndex > 0)
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public static bool GetBottomRepeat()
    {
        return bottomRepeat;
    }

    public static void SetBottomRepeat(bool value)
    {
        bottomRepeat = value;

        // With bottom repeat on, the object found for "Bot" is hidden and the one found for
        // "Obstacles" is shown; off does the reverse. Either object is skipped if it is not found.
        GameObject go = Extensions.BetterFind("@Borders_New", "Bot");
        if (go)
            go.SetActive(!bottomRepeat);

        go = Extensions.BetterFind("GameObjects", "Obstacles");
        if (go)
            go.SetActive(bottomRepeat);
    }

    public static bool GetAccelerometer()
    {
        return accelerometer;
    }

    public static void SetAccelerometer(bool value)
    {
        accelerometer = value;

        // Turning the flag off leaves the gyroscope enabled.
        if (value && SystemInfo.supportsGyroscope)
            Input.gyro.enabled = true;
    }

    public static void Timewarp24()
    {
        GameManager.Instance.SaveGame();
        // Moves the stored last time 86400 seconds (24 hours) into the past before scene 1 is
        // loaded.
        PassiveGeneration.SetLastTimeAsNowPlusSeconds(-60 * 60 * 24);
        SceneManager.LoadScene(1);
    }
}
