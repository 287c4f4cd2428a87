/*
 * On Start, wires this object's button to reopen whichever menu MenuHandlerMainMenu holds as
 * lastActiveMenu.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementView : MonoBehaviour {

    Button myButton;

    // Use this for initialization
    void Start ()
    {
        myButton = GetComponent<Button>();
        myButton.onClick.RemoveAllListeners();
        myButton.onClick.AddListener(delegate { BackToLastMenu(); });
    }

    void BackToLastMenu()
    {
        MenuHandlerMainMenu.Instance.EnableMenu(MenuHandlerMainMenu.Instance.lastActiveMenu);
    }
	
}
