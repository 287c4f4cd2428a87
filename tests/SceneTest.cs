/*
 * Base for every scene test: each instance resets the shared static Engine and redirects
 * Console.Out into a private writer, so Log holds only what this test's scripts printed, and
 * Dispose restores the console and resets again. Because the engine and the console are
 * process-wide, tests run one at a time. Make, Off and Add build objects; Prefix points saved keys
 * at the t_ prefix that Saved and Value read; Achievements, Menus, Ads and Rewards set up managers
 * several test classes share.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on an empty engine, lays out the objects it needs as a scene would, and
/// reads what the scripts printed.
/// </summary>
public abstract class SceneTest : IDisposable
{
    readonly StringWriter log = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected SceneTest()
    {
        Engine.Reset();
        Console.SetOut(log);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Engine.Reset();
    }

    protected string Log
    {
        get { return log.ToString(); }
    }

    protected int Count(string text)
    {
        // Escaped so the text is matched literally, not as a pattern.
        return Regex.Matches(Log, Regex.Escape(text)).Count;
    }

    /// <summary>Starts a part of the test again on an empty engine.</summary>
    protected void Restart()
    {
        Engine.Reset();
        // The log is cleared too, so Log and Count see only what ran after the restart.
        log.GetStringBuilder().Clear();
    }

    protected static GameObject Make(string name, GameObject parent, params Type[] components)
    {
        // A RectTransform goes to the constructor so the object is created with it as its
        // transform; every other type is added after parenting.
        GameObject go = new GameObject(name, components.Where(t => t == typeof(RectTransform)).ToArray());
        if (parent != null)
        {
            go.transform.parent = parent.transform;
        }
        foreach (Type t in components.Where(t => t != typeof(RectTransform)))
        {
            go.AddComponent(t);
        }
        return go;
    }

    /// <summary>An inactive object: its scripts wake once the test has set their fields and
    /// activates it.</summary>
    protected static GameObject Off(string name, GameObject parent, params Type[] components)
    {
        GameObject go = new GameObject(name);
        // Deactivated before any component is added, so no Awake or OnEnable runs until the caller
        // activates it.
        go.SetActive(false);
        go.transform.parent = parent == null ? null : parent.transform;
        foreach (Type t in components)
        {
            go.AddComponent(t);
        }
        return go;
    }

    protected static T Add<T>(string name, GameObject parent = null) where T : Component
    {
        return Make(name, parent, typeof(T)).GetComponent<T>();
    }

    protected static int Saved(string key)
    {
        // Uses the t_ prefix that Prefix gives VehicleList; a missing key reads as 0.
        return PlayerPrefs.GetInt("t_" + key);
    }

    protected static void Prefix()
    {
        Add<VehicleList>("VehicleList").prefsPrefix = "t_";
    }

    protected static int Value(Achievement.aType type)
    {
        return Saved("achievementValue_" + type);
    }

    /// <summary>One achievement of each type, levels 2, 5 and 10 paying 100, 200 and 300.</summary>
    protected static AchievementsManager Achievements()
    {
        AchievementsManager manager = Add<AchievementsManager>("AchievementsManager");
        manager.notif = Make("Notice", null);
        foreach (Achievement.aType type in Enum.GetValues(typeof(Achievement.aType)))
        {
            manager.achievements.Add(new Achievement { id = type.ToString(), description = "Do " + type, type = type, levels = new List<int> { 2, 5, 10 }, cashRewards = new List<int> { 100, 200, 300 } });
        }
        return manager;
    }

    /// <summary>The main menu handler with its coins label.</summary>
    protected static MenuHandlerMainMenu Menus()
    {
        MenuHandlerMainMenu menus = Add<MenuHandlerMainMenu>("MenuHandlerMainMenu");
        menus.coinsLabel = Add<Text>("CoinsLabel");
        return menus;
    }

    protected static AdManager Ads()
    {
        // AdManager needs its helper assigned before it wakes, hence the inactive object.
        GameObject go = Off("AdManager", null, typeof(AdManager), typeof(AdManagerHelper));
        AdManager ads = go.GetComponent<AdManager>();
        ads.amh = go.GetComponent<AdManagerHelper>();
        go.SetActive(true);
        return ads;
    }

    protected static RewardsHandler Rewards()
    {
        RewardsHandler rewards = Add<RewardsHandler>("RewardsHandler");
        // Every reward pays 50 coins, the amount the reward tests expect.
        rewards.rewardAmount = 50;
        rewards.rewardClip = AudioClip.Create("reward", 44100, 1, 44100, false);
        return rewards;
    }
}
