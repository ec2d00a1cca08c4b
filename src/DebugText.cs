/*
 * Scrolling on-screen log that shows only the last k_MaxLines lines.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On-screen log keeping the last lines written with Log.
/// </summary>
public class DebugText : MonoBehaviour
{
    const int k_MaxLines = 10;

    public static DebugText Instance;

    [SerializeField] private Text text;

    private void Awake()
    {
        Instance = this;
    }

    public static void Log(string line)
    {
        if (Instance == null)
        {
            // With no DebugText in the scene, lines are dropped.
            return;
        }

        // An empty log takes the line as it is, so no leading blank line appears.
        string log = string.IsNullOrEmpty(Instance.text.text) ? line : Instance.text.text + "\n" + line;
        string[] lines = log.Split('\n');
        if (lines.Length > k_MaxLines)
        {
            log = string.Join("\n", lines, lines.Length - k_MaxLines, k_MaxLines);
        }
        Instance.text.text = log;
    }
}
