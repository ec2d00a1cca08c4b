/*
 * Fills free spawn points with blocks, one at a time, in coroutine batches, and keeps its own list
 * of live blocks. It raises OnAllBlocksCreated when a batch ends and OnAllBlocksDestroyed when the
 * list empties with nothing left to spawn. It also saves and restores the blocks through
 * BlocksData. Spawning and destruction share blocksToCome, which counts blocks still owed by
 * running batches across overlapping batches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Creates blocks at free spawn points as children of its own transform, which BlockScroller moves,
/// and reports when a batch is created and when the last block is gone.
/// </summary>
public class BlockSpawner : MonoBehaviour
{
    /// <summary>
    /// Taken from the prefab's x scale in Awake. It is used as the distance within which a spawn
    /// point counts as occupied.
    /// </summary>
    public static float blockRadius;
    public static float BlockSpawnMinY = -10f;

    [SerializeField]
    private Block blockPrefab;
    [SerializeField]
    private Transform[] spawnPoints;
    [SerializeField]
    private float spawnDelay;

    public event Action<int, double, int> OnAllBlocksCreated;
    public event Action OnAllBlocksDestroyed;

    private List<Block> blocks = new List<Block>();
    /// <summary>
    /// Blocks promised by running batches but not yet created. While it is above zero, emptying the
    /// list does not count as all destroyed.
    /// </summary>
    private int blocksToCome;

    private void Awake()
    {
        blockRadius = blockPrefab.transform.localScale.x;
    }

    public void CreateBlocks(int count, double life)
    {
        StartCoroutine(SpawnBlocks(count, life));
    }

    private IEnumerator SpawnBlocks(int count, double life)
    {
        // Example: a batch of 5 with only 3 free points adds 5, takes off 1 per block created,
        // then takes off the 2 that were never made. The count returns to where it started.
        blocksToCome += count;
        int created = 0;
        while (created < count)
        {
            int index = GetFreeSpawnPointIndex();
            if (index < 0)
            {
                break;
            }
            blocksToCome--;
            AddBlock(index, life, life);
            created++;
            // The delay falls only between blocks, so the created event follows the last block at
            // once.
            if (created < count)
            {
                yield return new WaitForSeconds(spawnDelay);
            }
        }
        blocksToCome -= count - created;

        if (OnAllBlocksCreated != null)
        {
            // Reports the count asked for, the life, and how many were actually made, which can be
            // fewer when spawn points run out.
            OnAllBlocksCreated(count, life, created);
        }
    }

    private int GetFreeSpawnPointIndex()
    {
        List<int> free = new List<int>();
        for (int i = 0; i < spawnPoints.Length; i++)
        {
            Vector3 point = spawnPoints[i].position;
            // A point is free when it is at or above BlockSpawnMinY and no block's centre lies
            // within blockRadius of it. Because blocks move with this transform, a point frees up
            // once its block scrolls away.
            if (point.y >= BlockSpawnMinY && !blocks.Exists(block => (block.transform.position - point).magnitude < blockRadius))
            {
                free.Add(i);
            }
        }
        return free.Count == 0 ? -1 : free[Random.Range(0, free.Count)];
    }

    private void AddBlock(int spawnPointIndex, double maxLife, double life)
    {
        Block block = Instantiate(blockPrefab, spawnPoints[spawnPointIndex].position, Quaternion.identity);
        // Keeping the world position leaves the block at its spawn point, and from then on it
        // moves with the spawner.
        block.transform.SetParent(transform, true);
        block.SetSpawnPointIndex(spawnPointIndex);
        block.SetMaximumLife(maxLife);
        block.SetLife(life);
        block.OnBlockHit += ScoreManager.Instance.IncrementScore;
        block.OnBlockDestroyed += BlockDestroyed;
        blocks.Add(block);
    }

    private void BlockDestroyed(Block block, bool touched)
    {
        // Remove fails for a block already gone, so a repeated or late notice cannot raise the
        // event.
        if (blocks.Remove(block) && blocks.Count == 0 && blocksToCome == 0)
        {
            if (OnAllBlocksDestroyed != null)
            {
                OnAllBlocksDestroyed();
            }
        }
    }

    public double GetTotalBlocksLife()
    {
        double life = 0;
        foreach (Block block in blocks)
        {
            life += block.GetLife();
        }
        return life;
    }

    public BlocksData GetBlocksData()
    {
        BlocksData data = new BlocksData();
        foreach (Block block in blocks)
        {
            data.Blocks.Add(new BlockData()
            {
                SpawnPointIndex = block.GetSpawnPointIndex(),
                Life = block.GetLife(),
                MaxLife = block.GetMaxLife()
            });
        }
        return data;
    }

    public void LoadBlocksFromData(BlocksData data)
    {
        foreach (BlockData blockData in data.Blocks)
        {
            // Restores blocks without checking for free points or raising OnAllBlocksCreated. Each
            // saved index must still fit spawnPoints.
            AddBlock(blockData.SpawnPointIndex, blockData.MaxLife, blockData.Life);
        }
    }

    public void DestroyAllBlocks()
    {
        ClearBlocks();
    }

    /// <summary>
    /// Stops any spawning and removes every block without raising OnAllBlocksDestroyed.
    /// </summary>
    public void ClearBlocks()
    {
        // Stopped batches never finish their bookkeeping or raise OnAllBlocksCreated, so
        // blocksToCome is zeroed by hand.
        StopAllCoroutines();
        blocksToCome = 0;
        foreach (Block block in blocks)
        {
            Destroy(block.gameObject);
        }
        // The list is emptied at once, so any later BlockDestroyed for these blocks finds nothing
        // to remove.
        blocks.Clear();
    }
}
