/*
 * At Start, checks each unlock mode flagged on the ShowroomHandler and reads a progress value from
 * PlayerPrefs: best time, unlocked level count, or coins. It scans vehiclePrices for the last
 * index, other than 0, whose price the progress reaches and whose vehicle is still locked. If such
 * a vehicle has no OwnedCarIndex key and no popup has been shown, ShowPopup opens the main menu's
 * unlock menu after a short delay and deactivates this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CheckUnlocks : MonoBehaviour
{
    /// <summary>
    /// ShowPopup sets this once the unlock menu is open; Start reads it before starting a popup.
    /// </summary>
    public bool shownOnce;
    public int currentBest;
    public ShowroomHandler sh;
    /// <summary>
    /// Last matching vehicle index found; 0 means none, because index 0 is never chosen.
    /// </summary>
    public int unlockedCarIndex;

    void Start()
    {
        if (sh.unlockByTime)
        {
            // GetInt returns 0 for a missing key, so with no saved value only vehicles priced 0 or
            // less qualify, and index 0 is skipped anyway.
            currentBest = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "_currentBestTime");

            int i = 0;

            // Keeps the last match in price order. For example, prices {0,100,250,500} with
            // currentBest 300 and vehicles 1 and 2 locked give unlockedCarIndex 2. isUnlocked must
            // be at least as long as vehiclePrices.
            foreach (int p in sh.vehiclePrices)
            {
                if (currentBest >= p)
                {
                    if (sh.isUnlocked[i] == false)
                    {
                        if(i != 0)
                            unlockedCarIndex = i;
                    }
                }

                i++;
            }

            // The popup is skipped when an OwnedCarIndex key for that index already exists in
            // PlayerPrefs.
            if (shownOnce == false && !PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix() + "OwnedCarIndex" + unlockedCarIndex) && unlockedCarIndex != 0)
                StartCoroutine(ShowPopup());
        }

        if (sh.unlockByLevel)
        {
            currentBest = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "unlockedLevelCount");

            int j = 0;

            foreach (int p in sh.vehiclePrices)
            {
                if (currentBest >= p)
                {
                    if (sh.isUnlocked[j] == false)
                    {
                        if (j != 0)
                            unlockedCarIndex = j;
                    }
                }

                j++;
            }

            if (shownOnce == false && !PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix() + "OwnedCarIndex" + unlockedCarIndex) && unlockedCarIndex != 0)
                StartCoroutine(ShowPopup());
        }

        if (sh.unlockByStars)
        {
            // Star mode reads the same PlayerCoins key as cash mode below.
            currentBest = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "PlayerCoins");

            int j = 0;

            foreach (int p in sh.vehiclePrices)
            {
                if (currentBest >= p)
                {
                    if (sh.isUnlocked[j] == false)
                    {
                        if (j != 0)
                            unlockedCarIndex = j;
                    }
                }

                j++;
            }

            if (shownOnce == false && !PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix() + "OwnedCarIndex" + unlockedCarIndex) && unlockedCarIndex != 0)
                StartCoroutine(ShowPopup());
        }


        // unlockedCarIndex is not reset between modes, so a match from an earlier mode survives
        // when this mode finds none.
        if (sh.unlockByCash)
        {
            currentBest = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "PlayerCoins");

            int j = 0;

            foreach (int p in sh.vehiclePrices)
            {
                if (currentBest >= p)
                {
                    if (sh.isUnlocked[j] == false)
                    {
                        if (j != 0)
                            unlockedCarIndex = j;
                    }
                }

                j++;
            }

            if (shownOnce == false && !PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix() + "OwnedCarIndex" + unlockedCarIndex) && unlockedCarIndex != 0)
                StartCoroutine(ShowPopup());
        }


            
    }

    IEnumerator ShowPopup()
    {
        // Start runs once per component, so reactivating this object later does not repeat the
        // check.
        yield return new WaitForSeconds(0.1f);
        MenuHandlerMainMenu.Instance.unlockMenu.SetActive(true);
        shownOnce = true;
        gameObject.SetActive(false);
    }
}
