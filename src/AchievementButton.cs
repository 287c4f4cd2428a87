/*
 * Shows one achievement's description, reward and progress for the type set in the inspector, and
 * makes the button clickable only while a level can be claimed. It registers with
 * AchievementsManager on enable, so later reloads reach it through RemoteRefresh. A click claims
 * the level through the manager, and the manager's reload then redraws this button.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementButton : MonoBehaviour {

    Button myButton;
    public Achievement.aType type;

    public Text descLabel;
    public Text progressLabel;
    public Text prizeLabel;

    void OnEnable()
    {
        AchievementsManager.Instance.RegisterButton(this);

        myButton = GetComponent<Button>();
        Achievement achievement = AchievementsManager.Instance.FindAchivementByType(type);

        descLabel.text = achievement.description;
        // Reward and target are both read at currentLevel, which the manager clamps to the last
        // index of levels, so cashRewards needs an entry for each level.
        prizeLabel.text = achievement.cashRewards[achievement.currentLevel].ToString();
        progressLabel.text = achievement.currentValue.ToString() + " / " + achievement.levels[achievement.currentLevel].ToString();

        if (achievement.lastClaimedLevel < achievement.currentLevel)
        {
            myButton.interactable = true;
            // Clearing the listeners before adding one keeps a single click handler however often
            // the button is redrawn.
            myButton.onClick.RemoveAllListeners();
            myButton.onClick.AddListener(delegate { UnlockCurrentAchievement(); });
        }

        // This check decides the final state. With a value of 3 against a target of 10, or with the
        // last level already claimed, the button is disabled even if the check above enabled it.
        if (achievement.currentValue >= achievement.levels[achievement.currentLevel] && achievement.lastClaimedLevel <= achievement.currentLevel)
        {
            myButton.interactable = true;
            myButton.onClick.RemoveAllListeners();
            myButton.onClick.AddListener(delegate { UnlockCurrentAchievement(); });
        }
        else
        {
            myButton.interactable = false;
        }
    }

    /// <summary>
    /// Does the same redraw as OnEnable but without registering, and the manager calls it after
    /// each reload. For example, level 2, claimed 2, target 100 and value 120 make the button
    /// clickable.
    /// </summary>
    public void RemoteRefresh()
    {
        myButton = GetComponent<Button>();
        Achievement achievement = AchievementsManager.Instance.FindAchivementByType(type);

        descLabel.text = achievement.description;
        prizeLabel.text = achievement.cashRewards[achievement.currentLevel].ToString();
        progressLabel.text = achievement.currentValue.ToString() + " / " + achievement.levels[achievement.currentLevel].ToString();

        if (achievement.lastClaimedLevel < achievement.currentLevel)
        {
            myButton.interactable = true;
            myButton.onClick.RemoveAllListeners();
            myButton.onClick.AddListener(delegate { UnlockCurrentAchievement(); });
        }

        if (achievement.currentValue >= achievement.levels[achievement.currentLevel] && achievement.lastClaimedLevel <= achievement.currentLevel)
        {
            myButton.interactable = true;
            myButton.onClick.RemoveAllListeners();
            myButton.onClick.AddListener(delegate { UnlockCurrentAchievement(); });
        }
        else
        {
            myButton.interactable = false;
        }
    }

    /// <summary>
    /// Claiming raises the stored level by one, and the reload that follows redraws this button.
    /// </summary>
    void UnlockCurrentAchievement()
    {
        AchievementsManager.Instance.IncreaseAchievementLevel(type);
    }
}
