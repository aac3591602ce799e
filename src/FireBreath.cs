/*
 * Toggles this particle system's emission in a loop: off for a random 0-3 s, then on for 2 s and
 * off for 4 s, repeating.
 */
using UnityEngine;

public class FireBreath : MonoBehaviour {
    private bool emitting = false;

    private float timeTilChange;
    private ParticleSystem ps;

    private float onLength = 2; // seconds
    private float delayLength = 4; // seconds

    // Use this for initialization
    void Start () {
        ps = GetComponent<ParticleSystem>();
        // Staggers each instance's cycle.
        timeTilChange = Random.Range(0f, 3f);

        ParticleSystem.EmissionModule em = ps.emission;
        em.enabled = emitting;
    }

    // Update is called once per frame
    void Update () {
        timeTilChange -= Time.deltaTime;
        if (timeTilChange <= 0) {
            emitting = !emitting;

            ParticleSystem.EmissionModule em = ps.emission;
            em.enabled = emitting;

            if (emitting) {
                timeTilChange = onLength;
            } else {
                timeTilChange = delayLength;
            }
        }
    }
}
