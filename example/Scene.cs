// The engine's part: builds scene "main" in code, as the project's scene would hold it, with blank
// placeholder art ("Prefabs/xPlo" is an empty prefab, "Sprites/Pie" 360 blank sprites). Objects that others
// read in Start come first. Values are chosen so that the game plays.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Biome = BiomeTile.BiomeType;
using Kind = Enemy.EnemyType;

static class Scene
{
    /// <summary>
    /// Both are set by Build and replaced on every load of "main"; Program's type, submit, restart
    /// and invade commands reach the scene through them, so those commands need a loaded scene.
    /// </summary>
    internal static UIController UI;
    internal static CreateEnemyBall EnemyBalls;

    // Name, biome, type, phase, aggressive (chases and fires), fire breath.
    static readonly (string, Biome, Kind, int, bool, bool)[] creatures =
    {
        ("Beetle", Biome.Forest, Kind.Movement, 0, false, false), ("Hedgehog", Biome.Forest, Kind.Defensive, 0, false, false),
        ("Wasp", Biome.Forest, Kind.Offensive, 0, true, false), ("Boar", Biome.Forest, Kind.Defensive, 1, true, false),
        ("Owl", Biome.Forest, Kind.Offensive, 2, true, false),
        ("Lizard", Biome.Desert, Kind.Movement, 0, false, false), ("Tortoise", Biome.Desert, Kind.Defensive, 0, false, false),
        ("Scorpion", Biome.Desert, Kind.Offensive, 0, true, false), ("Dragon", Biome.Desert, Kind.Offensive, 2, true, true),
        ("Penguin", Biome.Ice, Kind.Movement, 0, false, false), ("Seal", Biome.Ice, Kind.Defensive, 0, false, false),
        ("Fox", Biome.Ice, Kind.Offensive, 0, false, false), ("Yeti", Biome.Ice, Kind.Offensive, 1, true, false),
        ("Fish", Biome.Ocean, Kind.Movement, 0, false, false), ("Crab", Biome.Ocean, Kind.Defensive, 0, false, false),
        ("Jellyfish", Biome.Ocean, Kind.Offensive, 0, false, false), ("Shark", Biome.Ocean, Kind.Offensive, 1, true, false),
        ("Eel", Biome.Ocean, Kind.Movement, 1, false, false), ("Whale", Biome.Ocean, Kind.Defensive, 3, false, false),
    };

    /// <summary>
    /// Program calls this once before LoadScene("main"); it fills the asset table and leaves the
    /// builder in Engine.scenes.
    /// </summary>
    internal static void Register()
    {
        GameObject explosion = new GameObject("xPlo");
        // The explosion becomes a template at once, so it never joins the scene's objects and its
        // scripts never run; Resources hands it back under "Prefabs/xPlo".
        Engine.MakeTemplate(explosion);
        Resources.assets["Prefabs/xPlo"] = new Object[] { explosion };
        // 360 sprites, named "Pie 0" to "Pie 359".
        Resources.assets["Sprites/Pie"] = Enumerable.Range(0, 360).Select(i => new Sprite { name = "Pie " + i }).ToArray<Object>();
        // Only the builder is stored, so Build runs again on every LoadScene of "main", restarts
        // included, while Register runs once.
        Engine.scenes["main"] = Build;
    }

