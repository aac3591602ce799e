/*
 * Moves the enemy straight toward the player each frame and turns it about the view axis to face
 * them. It fires its Gun after a random wait.
 */
using UnityEngine;

public class EBehaviorAggressive : EBehavior {

    public GameObject body;
    public float moveSpeed = 1f;

    private Vector3 moveTo;

    private Gun gun;
    private float fireDelay;
    private float lastFire;

    // Use this for initialization
    new void Start () {
        gun = GetComponent<Gun>();
        moveSpeed *= Random.Range(0.8f, 1.2f);
        // Each enemy keeps its own wait of 5 to 15 seconds between shots.
        fireDelay = Random.Range(5f, 15f);
        lastFire = Time.timeSinceLevelLoad;
    }

    // Update is called once per frame
    new void Update () {
        Vector3 diff = Player.instance.transform.position - transform.position;
        transform.Translate(diff.normalized * moveSpeed * Time.deltaTime);
        Vector3 relativePos = transform.position - Player.instance.transform.position;
        Quaternion rotation = Quaternion.LookRotation(relativePos, Vector3.forward);
        rotation.x = 0;
        rotation.y = 0;
        transform.rotation = rotation;

        if (Time.timeSinceLevelLoad > lastFire + fireDelay && gun != null) {
            // Passes the raw offset to the player, not a unit vector.
            gun.Fire(diff);
            lastFire = Time.timeSinceLevelLoad;
        }
    }
}
