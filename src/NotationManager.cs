/*
 * Shows a star-rating prompt a set number of seconds after a start time stored in PlayerPrefs on
 * the first launch. Awake hides the panel, then either starts a per-second timer or, if the time
 * has already passed, schedules the prompt five seconds later. Showing the prompt marks the user
 * as rated, so the timer does not start on later launches. A tap on a star schedules a click one
 * second later: four or more stars open the store link, fewer show a notice that hides the panel
 * after two seconds.
 */
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class NotationManager : MonoBehaviour {

    public static NotationManager Instance;

	[SerializeField]
	string appStoreLink = "http://itunes.apple.com/app/id{ID}?mt=8";
    [SerializeField]
    string playStoreLink = "https://play.google.com/store/apps/details?id=com.example.idleballs";
    [SerializeField]
    int secondsBeforeDisplay = 86400;

    [SerializeField]
    bool isEnabled = false;
    [SerializeField]
    NoteStar[] noteStars;
    [SerializeField]
    GameObject[] noteObjects;
    [SerializeField]
    GameObject[] badNoteObjects;

    const string k_NotationTimer = "NotationTimer";
    const string k_alreadyRated = "HasAlreadyRated";

    DateTime notationTimer;
    CanvasGroup canvasGroup;

    /// <summary>
    /// One-based rating: 0 before any tap, star index + 1 after one.
    /// </summary>
    int selectedNote;

	void Awake () {
        // Only an enabled component becomes Instance; without it DisplayMenu does nothing even
        // though the timer still runs.
        if (isEnabled)
            Instance = this;

        canvasGroup = GetComponent<CanvasGroup>();
        HideMenu();
        StartTimer();
    }

    void Start()
    {
        for (int i = 0; i < noteStars.Length; i++)
        {
            // Copy of i for the lambda, so each star reports its own index rather than the loop's
            // final value.
            int index = i;
            noteStars[i].SetBtnCallback(() => { SelectStar(index); });
            noteStars[i].SetStar(false);
        }
    }

    void StartTimer()
    {
        if (!PlayerPrefs.HasKey(k_alreadyRated))
        {
            if (!PlayerPrefs.HasKey(k_NotationTimer))
            {
                notationTimer = DateTime.Now;
                // Stored and read back in the invariant culture, so a change of the device's culture
                // between runs still reads it.
                PlayerPrefs.SetString(k_NotationTimer, notationTimer.ToString(CultureInfo.InvariantCulture));
            }
            else
                notationTimer = DateTime.Parse(PlayerPrefs.GetString(k_NotationTimer), CultureInfo.InvariantCulture);

            if (HasTimerExpired())
                Invoke("DisplayMenuDelay", 5);
            else
                StartCoroutine(Timer());
        }
    }

    IEnumerator Timer()
    {
        while (!HasTimerExpired())
        {
            yield return new WaitForSeconds(1f);
        }

        DisplayMenu();
    }

    double GetSecondsElapsed()
    {
        // DateTime.Now is local time, as was the stored start time.
        return (DateTime.Now - notationTimer).TotalSeconds;
    }

    bool HasTimerExpired()
    {
        return GetSecondsElapsed() >= secondsBeforeDisplay;
    }

    void DisplayMenuDelay()
    {
        DisplayMenu();
    }

    public static void DisplayMenu()
    {
        if (Instance != null)
        {
            Instance.ShowMenu();
            // Marked as rated when shown, not when a star is chosen, so closing the prompt also
            // stops it on later launches.
            PlayerPrefs.SetInt(k_alreadyRated, 1);
        }
    }

    void SetupMenu()
    {
        foreach (GameObject obj in noteObjects)
        {
            obj.SetActive(true);
        }

        foreach (GameObject obj in badNoteObjects)
        {
            obj.SetActive(false);
        }
    }

    public void ShowMenu()
    {
        SetupMenu();
        canvasGroup.alpha = 1f;
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;
    }

    public void HideMenu()
    {
        canvasGroup.alpha = 0f;
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
    }

    public void SelectStar(int index)
    {
        for (int i = 0; i < noteStars.Length; i++)
        {
            noteStars[i].SetStar(false);
        }

        // Lights stars 0 to index; index 2 lights three stars and gives a rating of 3.
        for (int i = 0; i <= index; i++)
        {
            noteStars[i].SetStar(true);
        }

        selectedNote = index + 1;

        // A later tap within the second replaces the pending click, so the rating is acted on once.
        CancelInvoke("ButtonClick");
        if (selectedNote >= 1)
            Invoke("ButtonClick", 1f);
    }

    void ShowBadNoteNotice()
    {
        foreach (GameObject obj in noteObjects)
        {
            obj.SetActive(false);
        }

        foreach (GameObject obj in badNoteObjects)
        {
            obj.SetActive(true);
        }

        Invoke("HideMenu", 2f);
    }

    public void ShowGoodNoteNotice()
    {
        Application.OpenURL(playStoreLink);
        HideMenu();
    }

    public void ButtonClick()
    {
        // Four and five stars go to the store; one to three get the notice.
        if (selectedNote >= 4)
            ShowGoodNoteNotice();
        else
            ShowBadNoteNotice();
    }
}
