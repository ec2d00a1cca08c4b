/*
 * Holds the pong and flipper debug toggles, shows or hides the matching paddle object when either
 * changes, and keeps the block spawner's lowest spawn height in step with both flags.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DebugGameplayManager
{
    private bool pongMode = false;
    private bool flipperMode = false;

    public void RegenerateLevel()
    {
        var levelSystem = GameObject.FindObjectOfType<LevelSystem>();
        if (levelSystem)
            levelSystem.RegenerateLevel();
    }

    public bool GetPongMode()
    {
        return pongMode;
    }

    public void SetPongMode(bool value)
    {
        pongMode = value;

        if (Paddle.Instance)
            Paddle.Instance.gameObject.SetActive(pongMode);

        // The height is recomputed from both flags. If both modes are on and pong is switched off,
        // the minimum stays at 0 until flipper is off too, which restores -10.
        BlockSpawner.BlockSpawnMinY = (pongMode || flipperMode) ? 0f : -10f;
    }

    public bool GetFlipperMode()
    {
        return flipperMode;
    }

    public void SetFlipperMode(bool value)
    {
        flipperMode = value;

        if (FlipperPaddleManager.Instance)
            FlipperPaddleManager.Instance.gameObject.SetActive(flipperMode);

        BlockSpawner.BlockSpawnMinY = (pongMode || flipperMode) ? 0f : -10f;
    }
}
