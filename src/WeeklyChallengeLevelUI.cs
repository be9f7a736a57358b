/*
 * Fills one weekly challenge level row: localized level number, reward text split into two lines,
 * goal text and icon. The highlight color is applied only when isCurrent is true.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class WeeklyChallengeLevelUI : MonoBehaviour
{
    public Text levelLabel;
    public Text rewardLabel;
    public Text goalLabel;
    public Image itemIcon;
    public Color currentColor;
    public Image bck;

    public void Init(int lvl, string rewardText, string goalText, Sprite icon, bool isCurrent = false)
    {
        levelLabel.text = String.Format(Language.Get("__LEVEL_X"), lvl);

        // beautify the item name into two rows.
        int firstBreakIndex = -1;
        string beautifiedName = rewardText;
        for (int i = 0; i < rewardText.Length; ++i)
        {
            if (rewardText[i] == ' ')
            {
                // The index after the first space. The text is split there and the space itself is
                // dropped.
                firstBreakIndex = i + 1;
                break;
            }
        }
        if (firstBreakIndex != -1)
            beautifiedName = rewardText.Substring(0, firstBreakIndex - 1) + System.Environment.NewLine + rewardText.Substring(firstBreakIndex);
        rewardLabel.text = beautifiedName;
        goalLabel.text = goalText;
        itemIcon.sprite = icon;

        // Rows that are not current keep whatever background color they already had.
        if (isCurrent)
            bck.color = currentColor;
    }

}
