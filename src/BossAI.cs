/*
 * Runs a four-phase boss on the server: UpdateEnemyAction advances the phase as health falls,
 * StartPhase retunes the gun and agent, and the overridden Shoot, aiming and rotation methods,
 * called by the base EnemyAI, change behaviour per phase.
 */
using UnityEngine;
using UnityEngine.Networking;

public class BossAI : EnemyAI
{
    [SerializeField]
    private float grenadeLaunchInterval = 0.15f;

    private GrenadeLauncher grenadeLauncher;
    private Health health;

    private float grenadeLaunchCounter;
    private int currentPhase = 1;

    private readonly float phase2Launch = 0.8f;
    private readonly float phase3Launch = 0.5f;
    private readonly float phase4Launch = 0.2f;

    protected override void Start()
    {
        // Clients return before base.Start, so the launcher, health and phase setup exist only on
        // the server.
        if (!isServer) return;

        base.Start();
        grenadeLauncher = gameObject.GetComponent<GrenadeLauncher>();
        health = gameObject.GetComponent<Health>();
        StartPhase(1);
    }

    protected override void UpdateEnemyAction()
    {
        // Checked from the highest phase down so only one step happens per frame: a hit taking
        // health from 0.9 to 0.1 moves to phase 2, then to 3 and 4 on the following frames.
        if (currentPhase == 3 && health.GetCurrentHealthPercentage() < phase4Launch) StartPhase(4);
        else if (currentPhase == 2 && health.GetCurrentHealthPercentage() < phase3Launch) StartPhase(3);
        else if (currentPhase == 1 && health.GetCurrentHealthPercentage() < phase2Launch) StartPhase(2);

        base.UpdateEnemyAction();
    }

    protected override void Shoot()
    {
        base.Shoot();

        if (currentPhase < 2) return;

        grenadeLaunchCounter += Time.deltaTime;

        // Throws only after more than grenadeLaunchInterval has accumulated, so there are fewer
        // than seven volleys per second at the default 0.15 s.
        if (grenadeLaunchCounter <= grenadeLaunchInterval) return;

        grenadeLaunchCounter = 0;

        Vector3 direction = this.transform.rotation * Vector3.forward;
        grenadeLauncher.ThrowGrenade(direction, this.transform.position + direction * 1.5f, direction * 1.0f);

        if (currentPhase < 3) return;

        // Phase 3 adds a grenade straight behind; phase 4 turns that direction 90 and then 180
        // degrees to add both sides, four directions in all.
        direction = Quaternion.Euler(0, 180, 0) * (this.transform.rotation * Vector3.forward);
        grenadeLauncher.ThrowGrenade(direction, this.transform.position + direction * 1.5f, direction * 1.0f);

        if (currentPhase > 3) {
            direction = Quaternion.Euler(0, 90, 0) * direction;
            grenadeLauncher.ThrowGrenade(direction, this.transform.position + direction * 1.5f, direction * 1.0f);
            direction = Quaternion.Euler(0, 180, 0) * direction;
            grenadeLauncher.ThrowGrenade(direction, this.transform.position + direction * 1.5f, direction * 1.0f);
        }
    }

    protected override Vector3 DefineShootTargetDirection()
    {
        // Phase 2 fires straight ahead, so the constant spin sweeps bullets around the boss.
        if (currentPhase == 2) return this.transform.rotation * Vector3.forward;
        else return base.DefineShootTargetDirection();
    }

    protected override void RotateTowardsPlayer()
    {
        if (currentPhase == 1)
        {
            base.RotateTowardsPlayer();
            return;
        }

        float rotatorDegreesPerSecond = 0;

        if (currentPhase == 2) rotatorDegreesPerSecond = 240;
        else if (currentPhase > 2) rotatorDegreesPerSecond = 180;
        
        // A fixed spin scaled by frame time: 240 degrees per second at 60 fps is 4 degrees per
        // frame.
        float moveAngle = rotatorDegreesPerSecond * Time.deltaTime;
        this.transform.Rotate(new Vector3(0, 1, 0), moveAngle);
    }


    private void StartPhase(int phase)
    {
        currentPhase = phase;

        if (phase == 1) 
        {
            currentPhase = 1;
            gun.LocalUpdateGun(1);
        }
        else if (phase == 2)
        {
            gun.LocalUpdateGun(2);
            gun.FireInterval = 0.2f;
            Agent.speed = 2;
            // With zero angular speed the agent no longer turns the boss, leaving the manual spin.
            Agent.angularSpeed = 0;
        }
        else if (phase == 3)
        {
            gun.LocalUpdateGun(3);
            gun.FireInterval = 0.02f;
        }
        else if (phase == 4)
        {
            gun.LocalUpdateGun(2);
            gun.FireInterval = 0.2f;
        }
    }

    //Counts as victory!
    public override void KillEnemy() 
    {
        // Unlike the base, no grenade drop is rolled; victory is reported only if a
        // SavedData-tagged object exists, and the boss is destroyed either way.
        if (!isServer) return;

        if (GameObject.FindGameObjectWithTag("SavedData"))
        {
            GameController gameController = GameObject.FindGameObjectWithTag("SavedData").GetComponent<GameController>();
            gameController.GameVictory();
        }

        Destroy(gameObject);
    }
}
