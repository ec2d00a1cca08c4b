/*
 * Treats all Ball components under BallsGroup as one group and applies each operation to every
 * ball. At startup GameManager calls LoadDataAndCreateUI, which restores each ball by its upgrade
 * Id, builds one upgrade panel per ball, and marks power as loaded. Other calls change
 * multipliers, sum power, save, or reset all balls and refresh the shared UI.
 */
using UnityEngine;
using DG.Tweening;

public class BallsManager : MonoBehaviour
{
    public static BallsManager Instance = null;

    public GameObject BallsGroup;

    private Ball[] balls;

    private bool _ballsHaveBeenLoaded;

    void Awake()
    {
        BallsManager.Instance = this;
        // Without includeInactive, Unity skips inactive children, so balls inactive at Awake are
        // never managed.
        balls = BallsGroup.GetComponentsInChildren<Ball>();
        _ballsHaveBeenLoaded = false;
    }

    public void SaveData()
    {
        foreach (Ball ball in balls)
        {
            PlayerData.SaveBall(ball.Upgrade.Id, ball.GetData());
        }
    }

    /// <summary>
    /// Passes the same multiplier to every ball's upgrade. RemovePowerMultiplier is the matching
    /// call to undo it.
    /// </summary>
    public void AddPowerMultiplier(int mult)
    {
        foreach (Ball ball in balls)
        {
            ball.Upgrade.AddMultiplier(mult);
        }
    }

    public void RemovePowerMultiplier(int mult)
    {
        foreach (Ball ball in balls)
        {
            ball.Upgrade.RemoveMultiplier(mult);
        }
    }

    public void SetSpeedMultiplier(int mult)
    {
        foreach (Ball ball in balls)
        {
            ball.SetSpeedMultiplier(mult);
        }
    }

    /// <summary>
    /// Example: balls with current values 10 and 2.5 give a total power of 12.5.
    /// </summary>
    public double GetTotalPower()
    {
        double power = 0;
        foreach (Ball ball in balls)
        {
            power += ball.Upgrade.GetCurrentValue();
        }
        return power;
    }

    /// <summary>
    /// False until LoadDataAndCreateUI finishes, so callers can tell that the saved ball values are
    /// not yet applied.
    /// </summary>
    public bool HasLoadedPower()
    {
        return _ballsHaveBeenLoaded;
    }

    //Called at start from game manager
    public void LoadDataAndCreateUI(UpgradeUI UpgradeUIPrefab, Transform UpgradeParent)
    {
        foreach (Ball ball in balls)
        {
            ball.LoadSave(PlayerData.GetBall(ball.Upgrade.Id));
            CreateUpgradeUIFor(ball, UpgradeUIPrefab, UpgradeParent);
        }
        // Set before UpdateUI so anything it refreshes already sees the data as loaded.
        _ballsHaveBeenLoaded = true;
        UpdateUI();
    }

    public void Restart()
    {
        foreach (Ball ball in balls)
        {
            // A null save resets each ball, and each upgrade UI is refreshed right away.
            ball.LoadSave(null);
            ball.Upgrade.UpdateUI();
        }
        UpdateUI();
    }

    private void CreateUpgradeUIFor(Ball ball, UpgradeUI UpgradeUIPrefab, Transform UpgradeParent)
    {
        var upgradeUI = Instantiate(UpgradeUIPrefab);
        // Passing false keeps the prefab's local layout instead of preserving its world position
        // under the new parent.
        upgradeUI.transform.SetParent(UpgradeParent, false);
        ball.Upgrade.SetUpgradeUI(ball.gameObject, upgradeUI, ball.GetSpriteColor());
    }

    public void UpdateUI()
    {
        // Refreshes tap UI first, then each ball's upgrade text.
        TapManager.Instance.UpdateUI();
        foreach (Ball ball in balls)
        {
            ball.Upgrade.RefreshUpgradeText();
        }
    }
}
