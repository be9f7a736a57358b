/// <summary>
/// An init-data type with no fields and an empty constructor.
/// </summary>
public class DaillyChallengePopupData
{
    public DaillyChallengePopupData()
    {
    }
}
