/*
 * Fills one mission row with a localized description plus the per-game postfix, a done/total label
 * and a progress bar. When the count equals the target, the row shows the cover and a full bar;
 * otherwise the bar shows the fraction done.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_MissionItem : MonoBehaviour {
    public Text descriptionLabel;
    public Image bar;
    public Text doneAmountLabel;
    public GameObject cover;

    public void Init(Mission missionData, int currentAmount)
    {
        descriptionLabel.text = Language.Get("__" + missionData.type) + MSingleton<MissionManager>.Instance.GetMissionPostfix(missionData.perGame);
        if (missionData.amount == currentAmount)
        {
            cover.SetActive(true);
            doneAmountLabel.text = missionData.amount + " / " + missionData.amount;
            bar.fillAmount = 1;
            return;
        }

        doneAmountLabel.text = currentAmount + " / " + missionData.amount;
        // Float division is used, so 3 of 4 gives a fill of 0.75.
        float currentPercent = (float)currentAmount / (float)missionData.amount;
        bar.fillAmount = currentPercent;
        cover.SetActive(false);

    }

}
