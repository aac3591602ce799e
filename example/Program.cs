// The engine's part: loads scene "main" and plays it from typed commands, one a line on standard input,
// printing Debug.Log lines as they come and the screen on `show`. The run ends at end of input.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    const string Commands = "frames N, click, mouse X Y, hold NAME VALUE, key F1|F2|F3, type TEXT, submit, restart, invade, show";

    public static void Main()
    {
        Start();
        // Start must run before the prompt so the scene is built and Awake has run before the
        // first command is read.
        Console.WriteLine("Scene \"main\" loaded. Commands: " + Commands);
        // Each line is run in turn; ReadLine gives null only at end of input, which ends the run,
        // while blank lines go to Run and are ignored there.
        string line;
        while ((line = Console.ReadLine()) != null) Run(line);
    }

    public static void Start()
    {
        // Invariant culture makes float.Parse read "0.5" and the F1/F2 formats print a dot,
        // whatever the machine's locale.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        UnityEngine.Random.Reset();
        Input.axes.Clear();
        // Register has to come first: it puts the "main" builder into Engine.scenes, where
        // LoadScene looks it up.
        Scene.Register();
        Engine.LoadScene("main");
    }

    public static void Run(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // rest is the text after the command word with its inner spacing kept, e.g. "  type Ann
        // Lee " gives words type, Ann, Lee and rest "Ann  Lee".
        string rest = words.Length > 1 ? line.Trim().Substring(words[0].Length).Trim() : "";
        try
        {
            switch (words.Length == 0 ? "" : words[0])
            {
                case "": break;
                // A count of zero or less runs no frames; a missing or non-numeric count ends in
                // the bad-command message.
                case "frames": for (int i = int.Parse(words[1]); i > 0; i--) Engine.Frame(); break;
                // Engine.Frame clears mouseDown at the end of every frame, so a click is seen for
                // one frame only; keys added by the key command are cleared the same way.
                case "click": Input.mouseDown = true; break;
                case "mouse": Input.mousePosition = new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0); break;
                // A held value stays until another hold for the same name replaces it, so "hold
                // NAME 0" releases it.
                case "hold": Input.axes[words[1]] = float.Parse(words[2]); break;
                // Enum.Parse throws ArgumentException for a name outside KeyCode, which is
                // reported as a bad command.
                case "key": Input.keysDown.Add(Enum.Parse<KeyCode>(words[1])); break;
                // The target is the object whose Text Scene.Build stored as
                // UILeaderboardnameInput.
                case "type": Scene.UI.UILeaderboardnameInput.GetComponent<Text>().text = rest; break;
                case "submit": Scene.UI.SubmitToLeaderboard(); break;
                case "restart": Scene.UI.Restart(); break;
                case "invade": Scene.EnemyBalls.Current(); break;
                case "show": Show(); break;
                default: Console.WriteLine("unknown command: " + line.Trim() + " (commands: " + Commands + ")"); break;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
        {
            // Parse failures, missing words and unknown key names land here; any other exception,
            // such as one thrown by game code, falls to the next catch, which prints its type and
            // message and lets the run go on.
            Console.WriteLine("bad command: " + line.Trim() + " (commands: " + Commands + ")");
        }
        catch (Exception e)
        {
            Console.WriteLine(e.GetType().Name + ": " + e.Message);
        }
    }

    /// <summary>
    /// Engine.Copy appends "(Clone)" to every copy, so this prints a copy under its template's
    /// name.
    /// </summary>
    static string Name(GameObject o) { return o.name.Replace("(Clone)", ""); }

    /// <summary>
    /// Only x and y are printed, to one decimal; z is dropped.
    /// </summary>
    static string At(Vector3 p) { return string.Format("({0:F1}, {1:F1})", p.x, p.y); }

    /// <summary>The GUI labels of the last frame, the visible UI, and what the camera sees.</summary>
    static void Show()
    {
        Camera camera = Camera.main;
        Console.WriteLine(string.Format("-- {0:F2} s, camera at {1} z {2:F1}", Time.timeSinceLevelLoad, At(camera.transform.position), camera.transform.position.z));
        Console.WriteLine("gui: " + string.Join(" | ", GUI.drawn));
        // Visible Graphics are listed, skipping Texts whose text is empty; a Text shows its object
        // name followed by its quoted text.
        Console.WriteLine("ui: " + string.Join(" | ", Engine.components.OfType<Graphic>().Where(g => g.visible && !(g is Text t && t.text == ""))
            .Select(g => g is Text t ? Name(g.gameObject) + " \"" + t.text + "\"" : Name(g.gameObject))));
        // ScreenToWorldPoint takes z as the distance from the camera, so with the camera at z -20
        // the depth is 20.1 and the screen corners land on the plane z 0.1; low and high bound the
        // view rectangle used for tiles.
        Vector3 low = camera.ScreenToWorldPoint(new Vector3(0, 0, 0.1f - camera.transform.position.z));
        Vector3 high = camera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0.1f - camera.transform.position.z));
        Func<Vector3, bool> seen = p =>
        {
            Vector3 s = camera.WorldToScreenPoint(p);
            // A point counts as seen only when it is in front of the camera and inside the screen,
            // edges included.
            return s.z > 0 && s.x >= 0 && s.x <= Screen.width && s.y >= 0 && s.y <= Screen.height;
        };
        Player player = Player.instance;
        Console.WriteLine(player == null || !player.gameObject.activeInHierarchy ? "ball: gone" : string.Format("ball {0} radius {1:F2} health {2}/{3} absorbed {4}",
            At(player.transform.position), player.Radius(), player.CurrentHealth(), player.MaxHealth, player.NumberOfEnemiesAbsorbed()));
        // Only active enemy balls whose position is on screen are printed.
        foreach (EnemyPlayer b in Engine.components.OfType<EnemyPlayer>().Where(b => b.gameObject.activeInHierarchy && seen(b.transform.position)))
        {
            Console.WriteLine(string.Format("enemy ball {0} {1} radius {2:F2} health {3}/{4}", b.userName, At(b.transform.position), b.Radius(), b.CurrentHealth(), b.MaxHealth));
        }
        // An enemy is listed only when active, on screen and with its EBehavior enabled; "glowing"
        // marks any enabled SpriteGlow on it or its children.
        Console.WriteLine("enemies: " + string.Join(", ", Engine.components.OfType<Enemy>()
            .Where(e => e.gameObject.activeInHierarchy && e.GetComponent<EBehavior>().enabled && seen(e.transform.position))
            .Select(e => Name(e.gameObject) + " " + At(e.transform.position) + (e.GetComponentsInChildren<SpriteGlow>().Any(g => g.enabled) ? " glowing" : ""))));
        Console.WriteLine("shots: " + string.Join(", ", Engine.components.OfType<Projectile>().Where(p => seen(p.transform.position)).Select(p => At(p.transform.position))));
        // A tile counts when its collider bounds overlap the view rectangle in x and y, edges that
        // only touch excluded; counts are grouped per type in type order.
        Console.WriteLine("tiles: " + string.Join(", ", Engine.components.OfType<BiomeTile>()
            .Where(t => { Bounds b = t.GetComponent<BoxCollider>().bounds; return b.min.x < high.x && b.max.x > low.x && b.min.y < high.y && b.max.y > low.y; })
            .GroupBy(t => t.type).OrderBy(g => g.Key).Select(g => g.Key + " " + g.Count())));
    }
}
