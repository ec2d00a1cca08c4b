using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The panel of one upgrade: name, level, value, cost, a tinted icon and the buy button.
/// </summary>
public class UpgradeUI : MonoBehaviour
{
    [SerializeField] private Text nameText;
    [SerializeField] private Text levelText;
    [SerializeField] private Text valueText;
    [SerializeField] private Text costText;
    [SerializeField] private Image icon;
    [SerializeField] private Button buyButton;
    [SerializeField] private ButtonEvents buyEvents;

    public void SetHeader(string name, Color color)
    {
        nameText.text = name;
        icon.color = color;
    }

    public void AddBuyCallback(Func<bool> callback)
    {
        buyEvents.Callback += callback;
    }

    public void SetTexts(string level, string value, string cost, bool canBuy)
    {
        levelText.text = level;
        valueText.text = value;
        costText.text = cost;
        buyButton.interactable = canBuy;
    }
}
