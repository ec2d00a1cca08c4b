/*
 * Runs a tab bar where tabButtons[i] opens tabs[i], so the two arrays share indexes. Start hides
 * every panel, hooks each button to OpenTab and opens tab 0. OpenTab restyles the previous tab's
 * button as idle, shows the new panel, styles its button as current and raises OnTabOpen with the
 * index. The current tab's button is made non-interactable and every other button interactable, so
 * clicking the open tab does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class TabsManager : MonoBehaviour
{
    [SerializeField] private Button[] tabButtons;
    [SerializeField] private GameObject[] tabs;
    private int currentOpenedTab;

    [SerializeField] private Color inactiveButtonColor;
    [SerializeField] private Color inactiveTextColor;
    [SerializeField] private Color activeButtonColor;
    [SerializeField] private Color activeTextColor;
    public event System.Action<int> OnTabOpen;
    private void Start()
    {
        // Close all tabs
        CloseTabs();

        // Invoke the respectives functions when pressing the tabs and enable desired tab
        SetupBtnCallbacks();
        // currentOpenedTab still holds 0 here, so this first call closes tab 0 again before
        // opening it.
        OpenTab(0);
    }

    private void SetupBtnCallbacks()
    {
        // Buttons
        for (int i = 0; i < tabButtons.Length; i++)
        {
            // Copying i gives each lambda its own index instead of the loop's final value.
            int index = i;
            tabButtons[index].onClick.AddListener(() => OpenTab(index));
        }
    }

    private void CloseTabs()
    {
        // Close all tabs
        for (int i = 0; i < tabs.Length; i++)
        {
            CloseTab(i);
        }
    }
    private void CloseTab(int index)
    {
        tabs[index].SetActive(false);
        DisableButton(index);
    }

    private void DisableButton(int index)
    {
        Button btn = tabButtons[index];
        btn.interactable = true;
        btn.GetComponent<Image>().color = inactiveButtonColor;

        if (btn.GetComponentInChildren<Text>())
        {
            btn.GetComponentInChildren<Text>().color = inactiveTextColor;
        }
        else
        {
            // Without a Text child, the first child's Image is tinted instead, so such buttons
            // need an Image as child 0.
            btn.transform.GetChild(0).GetComponent<Image>().color = inactiveTextColor;
        }
    }

    public void EnableButton(int index)
    {
        Button btn = tabButtons[index];
        btn.interactable = false;
        btn.GetComponent<Image>().color = activeButtonColor;

        if (btn.GetComponentInChildren<Text>())
        {
            btn.GetComponentInChildren<Text>().color = activeTextColor;
        }
        else
        {
            btn.transform.GetChild(0).GetComponent<Image>().color = activeTextColor;
        }
    }

    private void OpenTab(int index)
    {
        // Close old tab
        CloseTab(currentOpenedTab);

        // Open new tab
        currentOpenedTab = index;
        tabs[currentOpenedTab].SetActive(true);
        EnableButton(currentOpenedTab);

        OnTabOpen?.Invoke(currentOpenedTab);
    }
}
