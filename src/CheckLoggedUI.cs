/*
 * Swaps currentMenu for nextMenu when GPGSActions reports a signed-in player, also opening the
 * showroom when showShowroom is set, and otherwise swaps it for notLoggedMenu.
 */
using UnityEngine;

public class CheckLoggedUI : MonoBehaviour {

	public GameObject currentMenu;
	public GameObject nextMenu;
	public GameObject notLoggedMenu;
	public bool showShowroom;

	public void CheckSignStatusAndLoadMenu(){
		if (GPGSActions.I.IsSignedIn ()) {
			nextMenu.SetActive (true);
			currentMenu.SetActive (false);
			if (showShowroom) {
				MenuHandlerMainMenu.Instance.ShowroomMenu ();
			}

		} else {
			notLoggedMenu.SetActive (true);
			currentMenu.SetActive (false);
		}
	}

}
