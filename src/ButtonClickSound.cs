/*
 * Plays a click sound through an AudioSource it adds at Start, and can hook PlaySound to the
 * sibling Button's onClick. It mutes or restores that source as MuteButton reports changes.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ButtonClickSound : MonoBehaviour
{
    public AudioClip ClickSound;
    private AudioSource _audioSource;
    public bool AddListener = true;
    void Start()
    {
        if (AddListener)
        {
            GetComponent<Button>().onClick.AddListener(PlaySound);
        }
        _audioSource = gameObject.AddComponent<AudioSource>();
        if (MuteButton.IsMuted())
        {
            _audioSource.volume = 0;
        }
    }

    private void Awake()
    {
        // Subscribes for the button's whole life, so a hidden button follows mute changes too.
        MuteButton.OnSoundChange += ToggleSound;
    }

    private void OnDestroy()
    {
        MuteButton.OnSoundChange -= ToggleSound;
    }

    void ToggleSound(bool muted)
    {
        // Awake subscribes before Start creates the source, so a change reported in between has to
        // be skipped here.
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
            // Unmuting always goes back to full volume 1.
            _audioSource.volume = 1;
        }
    }

    public void PlaySound()
    {
        _audioSource.PlayOneShot(ClickSound);
    }
}
