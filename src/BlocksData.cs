/*
 * Serializable snapshot of the spawner's blocks, one entry per block, written by GetBlocksData and
 * read back by LoadBlocksFromData.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class BlocksData
{
    public List<BlockData> Blocks = new List<BlockData>();
}

[Serializable]
public class BlockData
{
    public int SpawnPointIndex;
    public double Life;
    public double MaxLife;
}
