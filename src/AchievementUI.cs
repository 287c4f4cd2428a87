/*
 * Fills the child Text of an achievement entry once at Start with a label and the threshold taken
 * from AchievementManager's array for the selected category.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementUI : MonoBehaviour
{
    public enum Achievement { Score, Coins, Rings, Crashes }

    public Achievement selectedAchievement;
    /// <summary>
    /// Slot within the chosen category's array; it must be below that array's length or the lookup
    /// at Start throws.
    /// </summary>
    public int achievementIndex;
    
    void Start()
    {
        // Relies on AchievementManager.I having been assigned in its Awake before this Start runs.
        Text AchievementText = GetComponentInChildren<Text>();
        string AchievementValue = string.Empty;
        string AchievementDetails = string.Empty;

        if (selectedAchievement == Achievement.Score)
        {
            // N0 adds group separators and drops decimals, e.g. 12500 becomes 12,500 under an
            // English culture.
            AchievementValue = AchievementManager.I.earnScoreData[achievementIndex].ToString("N0");
            AchievementDetails = "Earn Score: ";
        }

        if (selectedAchievement == Achievement.Coins)
        {
            AchievementValue = AchievementManager.I.collectCoinsData[achievementIndex].ToString("N0");
            AchievementDetails = "Collect Coins: ";
        }

        if (selectedAchievement == Achievement.Rings)
        {
            AchievementValue = AchievementManager.I.passRingsData[achievementIndex].ToString("N0");
            AchievementDetails = "Pass Rings: ";
        }

        if (selectedAchievement == Achievement.Crashes)
        {
            AchievementValue = AchievementManager.I.crashesData[achievementIndex].ToString("N0");
            AchievementDetails = "Crash Heli: ";
        }

        AchievementText.text = AchievementDetails + AchievementValue;
    }
}
