using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Networking;

public partial class EnemyAI : NetworkBehaviour
{
    protected NavMeshAgent Agent { get; private set; }

    [SerializeField]
    [Tooltip("OPTIONAL: The enemy will patrol between these points.")]
    private List<Transform> patrolPoints;
    [SerializeField]
    private float grenadeDropPercentage;

    //Spotting range: if any player comes closer than this distance, the enemy will start moving towards him
    [SerializeField]
    private float spottingRange;

    //Shooting range: the distance at which the enemy stops to move and starts shooting
    [SerializeField]
    private float shootingRange;
    [SerializeField]
    private bool notAggressive;
    [SerializeField]
    private float manualTargetDirectionOffset = 2f;

    //Contains players
    private GameObject[] players;
    //Set this to true to spot the player with the spotting range
    private bool playerSpotted;
    //Destination point of the enemy, if none it stays still
    private int destinationPoint;

    protected Gun gun;
    private float firingCount;
    private bool startedShooting;

    private GameObject currentTargetPlayer;
    private float currentTargetDistance;

    private float networkUpdateCounter;
    private float networkSyncPerSecond = 10;
    private float localInterpolateCounter;
    private bool interpolationEnabled;
    private Vector3 interpolateStartPos, interpolateEndPos;
    private Quaternion interpolateStartRot, interpolateEndRot;

    protected virtual void Start()
    {
        if (!isServer) return;

        RpcStart(transform.position, transform.rotation);

        // We assign the NavMeshAgent to the target game object to its NavMeshAgent
        // component
        Agent = GetComponent<NavMeshAgent>();
        InvokeRepeating("CurrentTarget", 0f, 1f);

        // We assign the destination to the first patrol point
        if (patrolPoints.Count > 0)
        {
            Agent.autoBraking = false;
            playerSpotted = false;
            Agent.destination = patrolPoints[0].position;
        }
        else
        {
            playerSpotted = true;
        }

        if (gameObject.GetComponent<Gun>()) gun = GetComponent<Gun>();
    }

    /* 
    Sets the current target, who is closest at the moment
    */
    private void CurrentTarget()
    {
        players = GameObject.FindGameObjectsWithTag("PlayerAgent");
        if (players == null || players.Length == 0)
        {
            return;
        }
        float minDist = Mathf.Infinity;
        GameObject targetPlayer = players[0];


        Vector3 enemyPosition = transform.position;

        foreach (GameObject player in players)
        {
            Vector3 targetPosition = player.transform.position;

            float dist = (targetPosition - enemyPosition).magnitude;
            if (dist < minDist)
            {
                minDist = dist;
                targetPlayer = player;
            }
        }

        currentTargetPlayer = targetPlayer;
        currentTargetDistance = minDist;
        if (currentTargetDistance < spottingRange) playerSpotted = true;
    }

    //NetworkBehaviour - server tells us
    [ClientRpc]
    private void RpcStart(Vector3 pos, Quaternion rot)
    {   
        transform.position = pos;
        transform.rotation = rot;
    }

    public bool PlayerSpotted
    {
        set => playerSpotted = value;
    }

    private void Update()
    {
        if (!isServer)
        {
            localInterpolateCounter += Time.deltaTime;
            if (interpolationEnabled) InterpolatePositionRotation();
            return;
        }
        else
        {
            UpdateEnemyAction();

            networkUpdateCounter += Time.deltaTime;
            if (networkUpdateCounter >= 1/networkSyncPerSecond)
            {
                networkUpdateCounter = 0;
                RpcSyncAgentTarget(transform.position, transform.rotation);
            }
        }
    }

    //Synchronizes position and rotation to server
    [ClientRpc]
    private void RpcSyncAgentTarget(Vector3 serverPos, Quaternion serverRot)
    {
        localInterpolateCounter = 0;
        interpolateStartPos = transform.position;
        interpolateEndPos = serverPos;
        interpolateStartRot = transform.rotation;
        interpolateEndRot = serverRot;

        if (!interpolationEnabled) interpolationEnabled = true;
    }

    //Lerps position and rotation to server position
    private void InterpolatePositionRotation()
    {
        float interpolationAmount = localInterpolateCounter / (1 / networkSyncPerSecond);

        if (interpolationAmount > 1) interpolationAmount = 1;

        transform.position = Vector3.Lerp(interpolateStartPos, interpolateEndPos, interpolationAmount);
        transform.rotation = Quaternion.Lerp(interpolateStartRot, interpolateEndRot, interpolationAmount);
    }

    //Shot firing for the enemy.
    protected virtual void Shoot()
    {
        Vector3 targetDirection = DefineShootTargetDirection();

        firingCount += Time.deltaTime;

        if (firingCount > gun.FireInterval)
        {
            firingCount = 0f;

            Vector3 positionOffset = targetDirection * manualTargetDirectionOffset;
            Vector3 firingPosition = Agent.transform.position + positionOffset;
            Quaternion firingRotation = Agent.transform.rotation;
            gun.Fire(gameObject, firingPosition, firingRotation);
        }
    }

    //Defines which direction bullets shot by the character should go.
    protected virtual Vector3 DefineShootTargetDirection()
    {
        Vector3 targetDirection = currentTargetPlayer.transform.position - Agent.transform.position;
        targetDirection.Normalize();

        return targetDirection;
    }

    //Updates what enemy does
    protected virtual void UpdateEnemyAction()
    {
        if (players == null || players.Length == 0)
        {
            return;
        }


        //Enemy spotted player, tries to get within shooting range
        if (playerSpotted)
        {
            Agent.destination = currentTargetPlayer.transform.position;

            //Starts shooting if within shooting range
            if (!startedShooting && Agent.remainingDistance <= shootingRange)
            {
                RotateTowardsPlayer();
                if (!notAggressive) Shoot();
            }

        }
        //If the enemy is not following the player, it follows the patrol points
        else if (patrolPoints.Count > 0)
        {
            if (!Agent.pathPending && Agent.remainingDistance <= Agent.stoppingDistance)
            {
                if (destinationPoint < patrolPoints.Count - 1) destinationPoint++;
                else destinationPoint = 0;
                Agent.destination = patrolPoints[destinationPoint].position;
            }
        }
    }

    //rotates towards the player, only occurs at shooting range, looks realistic
    protected virtual void RotateTowardsPlayer()
    {

        //Getting the vector towards the player
        Vector3 nextPosition = (currentTargetPlayer.transform.position - this.transform.position).normalized;
        //Getting the rotation
        Quaternion nextRotation = Quaternion.LookRotation(nextPosition);
        //Getting the angular turning speed
        float rotationSpeed = Agent.angularSpeed;

        //finally rotates on y-axis towards the player closer until the player has been found
        transform.rotation = Quaternion.RotateTowards(transform.rotation, nextRotation, Time.deltaTime * rotationSpeed);
    }

    public virtual void KillEnemy()
    {
        DropItem();
        Destroy(gameObject);
    }

    //Generates random number, if threshold is met then drops grenade
    private void DropItem()
    {
        float i = Random.Range(0, 100);

        if (i < grenadeDropPercentage)
        {
            GameObject drop = Instantiate(Resources.Load("Prefabs/Pickups/DroppableGrenade"),
                gameObject.transform.position, gameObject.transform.rotation) as GameObject;
            NetworkServer.Spawn(drop);
        }
    }

}
