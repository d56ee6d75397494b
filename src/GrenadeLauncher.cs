using UnityEngine;
using UnityEngine.Networking;

public class GrenadeLauncher : NetworkBehaviour
{
    [SerializeField]
    private GameObject grenadePrefab;

    [Command]
    public void CmdThrowGrenade(Vector3 direction, Vector3 position, Vector3 velocityModifier)
    {
        ThrowGrenade(direction, position, velocityModifier);
        //The server counts the player's grenades, the clients get the count synced
        GetComponent<PlayerController>().UpdateGrenadeCount(-1);
    }

    //Server throws a grenade from the position towards the direction
    public void ThrowGrenade(Vector3 direction, Vector3 position, Vector3 velocityModifier)
    {
        if (!isServer) return;

        GameObject grenade = Instantiate(grenadePrefab, position, Quaternion.identity);
        grenade.GetComponent<Rigidbody>().velocity = direction * grenade.GetComponent<Grenade>().Speed + velocityModifier;
        NetworkServer.Spawn(grenade);
    }
}
