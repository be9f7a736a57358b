using System;
using UnityEngine;

/// <summary>
/// One page of the change log: a picture and the localization key of its text.
/// </summary>
[Serializable]
public class ChangeLogData
{
    public Sprite sprite;
    public string textID;
}
