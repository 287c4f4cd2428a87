/*
 * Wires its Button so a click hides the reward start screen and shows again the view
 * RewardsHandler saved in lastActiveView.
 */
using UnityEngine;
using UnityEngine.UI;

public class CashBackButton : MonoBehaviour {

    private Button myButton;

    void Start () {
        myButton = GetComponent<Button>();
        myButton.onClick.AddListener(() => { BackToLastMenu(); });
    }
	
    void BackToLastMenu() {
        RewardsHandler.Instance.rewardStartScreen.SetActive(false);
        RewardsHandler.Instance.lastActiveView.SetActive(true);
    }
}
