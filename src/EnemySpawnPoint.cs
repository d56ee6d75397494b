/*
 * Server-only spawner that creates the chosen enemy prefab at this point and spawns it on the
 * network every spawnInterval seconds.
 */
using UnityEngine;
using UnityEngine.Networking;

public class EnemySpawnPoint : NetworkBehaviour
{
    [SerializeField]
    private enum EnemyType { melee, ranged, rangedTough, machine };

    [SerializeField]
    [Tooltip("Spawned enemy type.")]
    private EnemyType enemyType;

    [SerializeField]
    [Tooltip("Interval (in seconds) between spawns.")]
    private float spawnInterval;

    //Enemy prefabs
    [SerializeField]
    private GameObject melee, ranged, toughRanged, machine;

    private float instantiationTimer;
    private GameObject spawningEnemy;

    // Start is called before the first frame update
    void Start()
    {
        if (!isServer) return;

        instantiationTimer = 0;

        // Maps the inspector-chosen type to its prefab once, so Update only has to instantiate.
        switch (enemyType)
        {
            case EnemyType.melee:
                spawningEnemy = melee;
                break;
            case EnemyType.ranged:
                spawningEnemy = ranged;
                break;
            case EnemyType.rangedTough:
                spawningEnemy = toughRanged;
                break;
            case EnemyType.machine:
                spawningEnemy = machine;
                break;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!isServer) return;

        instantiationTimer += Time.deltaTime;

        // The timer resets to zero instead of subtracting the interval, so leftover time is
        // dropped; with a 2 s interval at 60 fps a spawn comes after about 2.017 s.
        if (instantiationTimer > spawnInterval)
        {
            // Spawned with identity rotation, ignoring this point's own rotation.
            GameObject enemy = Instantiate(spawningEnemy, gameObject.transform.position, Quaternion.identity);
            NetworkServer.Spawn(enemy);
            instantiationTimer = 0;
        }
    }
}
