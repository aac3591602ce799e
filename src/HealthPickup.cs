using UnityEngine;

/// <summary>
/// Data only. PlayerCollider reads HealthIncrease on contact and then destroys the pickup.
/// </summary>
public class HealthPickup : MonoBehaviour
{
    public int HealthIncrease = 10;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
