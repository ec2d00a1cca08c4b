/*
 * Mute toggle whose state lives only in PlayerPrefs, so every button and IsMuted caller reads the
 * same value.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MuteButton : MonoBehaviour
{
    const string k_Muted = "Muted";

    public static event Action<bool> OnSoundChange;

    [SerializeField] private Image icon;
    [SerializeField] private Sprite soundOnSprite;
    [SerializeField] private Sprite soundOffSprite;

    public static bool IsMuted()
    {
        // A missing key reads as 0, so sound starts on.
        return PlayerPrefs.GetInt(k_Muted, 0) == 1;
    }

    private void Start()
    {
        UpdateIcon(IsMuted());
    }

    public void ToggleMute()
    {
        // The state is read from the prefs rather than a field, so several buttons stay in step.
        bool muted = !IsMuted();
        PlayerPrefs.SetInt(k_Muted, muted ? 1 : 0);
        UpdateIcon(muted);

        if (OnSoundChange != null)
        {
            OnSoundChange(muted);
        }
        MixpanelManager.Instance.SetPeopleMute(muted);
    }

    private void UpdateIcon(bool muted)
    {
        // Only this button's icon changes; other buttons show their state from their own Start.
        icon.sprite = muted ? soundOffSprite : soundOnSprite;
    }
}
