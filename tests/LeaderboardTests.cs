/*
 * Tests the online leaderboard end to end. Each test starts a LeaderboardServer on a free loopback
 * port, points the game at it through LEADERBOARD_URL, posts signed rows and drives the game
 * through Play. xUnit builds a new instance of the class per test, so every test gets an empty
 * server, and Dispose stops it and clears the variable. The tests cover the board opened with F1,
 * the entry panel opened with F2, the server's refusals, and invading balls built from stored
 * rows.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using Xunit;

public class LeaderboardTests : IDisposable
{
    readonly LeaderboardServer server;
    readonly string url;

    public LeaderboardTests()
    {
        // Binding port 0 lets the system pick a free port, and the probe is stopped at once so the
        // server can listen on that port.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        server = new LeaderboardServer("http://127.0.0.1:" + port + "/");
        url = "http://127.0.0.1:" + port + "/leaderboard";
        Environment.SetEnvironmentVariable("LEADERBOARD_URL", url);
    }

    public void Dispose()
    {
        server.Stop();
        Environment.SetEnvironmentVariable("LEADERBOARD_URL", null);
    }

    HttpStatusCode Post(string json)
    {
        using (HttpClient client = new HttpClient())
        {
            return client.PostAsync(url, new StringContent(json, Encoding.UTF8, "application/json")).Result.StatusCode;
        }
    }

    HttpStatusCode Post(LeaderboardRow row)
    {
        // The row is signed before it is serialized; a field changed after signing makes the
        // server answer 403, as the refusal test shows.
        row.Sign();
        return Post(JsonUtility.ToJson(row));
    }

    string Get(string path = "")
    {
        using (HttpClient client = new HttpClient()) { return client.GetStringAsync(url + path).Result; }
    }

    [Fact]
    public void F1ListsTheBoardRankedAndClosesItAndAnUnreachableServerIsLogged()
    {
        // The second argument is the enemies absorbed, so the board must list Bo (9), Cy (5), Ada
        // (3), whatever the posting order.
        Post(new LeaderboardRow("Ada", 3, 1, 2));
        Post(new LeaderboardRow("Bo", 9, 2, 4));
        Post(new LeaderboardRow("Cy", 5, 1, 3));
        Play.Start("key F1", "frames 2");
        Assert.Single(Play.All<Leaderboard>());
        Assert.Contains("Leaderboard Title \"Leaderboard\" | Position \"1.\" | Name \"Bo\" | Absorbs \"9\" | Position \"2.\" | Name \"Cy\" | Absorbs \"5\" | Position \"3.\" | Name \"Ada\"", Play.Run("show"));
        Assert.DoesNotContain("Leaderboard", Play.Run("key F1", "frames 1", "show"));

        // With the server gone, F1 only logs the connection error and draws no board.
        server.Stop();
        string output = Play.Run("key F1", "frames 2", "show");
        Assert.Contains("Cannot connect to destination host", output);
        Assert.DoesNotContain("Leaderboard", output);
    }

    [Fact]
    public void F2OpensTheEntryAndSubmitPostsTheSignedRowThenThanksF3TogglesAndRestartStartsAfresh()
    {
        Play.Start("click", "frames 2", "key F2", "frames 1");
        Assert.Contains("You absorbed \"You absorbed 0 enemies!\"", Play.Run("show"));
        Assert.DoesNotContain("You absorbed", Play.Run("key F2", "frames 1", "show"));

        for (int i = 0; i < 5; i++) Play.Absorb("Hedgehog");
        string output = Play.Run("key F2", "frames 1", "type Ada", "submit", "frames 2", "show");
        // The stored row records the run: five Hedgehogs give 5 absorbs, phase 1, radius 3 and an
        // all-defensive composition.
        Assert.Contains("\"name\":\"Ada\",\"enemies_absorbed\":5,\"phase\":1,\"radius\":3,\"composition_offense\":0,\"composition_defense\":1", Get());
        Assert.Contains("Thanks \"Thanks for playing!\"", output);
        Assert.Contains("Position \"1.\" | Name \"Ada\" | Absorbs \"5\"", output);
        // F3 hides the thanks panel and a second F3 shows it again.
        Assert.DoesNotContain("Thanks", Play.Run("key F3", "frames 1", "show"));
        Assert.Contains("Thanks", Play.Run("key F3", "frames 1", "show"));

        string fresh = Play.Run("restart", "frames 2", "show");
        Assert.Contains("Prompt \"Click to start\"", fresh);
        Assert.Contains("Health: 10 / 10 | Phase: 0", fresh);
        Assert.Contains("radius 0.50", fresh);
        Assert.DoesNotContain("Thanks", fresh);
    }

    [Fact]
    public void TheServerRefusesAWrongTokenAndABodyThatIsNotARowAndTheGameLogsARefusal()
    {
        LeaderboardRow row = new LeaderboardRow("Eve", 4, 1, 2);
        row.Sign();
        // Changing a signed field breaks its token, so the server refuses with 403; a JSON array
        // is no row and gets 400, and neither is stored.
        row.enemies_absorbed = 400;
        Assert.Equal(HttpStatusCode.Forbidden, Post(JsonUtility.ToJson(row)));
        Assert.Equal(HttpStatusCode.BadRequest, Post("[1, 2]"));
        Assert.Equal("{\"leaderboard\":[]}", Get());

        // Pointing the game at a path the server does not serve makes its post fail with 404,
        // which the game logs instead of thanking.
        Environment.SetEnvironmentVariable("LEADERBOARD_URL", url + "/phase/1");
        string output = Play.Run("frames 1", "key F2", "frames 1", "type Eve", "submit", "frames 2", "show");
        Assert.Contains("HTTP/1.1 404 Not Found", output);
        Assert.DoesNotContain("Thanks", output);
    }

    [Fact]
    public void InvadeBringsInTheFixedRow()
    {
        // The invade command brings in a fixed row's ball: Rowan, with 60 enemies in its cover, at
        // phase 3.
        Play.Start("click", "frames 1", "invade", "frames 61");
        EnemyPlayer ball = Play.All<EnemyPlayer>().Single();
        Assert.Equal("Rowan", ball.userName);
        Assert.Equal(60, ball.GetComponentsInChildren<Enemy>().Length);
        Assert.Equal(3, ball.Phase);
        Assert.Equal(1, CreateEnemyBall.Instance.AliveEnemyBalls);

        // The ball is set against the player's +x side, so one frame of contact must knock the
        // player toward -x.
        ball.transform.position = Player.instance.transform.position + new Vector3(ball.Radius() + 0.4f, 0, -0.5f);
        Play.Run("frames 1");
        Assert.True(Player.instance.GetComponent<Rigidbody>().velocity.x < -1, "the ball knocks the player");
    }

    [Fact]
    public void FromPhaseTwoACountdownThenABallFromARowOfThePhaseChasesFiresTakesShotsAndDies()
    {
        // Zed's extra floats split its 8 absorbs into offense, defense and movement: 8 × 0.5 = 4
        // and 8 × 0.25 = 2 twice, the cover counts checked below. Ann's row is phase 1, so only
        // Zed matches phase 2.
        Post(new LeaderboardRow("Zed", 8, 2, 2, 0.5f, 0.25f, 0.25f));
        Post(new LeaderboardRow("Ann", 8, 1, 2));
        Play.Start("click", "frames 1");
        Play.Absorb("Wasp");
        for (int i = 0; i < 4; i++) Play.Absorb("Hedgehog");
        for (int i = 0; i < 10; i++) Play.Absorb("Boar");
        Assert.Equal(2, GameCamera.Instance.phase);

        // After 620 frames the countdown reads 4 seconds, and 300 more bring the ball.
        Assert.Contains("Invaded Label \"You will be invaded in 4 seconds\"", Play.Run("frames 620", "show"));
        string output = Play.Run("frames 300", "show");
        Assert.Contains("Spawning Enemy ball", output);
        Assert.Contains("Invaded Label \"You have been invaded by Zed\"", output);
        EnemyPlayer ball = Play.All<EnemyPlayer>().Single();
        Assert.Equal("Zed", ball.userName);
        Play.Run("frames 10");
        Enemy[] cover = ball.GetComponentsInChildren<Enemy>();
        Assert.Equal(new[] { 4, 2, 2 }, new[] { Enemy.EnemyType.Offensive, Enemy.EnemyType.Defensive, Enemy.EnemyType.Movement }.Select(t => cover.Count(e => e.type == t)));

        bool fired = false;
        // Runs up to 1800 frames, stopping once the ball is within 20 units, while noting any
        // projectile the ball owns.
        for (int frame = 0; frame < 1800 && Vector3.Distance(ball.transform.position, Player.instance.transform.position) > 20; frame++)
        {
            Play.Run("frames 1");
            fired |= Play.All<Projectile>().Any(p => p.Owner() == ball.gameObject);
        }
        Assert.True(Vector3.Distance(ball.transform.position, Player.instance.transform.position) <= 20, "the ball chases");
        Assert.True(fired, "the ball fires");

        int health = ball.CurrentHealth();
        Play.Run("hold Fire1 1");
        // Fire stays held and the mouse follows the ball's screen point each frame until the
        // ball's health drops.
        for (int frame = 0; frame < 240 && ball.CurrentHealth() == health; frame++)
        {
            Vector3 aim = Camera.main.WorldToScreenPoint(ball.transform.position);
            Play.Run("mouse " + aim.x + " " + aim.y, "frames 1");
        }
        Assert.True(ball.CurrentHealth() < health, "the player's shots hurt the ball");
        Assert.Contains("Zed", Play.Run("frames 1", "show").Split('\n').First(l => l.StartsWith("gui:")));

        int alive = CreateEnemyBall.Instance.AliveEnemyBalls;
        ball.TakeDamage(ball.CurrentHealth());
        Assert.Equal(alive - 1, CreateEnemyBall.Instance.AliveEnemyBalls);
        Assert.False(ball.gameObject.activeSelf);
    }

    [Fact]
    public void APhaseWithNoRowsBringsNoBall()
    {
        Post(new LeaderboardRow("Ann", 8, 1, 2));
        Play.Start("click", "frames 1");
        for (int i = 0; i < 5; i++) Play.Absorb("Hedgehog");
        for (int i = 0; i < 10; i++) Play.Absorb("Boar");
        // The spawn still starts within 920 frames, but with only Ann's phase 1 row stored, no
        // ball appears for phase 2.
        Assert.Contains("Spawning Enemy ball", Play.Run("frames 920"));
        Assert.Empty(Play.All<EnemyPlayer>());
        Assert.Equal(0, CreateEnemyBall.Instance.AliveEnemyBalls);
    }
}
