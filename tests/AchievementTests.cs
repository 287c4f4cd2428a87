/*
 * Scene tests for the achievement code: each fact builds objects through the SceneTest helpers,
 * runs a frame with Engine.Run(0f) and then calls the managers and buttons directly, checking
 * counters, label text, saved coins and badge sprites. Fields are wired before that first frame so
 * the scripts' start-up code sees them. The t_ keys written to PlayerPrefs decide which counter a
 * call raises, so the order of flag changes and calls within a fact matters.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AchievementTests : SceneTest
{
    [Fact]
    public void ProgressCountsByTheSavedModeFlags()
    {
        Prefix();
        AchievementsManager manager = Achievements();
        Engine.Run(0f);

        // With the mode flags as they stand after Prefix, each Kills call is expected to land on
        // KillsArena alone. The single TotalCoins call with 40 adds the whole amount to TotalCash.
        foreach (string group in new[] { "Kills", "Speed", "Bomb", "Health" })
            manager.HandleAchievement(group);
        manager.HandleAchievement("TotalCoins", 40);
        Assert.Equal(new[] { 1, 0, 0, 1, 1, 1, 40 }, new[] { Value(Achievement.aType.KillsArena), Value(Achievement.aType.KillsTank), Value(Achievement.aType.KillsMech), Value(Achievement.aType.TopSpeed), Value(Achievement.aType.BombsPicked), Value(Achievement.aType.HealthPicked), Value(Achievement.aType.TotalCash) });

        // With these two flags, the one Kills call is expected to raise both KillsTank and
        // KillsMech from 0 to 1 while KillsArena stays at 1. The Speed call is expected to leave
        // TopSpeed at 1.
        PlayerPrefs.SetString("t_isSpecial", "Yes");
        PlayerPrefs.SetString("t_mechMode", "");
        manager.HandleAchievement("Kills");
        manager.HandleAchievement("Speed");
        Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { Value(Achievement.aType.KillsArena), Value(Achievement.aType.KillsTank), Value(Achievement.aType.KillsMech), Value(Achievement.aType.TopSpeed) });

        // After DeleteAll, only t_tankRun and t_isSurvival are set. The expected values are then 0
        // for KillsArena and 2 for TopSpeed.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("t_tankRun", 0);
        PlayerPrefs.SetString("t_isSurvival", "Yes");
        manager.HandleAchievement("Kills");
        manager.HandleAchievement("Speed");
        Assert.Equal(new[] { 0, 2 }, new[] { Value(Achievement.aType.KillsArena), Value(Achievement.aType.TopSpeed) });
    }

    [Fact]
    public void PanelClaimsAReachedLevelForCoins()
    {
        Prefix();
        MenuHandlerMainMenu menus = Menus();
        Rewards();
        AchievementsManager manager = Achievements();
        GameObject go = Off("KillsButton", null, typeof(Button), typeof(AchievementButton));
        AchievementButton panel = go.GetComponent<AchievementButton>();
        panel.type = Achievement.aType.KillsArena;
        panel.descLabel = Add<Text>("Desc", go);
        panel.progressLabel = Add<Text>("Progress", go);
        panel.prizeLabel = Add<Text>("Prize", go);
        go.SetActive(true);
        Engine.Run(0f);
        Button button = go.GetComponent<Button>();
        // The first level of KillsArena is expected to show a target of 2 and a prize of 100. The
        // button stays locked and the notification hidden until the target is met.
        Assert.Equal(new[] { "Do KillsArena", "100", "0 / 2" }, new[] { panel.descLabel.text, panel.prizeLabel.text, panel.progressLabel.text });
        Assert.False(button.interactable);
        Assert.False(manager.notif.activeSelf);

        // Two kills reach the target of 2, which is expected to unlock the button and show the
        // notification.
        manager.HandleAchievement("Kills");
        manager.HandleAchievement("Kills");
        Assert.Equal("2 / 2", panel.progressLabel.text);
        Assert.True(button.interactable);
        Assert.True(manager.notif.activeSelf);

        // Claiming pays the 100 to both the coin label and the saved PlayerCoins. The panel then
        // moves to the next level, with prize 200 and target 5, and locks again.
        button.onClick.Invoke();
        Assert.Equal("100", menus.coinsLabel.text);
        Assert.Equal(100, Saved("PlayerCoins"));
        Assert.Equal(new[] { "200", "2 / 5" }, new[] { panel.prizeLabel.text, panel.progressLabel.text });
        Assert.False(button.interactable);
        Assert.False(manager.notif.activeSelf);

        // Adding 8 brings progress to 10, which meets both the level-2 target of 5 and the level-3
        // target of 10. The two clicks therefore pay 200 and then 300, giving 100 + 200 + 300 =
        // 600 coins. The panel stays on the last level, showing 300 and 10 / 10, with the button
        // locked.
        manager.IncreaseAchievementValue(Achievement.aType.KillsArena, 8);
        button.onClick.Invoke();
        button.onClick.Invoke();
        Assert.Equal(600, Saved("PlayerCoins"));
        Assert.Equal(new[] { "300", "10 / 10" }, new[] { panel.prizeLabel.text, panel.progressLabel.text });
        Assert.False(button.interactable);
    }

    [Fact]
    public void TierShowsItsTargetAndTheReachedBadge()
    {
        // Fixing the culture makes the number format give "25,000" with a comma on any machine.
        CultureInfo.CurrentCulture = new CultureInfo("en-US");
        PlayerPrefs.SetInt(AchievementManager.earnScorePrefIndex(), 1);
        PlayerPrefs.SetInt(AchievementManager.crashesPrefIndex(), 1);
        AchievementManager tiers = Add<AchievementManager>("AchievementManager");
        tiers.earnScoreData = new[] { 25000, 50000 };
        tiers.crashesData = new[] { 5 };
        // There are three tiers: Score level 0, Score level 1 and Crashes level 0 (i % 2 gives 0,
        // 1, 0). With saved values of 1 for both kinds, the badges are expected to be on, off and
        // on.
        Image[] badges = new Image[3];
        Text[] texts = new Text[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject tier = Off("Tier", null, typeof(AchievementUI));
            tier.GetComponent<AchievementUI>().achievementIndex = i % 2;
            tier.GetComponent<AchievementUI>().selectedAchievement = i < 2 ? AchievementUI.Achievement.Score : AchievementUI.Achievement.Crashes;
            texts[i] = Add<Text>("Text", tier);
            badges[i] = Make("Badge", tier, typeof(Image), typeof(AchievementUnlockedBG)).GetComponent<Image>();
            badges[i].sprite = new Sprite { name = "off" };
            badges[i].GetComponent<AchievementUnlockedBG>().onSprite = new Sprite { name = "on" };
            tier.SetActive(true);
        }
        Engine.Run(0f);

        Assert.Equal("Earn Score: 25,000", texts[0].text);
        Assert.Equal("Earn Score: 50,000", texts[1].text);
        Assert.Equal(new[] { "on", "off", "on" }, new[] { badges[0].sprite.name, badges[1].sprite.name, badges[2].sprite.name });
    }

    [Fact]
    public void BackReturnsToTheRecordedMenu()
    {
        Prefix();
        MenuHandlerMainMenu menus = Menus();
        GameObject main = Make("MainMenu", null);
        GameObject panel = Off("AchievementsMenu", null);
        menus.menus.AddRange(new[] { main, panel });
        Button back = Make("Back", panel, typeof(Button), typeof(AchievementView)).GetComponent<Button>();
        // EnableMenu opens the achievements panel before the frame runs. The Back button's
        // AchievementView is then expected to show MainMenu again and hide the panel.
        menus.EnableMenu(panel);
        Engine.Run(0f);

        back.onClick.Invoke();

        Assert.True(main.activeSelf);
        Assert.False(panel.activeSelf);
    }
}
