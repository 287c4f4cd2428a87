/*
 * Exercises the reward-video flow from the main menu. Scene wires the reward button, the start
 * screen with watch and back buttons, and the OK view with its next button, using either Unity Ads
 * or AdMob. WatchToTheEnd is the path both ad sources must pass: the start screen opens, the watch
 * button counts down before it can be pressed, and watching pays 50 coins, hides the reward button
 * and saves the watch time. Other tests check skipped videos, the saved time format and three-hour
 * cooldown, and when interstitials may show.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RewardTests : SceneTest
{
    RewardsHandler rewards;
    MenuHandlerMainMenu menus;
    GameObject main;
    Button rewardButton, watch, next, back;

    /// <summary>The main menu's reward button, the reward start screen and the OK view.</summary>
    void Scene(bool useUnity)
    {
        Prefix();
        Ads();
        menus = Menus();
        rewards = Rewards();
        // useUnity must be set before the Run below lets the buttons start.
        rewards.useUnity = useUnity;
        main = Make("MainMenu", null);
        rewardButton = Make("RewardButton", main, typeof(Button), typeof(CashStartButton)).GetComponent<Button>();
        rewards.rewardStartScreen = Off("RewardStartScreen", null, typeof(CashStartScreen));
        watch = Make("WatchButton", rewards.rewardStartScreen, typeof(Button), typeof(CashWatchButton)).GetComponent<Button>();
        Add<Text>("Label", watch.gameObject);
        back = Make("BackButton", rewards.rewardStartScreen, typeof(Button), typeof(CashBackButton)).GetComponent<Button>();
        rewards.rewardOKView = Off("RewardOKView", null);
        next = Make("NextButton", rewards.rewardOKView, typeof(Button), typeof(CashNextButton)).GetComponent<Button>();
        Engine.Run(0.1f);
    }

    void WatchToTheEnd()
    {
        rewardButton.onClick.Invoke();
        Assert.True(rewards.rewardStartScreen.activeSelf);
        Assert.False(main.activeSelf);
        Engine.Run(0.1f);
        Assert.False(watch.interactable);
        Assert.StartsWith("WAIT ", watch.GetComponentInChildren<Text>().text);
        // Five seconds outlast the countdown, after which the label reads WATCH NOW.
        Engine.Run(5f);
        Assert.Equal("WATCH NOW", watch.GetComponentInChildren<Text>().text);

        watch.onClick.Invoke();

        Assert.True(rewards.rewardOKView.activeSelf);
        Assert.False(rewards.rewardStartScreen.activeSelf);
        Assert.Equal("50", menus.coinsLabel.text);
        Assert.Equal(50, Saved("PlayerCoins"));
        Assert.False(rewardButton.gameObject.activeSelf);
        Assert.True(PlayerPrefs.HasKey("t_RewardVideoTime"));
    }

    [Fact]
    public void UnityVideoPaysCoinsAndNextAndBackReturn()
    {
        Scene(true);
        Assert.True(rewardButton.gameObject.activeSelf);
        WatchToTheEnd();
        Engine.Run(0f);

        next.onClick.Invoke();
        Assert.False(rewards.rewardOKView.activeSelf);
        Assert.True(main.activeSelf);
        // A reward button created after the reward sees the cooldown and hides itself.
        GameObject later = Make("RewardButton", main, typeof(Button), typeof(CashStartButton));
        Engine.Run(0.1f);
        Assert.False(later.activeSelf);
        rewards.LoadStartWatchView(main);
        back.onClick.Invoke();
        Assert.False(rewards.rewardStartScreen.activeSelf);
        Assert.True(main.activeSelf);
    }

    [Fact]
    public void AdMobVideoLoadsThenPaysCoins()
    {
        Scene(false);
        // The AdMob video is not ready before the flow and is used up after it.
        Assert.False(AdManager.I.isRewardedReady);
        WatchToTheEnd();
        Assert.False(AdManager.I.isRewardedReady);
    }

    [Fact]
    public void SkippedUnityVideoPaysNothing()
    {
        Scene(true);
        // A skipped result pays no coins.
        UnityEngine.Advertisements.Advertisement.nextResult = UnityEngine.Advertisements.ShowResult.Skipped;
        rewards.StartRewardVideo();
        Assert.Equal(0, Saved("PlayerCoins"));
    }

    [Fact]
    public void SavedTimeRoundTripsAndButtonsWaitOutTheCooldown()
    {
        Prefix();
        RewardsHandler handler = Rewards();
        DateTime t = new DateTime(2026, 1, 31, 23, 59, 58);
        // Times save as day.month.year.hour.minute.second without zero padding and read back to
        // the same value; CalcTimeDiff is in seconds, so three hours give 10800.
        Assert.Equal("31.1.2026.23.59.58", handler.SetPrefString(t));
        handler.writePrefString(handler.SetPrefString(t));
        Assert.Equal(t, handler.GetPrefString());
        Assert.Equal(10800, handler.CalcTimeDiff(t.AddHours(3), t));

        // A watch one hour ago keeps the button hidden and four hours ago shows it, so the
        // cooldown falls between them.
        foreach (int hoursAgo in new[] { 1, 4 })
        {
            Restart();
            Prefix();
            PlayerPrefs.SetString("t_RewardVideoTime", handler.SetPrefString(DateTime.Now.AddHours(-hoursAgo)));
            Rewards();
            GameObject button = Make("RewardButton", Make("MainMenu", null), typeof(Button), typeof(CashStartButton));
            Engine.Run(0.1f);
            Assert.Equal(hoursAgo > 3, button.activeSelf);
        }
    }

    [Fact]
    public void UnityInterstitialOnlyPastTheLaunchThresholdAndNotForNoAds()
    {
        // The interstitial shows only at 3 launches without t_NoAds; 2 launches or the no-ads flag
        // suppress it.
        foreach (var run in new[] { new { launches = 2, noAds = false, shown = false }, new { launches = 3, noAds = false, shown = true }, new { launches = 3, noAds = true, shown = false } })
        {
            Restart();
            Prefix();
            PlayerPrefs.SetInt("t_TimesLoaded", run.launches);
            if (run.noAds)
                PlayerPrefs.SetInt("t_NoAds", 1);
            Ads();
            Rewards();
            Engine.Run(0f);
            RewardsHandler.Instance.ShowUnityAd();
            Assert.Equal(run.shown, Log.Contains("Unity Ads: showing video"));
        }
    }
}
