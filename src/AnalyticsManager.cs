/*
 * Logs each screen view it is told about to the console.
 */
using UnityEngine;

public class AnalyticsManager : ALRORIOSingleton<AnalyticsManager>
{
    public void OnMenuEnable(string screen)
    {
        Debug.Log("Analytics screen view: " + screen);
    }
}
