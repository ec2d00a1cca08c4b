/*
 * Turns touches inside a tap zone into hits on nearby blocks, and keeps the tap upgrade's level,
 * UI and fever multiplier. Each frame, unless the passive-generation popup is shown, a beginning
 * touch either hits once or, with auto-touch on, starts a per-finger coroutine that keeps hitting
 * until that touch ends. A hit converts the screen point to world space, checks the zone's bounds
 * and hits every Block close enough, spawning particles that use the fever gradient while fever is
 * on. Update also steers 2D gravity by the gyroscope when the debug accelerometer option is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class TapManager : MonoBehaviour
{
    public static TapManager Instance = null;

    public Tap Tap;

    [SerializeField] BoxCollider2D TapZone;

    [SerializeField, Header("Particles")] GameObject hitParticlesPrefab;
    [SerializeField] Gradient particleFeverGradient;
    [SerializeField] GameObject circlePopPrefab;

    [SerializeField, Header("Auto-click")] bool useAutoTouch;
    [SerializeField] float autoTouchDelay;
    /// <summary>
    /// Auto-touch coroutines. Index: FingerId.
    /// </summary>
    Dictionary<int, Coroutine> autoTouchCoroutines = new Dictionary<int, Coroutine>();

    /// <summary>
    /// Static, so the fever flag and its listeners are shared by all code rather than tied to one
    /// instance.
    /// </summary>
    public static System.Action OnTapFeverStart, OnTapFeverEnd;
    public static bool TapFeverOn = false;
    private void Awake()
    {
        // Instance
        Instance = this;
    }

    private void Update()
    {
        // Check touch
        if (!PassiveGeneration.Instance.IsDisplayed())
        {
            // Only the Began and Ended phases act; moved and stationary touches are ignored.
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);
                if (touch.phase == TouchPhase.Began)
                {
                    OnTouchStart(touch);
                }
                else if (touch.phase == TouchPhase.Ended)
                {
                    OnTouchEnd(touch);
                }
            }
        }

        // Controll gravity with gyroscope
        if (DebugManager.GetAccelerometer())
        {
            // The direction follows the device's gravity vector, while the magnitude stays fixed
            // at 9.81.
            Physics2D.gravity = Input.gyro.gravity.normalized * 9.81f;
        }
    }

    #region Save
    public void SaveData()
    {
        PlayerData.SaveTapLevel(Tap.Upgrade.GetCurrentLevel());
    }
    #endregion

    #region Tap Methods
    public void TouchWorld(Vector2 screenPos)
    {
        Vector3 worldPoint = Camera.main.ScreenToWorldPoint(screenPos);
        // Zeroing z keeps the 3D bounds check from failing on the camera-plane depth that the
        // conversion returns.
        worldPoint.z = 0;

        // Check if the tap was inside the tap zone
        if (TapZone.bounds.Contains(worldPoint))
        {
            Vector2 worldPos = new Vector2(worldPoint.x, worldPoint.y);
            Block[] blocks = FindObjectsOfType<Block>();

            for (int i = 0; i < blocks.Length; i++)
            {
                Block block = blocks[i];

                // Distance within which a tap hits the block
                float targetDistance = BlockSpawner.blockRadius/1.9f;

                if (Vector2.Distance(worldPos, block.transform.position) < targetDistance)
                {
                    GameObject particles = Instantiate(hitParticlesPrefab, block.transform.position, Quaternion.identity);
                    particles.transform.localScale = Vector3.one * BlockSpawner.blockRadius;
                    if (TapFeverOn)
                    {
                        ParticleSystem ps = particles.GetComponent<ParticleSystem>();
                        var col = ps.colorOverLifetime;
                        col.color = particleFeverGradient;
                    }

                    Instance.TapBlock(block);
                }
            }
        }
    }

    public void AddTapMultiplier(int mult)
    {
        Tap.Upgrade.AddMultiplier(mult);
        TapFeverOn = true;
        OnTapFeverStart?.Invoke();
    }
    public void RemoveTapMultiplier(int mult)
    {
        Tap.Upgrade.RemoveMultiplier(mult);
        // TapFeverOn is a flag, not a count, so each call here clears it and raises OnTapFeverEnd.
        TapFeverOn = false;
        OnTapFeverEnd?.Invoke();
    }

    public void LoadDataAndCreateUI(UpgradeUI UpgradeUIPrefab, Transform UpgradeParent)
    {
        // Tap level
        Tap.Upgrade.SetLevel(PlayerData.GetTapLevel());

        // Create upgrade UI
        UpgradeUI upgradeTapUI = Instantiate(UpgradeUIPrefab);
        // Passing worldPositionStays as false keeps the prefab's layout relative to the new
        // parent.
        upgradeTapUI.transform.SetParent(UpgradeParent, false);
        Tap.Upgrade.SetUpgradeUI(Tap.gameObject, upgradeTapUI, Color.white);
    }

    public void Restart()
    {
        Tap.Upgrade.SetLevel(0);
        Tap.Upgrade.UpdateUI();
    }

    public void TapBlock(Block block)
    {
        // The block gets the tap's current upgrade value, and what it returns is passed to
        // Tap.OnBlockHit.
        Tap.OnBlockHit(block.OnBlockTouch(Tap.Upgrade.GetCurrentValue()));
    }
    #endregion

    public void UpdateUI()
    {
        Tap.Upgrade.RefreshUpgradeText();
    }

    void OnTouchStart(Touch touch)
    {
        if (useAutoTouch)
        {
            StartAutoTouch(touch);
        }
        else
        {
            TouchWorld(touch.position);
        }
    }
    void OnTouchEnd(Touch touch)
    {
        StopAutoTouch(touch);
    }

    /// <summary>
    /// Starts to spam <see cref="TouchWorld(Vector2)"/>.
    /// </summary>
    void StartAutoTouch(Touch touch)
    {
        // Stopping first means a finger that begins again never leaves an old loop running; the
        // entry is then replaced or added.
        StopAutoTouch(touch);

        if (autoTouchCoroutines.ContainsKey(touch.fingerId))
        {
            autoTouchCoroutines[touch.fingerId] = StartCoroutine(AutoTouch(touch));
        }
        else
        {
            autoTouchCoroutines.Add(touch.fingerId, StartCoroutine(AutoTouch(touch)));
        }
    }
    /// <summary>
    /// Stops the auto-touch.
    /// </summary>
    void StopAutoTouch(Touch touch)
    {
        if (autoTouchCoroutines.ContainsKey(touch.fingerId))
        {
            if (autoTouchCoroutines[touch.fingerId] != null)
            {
                StopCoroutine(autoTouchCoroutines[touch.fingerId]);
            }
        }
    }
    /// <summary>
    /// Spams <see cref="TouchWorld(Vector2)"/>.
    /// </summary>
    IEnumerator AutoTouch(Touch touch)
    {
        while (true)
        {
            // Touch is a struct copied when the loop starts, so the loop keeps hitting the
            // starting position. A fingerId of -1 reads the live mouse position instead.
            if(touch.fingerId == -1)
            {
                TouchWorld(Input.mousePosition);
            }
            else
            {
                TouchWorld(touch.position);
            }
            // WaitForSeconds uses scaled time, so the repeat rate follows Time.timeScale.
            yield return new WaitForSeconds(autoTouchDelay);
        }
    }

    public void CreateCirclePop(Vector3 position, float duration)
    {
        GameObject circlePop = Instantiate(circlePopPrefab, position, Quaternion.identity);
        var main = circlePop.GetComponent<ParticleSystem>().main;

        main.duration = duration;
        // The same length goes to duration, lifetime and TempObject, so the effect and its object
        // share one length.
        main.startLifetime = duration;

        circlePop.GetComponent<TempObject>().Duration = duration;

        circlePop.GetComponent<ParticleSystem>().Play();
    }
}
