/*
 * Flies in a straight line for Lifetime seconds, then dies, telling its owner with ProjectileDied
 * before destroying itself. Hitting an Absorbable or Player object sends that object ProjectileHit
 * with this projectile, leaving the receiver to decide whether to consume it.
 */
using UnityEngine;

public class Projectile : MonoBehaviour
{
    private static readonly string PROJECTILE_DIED = "ProjectileDied";
    private static readonly string PROJECTILE_HIT = "ProjectileHit";
    public Vector2 Direction = Vector2.right;
    public float Speed = 1f;
    public float Lifetime = 10f;
    public int Damage = 1;
    float bornAt;
    GameObject owner;

    // Use this for initialization
    void Start()
    {
        bornAt = Time.timeSinceLevelLoad;
    }

    // Update is called once per frame
    void Update()
    {
        if (bornAt + Lifetime < Time.timeSinceLevelLoad)
        {
            Die();
        }
        else
        {
            // Normalizing lets Speed alone set the rate in units per second, moving along the
            // projectile's local axes.
            transform.Translate(Direction.normalized * Speed * Time.deltaTime);
        }
    }

    public void OnTriggerEnter(Collider other)
    {
        
        if (other.gameObject.tag == "Absorbable" || other.gameObject.tag == "Player")
        {
            // The owner must be set through SetOwner before any contact. Shots from an EnemyPlayer
            // deal 2 damage.
            if (owner.GetComponent<EnemyPlayer>() != null)
            {
                Damage = 2;
            }
            other.SendMessage(PROJECTILE_HIT, this, SendMessageOptions.DontRequireReceiver);
        }
    }

    public void SetOwner(GameObject o)
    {
        owner = o;
    }

    public GameObject Owner()
    {
        return owner;
    }

    public void Die()
    {
        if (owner != null)
        {
            owner.SendMessage(PROJECTILE_DIED, SendMessageOptions.DontRequireReceiver);
        }
        Destroy(gameObject);
    }
}
