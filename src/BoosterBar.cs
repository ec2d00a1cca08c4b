/*
 * Shows or hides a booster bar by setting its canvas group's alpha, and writes a preformatted time
 * string into its label. Awake starts it hidden.
 */
using UnityEngine;
using UnityEngine.UI;
#pragma warning disable CS0618 // Type or member is obsolete
[System.Obsolete]
public class BoosterBar : MonoBehaviour
{
    [SerializeField] private CanvasGroup group;
    [SerializeField] private Text text;
    private DG.Tweening.Tween tween;

    private void Awake()
    {
        SetVisible(false);
    }

    public void SetVisible(bool visible)
    {
        group.alpha = visible ? 1 : 0;
    }

    public void SetTimeLeft(string time)
    {
        text.text = time;
    }
}
#pragma warning restore CS0618 // Type or member is obsolete
