/*
 * Registers its object with RewardsHandler, which shows or hides it by the reward cooldown, and on
 * click opens the reward start screen. It passes its parent object as the view to return to.
 * Registration is skipped when no RewardsHandler is in the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CashStartButton : MonoBehaviour {

    private Button myButton;

	void Start () {
        myButton = GetComponent<Button>();

        if(RewardsHandler.Instance)
            StartCoroutine(RegisterButtonDelayed());

        myButton.onClick.AddListener(() => { RewardedVideo(); });
	}

    IEnumerator RegisterButtonDelayed()
    {
        yield return new WaitForSeconds(0.05f);
        RewardsHandler.Instance.RegisterButton(this.gameObject);
    }

    void RewardedVideo() {
        RewardsHandler.Instance.LoadStartWatchView(transform.parent.gameObject);
    }
}
