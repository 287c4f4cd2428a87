/*
 * Covers the main-menu scripts one at a time on an empty engine: sign-in routing, the cash unlock
 * popup, clearing saved data, which leaderboard opens for the saved mode, paging of the score
 * list, and analytics on enable. Each test builds only the objects a script reads, mostly inactive
 * through Off so fields are set before they wake, then drives it by direct calls and Engine.Run
 * and reads active flags, saved values and the log.
 */
using System.Linq;
using Prime31;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : SceneTest
{
    [Fact]
    public void SignInCheckOpensTheNextOrTheNotLoggedMenu()
    {
        Prefix();
        Add<GPGSActions>("GPGSActions");
        MenuHandlerMainMenu menus = Menus();
        menus.showroomMenu = Off("ShowroomMenu", null);
        CheckLoggedUI check = Add<CheckLoggedUI>("PlayButton");
        check.currentMenu = Make("MainMenu", null);
        check.nextMenu = Off("ModeMenu", null);
        check.notLoggedMenu = Off("NotLoggedMenu", null);
        check.showShowroom = true;

        // Not signed in: the current menu closes and only the not-logged menu opens; after
        // authenticate the next menu and the showroom open.
        check.CheckSignStatusAndLoadMenu();
        Assert.Equal(new[] { false, false, true, false }, new[] { check.currentMenu.activeSelf, check.nextMenu.activeSelf, check.notLoggedMenu.activeSelf, menus.showroomMenu.activeSelf });

        PlayGameServices.authenticate();
        check.CheckSignStatusAndLoadMenu();
        Assert.True(check.nextMenu.activeSelf);
        Assert.True(menus.showroomMenu.activeSelf);
    }

    [Fact]
    public void HighestReachableLockedVehicleOpensTheUnlockPopupUnlessOwned()
    {
        // Run twice on a fresh engine: with 350 coins the highest affordable locked car is index 2
        // at 300, and the popup opens only when t_OwnedCarIndex2 is unset.
        foreach (bool owned in new[] { false, true })
        {
            Restart();
            Prefix();
            MenuHandlerMainMenu menus = Menus();
            menus.unlockMenu = Off("UnlockMenu", null);
            PlayerPrefs.SetInt("t_PlayerCoins", 350);
            if (owned)
                PlayerPrefs.SetInt("t_OwnedCarIndex2", 1);
            GameObject go = Off("CheckUnlocks", null, typeof(CheckUnlocks), typeof(ShowroomHandler));
            ShowroomHandler sh = go.GetComponent<ShowroomHandler>();
            sh.unlockByCash = true;
            sh.vehiclePrices = new[] { 0, 100, 300, 500 };
            sh.isUnlocked = new[] { true, false, false, false };
            go.GetComponent<CheckUnlocks>().sh = sh;
            go.SetActive(true);
            Engine.Run(0.2f);
            Assert.Equal(2, go.GetComponent<CheckUnlocks>().unlockedCarIndex);
            Assert.Equal(!owned, menus.unlockMenu.activeSelf);
        }
    }

    [Fact]
    public void ClearDataRemovesSavedValues()
    {
        PlayerPrefs.SetInt("t_PlayerCoins", 10);
        PlayerPrefs.SetString("t_NoAds", "Yes");
        Add<ClearData>("ClearDataButton").Clear();
        Assert.False(PlayerPrefs.HasKey("t_PlayerCoins") || PlayerPrefs.HasKey("t_NoAds"));
    }

    [Fact]
    public void SavedModePicksTheBoardShownWithTankFirstThenWarThenRun()
    {
        Prefix();
        LeaderboardManager boards = Add<LeaderboardManager>("LeaderboardManager");
        boards.leaderboardRun = "run";
        // Each call rebuilds the Showroom before asking for boards, so a changed mode setting is
        // seen by a fresh instance.
        void Show()
        {
            if (Showroom.Instance != null)
                Object.Destroy(Showroom.Instance.gameObject);
            Add<Showroom>("Showroom");
            Engine.Run(0f);
            boards.ShowLeaderboards();
        }
        Show();
        // ShowLeaderboards leaves the player signed in.
        Assert.True(PlayGameServices.isSignedIn());
        PlayerPrefs.SetInt("t_TankRunMode", 0);
        Show();
        PlayerPrefs.SetInt("t_WarMode", 1);
        Show();
        PlayerPrefs.SetString("t_isSpecial", "Yes");
        Show();

        // One expected line per Show call: the arena board by default, run once t_TankRunMode is
        // 0, war once t_WarMode is 1, tank once t_isSpecial is Yes even with war still set.
        string[] shown = Log.Split(System.Environment.NewLine).Where(line => line.StartsWith("Leaderboard ")).ToArray();
        Assert.Equal(new[] { "Leaderboard YOUR_ARENA_LEADERBOARD_ID:", "Leaderboard run:", "Leaderboard YOUR_WAR_LEADERBOARD_ID:", "Leaderboard YOUR_TANK_LEADERBOARD_ID:" }, shown);
    }

    [Fact]
    public void ScoresDrawInRankOrderByPageAndAFailedLoadShowsTheError()
    {
        // Thirty scores from 10 to 300; rows are ranked highest first, 12 to a page, 50 apart in y
        // from 200, so the third page holds ranks 25 to 30.
        for (int i = 1; i <= 30; i++)
            PlayGameServices.AddScore("arena", "P" + i, i * 10);
        GameObject menu = Off("LeaderboardsMenu", null);
        LeaderboardsManager list = Add<LeaderboardsManager>("LeaderboardsManager", menu);
        list.androidLeaderboardID = "arena";
        list.rowScoreTemplate = Make("Row", menu, typeof(RectTransform));
        list.rowScoreTemplate.transform.localPosition = new Vector3(0f, 200f, 0f);
        foreach (string label in new[] { "Rank", "Name", "Score" })
            Add<Text>(label, list.rowScoreTemplate);
        list.scorePlaceholder = Make("Rows", menu);
        list.loadingText = Add<Text>("Loading", menu).gameObject;
        menu.SetActive(true);

        Engine.Run(1.1f);
        Assert.Equal(new[] { "1 P30 300 200", "2 P29 290 150" }, Rows(list).Take(2));
        Assert.Equal(12, Rows(list).Length);

        list.NextPage();
        list.NextPage();
        Engine.Run(1.1f);
        Assert.Equal(new[] { "25 P6 60 200", "26 P5 50 150", "27 P4 40 100" }, Rows(list).Take(3));
        Assert.Equal(6, Rows(list).Length);

        // With test data on, going back to page two shows dummy rows starting at #12 with 988.
        list.testData = true;
        list.leaderboardTestData.AddRange(Enumerable.Range(0, 30).Select(i => (1000 - i).ToString()));
        list.PrevPage();
        Engine.Run(1.1f);
        Assert.Equal("#12 DummyPlayer_12 988 200", Rows(list)[0]);

        // An empty board id makes the load fail, and the error appears in the loading text.
        list.androidLeaderboardID = "";
        list.LoadScoresForLeaderboard();
        Assert.Equal("Error occured...", list.loadingText.GetComponent<Text>().text);
    }

    static string[] Rows(LeaderboardsManager list)
    {
        // Each row as its rank, name and score texts followed by its local y.
        return list.scorePlaceholder.transform.Cast<Transform>()
            .Select(r => string.Join(" ", Enumerable.Range(0, 3).Select(i => r.GetChild(i).GetComponent<Text>().text)) + " " + r.localPosition.y).ToArray();
    }

    [Fact]
    public void ScreenIsReportedOnEnable()
    {
        // Activating an object with AnalyticsUI logs a screen view under that object's name.
        Add<AnalyticsManager>("AnalyticsManager");
        GameObject shop = Off("ShopMenu", null, typeof(AnalyticsUI));
        shop.SetActive(true);
        Assert.Contains("Analytics screen view: ShopMenu", Log);
    }
}
