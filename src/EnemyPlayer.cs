/*
 * A rival ball reusing Player's absorbing logic. From a leaderboard row it rebuilds a ball covered
 * in frozen enemy copies that match the row's count, phase and type mix, adding one per frame. It
 * shoves Player-tagged bodies on contact and reports its death to its spawner.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyPlayer : Player {

    public CreateEnemyBall NotifyObjectOnDeath;
    public int Damage = 5;

    private const string ENEMY_SPAWNER = "Enemy Spawner";

    public float HitForce = 1000;
    public int Phase = 1;
    
    private EnemySpawner enemySpawner;
    private bool spawned;

    /// <summary>
    /// This empty override keeps the inherited Start from running, so setup lives in Awake.
    /// </summary>
    override public void Start() {

    }

    public void Awake() {
        thisCollider = GetComponent<SphereCollider>();
        playerController = GetComponent<PlayerController>();

        enemiesAbsorbed = new List<Enemy>();
        // An object named Enemy Spawner must exist at Awake, because its list supplies the
        // prefabs.
        enemySpawner = GameObject.Find(ENEMY_SPAWNER).GetComponent<EnemySpawner>();

        // Tagged Player, so other rival balls' OnCollisionEnter reacts to this one too.
        tag = "Player";

        currentHealth = MaxHealth;
    }

    void Update() {

    }

    public override void IncreaseInSize() {
        size += defaultSizeIncrease;

        gameObject.GetComponent<SphereCollider>().radius = size;
        playerController.MovementForce += defaultSizeIncrease;
    }

    public void InitFromRow(LeaderboardRow r) {
        StartCoroutine(attachToBallRoutine(r.enemies_absorbed, r.phase, r.composition_offense, r.composition_defense, r.composition_movement));
    }

    private IEnumerator attachToBallRoutine(int number, int maxPhase, float offense, float defense, float movement) {        
        // Pools hold only prefabs of each type at or below the row's phase.
        List<Enemy> offenseEnemies = enemySpawner.enemies.FindAll(enemy => { return enemy.type == Enemy.EnemyType.Offensive && !(enemy.phase > maxPhase); });
        List<Enemy> defenseEnemies = enemySpawner.enemies.FindAll(enemy => { return enemy.type == Enemy.EnemyType.Defensive && !(enemy.phase > maxPhase); });
        List<Enemy> movementEnemies = enemySpawner.enemies.FindAll(enemy => { return enemy.type == Enemy.EnemyType.Movement && !(enemy.phase > maxPhase); });

        // Flooring leaves the remainder to movement: 10 enemies with 0.35 offense and 0.2 defense
        // give 3, 2 and 5.
        int oCount = (int)Mathf.Floor(offense * number);
        int dCount = (int)Mathf.Floor(defense * number);

        Phase = maxPhase;
        
        for (int i = 0; i < number; i++) {
            int rIndex;
            Enemy e;
            if (i < oCount) {
                // A type with a nonzero count needs a non-empty pool, since an index into it is
                // read directly.
                rIndex = Random.Range(0, offenseEnemies.Count);
                e = offenseEnemies[rIndex];
            } else if (i < oCount + dCount) {
                rIndex = Random.Range(0, defenseEnemies.Count);
                e = defenseEnemies[rIndex];
            } else {
                rIndex = Random.Range(0, movementEnemies.Count);
                e = movementEnemies[rIndex];
            }

            GameObject enemyObject = Instantiate(e.gameObject, transform, false);
            // Sets the copy on the sphere surface in a random direction, at the collider radius
            // read this iteration.
            enemyObject.transform.localPosition = Quaternion.Euler(Random.Range(0f, 360f), Random.Range(0f, 360f), Random.Range(0f, 360f)) * (Vector3.right * GetComponent<SphereCollider>().radius);
            enemyObject.transform.LookAt(enemyObject.transform);

            Vector3 localRotation = enemyObject.transform.localRotation.eulerAngles;
            localRotation.z = Random.value;
            enemyObject.transform.localRotation = Quaternion.Euler(localRotation);

            enemyObject.GetComponent<Collider>().enabled = false;
            // Disabling the behavior also stops Enemy.Update from despawning the copy by range.
            enemyObject.GetComponent<EBehavior>().enabled = false;
            // Runs before the copy's first frame, so its Start sees AllowGlows false.
            enemyObject.GetComponent<Enemy>().RemoveGlows();

            AddRemoveEnemyType(e.type, e.phase, true);

            SpriteRenderer[] sprites = enemyObject.GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer s in sprites) {
                s.sortingOrder = 0;
            }

            ParticleSystem[] pss = enemyObject.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem ps in pss) {
                ParticleSystem.EmissionModule em = ps.emission;
                em.enabled = false;
            }

            IncreaseInSize(e);

            enemyObject.transform.LookAt(transform.position);

            // Builds the ball across frames, one enemy each.
            yield return null;
        }
    }

    public void OnCollisionEnter(Collision collision) {
        if (collision.transform.tag == "Player") {
            // Pushes the other body away from this ball's center, within radius 3.
            collision.gameObject.GetComponent<Rigidbody>().AddExplosionForce(HitForce, transform.position, 3);
        }
    }

    public override void Die() {
        // Notifies the ball spawner first, then runs the inherited death handling.
        NotifyObjectOnDeath.EnemyDied();
        base.Die();
    }
}
