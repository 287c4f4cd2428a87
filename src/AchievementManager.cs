/*
 * Holds the threshold values for each achievement category, set in the inspector, and at Start
 * loads from PlayerPrefs how far the player has progressed in each category. The static methods
 * supply the PlayerPrefs keys, and the getters and setters read and write them. The crashes index
 * is read directly with its key. AchievementUI and AchievementUnlockedBG read these arrays and
 * indices.
 */
using UnityEngine;

public class AchievementManager : ALRORIOSingleton <AchievementManager>
{
    [Header("Achievements Data")]
    public int[] earnScoreData;
    public int[] collectCoinsData;
    public int[] passRingsData;
    public int[] crashesData;

    [Header("Debug Data")]
    public int earnScoreDataIndex;
    public int collectCoinsDataIndex;
    public int passRingsDataIndex;
    public int crashesDataIndex;

    public static string earnScorePrefIndex()
    {
        return "_earnScore_";
    }

    public static string collectCoinsPrefIndex()
    {
        return "_collectCoins_";
    }

    public static string passRingsPrefIndex()
    {
        return "_passRings_";
    }

    public static string crashesPrefIndex()
    {
        return "_crashes_";
    }
  

    public int getEarnScorePrefDataIndex()
    {
        // GetInt yields 0 when the key was never saved, so a new player starts at index 0.
        return PlayerPrefs.GetInt(earnScorePrefIndex());
    }

    public void setEarnScorePrefDataIndex(int newIndex)
    {
        // Only PlayerPrefs is written; the cached earnScoreDataIndex field keeps its old value
        // until the next Start.
        PlayerPrefs.SetInt(earnScorePrefIndex(), newIndex);
    }

    public int getCollectCoinsPrefDataIndex()
    {
        return PlayerPrefs.GetInt(collectCoinsPrefIndex());
    }

    public void setCollectCoinsPrefDataIndex(int newIndex)
    {
        PlayerPrefs.SetInt(collectCoinsPrefIndex(), newIndex);
    }

    public int getPassRingsPrefDataIndex()
    {
        return PlayerPrefs.GetInt(passRingsPrefIndex());
    }

    public void setPassRingsPrefDataIndex(int newIndex)
    {
        PlayerPrefs.SetInt(passRingsPrefIndex(), newIndex);
    }

    void Start()
    {
        earnScoreDataIndex = getEarnScorePrefDataIndex();
        collectCoinsDataIndex = getCollectCoinsPrefDataIndex();
        passRingsDataIndex = getPassRingsPrefDataIndex();
        crashesDataIndex = PlayerPrefs.GetInt(crashesPrefIndex());
    }

    void Update()
    {
        
    }
}
