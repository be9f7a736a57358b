/// <summary>
/// An init-data type with no fields and an empty constructor.
/// </summary>
public class DailyBonusPopupData
{
    public DailyBonusPopupData()
    {
    }


}
