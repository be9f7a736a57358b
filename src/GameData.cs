/*
 * A persistent singleton for runtime game state: currencies, shop and player inventories, social
 * goals, friends, cached profile pictures, mystery-box rewards and score multipliers. Awake sets
 * up GlobalMessenger and the frame rate, creates the currency manager, zeroes both multipliers and
 * keeps the object across scene loads; OnDestroy tears GlobalMessenger down. The score and
 * multiplier setters raise GlobalMessenger events so listeners can refresh. ResetAllData
 * reinitialises the player-owned data without replacing the singleton.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// RUNTIME data staff
/// </summary>
public class GameData : MSingleton<GameData> {

    /// <summary>
    /// Static, and set back to Night on every Awake.
    /// </summary>
    public static ThemeScene SCENE_TO_LOAD = ThemeScene.Night;

    public GameConfig config;

    public Texture2D defaultProfileAvatar;

    public List<SocialGoal> socialGoals = new List<SocialGoal>();
    public FriendManager friendManager = new FriendManager();

    public List<IconData> icons             = new List<IconData>();
    public List<Sprite> flags               = new List<Sprite>();
    public List<ProfilePictureData> _profilePictures = new List<ProfilePictureData>();

    public ShopInventory shopInventoy;
    public PlayerInventory playerInventory;
    public CurrencyManager currencies;

    public bool hasDailyBonusToClaim;
    public bool hasClaimedVideoGemBonus = true;
    public bool hasClaimedFbLikeBonus = true;

    public List<MysteryBoxReward> availableRewards = new List<MysteryBoxReward>();

    /// <summary>
    /// These three are static, so they live apart from any GameData instance.
    /// </summary>
    public static string facebookToken;
    public static string facebookUserName;
    public static string gsUserID;

    public bool   isSocial;
    public long TotalScore;

    /// <summary>
    /// GetCurrentMultiplayer adds these two values together, plus any skin bonus.
    /// </summary>
    public MInt MissionMultiplayer;
    public MInt DailyBonusMultipler;

    #region INIT
    public override void Awake() {
        // The messenger is set up before anything else here, and OnDestroy calls
        // GlobalMessenger.Destroy, which ties the two to this object's lifetime.
        GlobalMessenger.Initialize();
        SCENE_TO_LOAD = ThemeScene.Night;
        base.Awake();
        Application.targetFrameRate = ConstData.TARGET_FRAMERATE;

        TotalScore = 0;

        currencies = new CurrencyManager();

        MissionMultiplayer.Reset(0);
        DailyBonusMultipler.Reset(0);

        DontDestroyOnLoad(this.gameObject);
    }

    /// <summary>
    /// A missing id is logged and replaced by the _DEFAULT_SKIN_ID icon. SingleOrDefault throws if
    /// two icons share an id.
    /// </summary>
    public Sprite GetIcon(string id) {
        var icon =  icons.SingleOrDefault(o => o.id == id);
        if (icon == null) {
            Debug.LogError("Cant find the icon " + id);
            icon = icons.SingleOrDefault(o => o.id == ConstData._DEFAULT_SKIN_ID);
        }
        return icon.icon;
    }

    /// <summary>
    /// Flags are matched by sprite name against the ISO code, and an unknown code returns null.
    /// </summary>
    public Sprite GetFlag(string isoCode) {
        var flag = flags.SingleOrDefault(o => o.name == isoCode);
        if(flag == null) {
            return null;
        }
        return flag;
    }
    #endregion

    #region SOCIAL

    /// <summary>
    /// Rebuilds the goals from leaderboard entries, using each entry's Facebook id and score.
    /// </summary>
    public void SetSocialGoals(List<LeaderboardEntry> socialEntries) {
        socialGoals.Clear();
        foreach (var entry in socialEntries) {
            socialGoals.Add(new SocialGoal(entry.externalIds.FB, entry._SCORE));
        }
        // With 4 entries finalIndex is 3 and passes the clamp unchanged. With no entries it is -1,
        // and the clamp yields 0.
        var finalIndex = socialGoals.Count - 1;
        MSingleton<AchievementManager>.Instance.UpdateAchievement(AchievementType.Ach_PlayWithFriends, Mathf.Clamp(finalIndex, 0, finalIndex), true);
        MSingleton<AchievementManager>.Instance.UpdateAchievement(AchievementType.Ach_PlayWithFriends_B, Mathf.Clamp(finalIndex, 0, finalIndex), true);
    }

    /// <summary>
    /// When social and non-empty, returns the stored socialGoals list itself whatever its size;
    /// otherwise returns a new empty list.
    /// </summary>
    public List<SocialGoal> GetGoals() {
        List<SocialGoal> finalGoals = new List<SocialGoal>();
        if (isSocial && socialGoals.Count > 0) {
            if (socialGoals.Count < 5) {
                finalGoals = socialGoals;
            }
            else {
                finalGoals = socialGoals;
            }
        }

        return finalGoals;
    }
    #endregion

    #region MB
    public MysteryBoxReward GetRandomReward() {
        // Rolls 0 to 99. With MB_REWARD_S 60 and MB_REWARD_M 30, a roll of 45 picks group 0, 75
        // picks group 1 and 95 picks group 2.
        int randomNumber = Random.Range(0, 100);

        int baseChange = RemoteData.MB_REWARD_S;
        int midChange = baseChange + RemoteData.MB_REWARD_M;

        List<MysteryBoxReward> possibleRewards = new List<MysteryBoxReward>();

        if (randomNumber < baseChange) {
            possibleRewards = availableRewards.Where(o => o.groupTag == 0).ToList();
        }
        else if (randomNumber < midChange) {
            possibleRewards = availableRewards.Where(o => o.groupTag == 1).ToList();
        }
        else {
            possibleRewards = availableRewards.Where(o => o.groupTag == 2).ToList();
        }

        // When the chosen group has no rewards, one is drawn from all available rewards instead.
        if (possibleRewards == null || possibleRewards.Count == 0) {
            return availableRewards[Random.Range(0, availableRewards.Count)];
        }
        else {
            return possibleRewards[Random.Range(0, possibleRewards.Count)];
        }

    }
    #endregion

    #region PROFILE PICTURE MANAGEMENT
    /// <summary>
    /// Three early exits come first: an empty id gets the default avatar with a null id, a cached
    /// id gets its stored picture, and an uninitialised Facebook SDK gets the default avatar.
    /// Anything else is fetched through FBProxy.
    /// </summary>
    public void GetUserProfilePicture(string fbID, System.Action<string, Texture2D> callback) {
        if (string.IsNullOrEmpty(fbID)) {
            callback(null, defaultProfileAvatar);
            Debug.LogError("null id");
            return;
        }

        var picture = _profilePictures.SingleOrDefault(o => o.fbID == fbID);
        if (picture != null) {
            if(callback != null) {
                callback(fbID, picture.picture);
                return;
            }
            return;
        }

        if (!Facebook.Unity.FB.IsInitialized) {
            callback(fbID, defaultProfileAvatar);
            return;
        }


        // Combining the delegates makes FBProxy's result reach the caller first and then
        // AddProfilePicture, which caches it with the same arguments.
        callback += AddProfilePicture;
        MSingleton<FBProxy>.Instance.GetUserProfilePicture(fbID, callback);
    }

    /// <summary>
    /// Only the first picture stored for an fbID is kept; later ones are ignored.
    /// </summary>
    public void AddProfilePicture(string fbID, Texture2D picture) {
        var find = _profilePictures.SingleOrDefault(o => o.fbID == fbID);
        if (find == null) {
            _profilePictures.Add(new ProfilePictureData(fbID, picture));
        }
    }
    #endregion

    #region EXTERNAL METHODS
    public void SetTotalScore(long totalScore) {
        this.TotalScore = totalScore;
        GlobalMessenger.OnTotalScoreUpdated();
    }

    /// <summary>
    /// Raises the stored total only when the session beats it. With a stored 500, a session of 800
    /// updates the total, fires OnTotalScoreUpdated and returns true; a session of 300 returns
    /// false.
    /// </summary>
    public bool PushNewScoreLocally(long sesionScore) {
        if (TotalScore < sesionScore) {
            SetTotalScore(sesionScore);
            return true;
        }
        return false;
    }

    public void UpdateMissionMultiplayers(int missionMultiplayer) {
        MissionMultiplayer.Value = missionMultiplayer;

        GlobalMessenger.OnScoreMultiplayersChanged();
    }

    public void UpdateDailyBonusData(int daysInRow, bool dailyToClaim, System.TimeSpan timeToNextBonus) {
        hasDailyBonusToClaim = dailyToClaim;
        // Streaks of 1 to 5 days map to the same multiplier, and any other value, including 0, 7
        // or a negative number, gives 6.
        switch (daysInRow) {
            case 1:
                DailyBonusMultipler.Value = 1;
                break;
            case 2:
                DailyBonusMultipler.Value = 2;
                break;
            case 3:
                DailyBonusMultipler.Value = 3;
                break;
            case 4:
                DailyBonusMultipler.Value = 4;
                break;
            case 5:
                DailyBonusMultipler.Value = 5;
                break;
            default:
                DailyBonusMultipler.Value = 6;
                break;
        }

        GlobalMessenger.OnScoreMultiplayersChanged();

        DailyBonusCounter.Instance.UpdateDailyBonusCounter(timeToNextBonus);
    }

    /// <summary>
    /// Each scoreX2Miltipler ability adds 2. Mission 2 plus daily 3 plus one such ability gives 7.
    /// </summary>
    public int GetCurrentMultiplayer() {
        int currentMultiplayer = MissionMultiplayer.Value + DailyBonusMultipler.Value;
        var skinAbilities = MSingleton<SkinManager>.Instance.GetCurrentAbilities();
        foreach (var ability in skinAbilities) {
            if (ability == SkinAbility.scoreX2Miltipler) {
                currentMultiplayer += 2;
            }
        }

        return currentMultiplayer;
    }

    /// <summary>
    /// Leaves the daily-bonus flags, social goals, friends and cached pictures alone, and raises no
    /// events.
    /// </summary>
    public void ResetAllData() {
        TotalScore = 0;
        currencies.Reset();
        MissionMultiplayer.Reset(0);
        DailyBonusMultipler.Reset(0);
        shopInventoy = new ShopInventory();
        playerInventory = new PlayerInventory();
        availableRewards = new List<MysteryBoxReward>();
    }
    #endregion

    void OnDestroy() {
        GlobalMessenger.Destroy();
    }
}

[System.Serializable]
public class IconData {
    public string id;
    public Sprite icon;
}

[System.Serializable]
public class ProfilePictureData {
    public string fbID;
    public Texture2D picture;

    public ProfilePictureData(string fbID, Texture2D picture) {
        this.fbID = fbID;
        this.picture = picture;
    }
}
