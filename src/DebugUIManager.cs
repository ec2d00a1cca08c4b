/*
 * Switches between a big gauge image and the two XP bars and tints the gauge. The chosen state is
 * kept in fields so it can be pushed onto a new scene's objects whenever Initialize runs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DebugUIManager
{
    private Image bigGaugeObj        = null;
    private GameObject xpBar         = null;
    private GameObject xpBarCollect  = null;

    private bool bigGauge = false;
    private Color bigGaugeColor = Color.white;

    public DebugUIManager()
    {
        SetBigGauge(false);
    }

    public void Initialize()
    {
        // Visibility goes first because that call is what looks the objects up again; the color
        // step only touches a gauge that was found.
        SetBigGauge(bigGauge);
        SetBigGaugeColor(bigGaugeColor);
    }

    public void SetBigGauge(bool enabled)
    {
        bigGauge = enabled;

        // Under Unity's overloaded equality, a reference destroyed by a scene change compares
        // equal to null, so this lookup reruns after each load. The XP bars are only looked up
        // together with the gauge.
        if (bigGaugeObj == null && GameObject.Find("BigGauge") != null)
        {
            bigGaugeObj = GameObject.Find("BigGauge").GetComponent<Image>();
            xpBar = GameObject.Find("XPBar");
            xpBarCollect = GameObject.Find("XPBarCollect");
        }

        if (bigGaugeObj != null)
            bigGaugeObj.gameObject.SetActive(bigGauge);

        if (xpBar != null)
            xpBar.SetActive(!bigGauge);
        if (xpBarCollect != null)
            xpBarCollect.SetActive(!bigGauge);
    }

    public bool GetBigGauge()
    {
        return bigGauge;
    }

    public Color GetBigGaugeColor()
    {
        return bigGaugeColor;
    }

    public void SetBigGaugeColor(Color color)
    {
        bigGaugeColor = color;

        if (bigGaugeObj != null)
            bigGaugeObj.color = bigGaugeColor;
    }
}
