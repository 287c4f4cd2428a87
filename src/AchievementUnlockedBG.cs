/*
 * At Start, swaps an Image's sprite to onSprite when the slot of the enclosing AchievementUI has
 * been reached. It compares the slot index with AchievementManager's saved progress index for the
 * same category.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementUnlockedBG : MonoBehaviour
{
    Image       sprite;
    public      Sprite onSprite;
    /// <summary>
    /// Holds the Image's sprite as it was at Start.
    /// </summary>
    Sprite      offSprite;
    bool        unlocked;

    void Start()
    {
        sprite = GetComponent<Image>();
        offSprite = sprite.sprite;

        // Searches this object and its ancestors; if no AchievementUI is found, parent is null and
        // the checks below throw.
        var parent = GetComponentInParent<AchievementUI>();

        // The comparison is strict: with earnScoreDataIndex 2, slots 0 and 1 turn on and slot 2
        // stays off.
        if (parent.selectedAchievement == AchievementUI.Achievement.Score && AchievementManager.I.earnScoreDataIndex > parent.achievementIndex)
        {
            unlocked = true;

            sprite.sprite = onSprite;
        }

        if (parent.selectedAchievement == AchievementUI.Achievement.Coins && AchievementManager.I.collectCoinsDataIndex > parent.achievementIndex)
        {
            unlocked = true;

            sprite.sprite = onSprite;
        }

        if (parent.selectedAchievement == AchievementUI.Achievement.Rings && AchievementManager.I.passRingsDataIndex > parent.achievementIndex)
        {
            unlocked = true;

            sprite.sprite = onSprite;
        }

        if (parent.selectedAchievement == AchievementUI.Achievement.Crashes && AchievementManager.I.crashesDataIndex > parent.achievementIndex)
        {
            unlocked = true;

            sprite.sprite = onSprite;
        }
    }
}
