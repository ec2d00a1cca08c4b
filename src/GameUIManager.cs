/*
 * Screen-wide text and fill setters for the main game view, reached through a static Instance.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main screen: level, score, temp score, reward text, the level progress fills and the
/// collect button.
/// </summary>
public class GameUIManager : MonoBehaviour
{
    public static GameUIManager Instance;

    [SerializeField] private Text levelText;
    [SerializeField] private Text scoreText;
    [SerializeField] private Text tempScoreText;
    [SerializeField] private Text rewardText;
    [SerializeField] private Image progressBar;
    [SerializeField] private Image bigGauge;
    [SerializeField] private Button collectButton;

    private void Awake()
    {
        // The last instance to wake becomes the one all callers write to.
        Instance = this;
    }

    public void SetLevelText(string text)
    {
        levelText.text = text;
    }

    public void SetProgress(float progress)
    {
        // Both fills show the same progress value, expected to be a fraction from 0 to 1.
        progressBar.fillAmount = progress;
        bigGauge.fillAmount = progress;
    }

    public void SetScoreText(string text)
    {
        scoreText.text = text;
    }

    public void SetTempScoreText(string text)
    {
        tempScoreText.text = text;
    }

    public void SetRewardText(string text)
    {
        rewardText.text = text;
    }

    public void SetCollectButton(bool interactable)
    {
        // Only turns interaction on or off; the button stays visible.
        collectButton.interactable = interactable;
    }
}
