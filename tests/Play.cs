using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in holds one scene for the whole process, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the example's scene through its own commands and reads what it prints.</summary>
static class Play
{
    public static void Start(params string[] commands)
    {
        Program.Start();
        Run(commands);
    }

    public static string Run(params string[] commands)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try { foreach (string c in commands) Program.Run(c); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }

    /// <summary>Puts a copy of the spawner's enemy of that name at a place, as EnemySpawner.Spawn does.</summary>
    public static Enemy Drop(string name, Vector3 at)
    {
        Enemy prefab = EnemySpawner.instance.enemies.First(e => e.gameObject.name == name);
        GameObject enemy = UnityEngine.Object.Instantiate(prefab.gameObject);
        enemy.transform.position = at;
        return enemy.GetComponent<Enemy>();
    }

    /// <summary>Drops the enemy onto the ball and lets the frame's physics meet them.</summary>
    public static Enemy Absorb(string name)
    {
        Enemy e = Drop(name, Player.instance.transform.position + new Vector3(0, 0, 0.4f));
        Run("frames 1");
        return e;
    }

    public static T[] All<T>() where T : Component
    {
        return Engine.components.OfType<T>().Where(c => c.gameObject.activeInHierarchy).ToArray();
    }
}
