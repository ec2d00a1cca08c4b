/*
 * Holds debug overrides for how balls look and behave, and raises an event for every change so
 * live balls can follow along. Each setter stores its value first and then raises its event. The
 * getters give the current value to balls that read it on start. AddBall clones a ball from
 * BallsManager's group outside the normal ball bookkeeping.
 */
using System;
using UnityEngine;

/// <summary>
/// Debug overrides for every ball; balls read them in Start and follow the events afterwards.
/// </summary>
public class DebugBallsManager
{
    public event Action<Sprite> OnSpriteChange;
    public event Action<Color> OnColorChange;
    public event Action<bool> OnGravityChange;
    public event Action<bool> OnTrailChange;
    public event Action<float, bool> OnScaleChange;

    private Sprite currentSprite = null;
    private Color currentColor = Color.clear;
    private bool gravity = false;
    private bool useTrail = false;
    /// <summary>
    /// Starts at 0 and stays 0 until SetScale is called.
    /// </summary>
    private float scale = 0;
    private bool globalScale = false;

    public Sprite GetCurrentSprite()
    {
        return currentSprite;
    }

    public void SetSprite(Sprite sprite)
    {
        currentSprite = sprite;
        if (OnSpriteChange != null)
            OnSpriteChange(currentSprite);
    }

    public Color GetCurrentColor()
    {
        return currentColor;
    }

    public void SetColor(Color color)
    {
        currentColor = color;
        if (OnColorChange != null)
            OnColorChange(currentColor);
    }

    public bool GetGravity()
    {
        return gravity;
    }

    public void SetGravity(bool value)
    {
        gravity = value;
        if (OnGravityChange != null)
            OnGravityChange(gravity);
    }

    public bool GetUseTrail()
    {
        return useTrail;
    }

    public void SetUseTrail(bool value)
    {
        useTrail = value;
        if (OnTrailChange != null)
            OnTrailChange(useTrail);
    }

    public float GetScale()
    {
        return scale;
    }

    public void SetScale(float value)
    {
        scale = value;
        // The scale event always carries both scale and globalScale, so changing either one
        // resends the pair.
        if (OnScaleChange != null)
            OnScaleChange(scale, globalScale);
    }

    public bool GetGlobalScale()
    {
        return globalScale;
    }

    public void SetGlobalScale(bool value)
    {
        globalScale = value;
        if (OnScaleChange != null)
            OnScaleChange(scale, globalScale);
    }

    /// <summary>
    /// The copy is not in BallsManager's list, so it is neither saved nor boosted.
    /// </summary>
    public void AddBall()
    {
        GameObject group = BallsManager.Instance.BallsGroup;
        // Clones the first Ball found under the group, which needs at least one active ball there.
        Ball ball = UnityEngine.Object.Instantiate(group.GetComponentInChildren<Ball>(), group.transform);
        // The clone gets a dynamic body and an enabled tracker whatever state the template was in.
        ball.GetComponent<Rigidbody2D>().isKinematic = false;
        ball.GetComponent<BallTracker>().enabled = true;
        ball.LoadFakeSave();
    }
}
