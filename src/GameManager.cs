using UnityEngine;

/// <summary>
/// The arena round: in game from its start until EndGame.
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
    }
}
