/*
 * Fused grenade: on the server it schedules Explosion after fuseTime, which spawns a networked
 * explosion carrying this grenade's damage and then destroys the grenade; every instance also runs
 * a blinking material and red light effect until then.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class Grenade : NetworkBehaviour
{
    [SerializeField]
    private int damage;
    [SerializeField]
    private int speed;
    [SerializeField]
    private float fuseTime;
    [SerializeField]
    private GameObject explosionPrefab;
    [SerializeField]
    private Material minBrightness;
    [SerializeField]
    private Material maxBrightness;

    /// <summary>
    /// Read-only, so other code can read the throw speed set in the inspector.
    /// </summary>
    public int Speed { get => speed; }

    // Start is called before the first frame update
    void Start()
    {
        if (isServer) Invoke("Explosion", fuseTime);
        StartCoroutine(Blinking());
    }

    //Effect
    IEnumerator Blinking()
    {
        Renderer rend = gameObject.GetComponentInChildren<MeshRenderer>();
        // The light is created at runtime as a child, so it moves with the grenade and is removed
        // along with it.
        GameObject light = new GameObject("lightPoint");
        light.transform.parent = gameObject.transform;
        light.transform.position = gameObject.transform.position;
        light.AddComponent<Light>();
        light.GetComponent<Light>().color = Color.red;

        float brightness = 0;

        while (gameObject.activeSelf)
        {
            // Brightness climbs 0, 14, ..., 98 (intensity up to 4.9) over eight waits, then falls
            // back in eight steps with the light off, so one blink takes about seventeen waits of
            // at least 10 ms.
            while (brightness < 100)
            {
                rend.material = maxBrightness;
                light.GetComponent<Light>().intensity = brightness / 20;
                brightness += 14;
                yield return new WaitForSeconds(0.01f);
            }

            while (brightness > 0)
            {
                rend.material = minBrightness;
                light.GetComponent<Light>().intensity = 0;
                brightness -= 14;
                yield return new WaitForSeconds(0.01f);
            }
            yield return new WaitForSeconds(0.01f);
        }
    }

    //this explodes the grenade, created explosion and destroys grenade
    //explosion has hitbox which detects player and tries removing health from him
    private void Explosion()
    {
        if (isServer)
        {
            GameObject explosion = Instantiate(explosionPrefab, transform.position, transform.rotation);
            // The damage is handed to the Explosion component before spawning, so the explosion
            // carries this grenade's value.
            explosion.GetComponent<Explosion>().Damage = damage;
            NetworkServer.Spawn(explosion);
        }

        Destroy(gameObject);
    }
}
