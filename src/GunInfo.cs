using UnityEngine;

//Settings of one gun: what it fires, how often and how hard
[System.Serializable]
public class GunInfo
{
    public enum WeaponType { pistol, shotgun, rifle, machinegun };

    public WeaponType weaponType;
    public GameObject bulletPrefab;
    public float fireInterval;
    public int damage;
    public float bulletSpeed;
    //Bullets fired at once and the angle between them (shotgun)
    public int bulletCount = 1;
    public float spreadAngle;
}
