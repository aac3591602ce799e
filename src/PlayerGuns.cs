/*
 * Fires every active gun by broadcasting a FireGunMessage, carrying the direction and this
 * shooter, to this object and all its children, which include guns absorbed as children. Receivers
 * without the handler are skipped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerGuns : MonoBehaviour
{
    public List<Gun> Guns;
    private Coroutine fireRoutine;
    private bool hasGun;
    private static readonly string FIRE_GUN_FROM_MESSAGE = "FireGunFromMessage";

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Add(Gun g)
    {
        g.enabled = true;
    }

    public void Fire(Vector3 dir)
    {
        BroadcastMessage(FIRE_GUN_FROM_MESSAGE, new FireGunMessage(dir, gameObject), SendMessageOptions.DontRequireReceiver);
    }

    public bool HasGun()
    {
        return hasGun;
    }

    private IEnumerator startFireRoutine(Vector3 dir)
    {
        foreach (Gun g in Guns)
        {
            g.Fire(dir, gameObject);
            yield return null;
        }
    }
}
