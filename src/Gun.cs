/*
 * Spawns a projectile at most once per Delay seconds. It tags the projectile with an owner and
 * sizes it by that owner's phase.
 */
using UnityEngine;

public class Gun : MonoBehaviour {

    public GameObject ProjectilePrefab;

    private float lastFire;
    public float Delay = 1f;

    // Use this for initialization
    void Start () {
        // So the first shot also waits a full Delay.
        lastFire = Time.timeSinceLevelLoad;
    }

    // Update is called once per frame
    void Update () {
		
	}

    public void Fire(Vector3 dir) {
        Fire(dir, gameObject);
    }

    public void FireGunFromMessage(FireGunMessage msg) {
        Fire(msg.Direction, msg.Owner);
    }

    public void Fire(Vector3 dir, GameObject owner) {
        if (lastFire + Delay < Time.timeSinceLevelLoad) {
            GameObject projectile = Instantiate(ProjectilePrefab);

            EnemySpawner.instance.fireGunSound = true;

            Vector3 pos = transform.position;
            pos.z = -0.2f;
            projectile.transform.position = pos;

            Projectile p = projectile.GetComponent<Projectile>();
            p.SetOwner(owner);

            EnemyPlayer ep = owner.GetComponent<EnemyPlayer>();
            // Checked before Player, because an EnemyPlayer is a Player and would pass that test
            // too; phase 3 gives damage 3 and scale 0.5.
            if (ep != null) {
                p.Damage = ep.Phase;
                p.transform.localScale = Vector3.one * (ep.Phase * 0.1f + 0.2f);                
            } else {
                if (owner.GetComponent<Player>() != null) {
                    p.transform.localScale = Vector3.one * (GameCamera.Instance.phase * 0.1f + 0.2f);
                }
            }

            // The direction is stored as given, without normalizing.
            p.Direction = dir;           

            lastFire = Time.timeSinceLevelLoad;
        }
    }
}
