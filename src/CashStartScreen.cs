/*
 * On every enable, asks AdManager.I, when one exists, to request a rewarded video.
 */
using UnityEngine;

public class CashStartScreen : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}

    void OnEnable() {
        if(AdManager.I)
            AdManager.I.RequestRewardedVideo();
    }
}
