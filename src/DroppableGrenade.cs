/*
 * Server-side pickup: when a player agent touches it, that player's controller gains a grenade and
 * the pickup is destroyed.
 */
using UnityEngine;
using UnityEngine.Networking;

public class DroppableGrenade : NetworkBehaviour
{
    private void OnCollisionEnter(Collision col)
    {
        if (isServer && col.gameObject.CompareTag("PlayerAgent"))
        {
            col.gameObject.GetComponentInParent<PlayerController>().PickupGrenade();
            Destroy(gameObject);
        }
    }
}
