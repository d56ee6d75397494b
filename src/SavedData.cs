/*
 * Keeps one match's statistics across scene loads. The server adds player names, deaths, kills,
 * score and elapsed time, and everything except the name list syncs to clients. At game over,
 * GameOverDBSave sends the name list and count to every client, and each client writes one row
 * through its SQLite component.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class SavedData : NetworkBehaviour
{
    private SQLite database;
    /// <summary>
    /// Filled only on the server and not synced, so the names travel as arguments to the RPC.
    /// </summary>
    List<string> playerNameList = new List<string>();
    [SyncVar]
    int scoreValue;
    [SyncVar]
    int playerDeathsDuringGame;
    [SyncVar]
    int enemiesKilled;
    [SyncVar]
    float gameDurationInSeconds;


    void Awake()
    {
        Debug.Log("Awoke at " + SceneManager.GetActiveScene().name);
        // Survives scene changes, so the tallies span the whole game.
        DontDestroyOnLoad(gameObject);
    }

    private void Start()
    {
        database = gameObject.GetComponent<SQLite>();
    }

    void Update()
    {
        if (isServer)
        {
            // Only the server counts time; clients get the total through the SyncVar.
            gameDurationInSeconds += Time.deltaTime;
        }
    }

    [Server]
    public void AddPlayerName(string playerName)
    {
        playerNameList.Add(playerName);
    }

    [Server]
    public void AddPlayerDeath()
    {
        playerDeathsDuringGame++;
    }

    [Server]
    public void AddEnemiesKilled()
    {
        enemiesKilled++;
    }

    [Server]
    public void ScoreChange(int score)
    {
        scoreValue = scoreValue + score;
    }

    public int ScoreValue
    {
        get { return scoreValue; }
    }

    public void GameOverDBSave(bool finishedGame)
    {
        string nameList = string.Join(",", playerNameList.ToArray());
        RpcGameOverDBSave(finishedGame, playerNameList.Count, nameList);
    }

    [ClientRpc]
    private void RpcGameOverDBSave(bool finishedGame, int players, string commaSeparatedPlayerNames)
    {
        // Each client uses its own synced copies of the score, deaths, kills and duration.
        database.InsertSaveData(players, commaSeparatedPlayerNames,
            finishedGame, scoreValue,
            playerDeathsDuringGame,
            enemiesKilled,
            gameDurationInSeconds);
    }
}
