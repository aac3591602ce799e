/*
 * Wanders between random points on the XY plane and eases the body's up axis toward the direction
 * of travel, or away from it when flip is set.
 */
using UnityEngine;

public class EBehaviorPassive : EBehavior {

    public GameObject body;
    public float moveSpeed = 1f;
    public bool flip;

    private Vector3 moveTo;

    // Use this for initialization
    new void Start ()
    {
        // Runs before moveSpeed is randomized, so the first leg uses the unscaled speed.
        PickMoveTo();
        moveSpeed *= Random.Range(0.8f, 1.2f);
    }
	
	// Update is called once per frame
	new void Update () {
        body.transform.up = Vector3.Lerp(body.transform.up, flip ? transform.position - moveTo : moveTo - transform.position, 0.02f);
        transform.Translate((moveTo - transform.position).normalized * moveSpeed * Time.deltaTime);

        if (Vector3.Distance(transform.position, moveTo) < 1)
        {
            PickMoveTo();
        }
    }

    private void PickMoveTo()
    {
        float randomAngle = Random.Range(0f, 359f);
        float distance = Random.Range(5f, 10f) * moveSpeed;
        moveTo = transform.position + Quaternion.Euler(0, 0, randomAngle) * (Vector3.right * distance);
    }
}
