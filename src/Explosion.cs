using UnityEngine;

public class Explosion : MonoBehaviour
{
    [SerializeField]
    private int damage;

    public int Damage { 
        get => damage; 
        set => damage = value; 
    }

    // Start is called before the first frame update
    void Start()
    {
        // Removes the explosion after 0.1 seconds, so it deals damage only in that window.
        Invoke("ExplosionEnd", 0.1f);
    }

    private void ExplosionEnd()
    {
        Destroy(gameObject);
    }

    private void OnTriggerEnter(Collider other)
    {
        //Getting the health component from the player/enemy and decreasing its health
        if (other.gameObject.GetComponentInParent<Health>())
        {
            // Each collider that enters applies damage, so a target with several colliders can be
            // hit more than once.
            other.gameObject.GetComponentInParent<Health>().DecreaseHealth(damage);
        }
    }
}
