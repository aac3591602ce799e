/*
 * Plays the scene through Play and checks gameplay: where enemies spawn, how passive and
 * aggressive ones act, absorbing by phase and the composition it builds, firing, phase growth and
 * death. Each test starts a fresh scene with Play.Start and drives it with commands such as
 * frames, hold, mouse and click. Ball reads the player's live position, so it stays valid after a
 * restart.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests
{
    static Vector3 Ball { get { return Player.instance.transform.position; } }

    [Fact]
    public void EnemiesDropInARingJustOutsideTheViewOfTheBiomeBelowUpToTheCap()
    {
        Play.Start("frames 1");
        // Tile 4 × 10 + 2 is a desert tile, as SceneTests checks; moving the ball over it lets
        // non-forest enemies appear.
        Vector3 desert = Play.All<BiomeTile>()[4 * 10 + 2].transform.position;
        Player.instance.transform.position = new Vector3(desert.x, desert.y, Ball.z);
        Play.Run("click");
        HashSet<Enemy> seen = new HashSet<Enemy>();
        for (int frame = 0; frame < 40; frame++)
        {
            float minRange = GameCamera.Instance.minRange;
            Play.Run("frames 1");
            // HashSet.Add returns false for an enemy already seen, so each enemy is checked once,
            // in the frame it first appears.
            foreach (Enemy e in Play.All<Enemy>().Where(seen.Add))
            {
                Vector3 at = e.transform.position;
                // Distance in the x-y plane only, which must fall between half a unit inside
                // minRange and 5.5 units beyond it.
                Assert.InRange(Vector3.Distance(new Vector3(at.x, at.y, 0), new Vector3(Ball.x, Ball.y, 0)), minRange - 0.5f, minRange + 5.5f);
                // A ray from z 2 toward -z against layer 8 alone finds the tile under the enemy,
                // and its type must be the enemy's biome.
                Assert.True(Physics.Raycast(new Ray(new Vector3(at.x, at.y, 2), -Vector3.forward), out RaycastHit hit, Mathf.Infinity, 1 << 8));
                Assert.Equal(hit.collider.GetComponent<BiomeTile>().type, e.biomeType);
                Assert.True(e.phase < 3, "an enemy three phases away has no weight");
            }
        }
        Assert.Equal(20, GameObject.Find("Enemy Container").transform.childCount);
        Assert.Contains(seen, e => e.biomeType != BiomeTile.BiomeType.Forest);
    }

    [Fact]
    public void PassiveEnemiesWanderAggressiveOnesChaseAndFireBreathTogglesGlowsShowAndFarOnesGo()
    {
        Play.Start("click", "frames 1");
        Enemy beetle = Play.Drop("Beetle", new Vector3(6, 0, -0.1f));
        Enemy owl = Play.Drop("Owl", new Vector3(-18, 0, -0.1f));
        Enemy dragon = Play.Drop("Dragon", new Vector3(0, 20, -0.1f));
        Vector3 beetleStart = beetle.transform.position;
        ParticleSystem breath = dragon.GetComponentsInChildren<ParticleSystem>()[0];
        HashSet<bool> emitting = new HashSet<bool>();
        bool owlFired = false;
        float closest = float.MaxValue;
        // A final count of 2 means the breath was seen both on and off.
        for (int frame = 0; frame < 960; frame++)
        {
            Play.Run("frames 1");
            emitting.Add(breath.emission.enabled);
            owlFired |= Play.All<Projectile>().Any(p => p.Owner() == owl.gameObject);
            closest = System.Math.Min(closest, Vector3.Distance(owl.transform.position, Ball));
        }
        Assert.True(Vector3.Distance(beetle.transform.position, beetleStart) > 1, "the passive beetle wanders");
        Assert.True(closest < 12, "the aggressive owl closes in");
        Assert.True(owlFired, "the aggressive owl fires at the ball");
        Assert.Equal(2, emitting.Count);
        Assert.All(beetle.GetComponentsInChildren<SpriteGlow>(), g => Assert.True(g.enabled));
        Assert.All(owl.GetComponentsInChildren<SpriteGlow>(), g => Assert.False(g.enabled));

        beetle.transform.position = Ball + new Vector3(GameCamera.Instance.maxRange + 1, 0, 0);
        Play.Run("frames 1");
        // beetle == null holds once the object is destroyed, so the enemy was removed within a
        // frame.
        Assert.True(beetle == null, "an enemy past the max range is removed");
    }

    [Fact]
    public void RollingIntoAnEnemyAbsorbsItUnlessItIsAboveThePhaseAndPickupsHeal()
    {
        Play.Start("click", "frames 1");
        Player player = Player.instance;
        Enemy wasp = Play.Absorb("Wasp");
        // The phase 0 Wasp joins the ball as a child: the collider grows to radius 1, the
        // composition becomes all offense, and its own behaviour stops.
        Assert.Same(player.transform, wasp.transform.parent);
        Assert.Equal(1f, player.GetComponent<SphereCollider>().radius);
        Assert.Equal(new Vector3(1, 0, 0).ToString(), player.Composition.ToString());
        Assert.False(wasp.GetComponent<EBehavior>().enabled);
        Assert.Contains(player.GetComponentsInChildren<Gun>(), g => g.enabled);

        // A Boar dropped 1.2 units to +x is not absorbed at phase 0 and knocks the ball toward -x.
        Enemy boar = Play.Drop("Boar", Ball + new Vector3(1.2f, 0, 0.4f));
        Play.Run("frames 1");
        Assert.True(boar.transform.parent != player.transform, "a phase 1 enemy stays free at phase 0");
        Assert.True(player.GetComponent<Rigidbody>().velocity.x < -1, "and pushes the ball away");
        Play.Run("frames 30");
        Assert.Equal(-0.5f, Ball.z);

        Play.Start("click", "frames 1");
        // Health falls from 10 to 7, and rolling 150 frames heals back to 10, leaving 2 pickups.
        Player.instance.TakeDamage(3);
        Play.Run("hold Horizontal 1", "frames 150");
        Assert.Equal(10, Player.instance.CurrentHealth());
        Assert.Equal(2, Play.All<HealthPickup>().Length);
    }

    [Fact]
    public void FireShootsEveryAbsorbedGunTowardTheMouseNoFasterThanItsDelayAndShotsPushEnemiesThenExpire()
    {
        Play.Start("click", "frames 1");
        Play.Absorb("Wasp");
        Play.Absorb("Scorpion");
        // Two shots come in 10 frames, one per absorbed gun, both aimed toward +x.
        Play.Run("frames 61");
        Enemy target = Play.Drop("Beetle", Ball + new Vector3(5, 0, 0.4f));
        Play.Run("mouse 1280 360", "hold Fire1 1", "frames 10");
        Projectile[] shots = Play.All<Projectile>();
        Assert.Equal(2, shots.Length);
        Assert.All(shots, s => Assert.True(s.Direction.normalized.x > 0.99f && s.Owner() == Player.instance.gameObject));
        Play.Run("frames 40");
        Assert.Empty(Play.All<Projectile>());
        Play.Run("hold Fire1 0", "frames 10");
        // The Beetle, dropped 5 units to +x, ends more than 7 units ahead of the ball.
        Assert.True(target.transform.position.x > Ball.x + 7, "the hit enemy is pushed along the shot");

        Play.Run("mouse 640 720", "hold Fire1 1", "frames 31", "hold Fire1 0", "frames 60");
        Assert.NotEmpty(Play.All<Projectile>());
        Play.Run("frames 90");
        Assert.Empty(Play.All<Projectile>());
    }

    [Fact]
    public void GrowingPastTheThresholdRaisesThePhaseZoomsOutPlaysTheSoundAndUpdatesTheHud()
    {
        Play.Start("click", "frames 60");
        // Four Beetles keep phase 0, and a fifth enemy raises it to 1 and plays the level-up
        // sound.
        for (int i = 0; i < 4; i++) Play.Absorb("Beetle");
        Assert.Equal(0, GameCamera.Instance.phase);
        Assert.Contains("Progress Gauge", Play.Run("show"));
        Play.Absorb("Hedgehog");
        Assert.Equal(1, GameCamera.Instance.phase);
        Assert.True(GameCamera.Instance.levelUp.isPlaying);

        Play.Run("frames 120");
        string screen = Play.Run("show");
        Assert.Contains("Phase: 1", screen);
        // The HUD text says Phase: 1 while the number drawn is 2, one more than the phase.
        Assert.Contains("Phase Number \"2\"", screen);
        Assert.Contains("Feet Icon", screen);
        Assert.DoesNotContain("Sword Icon", screen);
        Assert.True(Camera.main.transform.position.z < -35, "the camera zooms out to -40");

        Player.instance.TakeDamage(1);
        Assert.Contains("[box 80x10]", Play.Run("frames 1", "show"));
    }

    [Fact]
    public void AbsorbingFollowsThePhaseAndTheCompositionWeighsEachEnemyByItsPhase()
    {
        Play.Start("click", "frames 1");
        Play.Absorb("Wasp");
        Play.Absorb("Hedgehog");
        // A Wasp and a Hedgehog give half offense and half defense.
        Assert.Equal(new Vector3(0.5f, 0.5f, 0).ToString(), Player.instance.Composition.ToString());
        for (int i = 0; i < 3; i++) Play.Absorb("Beetle");
        Assert.Equal(1, GameCamera.Instance.phase);

        Enemy boar = Play.Absorb("Boar");
        Assert.Same(Player.instance.transform, boar.transform.parent);
        Assert.Equal(12, Player.instance.MaxHealth);
        Assert.Equal(12, Player.instance.CurrentHealth());
        // Five enemies reach phase 1, so the Boar is absorbed. The expected 1/7, 3/7, 3/7 fits
        // weight one for each earlier enemy and two for the Boar: offense 1, defense 1 + 2,
        // movement 3 from the Beetles.
        Assert.Equal(new Vector3(1 / 7f, 3 / 7f, 3 / 7f).ToString(), Player.instance.Composition.ToString());
        Assert.NotSame(Player.instance.transform, Play.Absorb("Owl").transform.parent);

        Player.instance.TakeDamage(6, true);
        Assert.Equal(Vector3.zero.ToString(), Player.instance.Composition.ToString());
    }

    [Fact]
    public void EnemyShotsHurtThePlayerAndAtZeroTheBallExplodesAndTheEntryPanelOpens()
    {
        Play.Start("click", "frames 60");
        Play.Absorb("Beetle");
        Gun gun = Play.Drop("Scorpion", Ball + new Vector3(0, 14, 0.4f)).GetComponent<Gun>();
        Play.Run("frames 61");
        // A shot from the dropped Scorpion's gun costs the player one health, from 10 to 9.
        gun.Fire(Ball - gun.transform.position);
        Play.Run("frames 90");
        Assert.Equal(9, Player.instance.CurrentHealth());

        Player.instance.TakeDamage(8);
        Assert.True(Player.instance.gameObject.activeSelf, "one health left");
        gun.Fire(Ball - gun.transform.position);
        string screen = Play.Run("frames 90", "show");
        // At zero health the ball is deactivated, an explosion clone appears and the entry panel
        // reports one enemy absorbed.
        Assert.False(Player.instance.gameObject.activeSelf);
        Assert.Contains("ball: gone", screen);
        Assert.Contains(Play.All<Transform>(), t => t.gameObject.name == "xPlo(Clone)");
        Assert.Contains("You absorbed \"You absorbed 1 enemies!\"", screen);
    }
}
