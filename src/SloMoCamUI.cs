/*
 * Makes a background image and a text label blink together while this component is enabled, with
 * each visible and hidden phase lasting 0.3 s. OnDisable stops the loop and leaves both hidden, so
 * re-enabling always starts from visible.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class SloMoCamUI : MonoBehaviour {

    public GameObject bgImg;
    public GameObject textLabel;
    Coroutine blinkRoutine;

    void OnEnable()
    {
        bgImg.SetActive(true);
        textLabel.SetActive(true);
        blinkRoutine = StartCoroutine(Blink());
    }

    void OnDisable()
    {
        // Stopping the coroutine here matters when only the component is disabled, because
        // coroutines keep running in that case.
        if (blinkRoutine != null)
        {
            StopCoroutine(blinkRoutine);
            blinkRoutine = null;
        }
        bgImg.SetActive(false);
        textLabel.SetActive(false);
    }

    IEnumerator Blink()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.3f);
            bgImg.SetActive(false);
            textLabel.SetActive(false);
            yield return new WaitForSeconds(0.3f);
            bgImg.SetActive(true);
            textLabel.SetActive(true);
        }
    }

	// Update is called once per frame
	void Update () {
	
	}
}
