/*
 * Runs the rewarded-video cycle that pays out coins. Start raises a saved launch counter and works
 * out how many seconds have passed since the last reward. Buttons that register later are shown
 * only when that gap reaches differenceInSeconds. A video plays through AdManager or through Unity
 * Ads; a Finished Unity Ads result calls TriggerReward, which adds rewardAmount coins, saves them,
 * hides every registered button and saves the current time. All saved values live in PlayerPrefs
 * under keys that start with VehicleList's prefix. LoadStartWatchView and lastActiveView let the
 * start screen give way again to the view it replaced.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

public class RewardsHandler : MonoBehaviour {

    private static RewardsHandler _Instance;
    public static RewardsHandler Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = FindObjectOfType<RewardsHandler>();
            }
            return _Instance;
        }
    }

    public bool useUnity;
    public int rewardAmount;

    public AudioClip rewardClip;

    public GameObject rewardStartScreen;
    public GameObject rewardOKView;
    public GameObject rewardNOKView;
    public GameObject lastActiveView;

    /// <summary>
    /// Seconds since the saved reward time. It is set once in Start and zeroed on a reward, and
    /// CheckButtonsStatus compares it with differenceInSeconds.
    /// </summary>
    int total;

    /// <summary>
    /// The wait between rewards, in seconds; 10800 is three hours.
    /// </summary>
    public int differenceInSeconds = 10800; //1800 = 30min

    public List<GameObject> rewardScreens = new List<GameObject>();
    public List<GameObject> rewardButtons = new List<GameObject>();

    /// <summary>
    /// Counts Start runs across sessions. ShowUnityAd shows a video only once it exceeds 3, which
    /// means from the fourth load on.
    /// </summary>
    int timesLoaded;
    int timesLoadedTreshold = 3;

    void Start() {
        timesLoaded = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "TimesLoaded");
        timesLoaded++;
        PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "TimesLoaded", timesLoaded);

        // With no saved time, GetPrefString returns a fixed past date, so total comes out large
        // and the buttons show.
        DateTime saveDate = GetPrefString();
        DateTime now = DateTime.Now;
        total = CalcTimeDiff(now, saveDate);
        Debug.Log("Diff in seconds between: " + now + " and " + saveDate + " === " + total + " seconds.");
    }

    public void StartRewardVideo() {
        if (!useUnity)
        {
            // On the AdManager path nothing plays when no rewarded video is ready, and this method
            // grants no reward itself.
            if (AdManager.I.isRewardedReady)
                AdManager.I.ShowRewardedVideo();
        }
        else
        {
            ShowUnityRewardedAd();
        }

        Debug.Log("Reward Ad Show...");
    }

    public void TriggerReward() {
        //Show OK animation
        rewardStartScreen.SetActive(false);
        rewardOKView.SetActive(true);

        //Play SFX clip
        SoundEffects(rewardClip);

        //Add reward to Coins
        MenuHandlerMainMenu.Instance.playerCoins += rewardAmount;
        MenuHandlerMainMenu.Instance.coinsLabel.text = MenuHandlerMainMenu.Instance.playerCoins.ToString();

        //Save Coins
        PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "PlayerCoins", MenuHandlerMainMenu.Instance.playerCoins);

        foreach (GameObject rewardButton in rewardButtons)
        {
            rewardButton.SetActive(false);
        }

        //Save Datetime
        writePrefString(SetPrefString(DateTime.Now));
        // The cooldown starts again now, so a button registered later stays hidden.
        total = 0;
    }

    public void TriggerRewardAfterPurchase(int amount)
    {
        //Play SFX clip
        SoundEffects(rewardClip);

        //Add reward to Coins
        MenuHandlerMainMenu.Instance.playerCoins += amount;
        MenuHandlerMainMenu.Instance.coinsLabel.text = MenuHandlerMainMenu.Instance.playerCoins.ToString();

        //Save Coins
        PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "PlayerCoins", MenuHandlerMainMenu.Instance.playerCoins);
    }

    private void SoundEffects(AudioClip sfxClip)
    {
        // Each sound gets its own short-lived object, so clips can overlap. It plays in 2D at 0.8
        // volume under this object and is destroyed after the clip's length.
        GameObject tempSfxObject = new GameObject(sfxClip.name);

        tempSfxObject.AddComponent<AudioSource>();
        tempSfxObject.transform.parent = transform;
        tempSfxObject.transform.localPosition = Vector3.zero;
        tempSfxObject.GetComponent<AudioSource>().spatialBlend = 0;
        tempSfxObject.GetComponent<AudioSource>().volume = 0.8f;

        tempSfxObject.GetComponent<AudioSource>().clip = sfxClip;
        tempSfxObject.GetComponent<AudioSource>().Play();
        Destroy(tempSfxObject, sfxClip.length);
    }

    public void RegisterButton(GameObject button)
    {
        // Duplicates are not checked, so registering the same button twice adds it twice and only
        // repeats the SetActive.
        rewardButtons.Add(button);
        // Every registration applies the current state to all buttons, not just the new one.
        CheckButtonsStatus();
    }

    public void RegisterScreen(GameObject screen)
    {
        rewardScreens.Add(screen);
    }

    private void CheckButtonsStatus()
    {
        // With the default 10800, a reward saved 10801 seconds ago shows the buttons, while 10799
        // seconds keeps them hidden.
        if (total >= differenceInSeconds)
        {
            foreach (GameObject rewardButton in rewardButtons)
            {
                rewardButton.SetActive(true);
            }
        }
        else
        {
            foreach (GameObject rewardButton in rewardButtons)
            {
                rewardButton.SetActive(false);
            }
        }
    }

    public DateTime GetPrefString()
    {
        if (PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix() + "RewardVideoTime"))
        {
            string savedDateTime = PlayerPrefs.GetString(VehicleList.Instance.getPrefsPrefix() + "RewardVideoTime");

            // The layout read here is the Day.Month.Year.Hour.Minute.Second order that
            // SetPrefString writes. A part that is not a number makes int.Parse throw, and fewer
            // than six parts throws on indexing.
            string[] dateElements = savedDateTime.Split('.');

            int tempYear = int.Parse(dateElements[2]);
            int tempMonth = int.Parse(dateElements[1]);
            int tempDay = int.Parse(dateElements[0]);
            int tempHour = int.Parse(dateElements[3]);
            int tempMinute = int.Parse(dateElements[4]);
            int tempSecond = int.Parse(dateElements[5]);

            return new DateTime(tempYear, tempMonth, tempDay, tempHour, tempMinute, tempSecond);
        }
        else
        {
            return new DateTime(2017, 1, 1, 0, 0, 0);
        }
    }

    public string SetPrefString(DateTime t)
    {
        // Parts are joined with dots and not zero-padded, in the order GetPrefString splits them
        // back.
        return t.Day + "." + t.Month + "." + t.Year + "." + t.Hour + "." + t.Minute + "." + t.Second;
    }

    public void writePrefString(string s)
    {
        PlayerPrefs.SetString(VehicleList.Instance.getPrefsPrefix() + "RewardVideoTime",s);
    }

    /// <summary>
    /// If the clock is set earlier than the saved time the result is negative, which keeps total
    /// below the threshold.
    /// </summary>
    public Int32 CalcTimeDiff(DateTime now, DateTime before)
    {
        // The whole seconds from before to now.
        return (Int32)(now - before).TotalSeconds;
    }

    public void LoadStartWatchView(GameObject lastView)
    {
        // Stores lastView so the back and next buttons can show it again once the reward screen
        // closes.
        rewardStartScreen.SetActive(true);
        lastActiveView = lastView;
        lastView.SetActive(false);
    }

    public void ShowUnityRewardedAd()
    {
        // Subscribers never see this rewarded ad, so this path gives them no reward either.
        if (AdManager.I.isSubscribed)
            return;

        if (Advertisement.IsReady("rewardedVideo"))
        {
            // HandleShowResult receives the outcome, and only Finished pays out.
            ShowOptions options = new ShowOptions
            {
                resultCallback = HandleShowResult
            };
        
            Advertisement.Show("rewardedVideo", options);
        }
    }

    public void ShowUnityAd()
    {
        // The video stays off for the first three loads and also needs AdManager present, Unity
        // Ads enabled and no subscription.
        if (timesLoaded > timesLoadedTreshold)
        {
            if (AdManager.I)
            {
                if (!AdManager.I.isUnityEnabled)
                    return;

                if (AdManager.I.isSubscribed)
                    return;

                if (Advertisement.IsReady("video"))
                {
                    Advertisement.Show("video");
                }
            }
        }
    }

    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                TriggerReward();
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }
}
