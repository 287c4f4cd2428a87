using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Main menu: shows the saved coins and switches between the menus of its list.
/// </summary>
public class MenuHandlerMainMenu : MonoBehaviour
{
    private static MenuHandlerMainMenu _Instance;

    public int playerCoins;
    public Text coinsLabel;

    public GameObject blackBg;
    public GameObject unlockMenu;
    public GameObject showroomMenu;
    public GameObject lastActiveMenu;
    public List<GameObject> menus = new List<GameObject>();

    public static MenuHandlerMainMenu Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = FindObjectOfType<MenuHandlerMainMenu>();
            }

            return _Instance;
        }
    }

    void Start()
    {
        playerCoins = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "PlayerCoins");
        coinsLabel.text = playerCoins.ToString();
    }

    /// <summary>
    /// Shows menu and hides the others of the list; the one that was showing becomes lastActiveMenu.
    /// </summary>
    public void EnableMenu(GameObject menu)
    {
        foreach (GameObject m in menus)
        {
            if (m != menu && m.activeSelf)
            {
                lastActiveMenu = m;
                m.SetActive(false);
            }
        }

        menu.SetActive(true);
    }

    public void ShowroomMenu()
    {
        showroomMenu.SetActive(true);
    }
}