    static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        GameObject g = new GameObject(name);
        // The parent is set without keeping world position and localPosition is set afterwards, so
        // x, y and z are relative to the parent; with no parent they are world coordinates.
        if (parent != null) g.transform.SetParent(parent.transform, false);
        g.transform.localPosition = new Vector3(x, y, z);
        return g;
    }

    static GameObject Template(GameObject g)
    {
        // MakeTemplate takes the object and every child it has at that moment out of the scene
        // lists, so Template must come after the whole tree is built; a child added later would
        // stay a live scene object.
        Engine.MakeTemplate(g);
        return g;
    }

    static Text Label(string name, GameObject parent, string text = "")
    {
        Text t = Make(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static Image Picture(string name, GameObject parent) { return Make(name, parent).AddComponent<Image>(); }

    static GameObject Hidden(GameObject g)
    {
        // The engine checks activeInHierarchy, so an inactive object gets no Awake at load and no
        // Start or Update until it is shown.
        g.SetActive(false);
        return g;
    }

    /// <summary>
    /// Runs inside Engine.LoadScene while loading is set, so no Awake fires during building; every
    /// active, non-template object gets Awake once Build returns.
    /// </summary>
    static void Build()
    {
        GameObject camera = Make("Main Camera", null, 0, 0, -20);
        // The tag is what lets Camera.main find this camera, which Program.Show reads.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        GameCamera gameCamera = camera.AddComponent<GameCamera>();
        gameCamera.levelUp = camera.AddComponent<AudioSource>();

        GameObject ball = Make("Player", null, 0, 0, -0.5f);
        ball.tag = "Player";
        Player player = ball.AddComponent<Player>();
        player.defaultSizeIncrease = 0.5f;
        ball.AddComponent<PlayerController>().MovementForce = 300;
        ball.AddComponent<PlayerCollider>();
        ball.AddComponent<PlayerGuns>();
        ball.AddComponent<HealthBar>();
        Rigidbody body = ball.AddComponent<Rigidbody>();
        body.drag = 1;
        // Position z is frozen, so the ball stays on the plane z -0.5 set above.
        body.constraints = RigidbodyConstraints.FreezePositionZ;
        ball.AddComponent<SphereCollider>();
        ball.AddComponent<AudioSource>();
        player.blobSprite = Make("Blob", ball);
        player.blobSprite.AddComponent<SpriteRenderer>();
        player.sphere = Make("Sphere", ball).AddComponent<MeshRenderer>();

        GameObject tile = Make("Tile");
        tile.layer = 8;
        MeshRenderer ground = tile.AddComponent<MeshRenderer>();
        tile.AddComponent<BoxCollider>().size = new Vector3(48.75f, 0.2f, 54.1f);
        BiomeTile biomeTile = tile.AddComponent<BiomeTile>();
        biomeTile.materials = new[] { "Forest", "Desert", "Ice", "Ocean" }.Select(n => new Material(n)).ToList();
        // The ground starts with the material named Forest, the first in the list.
        ground.material = biomeTile.materials[0];
        biomeTile.dust = Hidden(Make("Dust", tile)).AddComponent<ParticleSystem>();
        biomeTile.snow = Hidden(Make("Snow", tile)).AddComponent<ParticleSystem>();
        biomeTile.rain = Hidden(Make("Rain", tile)).AddComponent<ParticleSystem>();
        // Template(tile) runs after the Dust, Snow and Rain children exist, so they go into the
        // template with it.
        Make("Biome Creator").AddComponent<BiomeCreator>().TilePrefab = Template(tile);

        GameObject shot = Make("Shot");
        Projectile projectile = shot.AddComponent<Projectile>();
        projectile.Speed = 12;
        projectile.Lifetime = 2;
        SphereCollider shotCollider = shot.AddComponent<SphereCollider>();
        shotCollider.radius = 0.2f;
        shotCollider.isTrigger = true;
        shot.AddComponent<Rigidbody>();
        shot.AddComponent<SpriteRenderer>();
        // The shot is made a template only after all its components are added; it must exist
        // before the spawner line, since every Gun gets it as ProjectilePrefab.
        Template(shot);

        GameObject spawner = Make("Enemy Spawner");
        spawner.AddComponent<AudioSource>();
        // Each creatures row becomes its own template enemy through Creature, in table order.
        spawner.AddComponent<EnemySpawner>().enemies = creatures.Select(c => Creature(c, shot)).ToList();

        GameObject enemyBall = Make("Enemy Ball");
        EnemyPlayer enemyPlayer = enemyBall.AddComponent<EnemyPlayer>();
        // Unlike the player, an enemy ball is set not to end the game on death, and its
        // defaultSizeIncrease is 0.03 against the player's 0.5.
        enemyPlayer.EndGameOnDeath = false;
        enemyPlayer.defaultSizeIncrease = 0.03f;
        enemyBall.AddComponent<EnemyPlayerController>().MovementForce = 600;
        enemyBall.AddComponent<PlayerCollider>();
        enemyBall.AddComponent<PlayerGuns>();
        enemyBall.AddComponent<HealthBar>();
        Rigidbody enemyBody = enemyBall.AddComponent<Rigidbody>();
        enemyBody.drag = 3;
        enemyBody.constraints = RigidbodyConstraints.FreezePositionZ;
        enemyBall.AddComponent<SphereCollider>();
        EnemyBalls = Make("Enemy Ball Spawner").AddComponent<CreateEnemyBall>();
        // One template serves both the spawner and the camera, which share this same
        // CreateEnemyBall.
        EnemyBalls.EnemyBallPrefab = Template(enemyBall);
        gameCamera.enemyBallSpawner = EnemyBalls;

        // The three pickups are live scene objects, not templates, placed at fixed spots at z
        // -0.1.
        foreach (Vector3 at in new[] { new Vector3(6, 0, -0.1f), new Vector3(-8, 5, -0.1f), new Vector3(0, -9, -0.1f) })
        {
            GameObject pickup = Make("Health Pickup", null, at.x, at.y, at.z);
            pickup.tag = "Health Pickup";
            pickup.AddComponent<HealthPickup>();
            pickup.AddComponent<SphereCollider>().isTrigger = true;
            pickup.AddComponent<SpriteRenderer>();
        }

        Text invaded = Label("Invaded Label", null);
        // Alpha 0 leaves the label fully transparent; its text starts empty.
        invaded.color = new Color(1, 1, 1, 0);

        GameObject pie = Make("Pie");
        PieManager pieManager = pie.AddComponent<PieManager>();
        pieManager.aImage = Picture("Offense Gauge", pie);
        pieManager.dImage = Picture("Defense Gauge", pie);
        pieManager.mImage = Picture("Movement Gauge", pie);
        pieManager.pImage = Picture("Progress Gauge", pie);
        pieManager.feImage = Picture("Feet Icon", pie);
        pieManager.swImage = Picture("Sword Icon", pie);
        pieManager.shImage = Picture("Shield Icon", pie);
        pieManager.phaseLabel = Label("Phase Number", pie, "1");

        GameObject menu = Make("Main Menu");
        MainMenu mainMenu = menu.AddComponent<MainMenu>();
        Image title = Picture("Menu Title", menu);
        Label("Title", title.gameObject, "Roll over the map, absorb what you meet, grow");
        Label("Prompt", title.gameObject, "Click to start");
        mainMenu.mmGuiItems = new List<Image> { title, Picture("Menu Background", menu) };
        // These are the same Image objects as the pie's gauges, and the phase label is shared too,
        // so MainMenu and PieManager act on one set of gauges.
        mainMenu.gaugeGuiItems = new List<Image> { pieManager.aImage, pieManager.dImage, pieManager.mImage, pieManager.pImage };
        mainMenu.phaseLabel = pieManager.phaseLabel;

        Make("Health Label").AddComponent<HealthLabel>();
        Make("Phase Label").AddComponent<PhaseLabel>();

        GameObject ui = Make("UI");
        UI = ui.AddComponent<UIController>();
        // The leaderboard, entry and thanks containers all start hidden.
        GameObject view = Hidden(Make("Leaderboard View", ui));
        Label("Leaderboard Title", view, "Leaderboard");
        UI.UILeaderboardViewContainer = view;
        UI.UILeaderboardRowsContainer = Make("Rows", view);
        GameObject row = Make("Row");
        Label("Position", row);
        Label("Name", row);
        Label("Absorbs", row);
        // The row is built at the root and templated only after its three labels exist, so all of
        // them belong to the template.
        UI.UILeaderboardRowPrefab = Template(row);
        GameObject entry = Hidden(Make("Leaderboard Entry", ui));
        Label("You absorbed", entry);
        Label("Name Prompt", entry, "Your name:");
        // This object's Text is what Program's type command sets.
        UI.UILeaderboardnameInput = Label("Name Input", entry).gameObject;
        UI.UILeaderboardAddContainer = entry;
        GameObject thanks = Hidden(Make("Thanks For Playing", ui));
        Label("Thanks", thanks, "Thanks for playing!");
        UI.UIThanksForPlayingContainer = thanks;
        UI.FadeBG = Picture("Fade", ui);
    }

    /// <summary>
    /// Builds one enemy template from a creatures row; shot is the template given to its gun.
    /// </summary>
    static Enemy Creature((string, Biome, Kind, int, bool, bool) c, GameObject shot)
    {
        (string name, Biome biome, Kind kind, int phase, bool aggressive, bool fire) = c;
        GameObject g = Make(name);
        g.tag = "Absorbable";
        Enemy enemy = g.AddComponent<Enemy>();
        enemy.biomeType = biome;
        enemy.type = kind;
        enemy.phase = phase;
        GameObject body = Make("Body", g);
        body.AddComponent<SpriteRenderer>();
        // Aggressive rows get EBehaviorAggressive with a move speed, the others EBehaviorPassive;
        // both get the Body child and the same BouncyForce.
        if (aggressive)
        {
            EBehaviorAggressive chase = g.AddComponent<EBehaviorAggressive>();
            chase.body = body;
            chase.moveSpeed = 1.5f;
            chase.BouncyForce = 600;
        }
        else
        {
            EBehaviorPassive wander = g.AddComponent<EBehaviorPassive>();
            wander.body = body;
            wander.BouncyForce = 600;
        }
        // The gun depends on kind, not on the aggressive flag, so Fox and Jellyfish, Offensive but
        // not aggressive, get a Gun with the passive behaviour.
        if (kind == Kind.Offensive) g.AddComponent<Gun>().ProjectilePrefab = shot;
        g.AddComponent<SphereCollider>().isTrigger = true;
        // Only the Dragon row sets fire, which adds a Fire Breath child with a particle system.
        if (fire)
        {
            GameObject breath = Make("Fire Breath", g);
            breath.AddComponent<ParticleSystem>();
            breath.AddComponent<FireBreath>();
        }
        // Template comes last so the Body and Fire Breath children are taken out of the scene with
        // it.
        Template(g);
        return enemy;
    }
}
