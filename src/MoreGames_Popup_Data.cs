/*
 * An init-data type with no fields and an empty constructor.
 */
using UnityEngine;

public class MoreGames_Popup_Data
{
    public MoreGames_Popup_Data()
    {
    }
}
