/*
 * One achievement row. UpdateAchievement finds and caches the static definition for its type,
 * reads the player's level and progress for that type, and shows either the completed view at
 * level 3 or above, or the progress view with reward, bar, stars and a claim button once the
 * current goal is reached. Claiming goes through the achievement manager, and its callback
 * refreshes the row.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UI_AchievementEntry : MonoBehaviour
{
    public AchievementType type;

    public GameObject achievementUnlocked;
    public GameObject achievementBody;

    public GameObject[] stars;
    public Text title;
    public Text titleUnlocked;
    public Text award;
    public Image bar;
    public Text precentLabel;
    public GameObject btnClaim;

    public Image background;

    public GameObject rewardContainer;
    public GameObject done;

    private Achievement _achievementData;

    public void UpdateAchievement()
    {
        btnClaim.SetActive(false);

        if (_achievementData == null)
        {
            // Without a definition the row hides itself and stops.
            _achievementData = MSingleton<AchievementManager>.Instance.data.availableAchievements.SingleOrDefault(o => o.id == type);

            if (_achievementData == null)
            {
                gameObject.SetActive(false);
                return;
            }
        }

        var lvl = 0;
        var value = 0;

        var currentAchievementDatas = MSingleton<AchievementManager>.Instance.currentAchievements.userAchievementData.SingleOrDefault(o => o.id == (int)type);

        // No saved progress means level 0 with value 0.
        if (currentAchievementDatas != null)
        {
            lvl = currentAchievementDatas.lvl;
            value = currentAchievementDatas.value;
        }

        //DONE
        if (lvl >= 3)
        {
            //ACTIVATE UNLOCKED VIEW
            achievementUnlocked.SetActive(true);
            achievementBody.SetActive(false);

            //UPDATE TEXTS
            transform.SetAsLastSibling();
            titleUnlocked.text = Language.Get("__" + _achievementData.id);
            return;
        }

        achievementUnlocked.SetActive(false);
        achievementBody.SetActive(true);
        
        //UPDATE TEXTS
        rewardContainer.SetActive(true);
        title.text = Language.Get("__" + _achievementData.id);
        award.text = ConstData.ACHIEVEMENT_REWARDS[lvl].ToString();

        // SET LINES
        value = Mathf.Clamp(value, 0, _achievementData.goals[lvl]);
        var precent = (value * 100 / _achievementData.goals[lvl]);

        precentLabel.text = value + " / " + _achievementData.goals[lvl];
        bar.fillAmount = precent / 100.0f;

        //UPDATE STARS COUNT
        for (var i = 0; i < lvl; i++)
        {
            stars[i].SetActive(true);
        }

        //SET CLAIM BUTTON
        if (value == _achievementData.goals[lvl])
        {
            btnClaim.SetActive(true);
        }
    }

    public void OnButtonClaim()
    {
        btnClaim.SetActive(false);
        MSingleton<AchievementManager>.Instance.ClaimAchievement(type, OnClaimed);
    }

    private void OnClaimed()
    {
        UpdateAchievement();
    }
}
