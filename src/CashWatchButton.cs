/*
 * Drives the button that starts a rewarded video. It registers with RewardsHandler, which shows or
 * hides it by the cooldown. After each enable it stays non-interactable for waitTime seconds
 * behind a counting-down label, and only then can a click call StartRewardVideo.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CashWatchButton : MonoBehaviour {

    private Button myButton;
    private Text watchLabel;
    private string watchText = "WATCH NOW";
    private float waitTime = 5f;
    private float timer = 0f;

    void OnEnable()
    {
        // Resetting the countdown on every enable makes each new showing wait the full five
        // seconds.
        timer = waitTime;
    }

    // Use this for initialization
    void Start () {
        myButton = GetComponent<Button>();
        watchLabel = GetComponentInChildren<Text>();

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
        RewardsHandler.Instance.StartRewardVideo();
    }

    // Update is called once per frame
    void Update () {
        // Without a child Text the countdown never runs, so the button keeps whatever interactable
        // state it already had.
        if (watchLabel)
        {
            timer -= Time.deltaTime;
            if (timer > 0)
            {
                myButton.interactable = false;
                // F1 prints one decimal, so with 3.27 seconds left the label reads WAIT 3.3s.
                watchLabel.text = "WAIT " + timer.ToString("F1") + "s";
            }
            else
            {
                timer = 0;
                myButton.interactable = true;
                watchLabel.text = watchText;
            }
        }
    }
}
