/*
 * Keeps achievement progress in PlayerPrefs, under keys made of VehicleList's prefix, a value,
 * level or claimed-level tag, and the achievement id, and mirrors it into the inspector-set list.
 * Gameplay calls HandleAchievement to turn mode flags into increments, and the claim button calls
 * IncreaseAchievementLevel to pay a reward. Both end in LoadAchievementData, which reloads every
 * achievement, may raise the notification and refreshes every registered button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AchievementsManager : MonoBehaviour{

    private static AchievementsManager _Instance;

    public List<Achievement> achievements = new List<Achievement>();
    public List<AchievementButton> buttons = new List<AchievementButton>();

    public GameObject notif;

    /// <summary>
    /// Finds the scene's manager on the first read and caches it; if there is none, it stays null
    /// and the search runs again on the next read.
    /// </summary>
    public static AchievementsManager Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = FindObjectOfType<AchievementsManager>();
            }

            return _Instance;
        }
    }

    // Use this for initialization
    void Start () {
        if (notif)
        {
            notif.SetActive(false);
        }

        LoadAchievementData();
    }

    /// <summary>
    /// Adds to the stored value rather than the in-memory one. An amount of 0 means one step, so a
    /// stored 4 becomes 5, and an amount of 25 makes it 29. An unknown type writes nothing but
    /// still reloads.
    /// </summary>
    public void IncreaseAchievementValue(Achievement.aType type, int amount = 0)
    {
        Achievement achievement = FindAchivementByType(type);
        if (achievement != null)
        {
            int currentValue = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "achievementValue_" + achievement.id, 0);
            int newValue = 0;
            if (amount == 0)
            {
                newValue = currentValue + 1;
            }
            else
            {
                newValue = currentValue + amount;
            }
            PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "achievementValue_" + achievement.id, newValue);
        }

        LoadAchievementData();
    }

    /// <summary>
    /// The notification is hidden first. The reload at the end shows it again if any achievement is
    /// then ready on the main-menu scene.
    /// </summary>
    public void IncreaseAchievementLevel(Achievement.aType type)
    {
        if (notif)
        {
            notif.SetActive(false);
        }
        Achievement achievement = FindAchivementByType(type);
        if (achievement != null)
        {
            // Writes the old stored level plus one to both the level key and the claimed-level
            // key, so a claim at 2 stores 3 in each. The reward index reads lastClaimedLevel as it
            // was loaded before this claim, because the reload that updates it runs afterwards.
            int currentLevel = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "achievement_" + achievement.id, 0);
            int newLevel = currentLevel + 1;
            PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "achievement_" + achievement.id, newLevel);
            PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "lastClaimedLevel_" + achievement.id, newLevel);


            //rewards
            RewardsHandler.Instance.TriggerRewardAfterPurchase(achievement.cashRewards[achievement.lastClaimedLevel]);
        }
        LoadAchievementData();
    }

    /// <summary>
    /// Returns the first achievement of that type in list order, or null when none matches.
    /// </summary>
    public Achievement FindAchivementByType(Achievement.aType type)
    {
        foreach (Achievement achievement in achievements)
        {
            if (achievement.type == type)
            {
                return achievement;
            }
        }

        return null;
    }

    /// <summary>
    /// Overwrites all three counters of every achievement from PlayerPrefs, so the in-memory fields
    /// only cache the stored values.
    /// </summary>
    void LoadAchievementData()
    {
        foreach (Achievement achievement in achievements)
        {
            // A missing key reads as 0, so a new player starts at level 0 with value 0. Once the
            // last level is claimed, the stored level is one past it; the last level stays shown.
            achievement.currentLevel = Mathf.Min(PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "achievement_" + achievement.id, 0), achievement.levels.Count - 1);
            achievement.currentValue = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "achievementValue_" + achievement.id, 0);
            achievement.lastClaimedLevel = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "lastClaimedLevel_" + achievement.id, 0);

            //trigger the notif only on the main menu
            if (SceneManager.GetActiveScene().buildIndex == 0)
            {
                // A level is ready when it is the last one claimed and its target is met. For
                // example, claimed 1, level 1, target 50 and value 52 show the notification.
                if (achievement.lastClaimedLevel == achievement.currentLevel && achievement.currentValue >= achievement.levels[achievement.currentLevel])
                {
                    ShowNotif();
                }
            }
           
        }

        foreach (AchievementButton button in buttons)
        {
            button.RemoteRefresh();
        }

    }

    /// <summary>
    /// Adds each button once, so enabling the same button again finds it already in the list.
    /// </summary>
    public void RegisterButton(AchievementButton b)
    {
        foreach (AchievementButton button in buttons)
        {
            if (button == b)
            {
                return;
            }
        }
        buttons.Add(b);
    }

    public void ShowNotif()
    {
        notif.SetActive(true);
    }

    /// <summary>
    /// Maps an event name to increments based on mode flags stored in PlayerPrefs. An unknown name
    /// changes nothing, and each increment runs a full reload.
    /// </summary>
    public void HandleAchievement(string groupName = "", int amount = 0)
    {
        bool isTank = false;
        bool isTankRun = false;
        bool isMechMode = false;
        bool isDesert = false;
        bool isSurvivalMode = false;

        // isSpecial and isSurvival count only when the stored string is exactly "Yes", while
        // tankRun and mechMode count whenever their key exists.
        string isSpecial = "No";
        if (PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix() + "isSpecial"))
        {
            isSpecial = PlayerPrefs.GetString(VehicleList.Instance.getPrefsPrefix() + "isSpecial");
        }

        if (isSpecial == "Yes")
        {
            isTank = true;
        }

        if (PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix() + "tankRun"))
        {
            isTankRun = true;
        }

        if (PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix() + "mechMode"))
        {
            isMechMode = true;
        }

        string isSurvival = "No";
        if (PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix() + "isSurvival"))
        {
            isSurvival = PlayerPrefs.GetString(VehicleList.Instance.getPrefsPrefix() + "isSurvival");
        }
        if (isSurvival == "Yes")
        {
            isSurvivalMode = true;
        }
        
        if (!isTank && !isTankRun && !isMechMode && !isSurvivalMode)
        {
            isDesert = true;
        }

        // The Kills flags are checked separately, so isSpecial "Yes" together with mechMode adds
        // to both KillsTank and KillsMech.
        if (groupName == "Kills")
        {
            if (isTank)
            {
                IncreaseAchievementValue(Achievement.aType.KillsTank);
            }

            if (isMechMode)
            {
                IncreaseAchievementValue(Achievement.aType.KillsMech);
            }

            if (isDesert)
            {
                IncreaseAchievementValue(Achievement.aType.KillsArena);
            }
        }

        // Adds once for each flag that matches, so tankRun and survival together raise TopSpeed by
        // two. With neither flag nor the other modes set, isDesert gives the single increment.
        if (groupName == "Speed")
        {
            if (isTankRun)
            {
                IncreaseAchievementValue(Achievement.aType.TopSpeed);
            }

            if (isSurvivalMode)
            {
                IncreaseAchievementValue(Achievement.aType.TopSpeed);
            }

            if (isDesert)
            {
                IncreaseAchievementValue(Achievement.aType.TopSpeed);
            }
        }

        if (groupName == "Bomb")
        {
            if (isTankRun)
            {
                IncreaseAchievementValue(Achievement.aType.BombsPicked);
            }

            if (isSurvivalMode)
            {
                IncreaseAchievementValue(Achievement.aType.BombsPicked);
            }

            if (isDesert)
            {
                IncreaseAchievementValue(Achievement.aType.BombsPicked);
            }
        }

        if (groupName == "Health")
        {
            if (isTankRun)
            {
                IncreaseAchievementValue(Achievement.aType.HealthPicked);
            }

            if (isSurvivalMode)
            {
                IncreaseAchievementValue(Achievement.aType.HealthPicked);
            }

            if (isDesert)
            {
                IncreaseAchievementValue(Achievement.aType.HealthPicked);
            }
        }

        // Passes amount through unchanged, so an amount of 0 still counts as one.
        if (groupName == "TotalCoins")
        {
            IncreaseAchievementValue(Achievement.aType.TotalCash, amount);
        }
    }
}
