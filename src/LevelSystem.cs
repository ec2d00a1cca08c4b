/*
 * Runs level progression: each level's total block life is baseLife times lifeMultiplier to the
 * power of the level, split evenly over a random block count. LoadData must be called to wire the
 * spawner events and then either resume saved blocks or generate a level. When the spawner reports
 * all blocks destroyed, DelayNextLevel advances the level, reports milestones and generates the
 * next level half a second later. When all blocks exist, UpdateInfos records their total life,
 * which GetLevelPercent uses for the progress bar.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Saved snapshot: the level, whether blocks were still spawning, and the spawner's block data.
/// </summary>
[Serializable]
public class LevelSystemData
{
    public int CurrentLevel;
    public bool LevelIsLoading;
    public BlocksData BlocksData;
}

public class LevelSystem : MonoBehaviour {

    public static LevelSystem Instance;
    /// <summary>
    /// A level gets between Min and Max blocks, both included.
    /// </summary>
    public static int MinBlocksCount = 15;
    /// <summary>
    /// With both bounds at 15, every level gets exactly 15 blocks.
    /// </summary>
    public static int MaxBlocksCount = 15;

    public event Action<int> OnLevelComplete;

    [SerializeField] BlockSpawner blockSpawner;

    [SerializeField] float baseLife;
    [SerializeField] float lifeMultiplier;

    /// <summary>
    /// Total life of the level's blocks; it is reset to 0 while blocks spawn, so progress reads 0
    /// until UpdateInfos sets it again.
    /// </summary>
    private double currentTotalLife;
    private int currentLevel;
    private bool levelIsLoading;

    private AdManager adManager;

	void Awake() {
		Instance = this;
	}

    void Start()
    {
        adManager = FindObjectOfType<AdManager>();
        StartCoroutine(UpdateUICoroutine());
    }

    public void AddLevel(int value)
    {
        SetLevel(currentLevel + value);
    }

    private void SetLevel(int level)
    {
        currentLevel = level;
        currentTotalLife = GetTotalLife(currentLevel);

        // Levels are shown one-based, so internal level 0 displays as 1.
        GameUIManager.Instance.SetLevelText((currentLevel + 1).ToString());

        BallsManager.Instance.UpdateUI();
    }

    public float GetLevelPercent()
    {
        if (currentTotalLife > 0)
        {
            // Share of life already removed: 15 blocks of 10 life each with 60 left gives 1 −
            // 60/150 = 0.6.
            return 1f - (float)(blockSpawner.GetTotalBlocksLife() / currentTotalLife);
        }

        return 0f;
    }

    public int GetCurrentLevel()
    {
        return currentLevel;
    }

    private double GetTotalLife(int level)
    {
        // Grows geometrically: baseLife 10 and lifeMultiplier 1.5 give 10, 15 and 22.5 for levels
        // 0, 1 and 2.
        return baseLife * Math.Pow(lifeMultiplier, level);
    }

    void GenerateLevel(int level)
    {
        levelIsLoading = true;

        // Random.Range with int bounds excludes the upper one, hence the + 1 to include
        // MaxBlocksCount.
        int blocksCount = UnityEngine.Random.Range(MinBlocksCount, MaxBlocksCount + 1);
        // Uses the total already held in currentTotalLife, as set by SetLevel or UpdateInfos; 22.5
        // over 15 blocks gives 1.5 per block.
        double blockLife = currentTotalLife / blocksCount;

        currentTotalLife = 0;

        blockSpawner.CreateBlocks(blocksCount, blockLife);
    }

    public void RegenerateLevel()
    {
        blockSpawner.DestroyAllBlocks();
        NextLevel();
    }

    public void CreateBlock()
    {
        int blocksCount = UnityEngine.Random.Range(MinBlocksCount, MaxBlocksCount + 1);

        // One extra block gets the life a single block of a freshly generated level at the current
        // level would get.
        blockSpawner.CreateBlocks(1, GetTotalLife(currentLevel) / blocksCount);
    }

    public void DelayNextLevel()
    {
        // Listeners receive the level just completed, before it is incremented.
        if (OnLevelComplete != null)
            OnLevelComplete(currentLevel);

        SetLevel(currentLevel + 1);

        // Milestones compare the zero-based level just set, so completing level index 9 reaches 10
        // here.
        if(currentLevel == 10)
        {
            TenjinManager.Instance.Track10LevelAchieved();
            GAManager.Instance.TrackLevelAchieved(10);
        }
        else if(currentLevel == 20)
        {
            TenjinManager.Instance.Track20LevelAchieved();
            GAManager.Instance.TrackLevelAchieved(20);
        }
        else if (currentLevel == 40)
        {
            TenjinManager.Instance.Track40LevelAchieved();
            GAManager.Instance.TrackLevelAchieved(40);
        }
        else if (currentLevel == 50)
        {
            TenjinManager.Instance.Track50LevelAchieved();
            GAManager.Instance.TrackLevelAchieved(50);
        }
        else if (currentLevel == 100)
        {
            TenjinManager.Instance.Track100LevelAchieved();
            GAManager.Instance.TrackLevelAchieved(100);
        }
        MixpanelManager.Instance.TrackLevelUp(currentLevel + 1, ScoreManager.Instance.GetScore(), ScoreManager.Instance.GetTotalScore());

        // Invoke by name requires NextLevel to keep this exact method name on this component.
        Invoke("NextLevel", 0.5f);
    }

    public void DisplayReward()
    {
        PassiveGeneration.Instance.DisplayFSReward();
        Invoke("NextLevel", 2.75f);
        // Unsubscribes itself, so one interstitial dismissal triggers the reward once per
        // subscription.
        adManager.OnInterstitialDismissedCallback -= DisplayReward;
    }

    public void NextLevel()
    {
        GenerateLevel(currentLevel);
    }

    private void UpdateInfos(int expected, double blockLife, int count)
    {
        levelIsLoading = false;
        // The spawner reports the count and per-block life once all blocks exist; their product
        // becomes the level total and loading ends.
        currentTotalLife = count * blockLife;
    }

    private void UpdateTutorial(int expected, double blockLife, int count)
    {
        Block[] blocks = FindObjectsOfType<Block>();
        if (blocks.Length > 0)
        {
            blocks[UnityEngine.Random.Range(0, blocks.Length)].EnableTutorial();
        }

        // Subscribed only on a first run without save data and removed after one call, so the
        // tutorial marks a single random block once.
        blockSpawner.OnAllBlocksCreated -= UpdateTutorial;
    }

    public void SaveData()
    {
        PlayerData.SaveLevelSystemData(GetLevelSystemData());
    }

    public void LoadData()
    {
        LevelSystemData levelSystemData = PlayerData.GetLevelSystemData();

        // Each LoadData call adds another subscription of both handlers.
        blockSpawner.OnAllBlocksDestroyed += DelayNextLevel;
        blockSpawner.OnAllBlocksCreated += UpdateInfos;

        if (levelSystemData == null)
        {
            SetLevel(0);

            GenerateLevel(currentLevel);

            blockSpawner.OnAllBlocksCreated += UpdateTutorial;
        }
        else
        {
            SetLevel(levelSystemData.CurrentLevel);

            // Saved blocks are reused only when some exist and spawning had finished at save time;
            // otherwise the level is rebuilt from its number.
            if (levelSystemData.BlocksData.Blocks.Count > 0 && !levelSystemData.LevelIsLoading)
            {
                blockSpawner.LoadBlocksFromData(levelSystemData.BlocksData);
            }
            else
            {
                GenerateLevel(currentLevel);
            }
        }
    }

    public void Restart()
    {
        blockSpawner.ClearBlocks();
        SetLevel(0);
        GenerateLevel(currentLevel);
    }

    LevelSystemData GetLevelSystemData()
    {
        return new LevelSystemData()
        {
            BlocksData = this.blockSpawner.GetBlocksData(),
            LevelIsLoading = levelIsLoading,
            CurrentLevel = currentLevel
        };
    }

    IEnumerator UpdateUICoroutine()
    {
        while (true)
        {
            // Refreshed every 0.1 s whether or not anything changed, so the progress bar follows
            // block damage without events.
            UpdateUI();

            yield return new WaitForSeconds(0.1f);
        }
    }

    public void UpdateUI()
    {
        int level = GetCurrentLevel() + 1;
        GameUIManager.Instance.SetLevelText(level.ToString());
        GameUIManager.Instance.SetProgress(GetLevelPercent());
    }
}
