/*
 * Drives a rival ball without input: each frame it heads and aims at the player and fires in timed
 * bursts.
 */
using UnityEngine;

public class EnemyPlayerController : PlayerController {

    public GameObject projectilepreafbg;

    public float nextFire = 0;
    public float fireLength = 0;

    public override void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    public override void Update () {
        Vector3 moveDir = (Player.instance.transform.position - transform.position).normalized;
        move(moveDir.x, moveDir.y);
        aim();
        fire();
    }

    protected override void aim()
    {
        aimDirection = (Player.instance.transform.position - transform.position).normalized;

        Debug.DrawRay(transform.position, aimDirection, Color.yellow);
    }

    protected override void fire()
    {
        // Both timers start at 0, so a burst begins on the first frame. After that, a 1-4 s burst
        // is followed by a 1-7 s pause that counts down only while idle.
        fireLength -= Time.deltaTime;
        if (fireLength > 0)
        {
            // Called every frame of a burst; the gun's own Delay limits the actual shots.
            guns.Fire(aimDirection);
        } else
        {
            nextFire -= Time.deltaTime;
            if (nextFire < 0)
            {
                fireLength = Random.Range(1f, 4f);
                nextFire = Random.Range(1f, 7f);
            }
        }
    }

    public void ProjectileHit(Projectile p) {
        if (p.Owner() != Player.instance.gameObject) {
            return;
        }

        // Shots owned by the player push this ball along their direction, scaled by 50.
        thisRigidbody.AddForce(p.Direction * 50.0f);

        p.Die();       
    }
}
