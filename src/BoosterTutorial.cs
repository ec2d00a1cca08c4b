/*
 * Highlights the booster button once and then retires itself. While enabled it listens to the
 * level system and the tabs manager. The level-2 completion event swaps the button's sprite and
 * colours, and opening tab 1 styles that tab's button as active, stores a PlayerPrefs flag and
 * destroys this component. Awake destroys the component at once when the flag already exists, so
 * the tutorial does not run again once seen.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoosterTutorial : MonoBehaviour
{
    [SerializeField] private Image boosterButton;
    [SerializeField] private Text boosterText;
    [SerializeField] private GameObject tutorialPosition;
    [SerializeField] private Color textColor;
    [SerializeField] private Color buttonColor;
    [SerializeField] private Sprite buttonImage;
    [SerializeField] private LevelSystem levelSystem;
    [SerializeField] private TabsManager tabsManager;

    private const string k_BoosterTutorialWatched = "BoosterTutorialWatched";

    private void Awake()
    {
        if(HasWatchedBoosterTutorial())
        {
            Destroy(this);
        }
    }

    private void OnEnable()
    {
        levelSystem.OnLevelComplete += MakeBoosterButtonGlow;
        tabsManager.OnTabOpen += RemoveBoosterGlow;
    }

    private void OnDisable()
    {
        levelSystem.OnLevelComplete -= MakeBoosterButtonGlow;
        tabsManager.OnTabOpen -= RemoveBoosterGlow;
    }

    void SetBoosterTutorialWatched()
    {
        // Only the key's presence is checked, so the stored "true" value itself is never read.
        PlayerPrefs.SetString(k_BoosterTutorialWatched, "true");
    }

    public bool HasWatchedBoosterTutorial()
    {
        return PlayerPrefs.HasKey(k_BoosterTutorialWatched);
    }

    private void RemoveBoosterGlow(int tab)
    {
        if(tab != 1)
        {
            return;
        }

        tabsManager.EnableButton(tab);
        DisplayBoosterTutorial();
    }

    private void MakeBoosterButtonGlow(int level)
    {
        if (level != 2)
        {
            return;
        }

        boosterButton.sprite = buttonImage;
        boosterButton.color = buttonColor;
        boosterText.color = textColor;
    }

    private void DisplayBoosterTutorial()
    {
        SetBoosterTutorialWatched();
        Destroy(this);
    }
}
