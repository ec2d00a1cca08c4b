/*
 * Turns press-and-hold on a UI element into repeated Callback calls that speed up the longer the
 * press lasts. Pointer down starts a coroutine that runs while the left mouse button stays down
 * and the pointer stays inside the RectTransform's world rectangle. Each pass calls Callback,
 * plays the sound when it returns true, then waits before the next call. Pointer up does nothing
 * itself; the loop ends at its next check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonEvents : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField] private RectTransform rect;
    [SerializeField] private AudioClip callbackSound;
    private AudioSource _audioSource;
    /// <summary>
    /// With several subscribers, only the last handler's return value decides whether the sound
    /// plays.
    /// </summary>
    public event Func<bool> Callback;
    private Coroutine pressCoroutine;

    void Start()
    {
        _audioSource = gameObject.AddComponent<AudioSource>();
        MuteButton.OnSoundChange += ToggleSound;
        if (MuteButton.IsMuted())
        {
            _audioSource.volume = 0;
        }
    }

    private void OnDestroy()
    {
        MuteButton.OnSoundChange -= ToggleSound;
    }

    void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
    {
        StartPress();
    }

    void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
    {
        
    }

    private void StartPress()
    {
        StopPress();
        // Any earlier loop is stopped first, so only one repeat loop runs at a time.
        pressCoroutine = StartCoroutine(Pressing());
    }

    private void StopPress()
    {
        if (pressCoroutine != null)
        {
            StopCoroutine(pressCoroutine);
        }
    }

    Rect GetRect()
    {
        Vector3[] corners = new Vector3[4];
        rect.GetWorldCorners(corners);
        float xMin = corners[0].x;
        float yMin = corners[0].y;
        // GetWorldCorners lists bottom-left, top-left, top-right, bottom-right, so corners 0 to 3
        // give the width and corners 3 to 2 give the height.
        float width = corners[3].x - corners[0].x;
        float height = corners[2].y - corners[3].y;
        return new Rect(xMin, yMin, width, height);
    }
    
    private bool IsInBounds(Vector2 point)
    {
        return GetRect().Contains(point);
    }

    void ToggleSound(bool muted)
    {
        if (_audioSource == null)
        {
            return;
        }

        if (muted)
        {
            _audioSource.volume = 0;
        }
        else
        {
            _audioSource.volume = 1;
        }
    }

    private IEnumerator Pressing()
    {
        int index = 0;
        float[] durations = { 0.5f, 0.25f, 0.1f, 0f };
        
        while (Input.GetMouseButton(0) && IsInBounds(Input.mousePosition))
        {
            if (Callback())
            {
                if (_audioSource != null)
                {
                    _audioSource.PlayOneShot(callbackSound);
                }
            }

            // Real-time waits ignore Time.timeScale. Holding makes calls at about 0, 0.5, 0.75 and
            // 0.85 s, then once per frame, because the index stays on the final 0 entry.
            yield return new WaitForSecondsRealtime(durations[index]);

            index++;
            if (index >= durations.Length)
            {
                index = durations.Length - 1;
            }
        }
    }
}
