/*
 * A purchasable stat level. Its current value and next cost are both derived from the level, and
 * an integer booster multiplier scales the value. Purchase is wired to the UI's buy button in
 * SetUpgradeUI. It spends score through ScoreManager, raises OnUpgradeBuy, raises the level and
 * refreshes the shown texts.
 */
using System;
using UnityEngine;

/// <summary>
/// A level bought with score: value and cost grow geometrically with the level, and -1 means locked.
/// </summary>
[Serializable]
public class Upgrade
{
    public string Id;

    [SerializeField]
    private double baseValue;
    [SerializeField]
    private double valueMultiplier;
    [SerializeField]
    private double baseCost;
    [SerializeField]
    private double costMultiplier;
    [SerializeField]
    private int level;

    /// <summary>
    /// Not serialized, so booster multipliers are lost when saved and rebuilt by the boosters.
    /// </summary>
    private int multiplier = 1;
    private UpgradeUI ui;

    public event Action OnUpgradeBuy;

    public int GetCurrentLevel()
    {
        return level;
    }

    public void SetLevel(int value)
    {
        level = value;
    }

    public double GetCurrentValue()
    {
        if (level == -1)
        {
            return 0;
        }
        // With base 1, value multiplier 2, level 3 and booster 2, the value is 1 × 2³ × 2 = 16.
        return baseValue * Math.Pow(valueMultiplier, level) * multiplier;
    }

    private double GetCost()
    {
        // Prices the next level. A locked upgrade (level -1) costs baseCost × m⁰ = baseCost to
        // unlock, and level 0 costs baseCost × m.
        return baseCost * Math.Pow(costMultiplier, level + 1);
    }

    public void AddMultiplier(int value)
    {
        multiplier *= value;
    }

    public void RemoveMultiplier(int value)
    {
        // Integer division exactly undoes a matching AddMultiplier.
        multiplier /= value;
    }

    public void SetUpgradeUI(GameObject owner, UpgradeUI ui, Color color)
    {
        this.ui = ui;
        ui.SetHeader(owner.name, color);
        ui.AddBuyCallback(Purchase);
        RefreshUpgradeText();
    }

    /// <summary>
    /// OnUpgradeBuy is raised before the level goes up, so a locked ball still reads -1 there.
    /// </summary>
    private bool Purchase()
    {
        double cost = GetCost();
        if (ScoreManager.Instance.GetScore() >= cost)
        {
            ScoreManager.Instance.RemoveScore(cost);
            if (OnUpgradeBuy != null)
            {
                OnUpgradeBuy();
            }
            level++;
            UpdateUI();
            return true;
        }
        // Not enough score leaves score, level and UI unchanged.
        return false;
    }

    public void UpdateUI()
    {
        RefreshUpgradeText();
    }

    public void RefreshUpgradeText()
    {
        if (ui == null)
        {
            return;
        }
        double cost = GetCost();
        // Shows the level counting from 1, so level 0 reads "Lv 1".
        string levelText = level == -1 ? "Locked" : "Lv " + (level + 1);
        // The last argument tells the UI whether the current score covers the next cost.
        ui.SetTexts(levelText, GetCurrentValue().ToShortString(), cost.ToShortString(), ScoreManager.Instance.GetScore() >= cost);
    }
}
