using UnityEngine;

/// <summary>
/// The arena round: in game from its start until EndGame, which banks the round's cash.
/// </summary>
public class GameManager : ALRORIOSingleton<GameManager>
{
    public GameObject loadBg;
    public GameObject playerObject;
    public bool inGame;

    void Start()
    {
        inGame = true;
    }

    public void EndGame(string result)
    {
        inGame = false;
        Debug.Log("Game over: " + result);

        // The round's cash goes to the saved coins, the total-cash achievement and the board of
        // the mode played.
        VoxelArenaManager arena = SimulatorManager.I.GetComponent<VoxelArenaManager>();
        int cash = arena.totalDamage;
        string coinsKey = VehicleList.Instance.getPrefsPrefix() + "PlayerCoins";
        PlayerPrefs.SetInt(coinsKey, PlayerPrefs.GetInt(coinsKey) + cash);
        AchievementsManager.Instance.HandleAchievement("TotalCoins", cash);
        if (arena.isItTank)
            LeaderboardManager.Instance.SubmitScoreForTank(cash);
        else if (arena.isItWar)
            LeaderboardManager.Instance.SubmitScoreForWar(cash);
        else if (arena.isTankRun)
            LeaderboardManager.Instance.SubmitScoreForRun(cash);
        else
            LeaderboardManager.Instance.SubmitScoreForArena(cash);
    }
}
