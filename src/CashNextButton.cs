/*
 * On click, hides this button's parent object and shows again the view RewardsHandler stored in
 * lastActiveView, by way of the parent rather than a fixed screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class CashNextButton : MonoBehaviour {

    private Button myButton;

	void Start () {
        myButton = GetComponent<Button>();
        myButton.onClick.AddListener(() => { BackToLastMenu(); });
    }
	
    void BackToLastMenu() {
        transform.parent.gameObject.SetActive(false);
        RewardsHandler.Instance.lastActiveView.SetActive(true);
    }
}
