/*
 * Holds a block's life and maximum, takes damage from ball collisions and touches, and destroys
 * itself when life drops below 1 or it leaves the band between y -2.5 and 5. Damage clamps to the
 * remaining life, refreshes text and color, punches the sprite's scale, flashes the text and
 * raises OnBlockHit. Destruction raises OnBlockDestroyed. Static fields set how every block is
 * colored and whether ball hits re-aim the ball. Debug BlocksManager and TapManager fever events
 * are subscribed while enabled, and fever loops a scale pulse until stopped.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

public class Block : MonoBehaviour
{
    /// <summary>
    /// Shared by all blocks: when true, each ball hit re-aims the ball away from the block's
    /// centre.
    /// </summary>
    public static bool FlipperMode;

    public TextMesh Text;
    public ParticleSystem DeathParticles;
    public Gradient ColorGradient;

    public bool Tutorial;

    [SerializeField]
	private FloatText floatTextPrefab;
    [SerializeField]
    private bool showFloatText;

    /// <summary>
    /// The bool is true for a touch kill and false for a ball hit or for leaving the band checked
    /// in Update.
    /// </summary>
    public event Action<Block, bool> OnBlockDestroyed;
    public event Action<double> OnBlockHit;
    private double _life;
    private double _maxLife;
    private int _spawnPointIndex;


    private Color _color
    {
        get { return _spriteRenderer.color; }
        set { _spriteRenderer.color = value; }
    }

    private SpriteRenderer _spriteRenderer;
    private Sprite defaultSprite;
    private float defaultScale;
    /// <summary>
    /// Shared color overrides: useColor wins over useGradient, which wins over the block's own
    /// ColorGradient.
    /// </summary>
    public static bool useColor;
    public static bool useGradient;
    public static Gradient overrideColorGradient;
    public static Color overrideColor;

    public static bool showText;

    private Tween _tween;
    private Coroutine _textCoroutine;

    private bool tutorialEnabled;
    private Sequence tutorialSequence;
    private Sequence feverSequence;

    private void Awake()
    {
        _spriteRenderer = GetComponentInChildren<SpriteRenderer>();

        defaultSprite = _spriteRenderer.sprite;
        scale = defaultScale = transform.localScale.x;
    }

    

    void Start()
    {
        // The sprite grows from 0 to 1 over 0.5 seconds; _tween holds this tween so a hit can
        // complete it early.
        _spriteRenderer.transform.localScale = Vector3.zero;
        _tween = _spriteRenderer.transform.DOScale(1f, .5f).SetEase(Ease.OutExpo);
        if (DebugManager.BlocksManager != null)
        {
            SetSprite(DebugManager.BlocksManager.GetCurrentSprite());
            SetShowText(DebugManager.BlocksManager.GetShowText());
            SetScale(DebugManager.BlocksManager.GetScale());
        }

        // Blocks spawned during an active fever join it at once.
        if (TapManager.TapFeverOn)
        {
            StartFever();
        }
    }

    private void OnEnable()
    {
        if (DebugManager.BlocksManager != null)
        {
            DebugManager.BlocksManager.OnSpriteChange += SetSprite;
            DebugManager.BlocksManager.OnTextChange += SetShowText;
            DebugManager.BlocksManager.OnScaleChange += SetScale;
            DebugManager.BlocksManager.OnDebugChange += UpdateColor;
        }

        TapManager.OnTapFeverStart += StartFever;
        TapManager.OnTapFeverEnd += StopFever;
    }

    private void OnDisable()
    {
        if (DebugManager.BlocksManager != null)
        {
            DebugManager.BlocksManager.OnSpriteChange -= SetSprite;
            DebugManager.BlocksManager.OnTextChange -= SetShowText;
            DebugManager.BlocksManager.OnScaleChange -= SetScale;
            DebugManager.BlocksManager.OnDebugChange -= UpdateColor;
        }

        TapManager.OnTapFeverStart -= StartFever;
        TapManager.OnTapFeverEnd -= StopFever;
    }

    private void Update()
    {
        if (transform.position.y > 5f || transform.position.y < -2.5f)
        {
            DestroyBlock(false);
        }

    }

    public void StartFever()
    {
        // Stopping first keeps sequences from stacking. The first step is relative and adds 0.2 of
        // scale: at scale 1 the block grows to 1.2 and returns to 1. Each half lasts 0.4 to 0.6
        // seconds, and the pulse loops until StopFever.
        StopFever();
        feverSequence = DOTween.Sequence();
        Debug.Log("scale: " + (scale * 1.2f) + " to " + scale);
        feverSequence.Append(transform.DOScale(scale * 0.2f, Random.Range(0.4f, 0.6f)).SetEase(Ease.Linear).SetRelative());
        feverSequence.Append(transform.DOScale(scale, Random.Range(0.4f, 0.6f)).SetEase(Ease.Linear));
        feverSequence.SetLoops(-1);
    }

    /// <summary>
    /// The prefab's scale until SetScale gives the debug scale; the fever pulses around it.
    /// </summary>
    private float scale;
    public void SetScale(float scale)
    {
        // Non-positive input restores the prefab scale.
        if(scale > 0)
        {
            this.scale = scale;
            transform.localScale = scale * Vector3.one;
        }
        else
        {
            this.scale = defaultScale;
            transform.localScale = defaultScale * Vector3.one;
        }
    }

    public void StopFever()
    {
        feverSequence.Kill();
        DOTween.Kill(transform);
        // DOTween.Kill(transform) also kills the fever tweens, and the block eases back to its own
        // scale.
        transform.DOScale(scale, 1).SetEase(Ease.Linear);
    }

    public void UpdateColor()
    {
        _color = GetCurrentColor();
    }

    private Color GetCurrentColor()
	{
		// The gradients are read at life over maximum, so 30 of 60 samples 0.5 and full life
		// samples 1.
		if (useColor)
		{
			return overrideColor;
		}
		else if (useGradient)
		{
			return overrideColorGradient.Evaluate((float) (_life / _maxLife));
		}
		else
		{
			return ColorGradient.Evaluate((float) (_life / _maxLife));
		}
	}

    private void SetShowText(bool enabled)
    {
        if (Text == null)
        {
            return;
        }

        if (showText)
        {
            Text.gameObject.SetActive(true);
        }
        else
        {
            Text.gameObject.SetActive(false);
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

    public void EnableTutorial()
    {
        // Only blocks flagged Tutorial show the prompt.
        if(!Tutorial)
        {
            return;
        }
        tutorialEnabled = true;
        UpdateUI();
    }

    public void DisableTutorial()
	{
        if (!Tutorial)
        {
            return;
        }
		tutorialEnabled = false;
        UpdateUI();
	}

    public double OnBlockTouch(double damage)
    {
        return Damage(damage, true);
    }

	public double GetLife()
	{
		return _life;
	}

	public double GetMaxLife()
	{
		return _maxLife;
	}

	public void SetLife(double value)
	{
		_life = value;

		// The first damage below full life ends the tutorial prompt.
		if (_life < _maxLife)
		{
			DisableTutorial();
		}

		UpdateUI();
	}

	public void SetMaximumLife(double value)
	{
		_maxLife = value;
		UpdateUI();
	}
	
	private void UpdateUI()
	{
        // While the prompt is on, tutorialSequence is non-null. The else branch uses that to run
        // the exit once, shrinking the text to 0.04 over a second and dropping the sequence.
        if (tutorialEnabled)
        {
            Text.text = "Tap" + Environment.NewLine + "here";
            Text.fontSize = 54;
            if (tutorialSequence == null)
            {
                tutorialSequence = DOTween.Sequence();
            }
            _color = new Color(0, 0.66f, 0);
        }
        else
        {
            if (tutorialSequence != null)
            {
                Text.transform.DOScale(0.04f, 1).SetEase(Ease.Linear);
                tutorialSequence.Kill();
                tutorialSequence = null;
            }

            if (Text.fontSize != 60)
            {
                Text.fontSize = 60;
            }
            Text.text = _life.ToShortString();
            _color = GetCurrentColor();
        }
	}

    private double Damage(double amount, bool touched)
    {
        // Damage is clamped to the remaining life. For example, life 3 and amount 10 apply 3,
        // leave 0 and destroy the block, and 3 is returned for the ball's score.
        if(_life < amount)
        {
            amount = _life;
        }
        SetLife(_life - amount);

        if (OnBlockHit != null)
        {
            OnBlockHit(amount);
        }

        if (_tween != null)
        {
            // Finishing the running spawn grow or previous punch and snapping to 1 lets the new
            // punch start from rest. The punch goes 0.05 inward with 8 vibrations over 0.4
            // seconds.
            _tween.Complete();
            if (!Mathf.Approximately(_spriteRenderer.transform.localScale.x, 1f))
            {
                _spriteRenderer.transform.localScale = Vector3.one;
            }
        }

        _tween = _spriteRenderer.transform.DOPunchScale(-Vector3.one * 0.05f, 0.4f, 8);

        if (_textCoroutine != null)
        {
            StopCoroutine(_textCoroutine);
        }
        // A new hit restarts the flash, so the text stays white for 0.08 seconds after the latest
        // hit.
        _textCoroutine = StartCoroutine(TextFlash(0.08f, false));

        if (showFloatText)
        {
            var floatText = Instantiate(floatTextPrefab, transform.position, Quaternion.identity);
            // Parented to the block's parent, so it outlives the block.
            floatText.transform.SetParent(transform.parent);
            floatText.SetText(amount.ToShortString());
        }

        // Below 1 and not at or below 0, since ToShortString could show fractional life as "0".
        // A hit that finds the block already emptied (a second ball in the same step) takes
        // nothing, and the block is not destroyed again.
        if (_life < 1 && amount > 0)
        {
            DestroyBlock(touched);
        }

        return amount;
    }

    private IEnumerator TextFlash(float duration, bool fade)
    {
        // With fade false the text stays white for the whole duration; with fade true it darkens
        // from white toward black each frame. It ends black and clears _textCoroutine.
        float timer = 0;
        Text.color = Color.white;
        while( timer < duration)
        {
            var percent = (timer / duration);
            if (fade)
            {
                var value = 1 - percent;
                Text.color = new Color(value, value, value);
            }
            timer += Time.deltaTime;
            yield return null;
        }
        Text.color = Color.black;
        _textCoroutine = null;
    }

    private void OnCollisionEnter2D(Collision2D other)
	{
		if (other.gameObject.GetComponent<Ball>())
		{
			var ball = other.gameObject.GetComponent<Ball>();
            // Damage is the ball's Upgrade current value, and the amount actually applied is
            // credited to the ball.
            ball.OnBlockHit(Damage(ball.Upgrade.GetCurrentValue(), false));
            if (FlipperMode)
            {
                var ballTracker = ball.GetComponent<BallTracker>();

                Vector2 direction = ball.transform.position - transform.position;
                ballTracker.SetVelocity(direction, 1);
            }
		}

	}

	private void DestroyBlock(bool touched)
	{
		if (OnBlockDestroyed != null)
		{
			OnBlockDestroyed(this, touched);
		}

		// The particles are detached with their world position kept so they keep playing after the
		// block is destroyed, and their TempObject countdown is started.
		DeathParticles.Play();
		DeathParticles.transform.SetParent(null, true);
	    DeathParticles.GetComponent<TempObject>().StartCountdown();
		Destroy(gameObject);
	}

	public void SetSpawnPointIndex(int index)
	{
		_spawnPointIndex = index;
	}

	public int GetSpawnPointIndex()
	{
		return _spawnPointIndex;
	}
}
