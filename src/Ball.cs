/*
 * Drives one ball: a Rigidbody2D carries it, a BallTracker on the same object keeps its speed, and
 * Update wraps it from below y -1.5 back to y 4.5. An Upgrade level of -1 marks the ball as
 * locked, with the rigidbody kinematic and the tracker disabled. LoadSave sets that state, and
 * ResetBallPosition later unlocks the ball by growing it in and re-enabling physics. Debug
 * BallsManager events override sprite, color, gravity, trail and scale, each falling back to the
 * values captured in Awake. GetData and LoadSave convert the ball to and from BallSaveData, and
 * blocks report damage through OnBlockHit.
 */
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class Ball : MonoBehaviour
{
    public Upgrade Upgrade;

    [SerializeField]
    private float speed;

    [SerializeField]
    private AudioClip[] HitClips;

    [SerializeField]
    private ParticleSystem _impactParticle;

    [SerializeField]
    private List<TrailRenderer> trailRenderers;

    [SerializeField]
    private List<ParticleSystem> particles;

    /// <summary>
    /// Set by SetSpeedMultiplier. GetSpeed multiplies the serialized speed by it, and values above
    /// 1 also show the trail.
    /// </summary>
    private float speedMultiplier = 1;

    private Rigidbody2D _rigidbody;
    private SpriteRenderer _spriteRenderer;
    private TrailRenderer trailRenderer;
    private Sprite defaultSprite;
    private Color defaultColor;
    /// <summary>
    /// Prefab scale on x, captured in Awake. ResetScale uses it, SetScale falls back to it for
    /// non-positive input, and it is the base for non-global scaling.
    /// </summary>
    private float defaultScale;

    /// <summary>
    /// Running sum of the damage passed to OnBlockHit, returned by GetTotalScore.
    /// </summary>
    private double totalScore;
    private double currentGeneration;
    private int currentHits;
    private BallTracker ballTracker;

    private void Awake()
    {
        _rigidbody = GetComponent<Rigidbody2D>();
        _spriteRenderer = GetComponentInChildren<SpriteRenderer>();
        trailRenderer = GetComponent<TrailRenderer>();

        // The ball's own TrailRenderer joins the serialized list so ClearTrailsAndParticles also
        // clears it; a null list is created first.
        if (trailRenderer)
        {
            if (trailRenderers == null)
            {
                trailRenderers = new List<TrailRenderer>();
            }
            trailRenderers.Add(trailRenderer);
        }

        ballTracker = GetComponent<BallTracker>();

        // These are captured before Start applies any debug settings, so they are the prefab
        // values that the setters fall back to.
        defaultSprite = _spriteRenderer.sprite;
        defaultColor = _spriteRenderer.color;
        defaultScale = transform.localScale.x;

        // OnUpgradeBuy calls ResetBallPosition, which acts only while this ball's level still
        // reads -1.
        Upgrade.OnUpgradeBuy += ResetBallPosition;
    }

    private void Start()
    {
        if (DebugManager.BallsManager != null)
        {
            DebugManager.BallsManager.OnSpriteChange += SetSprite;
            DebugManager.BallsManager.OnColorChange += SetColor;
            DebugManager.BallsManager.OnGravityChange += SetGravity;
            DebugManager.BallsManager.OnTrailChange += SetTrail;
            DebugManager.BallsManager.OnScaleChange += SetScale;
            SetSprite(DebugManager.BallsManager.GetCurrentSprite());
            SetColor(DebugManager.BallsManager.GetCurrentColor());
            SetGravity(DebugManager.BallsManager.GetGravity());
            SetTrail(DebugManager.BallsManager.GetUseTrail());
            SetScale(DebugManager.BallsManager.GetScale(), DebugManager.BallsManager.GetGlobalScale());
        }
    }

    void Update()
    {
        // The ball reappears at y 4.5 with the same x. Any upward velocity is flipped so it moves
        // down from the top, and trails and particles are cleared so they do not streak across the
        // screen.
        if (transform.position.y < -1.5f)
        {
            transform.position = new Vector3(transform.position.x, 4.5f);
            if(_rigidbody.velocity.y > 0)
            {
                _rigidbody.velocity = new Vector2(_rigidbody.velocity.x, _rigidbody.velocity.y * -1);
            }
            ClearTrailsAndParticles();
        }
    }

    private void OnDestroy()
    {
        if (DebugManager.BallsManager == null)
        {
            return;
        }
        DebugManager.BallsManager.OnSpriteChange -= SetSprite;
        DebugManager.BallsManager.OnColorChange -= SetColor;
        DebugManager.BallsManager.OnGravityChange -= SetGravity;
        DebugManager.BallsManager.OnTrailChange -= SetTrail;
        DebugManager.BallsManager.OnScaleChange -= SetScale;
    }

    public void SetScale(float scale, bool global)
    {
        // Non-positive scale restores the prefab scale. With global the value is used as is;
        // otherwise it multiplies the prefab scale. Example: defaultScale 0.5 and scale 2 give 2
        // when global and 1 when not.
        if (scale <= 0)
        {
            transform.localScale = Vector3.one * defaultScale;
        }
        else
        {
            if (global)
            {
                transform.localScale = Vector3.one * scale;
            }
            else
            {
                transform.localScale = Vector3.one * scale * defaultScale;
            }
        }
    }

    private void ClearTrailsAndParticles()
    {
        foreach (TrailRenderer trailRenderer in trailRenderers)
        {
            trailRenderer.Clear();
        }

        foreach (ParticleSystem particleSystem in particles)
        {
            particleSystem.Clear();
        }
    }

    public void ResetScale()
    {
        transform.localScale = Vector3.one * defaultScale;
    }

    public void SetTrail(bool value)
    {
        if (value)
        {
            EnableTrail();
        }
        else
        {
            DisableTrail();
        }
    }

    public void SetGravity(bool value)
    {
        // With gravity on, the tracker is forced inactive so it only caps speed instead of
        // re-aiming the ball. Turning gravity off restores the tracker and removes gravity.
        if (value)
        {
            ballTracker.ForceInactive();
            _rigidbody.gravityScale = 1;
        }
        else
        {
            ballTracker.UnforceInactive();
            _rigidbody.gravityScale = 0;
        }
    }

    public float GetSpeed()
    {
        // BallTracker multiplies this again by its own multiplier; speed 5 with multiplier 2
        // returns 10.
        return speed * speedMultiplier;
    }

    public void SetSpeedMultiplier(float multiplier)
    {
        speedMultiplier = multiplier;
        // The trail shows only while the multiplier is above 1. ResetVelocity then rescales the
        // current direction to the new speed.
        if (multiplier > 1)
        {
            EnableTrail();
        }
        else
        {
            DisableTrail();
        }
        ballTracker.ResetVelocity();
    }

    private void EnableTrail()
    {
        if (trailRenderer)
        {
            trailRenderer.enabled = true;
        }
    }

    private void DisableTrail()
    {
        if (trailRenderer)
        {
            trailRenderer.enabled = false;
        }
    }

    private void SetColor(Color color)
    {
        if (_spriteRenderer == null)
        {
            return;
        }

        // Color.clear is the value that means no override, and it restores the prefab color.
        if (color == Color.clear)
        {
            _spriteRenderer.color = defaultColor;
        }
        else
        {
            _spriteRenderer.color = color;
        }
    }

    private void SetSprite(Sprite sprite)
    {
        if (_spriteRenderer == null)
        {
            return;
        }

        if (sprite == null)
        {
            _spriteRenderer.sprite = defaultSprite;
        }
        else
        {
            _spriteRenderer.sprite = sprite;
        }
    }

    public Color GetSpriteColor()
    {
        return _spriteRenderer.color;
    }

    private void ResetBallPosition()
    {
        // Runs only for a locked ball. It reports the unlock, moves the ball to the GameManager
        // position and clears trails. It then pops the ball in from zero scale to the scale it had
        // before, enabling physics only once that 0.2 second tween completes.
        if (Upgrade.GetCurrentLevel() == -1)
        {
            MixpanelManager.Instance.TrackNewBallUnlocked(Upgrade.Id, ScoreManager.Instance.GetScore(), ScoreManager.Instance.GetTotalScore());

            transform.position = GameManager.Instance.transform.position;
            ClearTrailsAndParticles();
            Vector3 scale = transform.localScale;
            TapManager.Instance.CreateCirclePop(transform.position, 0.2f);
            transform.localScale = Vector3.zero;
            transform.DOScale(scale, 0.2f).SetEase(Ease.InQuad).OnComplete(() =>
            {
                EnablePhysics();
            });
        }
    }

    private void EnablePhysics()
    {
        ballTracker.enabled = true;
        _rigidbody.isKinematic = false;
    }

    public bool IsRunning()
    {
        return Upgrade.GetCurrentLevel() > -1;
    }

    private void LateUpdate()
    {
        // Turns the ball's right axis toward its direction of travel; at 60 frames per second the
        // factor is about 0.33 of the remaining turn per frame.
        transform.right = Vector2.Lerp(transform.right, _rigidbody.velocity.normalized, Time.deltaTime * 20);
    }

    public void LoadFakeSave()
    {
        // The ball is unlocked at level 1 at the origin. The random direction has length at most
        // 1, so the start speed is GetSpeed scaled by that length.
        LoadSave(new BallSaveData()
        {
            Direction = Random.insideUnitCircle,
            UpgradeLevel = 1,
            Position = Vector3.zero
        });
    }

    public void LoadSave(BallSaveData data)
    {
        // Null data or level -1 put the ball in the locked state that EnablePhysics later undoes.
        // Otherwise position and velocity are restored from the saved unit direction.
        if (data != null && data.UpgradeLevel > -1)
        {
            transform.position = data.Position;
            _rigidbody.velocity = data.Direction * GetSpeed();
            Upgrade.SetLevel(data.UpgradeLevel);
        }
        else
        {
            ballTracker.enabled = false;
            _rigidbody.isKinematic = true;
            Upgrade.SetLevel(-1);
        }
    }

    public BallSaveData GetData()
    {
        // Locked balls save as null, which LoadSave reads back as locked.
        int level = Upgrade.GetCurrentLevel();
        if (level > -1)
        {
            return new BallSaveData()
            {
                Direction = _rigidbody.velocity.normalized,
                Position = transform.position,
                UpgradeLevel = level
            };
        } 
        return null;
    }

    public void OnBlockHit(double damage)
    {
        totalScore += damage;
        currentGeneration += damage;
        currentHits++;
    }

    public double GetTotalScore()
    {
        return totalScore;
    }
}

[System.Serializable]
public class BallSaveData
{
    public Vector3 Position;
    public Vector3 Direction;
    public int UpgradeLevel;

    public override string ToString()
    {
        return Position.ToString() + " - " + Direction.ToString() + " - " + UpgradeLevel;
    }
}
