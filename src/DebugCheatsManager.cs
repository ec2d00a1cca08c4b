/// <summary>
/// Debug cheats. AddMoney adds ten times the current score, so 200 becomes 2200 and a score of zero
/// stays zero. The others add levels or stack a booster chosen by index.
/// </summary>
public class DebugCheatsManager
{
    public void AddMoney()
    {
        ScoreManager.Instance.IncrementDirectScore(10 * ScoreManager.Instance.GetScore());
    }

    public void AddLevel()
    {
        LevelSystem.Instance.AddLevel(1);
    }

    public void AddLevel50()
    {
        LevelSystem.Instance.AddLevel(50);
    }

    public void IncreaseBooster(int index)
    {
        BoosterManager.Instance.GetBooster(index).IncreaseBooster();
    }
}
