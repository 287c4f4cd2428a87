// Stand-in for Unity Ads: every placement is ready; showing one prints it and reports the result
// through the callback.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        /// <summary>Host only: what the next show reports (then Finished again).</summary>
        public static ShowResult nextResult = ShowResult.Finished;

        public static bool IsReady(string placementId)
        {
            return true;
        }

        public static void Show(string placementId, ShowOptions showOptions = null)
        {
            ShowResult result = nextResult;
            nextResult = ShowResult.Finished;
            Debug.Log("Unity Ads: showing " + placementId + " (" + result + ")");
            if (showOptions != null && showOptions.resultCallback != null)
            {
                showOptions.resultCallback(result);
            }
        }
    }
}
