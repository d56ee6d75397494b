using UnityEngine;
using UnityEngine.Networking;

public class Gun : NetworkBehaviour
{
    //Guns of the slots 1-4
    [SerializeField]
    private GunInfo[] guns = new GunInfo[4];

    public GameObject bulletSpawnLocation;

    //Seconds between shots of the current gun
    protected float cooldown;
    private GunInfo currentGun;

    public float FireInterval
    {
        get => cooldown;
        set => cooldown = value;
    }

    public GunInfo.WeaponType CurrentWeaponType
    {
        get => currentGun.weaponType;
    }

    protected virtual void Start()
    {
        LocalUpdateGun(1);
    }

    //Takes the gun of the slot
    public void LocalUpdateGun(int slot)
    {
        currentGun = guns[slot - 1];
        cooldown = currentGun.fireInterval;
    }

    [ClientRpc]
    public void RpcUpdateGun(int slot)
    {
        LocalUpdateGun(slot);
    }

    //Server fires the current gun, a shotgun spreads its bullets around the rotation
    public void Fire(GameObject shooter, Vector3 position, Quaternion rotation)
    {
        if (!isServer) return;

        for (int i = 0; i < currentGun.bulletCount; i++)
        {
            Quaternion bulletRotation = rotation * Quaternion.Euler(0, (i - (currentGun.bulletCount - 1) / 2f) * currentGun.spreadAngle, 0);
            GameObject bullet = Instantiate(currentGun.bulletPrefab, position, bulletRotation);
            bullet.GetComponent<Bullet>().damage = currentGun.damage;
            bullet.GetComponent<Rigidbody>().velocity = bulletRotation * Vector3.forward * currentGun.bulletSpeed;
            NetworkServer.Spawn(bullet);
            Destroy(bullet, 3f);
        }
    }
}
