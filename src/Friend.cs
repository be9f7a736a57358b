/// <summary>
/// Serializable record of one friend's ids and the runs counted since their reward was last
/// claimed.
/// </summary>
[System.Serializable]
public class Friend {
    public string name;
    public string gsId;
    public string fbID;
    public long runsSinceLastClaim;
}
