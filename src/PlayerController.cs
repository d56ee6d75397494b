/*
 * Drives one networked player: the local client turns keyboard and mouse input into gun changes,
 * firing, grenade throws and NavMeshAgent click-to-move orders, while a smoothed camera trails the
 * agent. Non-local copies drop their cameras and only mirror state. The server gives out the
 * starting grenades, counts the player as alive in GameController and stores the name sent through
 * CmdSetName. The synced name reaches every copy's TextMesh through OnNameChanged. WarpToRespawn
 * and RpcAgentActive let other code move the agent to the nearest spawn point and hide or show it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.AI;
using UnityEngine.UI;

public partial class PlayerController : NetworkBehaviour
{
    /// <summary>
    /// Only assigned on the server in Start, so only server-side paths may use it.
    /// </summary>
    private GameController gameController;
    [SyncVar(hook = "OnNameChanged")]
    private string playerName;
    [SerializeField]
    private string id;
    [SyncVar]
    private int grenadesInInventory;
    [SerializeField]
    private Text grenadeText;
    [SerializeField]
    private float characterSpeed;
    [SerializeField]
    private float characterAcceleration;
    [SerializeField]
    private float characterStoppingDistance;
    [SerializeField]
    private GameObject playerCamera;
    [SerializeField]
    private GameObject playerModel;
    [SerializeField]
    private GameObject rengas;
    GrenadeLauncher grenadeLauncher;
    PlayerGun playerGun;
    [SerializeField]
    private GameObject targetFlag;
    /// <summary>
    /// One flag is created on the first move order and then reused by moving it.
    /// </summary>
    private GameObject instantiatedTargetFlag;
    [SerializeField]
    private TextMesh textMesh;
    [SerializeField]
    private float cameraSmoothingSpeed;
    [SerializeField]
    private Vector3 cameraOffSet;

    [SerializeField]
    private NavMeshAgent agent;

    private NavMeshPath path;
    private Camera cam;

    /// <summary>
    /// Last point the mouse ray hit; it keeps its old value on frames where the ray misses.
    /// </summary>
    public Vector3 AimTarget { get; private set; }

    // Use this for initialization
    void Start()
    {
        // Each prefab carries its own child camera; remote copies destroy theirs in Update.
        cam = GetComponentInChildren<Camera>();
        Camera.SetupCurrent(cam);
        grenadeLauncher = GetComponent<GrenadeLauncher>();
        playerGun = GetComponent<PlayerGun>();
        agent = GetComponentInChildren<NavMeshAgent>();
        // Every player starts at the object tagged PlayerSpawnStart, with agent movement tuned
        // from the serialized values.
        agent.Warp(GameObject.FindGameObjectWithTag("PlayerSpawnStart").transform.position);
        agent.acceleration = characterAcceleration;
        agent.speed = characterSpeed;
        agent.stoppingDistance = characterStoppingDistance;
        // Shows any name that has already synced; later changes arrive through OnNameChanged.
        textMesh.text = playerName;

        if (isLocalPlayer)
        {
            CmdSetName(PlayerPrefs.GetString("playerName"));
        }

        if (isServer)
        {
            //Beginning amount of grenades (Start at 5, because we will also spawn grenades into the world?).
            UpdateGrenadeCount(5);
            // The object tagged SavedData also supplies the GameController.
            gameController = GameObject.FindGameObjectWithTag("SavedData").GetComponent<GameController>();
            gameController.UpdatePlayersAliveCount(1);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!isLocalPlayer)
        {
            if(cam != null)
            {
                // Leaves only the local player's camera rendering. The null check stops repeat
                // destroys, because the destroyed camera then compares as null.
                Destroy(cam.gameObject);
            }
            return;
        }

        if (isLocalPlayer)
        {
            gameObject.name = "LocalPlayer";
            playerCamera.tag = "LocalPlayerCamera";
            grenadeText.text = "Grenades: " + grenadesInInventory.ToString();
        }

        InputHandler();
    }

    private void LateUpdate()
    {
        if (!isLocalPlayer)
        {
            return;
        }
        CameraFollow();
    }
    private void InputHandler()
    {
        // While the agent is deactivated by RpcAgentActive, all input is ignored.
        if (!agent.isActiveAndEnabled)
        {
            return;
        }

        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            playerGun.ChangeGun(1);
        }

        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            playerGun.ChangeGun(2);
        }

        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            playerGun.ChangeGun(3);
        }

        if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            playerGun.ChangeGun(4);
        }

        if (Input.GetKey(KeyCode.Space))
        {
            // Pistol and shotgun fire once per press, while other weapons try to fire every frame
            // Space is held. PlayerGun's server-side cooldown decides whether a shot goes out.
            if (playerGun.CurrentWeaponType == GunInfo.WeaponType.pistol || playerGun.CurrentWeaponType == GunInfo.WeaponType.shotgun)
            {
                if(Input.GetKeyDown(KeyCode.Space))
                {
                    playerGun.PlayerFire();
                }
            } else
            {
                playerGun.PlayerFire();
            }
        }

        //Creates a ray
        Ray ray = cam.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;

        //If ray hits something do something.
        if (Physics.Raycast(ray, out hit))
        {
            //Rotate the character to look towards the mouse target.
            playerModel.transform.LookAt(hit.point);
            AimTarget = hit.point;
            // Keeps only the yaw so the model stays upright, then adds half a turn: a yaw of 30
            // becomes 210.
            Vector3 rotationFix = playerModel.transform.rotation.eulerAngles;
            rotationFix.x = 0;
            rotationFix.z = 0;
            rotationFix.y += 180;
            playerModel.transform.rotation = Quaternion.Euler(rotationFix);

            if (instantiatedTargetFlag != null)
            {
                // rengas is turned to face the current move target, on yaw only.
                rengas.transform.LookAt(instantiatedTargetFlag.transform.position);
                rotationFix = rengas.transform.rotation.eulerAngles;
                rotationFix.x = 0;
                rotationFix.z = 0;
                rengas.transform.rotation = Quaternion.Euler(rotationFix);
            }

            if (Input.GetMouseButtonDown(1) && grenadesInInventory > 0)
            {
                // Flattened throw direction: a hit 3 units east gives (1,0,0). The grenade spawns
                // 1 unit up and 1.2 units ahead, and half the agent's velocity is added, so moving
                // at 4 adds 2.
                Vector3 direction = hit.point - agent.transform.position;
                direction.y = 0;
                direction.Normalize();
                Vector3 spawnLocation = agent.transform.position + new Vector3(0, 1, 0) + (direction * 1.2f);
                Vector3 velocityModifier = agent.velocity / 2;
                grenadeLauncher.CmdThrowGrenade(direction, spawnLocation, velocityModifier);
            }

            if (Input.GetMouseButton(0))
            {
                // The left button is checked every frame, so holding it keeps updating the
                // destination and the flag.
                agent.SetDestination(hit.point);
                if (instantiatedTargetFlag == null) 
                {
                    instantiatedTargetFlag = Instantiate(targetFlag, transform.parent);
                    instantiatedTargetFlag.transform.position = agent.destination;
                } else
                {
                    instantiatedTargetFlag.transform.position = agent.destination;
                }
            }
        }
    }

    public void UpdateGrenadeCount(int count)
    {
        grenadesInInventory += count;
    }

    public void PickupGrenade()
    {
        UpdateGrenadeCount(1);
    }

    public void WarpToRespawn()
    {
        // Candidates are every PlayerSpawnFlag plus the start point. With flags 10 and 4 units
        // away and the start 25 away, the 4-unit flag wins on straight-line distance.
        List<GameObject> respawnPoints = new List<GameObject>(GameObject.FindGameObjectsWithTag("PlayerSpawnFlag"));
        respawnPoints.Add(GameObject.FindGameObjectWithTag("PlayerSpawnStart"));

        float distance = Mathf.Infinity;
        GameObject closestObject = respawnPoints[0];
        Vector3 characterPos = agent.transform.position;

        foreach(GameObject spawner in respawnPoints)
        {
            Vector3 spawnerPos = spawner.transform.position;
            float spawnerDistance = (spawnerPos - characterPos).magnitude;

            if(spawnerDistance < distance)
            {
                distance = spawnerDistance;
                closestObject = spawner;
            }
        }

        agent.Warp(closestObject.transform.position);
        if(isServer)
        {
            // On the server, a respawned player counts as alive again.
            gameController.UpdatePlayersAliveCount(1);
        }
    }

    private void CameraFollow()
    {
        if (agent.gameObject.activeSelf)
        {
            Vector3 cameraMoveTo = agent.transform.position + cameraOffSet;
            // The lerp factor is scaled by frame time. A speed of 5 at 0.02 s closes 10% of the
            // gap each frame, and a factor of 1 or more snaps straight to the target.
            Vector3 smoothenedMoveTo = Vector3.Lerp(playerCamera.transform.position, cameraMoveTo, cameraSmoothingSpeed * Time.deltaTime);
            playerCamera.transform.position = smoothenedMoveTo;
        }
    }

    [ClientRpc]
    public void RpcAgentActive(bool status)
    {
        Debug.Log("Set " + gameObject + " to " + status);
        // Runs on every client, so the agent hides or shows everywhere. CameraFollow and
        // InputHandler both stop while it is inactive.
        agent.gameObject.SetActive(status);
    }

    [Command]
    public void CmdSetName(string name)
    {
        // Runs on the server. The SyncVar then carries the name to all copies.
        playerName = name;
        if(GameObject.FindGameObjectWithTag("SavedData"))
        {
            SavedData saveData = GameObject.FindGameObjectWithTag("SavedData").GetComponent<SavedData>();
            saveData.AddPlayerName(name);
        }
    }

    void OnNameChanged(string playerName)
    {
        textMesh.text = playerName;
    }
}
