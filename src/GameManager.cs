/*
 * Starts the game by loading purchases, fetching ads, and restoring each manager's saved state,
 * then shows the passive reward. It saves all managers when the app quits or pauses and resets the
 * main managers on Restart.
 */
using UnityEngine;

public class GameManager : MonoBehaviour {

    public static GameManager Instance = null;

    [Header("Upgrade UI")]
    [SerializeField]
    private UpgradeUI UpgradeUIPrefab;
    [SerializeField]
    private Transform UpgradeParent;

    void Awake()
    {
        GameManager.Instance = this;
    }

    void Start()
    {

        // Purchases load first so the no-ads flag decides whether banners and interstitials are
        // fetched.
        InAppManager.LoadPurchases();

        AdManager.Instance.FetchAds(!InAppManager.HasPurchasedNoAds, !InAppManager.HasPurchasedNoAds);

        // Tap data loads before balls, because BallsManager's load ends with a refresh of the tap
        // UI.
        TapManager.Instance.LoadDataAndCreateUI(UpgradeUIPrefab, UpgradeParent);
        BallsManager.Instance.LoadDataAndCreateUI(UpgradeUIPrefab, UpgradeParent);
        BoosterManager.Instance.LoadData();
        ScoreManager.Instance.LoadData();
        LevelSystem.Instance.LoadData();
        // Runs last, after score and level data are loaded.
        PassiveGeneration.Instance.DisplayReward(true, true);
    }

    /// <summary>
    /// Booster state is not part of this reset.
    /// </summary>
    public void Restart()
    {
        TapManager.Instance.Restart();
        BallsManager.Instance.Restart();
        ScoreManager.Instance.Restart();
        LevelSystem.Instance.Restart();
    }

    void OnApplicationQuit()
    {
        SaveGame();
    }

    private void OnApplicationPause(bool paused)
    {
        // Saves on pause as well as on quit; no save is made when the app resumes.
        if(paused)
            SaveGame();
    }

    public void SaveGame()
    {
        ScoreManager.Instance.SaveData();
        BallsManager.Instance.SaveData();
        BoosterManager.Instance.SaveData();
        LevelSystem.Instance.SaveData();
        TapManager.Instance.SaveData();
        // Sends score, total score, and the current level plus one.
        MixpanelManager.Instance.SetPeople(ScoreManager.Instance.GetScore(), ScoreManager.Instance.GetTotalScore(), LevelSystem.Instance.GetCurrentLevel()+1);
    }




}
