using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The panel that shows the money earned while away, with its collect and double-collect buttons.
/// </summary>
public class PassiveGenerationUI : MonoBehaviour
{
    public static float AnimationDuration = 2.5f;
    public static float ButtonsDisplayDelay = 3.0f;

    [SerializeField] private Text rewardText;
    [SerializeField] private Text headerText;
    [SerializeField] private GameObject buttons;

    private string defaultHeader;

    public event Action OnCollectClickBtn, OnDoubleCollectClickBtn;

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public bool IsDisplayed()
    {
        return gameObject.activeSelf;
    }

    /// <summary>
    /// Counts the reward up from 0; the buttons show after ButtonsDisplayDelay from the start.
    /// </summary>
    public void SetRewardTextWithAnim(double amount)
    {
        HideButtons();
        StartCoroutine(RewardAnimation(amount));
    }

    IEnumerator RewardAnimation(double amount)
    {
        float seconds = 0;
        while (seconds < AnimationDuration || seconds < ButtonsDisplayDelay)
        {
            SetRewardText((amount * Mathf.Min(seconds / AnimationDuration, 1)).ToShortString());
            if (seconds >= ButtonsDisplayDelay)
            {
                buttons.SetActive(true);
            }
            yield return null;
            seconds += Time.deltaTime;
        }
        SetRewardText(amount.ToShortString());
        buttons.SetActive(true);
    }

    public void SetRewardText(string text)
    {
        rewardText.text = text;
    }

    /// <summary>
    /// The first call remembers the panel's own header for ResetHeader.
    /// </summary>
    public void SetHeader(string header)
    {
        if (defaultHeader == null)
        {
            defaultHeader = headerText.text;
        }
        headerText.text = header;
    }

    public void ResetHeader()
    {
        headerText.text = defaultHeader;
    }

    /// <summary>
    /// Also stops the count-up, so it neither shows the buttons again nor writes over the text.
    /// </summary>
    public void HideButtons()
    {
        StopAllCoroutines();
        buttons.SetActive(false);
    }

    public void CollectClick()
    {
        OnCollectClickBtn?.Invoke();
    }

    public void DoubleCollectClick()
    {
        OnDoubleCollectClickBtn?.Invoke();
    }
}
