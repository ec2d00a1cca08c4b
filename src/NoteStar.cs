/*
 * A rating star that shows a filled or empty sprite and forwards clicks to a callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class NoteStar : MonoBehaviour
{
    [SerializeField] private Button button;
    [SerializeField] private Image image;
    [SerializeField] private Sprite filledSprite;
    [SerializeField] private Sprite emptySprite;

    public void SetBtnCallback(Action callback)
    {
        // Each call adds another listener, so calling twice runs the callback twice per click.
        button.onClick.AddListener(() => callback());
    }

    public void SetStar(bool filled)
    {
        image.sprite = filled ? filledSprite : emptySprite;
    }
}
