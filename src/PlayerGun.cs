using UnityEngine;
using UnityEngine.Networking;

public class PlayerGun : Gun {

    /// <summary>
    /// Seconds since the last shot; starting at 0 means the first shot also waits out the cooldown.
    /// </summary>
    float cooldownCounter = 0;

    protected override void Start()
    {
        ChangeGun(1);
    }

    // Update is called once per frame
    void Update()
    {
        // Counted on the server because CmdFire checks the server's counter.
        if(isLocalPlayer || isServer)
        {
            cooldownCounter += Time.deltaTime;
        }
    }

    /// <summary>
    /// Change current gun.
    /// </summary>
    public void ChangeGun(int gunSlot)
    {
        //Only local player client machine can update gun.
        if (!isLocalPlayer)
        {
            return;
        }

        if (isServer)
        {
            // On the host the server already runs here, so it can send the RPC directly.
            RpcUpdateGun(gunSlot);
        }
        else
        {
            CmdUpdateGun(gunSlot);
        }
    }

    //CMD is used so weapon numbers can be sent to server which then runs LocalUpdateGun on all clients.
    [Command]
    void CmdUpdateGun(int weaponNumber)
    {
        //Updates weapons for all playerModels.
        LocalUpdateGun(weaponNumber);

        //Updates weapons for host.
        RpcUpdateGun(weaponNumber);
    }

    /// <summary>
    /// Fire weapon and WP notifies server.
    /// </summary>
    public void PlayerFire()
    {
            Vector3 startPos = bulletSpawnLocation.transform.position;
            Quaternion bulletRotation = bulletSpawnLocation.transform.rotation;
            
            CmdFire(startPos, bulletRotation);
    }

    //CMD is used so firing can be sent to server which then runs LocalFire on all clients.
    [Command]
    void CmdFire(Vector3 bulletStartPos, Quaternion bulletStartRot)
    {
        // Strictly greater, so a shot needs more than cooldown seconds since the last one.
        if (cooldownCounter > cooldown)
        {
            Fire(gameObject, bulletStartPos, bulletStartRot);
            cooldownCounter = 0;
        }
    }
}
