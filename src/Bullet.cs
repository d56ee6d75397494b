/*
 * Applies this bullet's damage to the Health on or above whatever it hits, then destroys the
 * bullet on any collision.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    public int damage;

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.GetComponentInParent<Health>())
        {
            collision.gameObject.GetComponentInParent<Health>().DecreaseHealth(damage);
        }

        Destroy(gameObject);
    }
}
