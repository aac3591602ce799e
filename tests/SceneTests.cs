/*
 * Checks the scene as it starts: the menu holding controls until the first click, the hex map of
 * biome tiles, rolling with the following camera, and the HUD labels. Each test starts a fresh
 * scene through Play and reads the show output.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Biome = BiomeTile.BiomeType;

public class SceneTests
{
    [Fact]
    public void StartMenuKeepsControlsOffUntilTheFirstClickThenFadesIntoTheGauges()
    {
        // Horizontal held before the click must leave the ball at the origin.
        Play.Start("hold Horizontal 1", "frames 60");
        string menu = Play.Run("show");
        Assert.Contains("ball (0.0, 0.0)", menu);
        Assert.Contains("Prompt \"Click to start\"", menu);
        Assert.DoesNotContain("Phase Number", menu);

        // After the release, the click and 70 frames, the gauges must show in place of the menu.
        Play.Run("hold Horizontal 0", "click", "frames 70");
        string game = Play.Run("show");
        Assert.DoesNotContain("Click to start", game);
        Assert.DoesNotContain("Menu Title", game);
        Assert.Contains("Offense Gauge | Defense Gauge | Movement Gauge | Progress Gauge", game);
        Assert.Contains("Phase Number \"1\"", game);
        Assert.True(Camera.main.transform.position.z > -12, "the camera takes its starting zoom of -10");
        Assert.True(Player.instance.GetComponent<PlayerController>().enabled, "controls are on after the click");
    }

    [Fact]
    public void MapIsATenByTwentyOneHexGridOfBiomesWithTheirMaterialAndWeather()
    {
        Play.Start("frames 1");
        BiomeTile[] tiles = Play.All<BiomeTile>();
        // 210 = 10 × 21 tiles, indexed row × 10 + column, so tiles[105] is row 10, column 5.
        Assert.Equal(210, tiles.Length);
        Assert.Equal(4, tiles.Select(t => t.type).Distinct().Count());
        Assert.Equal(Biome.Forest, tiles[10 * 10 + 5].type);
        Assert.Equal(Biome.Desert, tiles[4 * 10 + 2].type);
        foreach (BiomeTile t in tiles)
        {
            Assert.Equal(t.type.ToString(), t.GetComponent<MeshRenderer>().material.name);
            // Desert, ice and ocean tiles each need their own weather active, while forests have
            // none.
            ParticleSystem weather = t.type == Biome.Desert ? t.dust : t.type == Biome.Ice ? t.snow : t.type == Biome.Ocean ? t.rain : null;
            Assert.True(weather == null || weather.gameObject.activeInHierarchy, t.type + " tile without its weather");
        }
        Assert.Contains(tiles, t => t.type == Biome.Forest && !t.dust.gameObject.activeSelf && !t.rain.gameObject.activeSelf);
        // Rows interlock: every other row is shifted by three quarters of a tile and raised half a tile.
        Assert.Equal(new Vector3(48.75f, 27.05f, 0).ToString(), (tiles[10].transform.position - tiles[0].transform.position).ToString());
        Assert.Contains("tiles: Forest 1", Play.Run("show"));
        // A spreading tile names only tiles that touch it, one hex step (about 55 units) away.
        foreach (BiomeTile t in tiles)
            foreach (Vector2 n in t.contaminate(t.type, 0))
                Assert.InRange(Vector3.Distance(t.transform.position, tiles[(int)n.x * 10 + (int)n.y].transform.position), 50f, 60f);
    }

    [Fact]
    public void RollingPushesTheBallAlongTheAxesAndTheCameraFollowsAndPullsBack()
    {
        // Sixty frames after the click, then 120 of Horizontal, must move the ball past x 3 with y
        // near 0.
        Play.Start("click", "frames 60", "hold Horizontal 1", "frames 120");
        Vector3 p = Player.instance.transform.position;
        Assert.True(p.x > 3 && System.Math.Abs(p.y) < 0.1f, "Horizontal rolls toward +x: " + p);
        Transform camera = Camera.main.transform;
        // The camera's x must match the ball's to three decimal places.
        Assert.Equal(p.x, camera.position.x, 3);
        Assert.True(camera.position.z < -15, "a fast ball pulls the camera back: " + camera.position);
        Assert.True(Player.instance.transform.rotation.w < 0.99f, "the ball spins as it rolls");

        Play.Run("hold Horizontal 0", "hold Vertical 1", "frames 120");
        Assert.True(Player.instance.transform.position.y > 3, "Vertical rolls toward +y");
        // Ball speed is sampled while pushing, and must fall below half of it within 120 frames of
        // release.
        float fast = Player.instance.velocity;
        Play.Run("hold Vertical 0", "frames 120");
        Assert.True(Player.instance.velocity < fast / 2, "released, the ball slows");
        // 240 more frames of slowing let the camera return near its starting -10.
        Play.Run("frames 240");
        Assert.True(camera.position.z > -12, "a slow ball lets the camera come back");
    }

    [Fact]
    public void HudLabelsShowHealthPhaseAndThePiePhase()
    {
        Play.Start("click", "frames 90");
        string screen = Play.Run("show");
        // At phase 0 the label says Phase: 0 while the pie shows 1.
        Assert.Contains("gui: Health: 10 / 10 | Phase: 0", screen);
        Assert.Contains("Phase Number \"1\"", screen);
    }
}
