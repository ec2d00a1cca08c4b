/*
 * Holds debug overrides for blocks. Text and colour settings go into Block's static fields, and
 * scroll speed goes into BlockScroller's. Sprite and scale are kept here and only sent through
 * events. Colour changes all end in OnDebugChange, and blocks repaint when they receive it. The
 * three-colour gradient is stored as keys at 0, 0.5 and 1, and each getter reads back one key
 * colour.
 */
using System;
using UnityEngine;

/// <summary>
/// Debug overrides for every block; colours live in Block's statics and blocks repaint on
/// OnDebugChange.
/// </summary>
public class DebugBlocksManager
{
    public event Action<Sprite> OnSpriteChange;
    public event Action<bool> OnTextChange;
    public event Action<float> OnScaleChange;
    public event Action OnDebugChange;

    private Sprite currentSprite = null;
    private float scale = 0;

    public DebugBlocksManager()
    {
        // Each new instance turns block text back on.
        Block.showText = true;

        // The gradient is static, so it is built with its default red-yellow-green keys only once,
        // however many managers are made.
        if (Block.overrideColorGradient == null)
        {
            Block.overrideColorGradient = new Gradient();
            SetGradient(Color.red, Color.yellow, Color.green);
        }
    }

    public float GetVerticalScrollingSpeed()
    {
        return BlockScroller.VerticalScrollingSpeed;
    }

    public void SetVerticalScrollingSpeed(float value)
    {
        // Written straight to the static; no event is raised, so scrolling picks it up on its next
        // read.
        BlockScroller.VerticalScrollingSpeed = value;
    }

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

    public bool GetShowText()
    {
        return Block.showText;
    }

    public void SetShowText(bool value)
    {
        Block.showText = value;
        if (OnTextChange != null)
            OnTextChange(value);
    }

    public float GetScale()
    {
        return scale;
    }

    public void SetScale(float value)
    {
        scale = value;
        if (OnScaleChange != null)
            OnScaleChange(scale);
    }

    public bool GetUseColor()
    {
        return Block.useColor;
    }

    public void SetUseColor(bool value)
    {
        Block.useColor = value;
        DebugChange();
    }

    public Color GetCurrentColor()
    {
        return Block.overrideColor;
    }

    public void SetColor(Color color)
    {
        Block.overrideColor = color;
        DebugChange();
    }

    public bool GetUseGradient()
    {
        return Block.useGradient;
    }

    public void SetUseGradient(bool value)
    {
        Block.useGradient = value;
        DebugChange();
    }

    public Color GetGradientLow()
    {
        // Evaluating exactly at a key's time returns that key's colour, so the three getters
        // round-trip what SetGradient stored.
        return Block.overrideColorGradient.Evaluate(0f);
    }

    public void SetGradientLow(Color color)
    {
        // Every setter rebuilds all three keys from the current colours, changing only one.
        SetGradient(color, GetGradientMid(), GetGradientHigh());
    }

    public Color GetGradientMid()
    {
        return Block.overrideColorGradient.Evaluate(0.5f);
    }

    public void SetGradientMid(Color color)
    {
        SetGradient(GetGradientLow(), color, GetGradientHigh());
    }

    public Color GetGradientHigh()
    {
        return Block.overrideColorGradient.Evaluate(1f);
    }

    public void SetGradientHigh(Color color)
    {
        SetGradient(GetGradientLow(), GetGradientMid(), color);
    }

    private void SetGradient(Color low, Color mid, Color high)
    {
        Block.overrideColorGradient.SetKeys(
            new GradientColorKey[]
            {
                new GradientColorKey(low, 0f),
                new GradientColorKey(mid, 0.5f),
                new GradientColorKey(high, 1f)
            },
            new GradientAlphaKey[]
            {
                new GradientAlphaKey(1f, 0f),
                new GradientAlphaKey(1f, 1f)
            });
        DebugChange();
    }

    private void DebugChange()
    {
        if (OnDebugChange != null)
            OnDebugChange();
    }
}
