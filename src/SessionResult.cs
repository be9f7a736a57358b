/// <summary>
/// Holds one run's totals as filled in by SesionStats.GetSessionResult.
/// </summary>
public class SessionResult
{
    public MInt sessionCoins;
    public int bonusCoins;
    public MInt sesionTokens;
    public long sessionScore;
    public int distance;
    public int time;
    public int lolipops;
    public int uniqueParts;
}
