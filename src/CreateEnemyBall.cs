/*
 * Spawns enemy balls built from leaderboard rows around the player once a set phase is reached,
 * and drives the invasion warning label. Update counts down SpawnInterval and, while fewer than
 * MaxBalls are alive, asks the shared Leaderboard for the current phase's rows. The balls appear
 * later, in LeaderboardDidLoadPhaseRows, when that request answers. Load raises AliveEnemyBalls
 * and EnemyDied lowers it, so the cap depends on EnemyDied being called once per spawned ball.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreateEnemyBall : MonoBehaviour
{
    public GameObject EnemyBallPrefab;
    public float InvadedLabelFadeOutSpeed = 0.5f;
    public float SpawnInterval = 15f;
    public int EnemiesToSpawn = 1;
    public int PhaseToStartSpawning = 2;
    public int MultipleEnemyThreshold = 5;
    public int MaxBalls = 4;
    public int DisplayWarningAt = 10;

    public int AliveEnemyBalls = 0;

    public static CreateEnemyBall Instance;

    int thisPhase;
    int enemiesSpawned;
    float lastSpawn;
    bool startedSpawning;
    Leaderboard leaderboard;
    Text invadedLabel;

    // Use this for initialization
    void Start()
    {
        Instance = this;
        invadedLabel = GameObject.Find("Invaded Label").GetComponent<Text>();
        leaderboard = Leaderboard.GetInstance();
        // Spawns arrive only through this subscription. OnDestroy removes it so the shared
        // Leaderboard stops calling into a destroyed spawner.
        leaderboard.leaderboardPhaseDelegate += LeaderboardDidLoadPhaseRows;
        lastSpawn = Time.timeSinceLevelLoad;
    }

    void OnDestroy()
    {
        leaderboard.leaderboardPhaseDelegate -= LeaderboardDidLoadPhaseRows;
    }

    // Update is called once per frame
    void Update()
    {
        Color c = invadedLabel.color;
        if (c.a > 0)
        {
            // Fades per frame, not per second: at the default 0.5 a fully opaque label vanishes in
            // two frames.
            c.a -= InvadedLabelFadeOutSpeed;
        }
        invadedLabel.color = c;
       


        if (startedSpawning && Time.timeSinceLevelLoad > (lastSpawn+SpawnInterval) && AliveEnemyBalls < MaxBalls)
        {
            Debug.Log("Spawning Enemy ball");
            // Past the threshold every spawn raises EnemiesToSpawn, but the handler only checks it
            // against 1, so at most two balls come per spawn.
            if (enemiesSpawned > MultipleEnemyThreshold)
            {
                EnemiesToSpawn++;
            }
            // Phase 0 would take Leaderboard's unfiltered path and answer through
            // leaderboardDelegate, spawning nothing.
            leaderboard.Get(thisPhase);
            lastSpawn = Time.timeSinceLevelLoad;
        }

        secondsUntilSpawn = (lastSpawn + SpawnInterval) - Time.timeSinceLevelLoad;
        // Truncates toward zero, so 3.7 seconds left shows 3. During the last five whole seconds
        // the warning below resets alpha to 1, overriding the fade.
        int seconds = (int)secondsUntilSpawn;
        if (startedSpawning && seconds <= 5 && seconds >= 0)
        {
            invadedLabel.text = "You will be invaded in " + seconds + " seconds";
            c.a = 1f;
            invadedLabel.color = c;
        }

    }

    private float secondsUntilSpawn;

    public void OnGUI()
    {

        if (startedSpawning == false)
            return;
    }

    public void PhaseChange(int phase)
    {
        thisPhase = phase;
        if(phase == PhaseToStartSpawning)
        {
            startedSpawning = true;
            lastSpawn = Time.timeSinceLevelLoad;
        }
    }

    public void Current()
    {
        Load(new LeaderboardRow("Rowan", 60, 3, 1f, 0, 0, 0));
    }

    public void LeaderboardDidLoadPhaseRows(LeaderboardRows r) {
        if(r.leaderboard.Length == 0)
        {
            return;
        }

        int index = Random.Range(0, r.leaderboard.Length);
        string labelText = "You have been invaded by " + r.leaderboard[index].name;
        Color c = invadedLabel.color;
        c.a = 100f;
        invadedLabel.color = c;

        Load(r.leaderboard[index]);

        if(EnemiesToSpawn > 1)
        {
            // The second ball uses the next row and wraps around: with 3 rows and index 2 it takes
            // row 0, and with a single row that row is loaded twice.
            int index2 = index + 1;
            if(index2 > (r.leaderboard.Length - 1))
            {
                index2 = 0;
            }
            Load(r.leaderboard[index2]);
            labelText += " and " + r.leaderboard[index2].name;
        }

        invadedLabel.text = labelText;
    }

    public void Load(LeaderboardRow r)
    {
        GameObject b = GameObject.Instantiate(EnemyBallPrefab, transform);
        float bearing = Random.Range(0f, 359f);

        float minRange = GameCamera.Instance.minRange;
        // For example, minRange 20 places the ball 30 to 50 units from the player, at a random
        // bearing about the Z axis.
        float range = Random.Range(minRange+10, minRange+30);

        Vector3 position = Player.instance.transform.position + (Quaternion.Euler(0, 0, bearing) * (Vector3.right * range));
        position.z = -1;

        b.transform.position = position;
        EnemyPlayer e = b.GetComponent<EnemyPlayer>();
        e.userName = r.name;
        e.InitFromRow(r);
        enemiesSpawned++;
        AliveEnemyBalls++;
        // Gives the ball a reference back to this spawner, whose EnemyDied undoes the
        // AliveEnemyBalls increment above.
        e.NotifyObjectOnDeath = this;
    }

    public void EnemyDied()
    {
        AliveEnemyBalls--;
        Debug.Log("Enemy has died. Remaining enemies: " + AliveEnemyBalls);
    }
}
