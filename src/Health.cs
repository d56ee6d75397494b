/*
 * Keeps an object's health on the server and, when it runs out, either scores an enemy kill or
 * takes a player through death and a delayed respawn. The SyncVar carries health to clients, and
 * Invoke calls Respawn after respawnDelay seconds.
 */
using UnityEngine;
using UnityEngine.Networking;

public class Health : NetworkBehaviour
{
    [SerializeField]
    private int maxHealth = 100;
    [SyncVar]
    private int currentHealth;
    //Score for killing this enemy
    [SerializeField]
    private int killScore = 10;
    [SerializeField]
    private float respawnDelay = 3f;

    public int CurrentHealth
    {
        get { return currentHealth; }
    }

    void Start()
    {
        currentHealth = maxHealth;
    }

    //Returns the current health as a share of the maximum, from 0 to 1
    public float GetCurrentHealthPercentage()
    {
        // Cast before dividing, so 40 of 100 gives 0.4 instead of integer division's 0.
        return (float)currentHealth / maxHealth;
    }

    public void DecreaseHealth(int amount)
    {
        // Only the server changes health, and nothing at zero or below is hit again, so each death
        // is handled once.
        if (!isServer || currentHealth <= 0) return;

        currentHealth -= amount;
        if (currentHealth > 0) return;

        GameObject savedDataObject = GameObject.FindGameObjectWithTag("SavedData");
        SavedData saved = savedDataObject.GetComponent<SavedData>();
        EnemyAI enemy = GetComponent<EnemyAI>();

        if (enemy)
        {
            saved.AddEnemiesKilled();
            saved.ScoreChange(killScore);
            enemy.KillEnemy();
            return;
        }

        //A player died: the game is lost when nobody is left alive
        saved.AddPlayerDeath();
        GetComponent<PlayerController>().RpcAgentActive(false);
        GetComponent<CanvasController>().ShowDead();
        savedDataObject.GetComponent<GameController>().UpdatePlayersAliveCount(-1);
        Invoke("Respawn", respawnDelay);
    }

    private void Respawn()
    {
        // While the canvas status is true the player stays dead, with health left at zero or
        // below.
        if (GetComponent<CanvasController>().GetStatus()) return;

        currentHealth = maxHealth;
        PlayerController player = GetComponent<PlayerController>();
        player.WarpToRespawn();
        player.RpcAgentActive(true);
        GetComponent<CanvasController>().HideDead();
    }
}
