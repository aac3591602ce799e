/*
 * Decides what happens when the player's trigger touches another object. Objects tagged Absorbable
 * that carry both EBehavior and Enemy are either bounced off or absorbed. Absorption disables
 * their behavior and collider, parents them to the player, silences their effects, activates any
 * Gun they carry and hands them to Player for composition and growth. Objects tagged Health Pickup
 * heal the player and are destroyed.
 */
using UnityEngine;

public class PlayerCollider : MonoBehaviour
{
    Player player;
    PlayerGuns playerGuns;
    Collider thisCollider;
    AudioSource thisAudioSource;

	// Use this for initialization
	void Start ()
	{
	    thisCollider = GetComponent<Collider>();
	    player = GetComponent<Player>();
	    playerGuns = GetComponent<PlayerGuns>();
	    thisAudioSource = GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

    public void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Absorbable")
        {
            EBehavior e = other.GetComponent<EBehavior>();
            Enemy en = other.GetComponent<Enemy>();
            Gun g = other.gameObject.GetComponent<Gun>();

            if (e == null || en == null)
            {
                return;
            }

            if (en.Alive())
            {
                // A living enemy is refused when it cannot be absorbed while alive or is from a
                // later phase than the camera; dead ones always pass. A refused enemy pushes the
                // player away only when it is bouncy or from a later phase; otherwise nothing
                // happens.
                if(en.CanBeAbsorbedWhileAlive == false || en.phase > GameCamera.Instance.phase)
                {
                    if(e.Bouncy == true || en.phase > GameCamera.Instance.phase)
                    {
                        // Force grows with the phase gap and the current phase: enemy phase 2,
                        // camera phase 1 and BouncyForce 10 give (2+1-1)*(10*2) = 40.
                        float force = (en.phase + 1 - GameCamera.Instance.phase) * (e.BouncyForce * (GameCamera.Instance.phase + 1));
                        Vector3 explosionPos = other.gameObject.transform.position;
                        explosionPos.z = -1;
                        float dist = Vector3.Distance(explosionPos, transform.position);
                        // A radius of 1.5 times the distance keeps the player inside the blast.
                        GetComponent<Rigidbody>().AddExplosionForce(force, explosionPos, dist * 1.5f);
                    } 
                    return;
                }
            }

            e.enabled = false;
            // Switching off the behavior and trigger collider before parenting stops the absorbed
            // object from acting or producing further contacts.
            other.enabled = false;
            other.gameObject.transform.SetParent(gameObject.transform);
            other.transform.LookAt(gameObject.transform);
            

            player.AddEnemyType(en.type, en.phase);

            if (thisAudioSource != null)
            {
                thisAudioSource.Play();
            }

            ParticleSystem[] particles = en.GetComponentsInChildren<ParticleSystem>();
            for (int i = 0; i < particles.Length; i++)
            {
                var em = particles[i].emission;
                em.enabled = false;
            }


            en.RemoveGlows();


            SpriteRenderer[] spr = other.gameObject.GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer s in spr)
            {
                s.sortingOrder = 0;
            }

            if (g != null)
            {
                g.enabled = true;
                // The gun becomes active while it is a child of the player, where the PlayerGuns
                // broadcast reaches it.
                playerGuns.Add(g);
            }

            player.IncreaseInSize(other.gameObject.GetComponent<Enemy>());
        } else if(other.gameObject.tag == "Health Pickup") {
            HealthPickup hp = other.GetComponent<HealthPickup>();
            player.AddHealth(hp.HealthIncrease);
            Destroy(other.gameObject);
        }
    }

    private Vector2 randomPositionInCollider()
    {
        return new Vector2(Random.Range(-thisCollider.bounds.size.x / 2, thisCollider.bounds.size.x / 2),
            Random.Range(-thisCollider.bounds.size.y / 2, thisCollider.bounds.size.y / 2));
    }
}
