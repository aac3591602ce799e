using UnityEngine;

/// <summary>
/// Base for enemy movement scripts. Enemy switches it off when the enemy dies or is attached to a
/// ball.
/// </summary>
public class EBehavior : MonoBehaviour {

    public bool Bouncy;
    public float BouncyForce = 100;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
