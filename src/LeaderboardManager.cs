/*
 * Maps game modes to leaderboard IDs and passes show and submit requests to Play Game Services
 * through Prime31, with Game Center helpers through Unity's Social API. The instance is looked up
 * in the scene on demand. In the first scene of the build, Start begins sign-in when the player is
 * not signed in yet. ShowLeaderboards picks a board from the mode flags on Showroom, and each
 * Submit method sends its score to the matching Android ID with an empty tag.
 */
using UnityEngine;
using Prime31;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;

public class LeaderboardManager : MonoBehaviour
{

    private static LeaderboardManager _Instance;
    public static LeaderboardManager Instance
    {
        get
        {
            // The scene is searched whenever the cache is null, so this returns null until a
            // LeaderboardManager exists and then keeps it.
            if (_Instance == null)
            {
                _Instance = FindObjectOfType<LeaderboardManager>();
            }
            return _Instance;
        }
    }

    #region Android
    //Android
    public string leaderboardArena = "YOUR_ARENA_LEADERBOARD_ID";
    public string leaderboardTank = "YOUR_TANK_LEADERBOARD_ID";
    public string leaderboardWar = "YOUR_WAR_LEADERBOARD_ID";
    /// <summary>
    /// Starts empty, so showing or submitting for run mode sends an empty ID unless the Inspector
    /// sets one.
    /// </summary>
    public string leaderboardRun = string.Empty;
    #endregion

    #region iOS
    //iOS
    public string ios_leaderboardArena = "Arena";
    public string ios_leaderboardTank = "Tank";
    public string ios_leaderboardWar = "War";
    public string ios_leaderboardRun = string.Empty;
    #endregion

    //Functions

    void Start()
    {
        // The sign-in check runs only in build index 0, so loading this component in other scenes
        // starts no sign-in.
        if (SceneManager.GetActiveScene().buildIndex == 0)
        {
            if (!PlayGameServices.isSignedIn())
            {
                PlayGameServices.authenticate();
            }
        }
    }

    public void ShowIosLeaderboardUI()
    {
        Social.ShowLeaderboardUI();
    }

    public void iOS_Auth()
    {
        Debug.Log("GameCenter auth start...");
        Social.localUser.Authenticate(ProcessIOSAuth);
    }

    void ProcessIOSAuth(bool success)
    {
        if (success)
        {
            Debug.Log("GameCenter auth success...");
        }
    }

    void ProcessLoadedIOSScores(IScore[] scores)
    {
        if (scores.Length > 0)
        {
            Debug.Log("Loaded " + scores.Length + " scores...");
        }
    }

    //General methods
    public void ShowLeaderboards()
    {
        // Flags are tested in order, so if several are set tank wins over war and war over run;
        // with none set the arena board is shown.
        if (Showroom.Instance.tankMode)
            ShowLeaderboardTank();
        else if (Showroom.Instance.warMode)
            ShowLeaderboardWar();
        else if (Showroom.Instance.tankRunMode)
            ShowLeaderboardRun();
        else
            ShowLeaderboardArena();
    }

    //Show to screen
    public void ShowLeaderboardArena()
    {
        PlayGameServices.showLeaderboard(leaderboardArena);
    }

    public void ShowLeaderboardTank()
    {
        PlayGameServices.showLeaderboard(leaderboardTank);
    }

    public void ShowLeaderboardWar()
    {
        PlayGameServices.showLeaderboard(leaderboardWar);
    }

    public void ShowLeaderboardRun()
    {
        PlayGameServices.showLeaderboard(leaderboardRun);
    }

    //Submit Score
    public void SubmitScoreForArena(int score)
    {
        PlayGameServices.submitScore(leaderboardArena, score, string.Empty);
    }

    public void SubmitScoreForTank(int score)
    {
        PlayGameServices.submitScore(leaderboardTank, score, string.Empty);
    }

    public void SubmitScoreForWar(int score)
    {
        PlayGameServices.submitScore(leaderboardWar, score, string.Empty);
    }

    public void SubmitScoreForRun(int score)
    {
        PlayGameServices.submitScore(leaderboardRun, score, string.Empty);
    }
}
