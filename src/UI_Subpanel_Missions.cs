/*
 * Shows the current set of three missions when MissionManager returns both a set and a status;
 * otherwise it shows the no-missions view. Completed missions add up to a whole-number percentage,
 * and two labels show the current and next mission multipliers.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Subpanel_Missions : MonoBehaviour
{
    public GameObject missionContainer;
    public GameObject noMissionContainer;

    public UI_MissionItem[] achievementItems;

    public Text nextMiltipler;
    public Text currentMiltipler;


    public Image bar;
    public Text precentLabel;


    private void OnEnable()
    {
        var currentSet = MSingleton<MissionManager>.Instance.GetCurrentMissionSet();
        MissionStatus status = MSingleton<MissionManager>.Instance.GetCurrentMissionStatus();
        bool hasMission = currentSet != null && status != null;
        missionContainer.SetActive(hasMission);
        noMissionContainer.SetActive(!hasMission);

        float precent = 0;

        if (hasMission)
        {
            // Three entries are indexed in Missions, amounts and achievementItems; a mission
            // counts as done only when its amount equals the target exactly.
            for (int i = 0; i < 3; i++)
            {
                achievementItems[i].Init(currentSet.Missions[i], status.amounts[i]);
                if (currentSet.Missions[i].amount == status.amounts[i])
                    precent++;
            }

            // The cast truncates, so 2 of 3 done gives 66.66, stored as 66; the bar fills to 0.66
            // and the label reads 66%.
            precent = (int)(precent / 3f * 100f);
            bar.fillAmount = precent / 100;
            precentLabel.text = precent + "%";
            // The labels show one and two more than MissionMultiplayer, so a stored 2 gives x3 now
            // and x4 next.
            currentMiltipler.text = "x" + (1 + GameData.Instance.MissionMultiplayer.Value);
            nextMiltipler.text = "x" + (2 + GameData.Instance.MissionMultiplayer.Value);
        }
    }
}
