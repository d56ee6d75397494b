using UnityEngine;
using UnityEngine.Networking;

public class GameController : NetworkBehaviour
{
    private SavedData saved;

    private int playersAlive;

    // Start is called before the first frame update
    void Start()
    {
        saved = gameObject.GetComponent<SavedData>();

        //Taking care that the next time scene is played, time is correct
        Time.timeScale = 1;
    }

    private void OnLevelWasLoaded(int level)
    {
        playersAlive = 0;
    }

    /*
    Counter for player count and if their count < 1 then all are dead and gameover 
    */ 
    [Server]
    public void UpdatePlayersAliveCount(int count)
    {
        playersAlive += count;
        Debug.Log(playersAlive + " players alive.");

        //When there is less than 1 players alive, game is lost
        if (playersAlive < 1) GameLost();
    }

    // Called when victorious
    public void GameVictory()
    {
        saved.GameOverDBSave(true);
        Debug.Log("Game over: victory!");
        Time.timeScale = 0;
        RpcShowVictory();
    }

    //Tells the server when game is lost and PlayerController dies
    private void GameLost()
    {
        Time.timeScale = 0.01f;
        saved.GameOverDBSave(false);
        Debug.Log("Game over - all players dead!");

        //Shows gameover screen to all clients and stops the time
        RpcShowGameOver();
    }
    [ClientRpc]
    private void RpcShowVictory()
    {
        Debug.Log("RPC Victory!");
        Time.timeScale = 0.25f;
        GameObject.Find("LocalPlayer").GetComponent<CanvasController>().ShowVictory();
    }

    [ClientRpc]
    private void RpcShowGameOver()
    {
        Debug.Log("RPC ShowGameOver");
        Time.timeScale = 0.25f;
        GameObject.Find("LocalPlayer").GetComponent<CanvasController>().ShowGameOver();
    }
}
