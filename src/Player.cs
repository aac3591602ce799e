/*
 * Holds the player ball's state: health, physical size, the list of absorbed enemies and a
 * normalized offense/defense/movement composition. PlayerCollider feeds it through AddEnemyType
 * and IncreaseInSize when something is absorbed. Growth widens the SphereCollider, raises the
 * PlayerController's MovementForce and sends the main camera the new EnemyCount. TakeDamage can
 * shed the most recently absorbed enemies, undoing their health and composition. Other scripts
 * read the current player through the static instance that Start assigns.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Player : MonoBehaviour
{
    public static Player instance;
    private static readonly string PLAYER_INCREASE_IN_SIZE = "PlayerIncreaseInSize";

    public float defaultSizeIncrease = 1f;
    public int MaxHealth = 10;
    public bool EndGameOnDeath = true;
    public int EnemyCount;

    protected float size = 0.5f;
    protected int currentHealth;
    protected SphereCollider thisCollider;
    protected PlayerController playerController;
    protected List<Enemy> enemiesAbsorbed;

    Vector3 totalComposition;
    public Vector3 Composition;
    public float totalSize;

    public MeshRenderer sphere;
    public string userName;

    public float HealthPerc
    {
        get
        {
            // For example, 7 of 10 gives 0.7. AddHealth clamps at MaxHealth, so 1 means full
            // health.
            return ((float)currentHealth) / MaxHealth;
        }
    }

    public float velocity
    {
        get
        {
            return playerController.thisRigidbody.velocity.magnitude;
        }
    }

    public float MoveRatio 
    {
        get
        {
            // The movement share is doubled and held between 0.5 and 1: a share of 0.2 gives 0.5,
            // and 0.6 gives 1.
            return Mathf.Clamp(Composition.z * 2, 0.5f, 1);
        }
    }

    public GameObject blobSprite;

    public virtual void Start()
    {
        thisCollider = GetComponent<SphereCollider>();
        playerController = GetComponent<PlayerController>();
        instance = this;
        enemiesAbsorbed = new List<Enemy>();
        currentHealth = MaxHealth;
        if (sphere != null)
        {
            // PlayerCollider gives absorbed enemies' sprites order 0, so the sphere draws behind
            // them.
            sphere.sortingOrder = -1;
        }
    }

    private void Update()
    {
        blobSprite.transform.LookAt(Camera.main.transform);
    }

    public void AddHealth(int n)
    {
        currentHealth += n;
        if (currentHealth > MaxHealth)
        {
            currentHealth = MaxHealth;
        }
    }

    public int CurrentHealth()
    {
        return currentHealth;
    }

    public void ProjectileHit(Projectile p)
    {
        if (p == null)
            return;

        if (p.Owner() != null && p.Owner().Equals(gameObject))
            return;

        p.Die();
        TakeDamage(p.Damage);
    }

    

    public int NumberOfEnemiesAbsorbed()
    {
        return enemiesAbsorbed.Count;
    }

    public float Radius()
    {
        return size;
    }

    public void TakeDamage(int amount, bool dropAbsorbs = false)
    {
        currentHealth -= amount;

        if (currentHealth <= 0)
        {
            Die();
            return;
        }

        // Shedding drops one enemy per point of damage, so it needs at least as many absorbed
        // enemies as the damage.
        if (amount > enemiesAbsorbed.Count) 
        {
            return;
        }

        if (dropAbsorbs && enemiesAbsorbed.Count > 1)
        {
            // Takes the newest absorbs from the end of the list: with 5 absorbed and amount 2,
            // indices 3 and 4 go. A lone absorbed enemy is never shed.
            List<Enemy> lostEnemies = enemiesAbsorbed.GetRange(enemiesAbsorbed.Count - amount, amount);
            enemiesAbsorbed.RemoveRange(enemiesAbsorbed.Count - amount, amount);
            foreach (Enemy e in lostEnemies)
            {
                // Each lost enemy takes back the health it granted in IncreaseInSize, which can
                // kill the player even after the earlier check passed.
                currentHealth -= e.Health;
                MaxHealth -= e.Health;
                e.gameObject.transform.SetParent(null);
                RemoveEnemyType(e.type, e.phase);
                Vector3 pos = e.gameObject.transform.position;
                // Turns back on the collider that PlayerCollider disabled when the enemy was
                // absorbed.
                e.gameObject.GetComponent<Collider>().enabled = true;
                pos.z = -0.1f;
                e.gameObject.transform.position = pos;
            }
            if (currentHealth <= 0)
            {
                Die();
            }
        }
    }

    public void IncreaseInSize(Enemy e)
    {
        // Health grows along with size, so absorbing also heals by the enemy's Health.
        MaxHealth += e.Health;
        currentHealth += e.Health;
        IncreaseInSize();
        enemiesAbsorbed.Add(e);
    }

    public virtual void IncreaseInSize()
    {
        size += defaultSizeIncrease;
        thisCollider.radius = size;
        playerController.MovementForce += defaultSizeIncrease;
        EnemyCount++;
        Camera.main.SendMessage(PLAYER_INCREASE_IN_SIZE, EnemyCount, SendMessageOptions.DontRequireReceiver);
    }

    public void AddEnemyType(Enemy.EnemyType type, int phase)
    {
        AddRemoveEnemyType(type, phase);
    }

    public void RemoveEnemyType(Enemy.EnemyType type, int phase)
    {
        AddRemoveEnemyType(type, phase, false);
    }

    protected virtual void AddRemoveEnemyType(Enemy.EnemyType type, int phase, bool add = true)
    {
        // Weights each enemy by phase plus one, so phase-0 enemies still count. For example,
        // offense at phase 0 plus defense at phase 1 gives totals (1,2,0) and a composition of
        // (0.33,0.67,0). Removal uses the same weight, so add and remove must receive the same
        // phase.
        phase += 1;
        int phases = add ? phase : -phase;
        switch (type)
        {
            case Enemy.EnemyType.Offensive:
                totalComposition.x += phases;
                break;
            case Enemy.EnemyType.Defensive:
                totalComposition.y += phases;
                break;
            case Enemy.EnemyType.Movement:
                totalComposition.z += phases;
                break;
            default:
                break;
        }

        totalSize = totalComposition.x + totalComposition.y + totalComposition.z;
        // With nothing absorbed the totals sum to zero, and returning here avoids dividing by it.
        if (totalSize == 0)
        {
            Composition = Vector3.zero;
            return;
        }
        Composition.x = totalComposition.x / totalSize;
        Composition.y = totalComposition.y / totalSize;
        Composition.z = totalComposition.z / totalSize;
    }

    public virtual void Die()
    {
        // Disabling PlayerCollider stops any further absorbs and pickups through its trigger.
        gameObject.GetComponent<PlayerCollider>().enabled = false;
        Instantiate(Resources.Load("Prefabs/xPlo") as GameObject, 
            transform.position, Quaternion.identity);
        gameObject.SetActive(false);
        if (EndGameOnDeath == true)
        {
            UIController.Instance.ShowAddLeaderboard();
        }
    }

    public IEnumerator dieRoutine()
    {
        // Releases absorbed enemies newest first, one per frame, each flung with a random sideways
        // force. As a coroutine it stops if the object is deactivated first, so it must run while
        // the object is active.
        for (int i = enemiesAbsorbed.Count - 1; i >= 0; i--)
        {
            Enemy e = enemiesAbsorbed[i];
            e.transform.SetParent(null);
            e.GetComponent<Collider>().enabled = true;
            Rigidbody r = e.GetComponent<Rigidbody>();
            if (r == null){
                r = e.gameObject.AddComponent<Rigidbody>();
            }
            r.AddForce(new Vector3(Random.Range(-1000, 1000), Random.Range(-1000, 1000), 0));
            yield return null;
        }
        gameObject.SetActive(false);
    }
}
