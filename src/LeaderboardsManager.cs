/*
 * Loads a paged leaderboard from Play Game Services through Prime31 and draws it as UI rows. Start
 * hides the row template after recording its height, signs in, and asks for all-time scores. The
 * scores arrive in loadScoresSucceededEvent, which stores them and draws currentPage. Each draw is
 * a coroutine that clears the old rows, shows loadingText for one second, then clones the template
 * for each entry on the page. PrevPage, NextPage and a fresh load each stop any pending draw
 * before starting theirs. testData swaps in local strings with dummy names, and event handlers
 * stay attached only while the object is enabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Prime31;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;

public class LeaderboardsManager : MonoBehaviour
{

    private static LeaderboardsManager _Instance;
    /// <summary>
    /// The scene is searched only while the cache is null, so this returns null when no
    /// LeaderboardsManager exists.
    /// </summary>
    public static LeaderboardsManager Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = FindObjectOfType<LeaderboardsManager>();
            }
            return _Instance;
        }
    }

    [Header("Leaderboard Settings")]
    public string appKey = "YOUR_CLIENT_ID.apps.googleusercontent.com";
    public float heightOffset = 50f;
    public int resultsPerPage = 12;
    public List<GPGScore> leaderboardData = new List<GPGScore>();
    public List<string> leaderboardTestData = new List<string>();

    public string androidLeaderboardID;

    public string iosLeaderboardID;

    /// <summary>
    /// isSocial and personalWindow are passed unchanged to every loadScoresForLeaderboard call.
    /// </summary>
    public bool isSocial;
    public bool personalWindow;

    [Header("Test")]
    public int randomScore;
    public GameObject testScoreButton;

    [Header("UI Settings")]
    public GameObject rowScoreTemplate;
    public GameObject scorePlaceholder;
    public GameObject loadingText;

    int resultOffset;

    [Header("Debug")]
    public int currentPage = 0; //for debugging purpose

    /// <summary>
    /// Local Y of the template, read in Start; the first row of every page is placed here and later
    /// rows step down from it.
    /// </summary>
    float originalY;
    public bool testData;

    // Use this for initialization
    void Start()
    {
        // This must be read before any draw starts, since every row position is worked out from
        // it.
        originalY = rowScoreTemplate.GetComponent<RectTransform>().localPosition.y;
        // The template stays inactive; each clone is activated only after its three texts are
        // filled.
        rowScoreTemplate.SetActive(false);
        PlayGameServices.init(appKey, true, true, true);
        PlayGameServices.authenticate();
        // The scores do not come back here; loadScoresSucceededEvent receives them and draws the
        // page, or loadScoresFailedEvent reports the error.
        PlayGameServices.loadScoresForLeaderboard(androidLeaderboardID, GPGLeaderboardTimeScope.AllTime, isSocial, personalWindow);
        // With testData on, the local strings are drawn for the current page without waiting for
        // any server reply.
        if (testData)
            StartCoroutine(DisplayTestLeaderboardsData(currentPage));
    }

    /// <summary>
    /// After a successful Game Center sign-in this loads scores for iosLeaderboardID;
    /// ProcessLoadedIOSScores only logs how many came back.
    /// </summary>
    void ProcessIOSAuth(bool success)
    {
        if (success)
        {
            Social.LoadScores(iosLeaderboardID, ProcessLoadedIOSScores);
        }
    }

    void ProcessLoadedIOSScores(IScore[] scores)
    {
        if (scores.Length > 0)
        {
            Debug.Log("Loaded " + scores.Length + " scores...");
        }
    }

    IEnumerator DisplayTestLeaderboardsData(int page)
    {
        // Destroy takes effect at the end of the frame, so the old rows are gone before the wait
        // ends and the new rows are added.
        foreach (Transform child in scorePlaceholder.transform)
        {
            Destroy(child.gameObject);
        }

        int minResOffset = page * resultsPerPage;
        int maxResOffset = (page + 1) * resultsPerPage;

        loadingText.SetActive(true);
        // The one-second wait keeps the loading text on screen; a new page or load in that time
        // stops this draw before it adds rows.
        yield return new WaitForSeconds(1f);
        loadingText.SetActive(false);

        // i counts every entry from 0, so with page 1 and 12 per page the rows drawn are entries
        // 12 to 23.
        int i = 0;
        int drawnRows = 0;
        foreach (string score in leaderboardTestData)
        {
            if (i >= minResOffset && i < maxResOffset)
            {

                // drawnRows counts the rows drawn on this page, so each row lands heightOffset
                // lower than the one before; with 50, the third row sits 100 below originalY.
                Vector3 newPos = new Vector3(rowScoreTemplate.transform.localPosition.x, originalY - (drawnRows * heightOffset), rowScoreTemplate.transform.localPosition.z);

                // The clone is made as a sibling and then reparented. Reparenting keeps its world
                // transform, so its local scale is reset to one and its position set afterwards;
                // without this, the placeholder's scale would distort the row.
                GameObject newRow = Instantiate(rowScoreTemplate, rowScoreTemplate.transform.localPosition, rowScoreTemplate.transform.localRotation);
                newRow.transform.parent = scorePlaceholder.transform;
                newRow.transform.localPosition = Vector3.zero;
                newRow.transform.localScale = Vector3.one;
                newRow.transform.localPosition = newPos;

                // Child order in the template is fixed: 0 is rank, 1 is name, 2 is score. Rank
                // uses the zero-based index, so the first entry reads #0.
                newRow.transform.GetChild(0).GetComponent<Text>().text = "#" + i;
                newRow.transform.GetChild(1).GetComponent<Text>().text = "DummyPlayer_" + i;
                newRow.transform.GetChild(2).GetComponent<Text>().text = score;

                newRow.SetActive(true);
                drawnRows++;
            }
            i++;
        }
    }

    public void PrevPage()
    {
        // A page still waiting to be drawn is dropped, so only the latest page is drawn.
        StopAllCoroutines();
        // Decrement then clamp, so pressing back on page 0 redraws page 0.
        currentPage--;
        if (currentPage <= 0)
        {
            currentPage = 0;
        }

        if (testData)
        {
            StartCoroutine(DisplayTestLeaderboardsData(currentPage));
        }
        else
        {
            StartCoroutine(DisplayLeaderboardsData(currentPage));
        }
    }

    public void NextPage()
    {
        // Same as PrevPage: any waiting draw is stopped before the page number grows.
        StopAllCoroutines();
        currentPage++;

        if (testData)
        {
            StartCoroutine(DisplayTestLeaderboardsData(currentPage));
        }
        else
        {
            StartCoroutine(DisplayLeaderboardsData(currentPage));
        }
    }

    IEnumerator DisplayLeaderboardsData(int page)
    {
        // Rows from the earlier page are cleared before the wait, so only loadingText shows during
        // that second.
        foreach (Transform child in scorePlaceholder.transform)
        {
            Destroy(child.gameObject);
        }

        int minResOffset = page * resultsPerPage;
        int maxResOffset = (page + 1) * resultsPerPage;

        loadingText.SetActive(true);
        yield return new WaitForSeconds(1f);
        loadingText.SetActive(false);

        int i = 0;
        int drawnRows = 0;
        // Walks the whole list in the order the service returned it and keeps only indices in the
        // page range; with 12 per page, page 2 draws entries 24 to 35.
        foreach (GPGScore score in leaderboardData)
        {
            if (i >= minResOffset && i < maxResOffset)
            {

                Vector3 newPos = new Vector3(rowScoreTemplate.transform.localPosition.x, originalY - (drawnRows * heightOffset), rowScoreTemplate.transform.localPosition.z);

                GameObject newRow = Instantiate(rowScoreTemplate, rowScoreTemplate.transform.localPosition, rowScoreTemplate.transform.localRotation);
                newRow.transform.parent = scorePlaceholder.transform;
                newRow.transform.localPosition = Vector3.zero;
                newRow.transform.localScale = Vector3.one;
                newRow.transform.localPosition = newPos;

                // Rank, name and score come already formatted from the service, unlike the test
                // rows built from the index.
                newRow.transform.GetChild(0).GetComponent<Text>().text = score.formattedRank;
                newRow.transform.GetChild(1).GetComponent<Text>().text = score.displayName;
                newRow.transform.GetChild(2).GetComponent<Text>().text = score.formattedScore;

                newRow.SetActive(true);
                drawnRows++;
            }
            i++;
        }
    }

    public void SubmitDummyScore()
    {
        // Integer Random.Range excludes its upper bound, so the score runs from 0 to 29998.
        randomScore = Random.Range(0, 29999);
        testScoreButton.GetComponentInChildren<Text>().text = randomScore.ToString();
        // The test score goes only to androidLeaderboardID; the submit handlers below log the
        // outcome.
        PlayGameServices.submitScore(androidLeaderboardID, randomScore, string.Empty);
    }

    public void LoadScoresForLeaderboard()
    {
        // The same request Start makes, repeated once sign-in succeeds.
        PlayGameServices.loadScoresForLeaderboard(androidLeaderboardID, GPGLeaderboardTimeScope.AllTime, isSocial, personalWindow);
    }

    public void ShowLeaderboardsUI()
    {
        PlayGameServices.showLeaderboard(androidLeaderboardID);
    }

    #region Events
    /// <summary>
    /// Handlers are attached only while this object is enabled, so service events fired while it is
    /// disabled are not handled here.
    /// </summary>
    void OnEnable()
    {
        // Listen to all Play Game Services events
        GPGManager.authenticationSucceededEvent += authenticationSucceededEvent;
        GPGManager.authenticationFailedEvent += authenticationFailedEvent;
        GPGManager.licenseCheckFailedEvent += licenseCheckFailedEvent;
        GPGManager.profileImageLoadedAtPathEvent += profileImageLoadedAtPathEvent;
        GPGManager.finishedSharingEvent += finishedSharingEvent;
        GPGManager.loadPlayerCompletedEvent += loadPlayerCompletedEvent;
        GPGManager.userSignedOutEvent += userSignedOutEvent;
        GPGManager.loadPlayerStatsSucceededEvent += loadPlayerStatsSucceededEvent;
        GPGManager.loadPlayerStatsFailedEvent += loadPlayerStatsFailedEvent;
        GPGManager.submitScoreFailedEvent += submitScoreFailedEvent;
        GPGManager.submitScoreSucceededEvent += submitScoreSucceededEvent;
        GPGManager.loadScoresFailedEvent += loadScoresFailedEvent;
        GPGManager.loadScoresSucceededEvent += loadScoresSucceededEvent;
        GPGManager.loadCurrentPlayerLeaderboardScoreSucceededEvent += loadCurrentPlayerLeaderboardScoreSucceededEvent;
        GPGManager.loadCurrentPlayerLeaderboardScoreFailedEvent += loadCurrentPlayerLeaderboardScoreFailedEvent;
    }

    /// <summary>
    /// Each removal matches one addition in OnEnable; a handler left attached would keep this
    /// object referenced by the static events after it is disabled or destroyed.
    /// </summary>
    void OnDisable()
    {
        // Remove all event handlers
        GPGManager.authenticationSucceededEvent -= authenticationSucceededEvent;
        GPGManager.authenticationFailedEvent -= authenticationFailedEvent;
        GPGManager.licenseCheckFailedEvent -= licenseCheckFailedEvent;
        GPGManager.profileImageLoadedAtPathEvent -= profileImageLoadedAtPathEvent;
        GPGManager.finishedSharingEvent -= finishedSharingEvent;
        GPGManager.loadPlayerCompletedEvent -= loadPlayerCompletedEvent;
        GPGManager.userSignedOutEvent -= userSignedOutEvent;
        GPGManager.loadPlayerStatsSucceededEvent -= loadPlayerStatsSucceededEvent;
        GPGManager.loadPlayerStatsFailedEvent -= loadPlayerStatsFailedEvent;
        GPGManager.submitScoreFailedEvent -= submitScoreFailedEvent;
        GPGManager.submitScoreSucceededEvent -= submitScoreSucceededEvent;
        GPGManager.loadScoresFailedEvent -= loadScoresFailedEvent;
        GPGManager.loadScoresSucceededEvent -= loadScoresSucceededEvent;
        GPGManager.loadCurrentPlayerLeaderboardScoreSucceededEvent -= loadCurrentPlayerLeaderboardScoreSucceededEvent;
        GPGManager.loadCurrentPlayerLeaderboardScoreFailedEvent -= loadCurrentPlayerLeaderboardScoreFailedEvent;
    }
    #endregion

    void Update()
    {
    }

    #region Event handler methods
    void authenticationSucceededEvent(string param)
    {
        Debug.Log("authenticationSucceededEvent: " + param);
        // Sign-in can finish after Start asked for the scores, so they are loaded again now.
        LoadScoresForLeaderboard();
    }

    void authenticationFailedEvent(string error)
    {
        Debug.Log("authenticationFailedEvent: " + error);
    }

    void licenseCheckFailedEvent()
    {
        Debug.Log("licenseCheckFailedEvent");
    }

    void profileImageLoadedAtPathEvent(string path)
    {
        Debug.Log("profileImageLoadedAtPathEvent: " + path);
    }

    void finishedSharingEvent(string errorOrNull)
    {
        Debug.Log("finishedSharingEvent. errorOrNull param: " + errorOrNull);
    }

    /// <summary>
    /// Logs the player object when present and the error string otherwise.
    /// </summary>
    void loadPlayerCompletedEvent(GPGPlayerInfo playerInfo, string error)
    {
        Debug.Log("loadPlayerCompletedEvent: ");

        if (playerInfo != null)
            Utils.logObject(playerInfo);
        else
            Debug.Log(error);
    }

    void userSignedOutEvent()
    {
        Debug.Log("userSignedOutEvent");
    }

    void loadPlayerStatsSucceededEvent(Dictionary<string, object> stats)
    {
        Debug.Log("loadPlayerStatsSucceededEvent");
        Utils.logObject(stats);
    }

    void loadPlayerStatsFailedEvent(string error)
    {
        Debug.Log("loadPlayerStatsFailedEvent: " + error);
    }

    void submitScoreFailedEvent(string leaderboardId, string error)
    {
        Debug.Log("submitScoreFailedEvent. leaderboardId: " + leaderboardId + ", error: " + error);
    }

    void submitScoreSucceededEvent(string leaderboardId, Dictionary<string, object> scoreReport)
    {
        Debug.Log("submitScoreSucceededEvent");
        Utils.logObject(scoreReport);
    }

    void loadScoresFailedEvent(string leaderboardId, string error)
    {
        Debug.Log("loadScoresFailedEvent. leaderboardId: " + leaderboardId + ", error: " + error);

        // The loading label keeps this text, so later draws that show loadingText again display
        // the error message.
        loadingText.GetComponent<Text>().text = "Error occured...";
    }

    void loadScoresSucceededEvent(List<GPGScore> scores)
    {
        Debug.Log("loadScoresSucceededEvent");

        // The results are copied into a new list, so a draw uses only this snapshot.
        leaderboardData = new List<GPGScore>(scores);
        // Redraws whatever page the user is on, not page zero, in place of a draw still waiting.
        StopAllCoroutines();
        StartCoroutine(DisplayLeaderboardsData(currentPage));
    }

    void loadCurrentPlayerLeaderboardScoreSucceededEvent(GPGScore score)
    {
        Debug.Log("loadCurrentPlayerLeaderboardScoreSucceededEvent");
        Utils.logObject(score);
    }

    void loadCurrentPlayerLeaderboardScoreFailedEvent(string leaderboardId, string error)
    {
        Debug.Log("loadCurrentPlayerLeaderboardScoreFailedEvent. leaderboardId: " + leaderboardId + ", error: " + error);
    }
    #endregion
}
