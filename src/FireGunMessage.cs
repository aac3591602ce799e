/*
 * Bundles a shot's direction and owner for Gun.FireGunFromMessage.
 */
using UnityEngine;

public class FireGunMessage {
    public Vector3 Direction;
    public GameObject Owner;

    public FireGunMessage(Vector3 direction, GameObject owner) {
        Direction = direction;
        Owner = owner;
    }
}
