/*
 * Holds an enemy's biome, phase and role and outlines its sprites in the role's color. The
 * outlines light once the camera's phase reaches the enemy's. The enemy despawns past the camera's
 * max range while its behavior is active, and it drifts on a decaying push from player shots.
 */
using System.Collections.Generic;
using UnityEngine;

public class Enemy : MonoBehaviour {
    public BiomeTile.BiomeType biomeType;
    public bool CanBeAbsorbedWhileAlive = true;

    public int phase;

    public int Health {
        get {
            // Defensive enemies count double: phase 3 gives 6.
            return phase * (type == EnemyType.Defensive ? 2 : 1);
        }
    }

    public enum EnemyType {
        Offensive,
        Defensive,
        Movement
    }

    private List<SpriteGlow> glows = new List<SpriteGlow>();
    public bool AllowGlows = true;

    public EnemyType type = EnemyType.Movement;

    private Gun gun;

    private EBehavior eBehavior;

    private bool absorbable;

    public bool alive = true;

    private Vector2 force;

    void Awake () { }

    void Start() {
        gun = GetComponent<Gun>();
        eBehavior = GetComponent<EBehavior>();

        // RemoveGlows clears this flag, so if it is called before the first frame, Start adds no
        // outlines.
        if (!AllowGlows) {
            return;
        }

        SpriteRenderer[] sprites = GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer s in sprites){
            if (s != null && s.gameObject != null) {
                SpriteGlow glow = s.gameObject.AddComponent<SpriteGlow>();

                switch (type) {
                    case EnemyType.Offensive: glow.GlowColor = new Color(1, 0.19607843f, 0.2901961f); break;
                    case EnemyType.Defensive: glow.GlowColor = new Color(0, 0.34901962f, 0.8039216f); break;
                    case EnemyType.Movement: glow.GlowColor = Color.green; break;
                    default: break;
                }

                glow.OutlineWidth = 5;
                glow.GlowBrightness = 1f;

                // Outlines start hidden until Update marks the enemy absorbable.
                glow.enabled = false;
                glows.Add(glow);
            }
        }
    }

    void Update() {
        // Only enemies whose behavior is enabled despawn, so ones stopped by Die stay.
        if (eBehavior.enabled && Vector3.Distance(transform.position, Player.instance.transform.position) > GameCamera.Instance.maxRange) {
            Destroy(gameObject);
        }

        if (!absorbable && GameCamera.Instance.phase >= phase) {
            absorbable = true;
            glows.ForEach(glow => { glow.enabled = true; });
        }

        transform.Translate(force);
        // At 60 frames per second, the push keeps about 88% of its size each frame.
        force *= 0.9f - Time.deltaTime;
    }

    public bool Alive() {
        return alive;
    }

    public void ProjectileHit(Projectile p) {
        if (p.Owner() != Player.instance.gameObject) {
            return;
        }

        // Replaces, rather than adds to, any push still in effect.
        force = p.Direction;

        p.Die();       
    }

    public void RemoveGlows() {
        glows.ForEach(glow => { glow.enabled = false; Destroy(glow); });
        glows = new List<SpriteGlow>();
        AllowGlows = false;
    }

    public void Die () {
        alive = false;
        eBehavior.enabled = false;
    }
}
