/*
 * Base for the game's xUnit tests: its constructor runs before each test, sending everything the
 * game prints into log, pointing PlayerPrefs at a fresh temporary file and emptying the engine, so
 * no test sees another's state. The helpers build objects at a position, attach components and
 * cube colliders, compare vectors with a tolerance and list played clip names.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is one game at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts a new run of the game, with its own PlayerPrefs file.
public abstract class GameTest
{
    protected static readonly string prefsFile = Path.Combine(Path.GetTempPath(), "game-tests-playerprefs.json");

    // What the game printed: logs, sounds, effects, addresses opened.
    protected readonly StringWriter log = new StringWriter();

    protected GameTest()
    {
        Console.SetOut(log);
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefsFile);
        // Deleted before Engine.Reset drops the cached prefs, so the next read finds no file and
        // starts empty.
        File.Delete(prefsFile);
        Engine.Reset();
        // Reset leaves this static alone, so a test that changed it would otherwise affect later
        // tests.
        Engine.frameStep = 0.02f;
    }

    protected static Transform At(float x, float y, float z, string name = "objeto")
    {
        GameObject go = new GameObject(name);
        go.transform.position = new Vector3(x, y, z);
        return go.transform;
    }

    protected static T Add<T>(string name = "objeto", float x = 0f, float y = 0f, float z = 0f) where T : Component, new() =>
        At(x, y, z, name).gameObject.AddComponent<T>();

    /// <summary>
    /// The tag goes on the whole GameObject; size is the cube's edge, so 2 gives half-edges of 1 at
    /// unit scale.
    /// </summary>
    protected static BoxCollider Box(Component on, float size, string tag = "Untagged", bool trigger = false)
    {
        on.gameObject.tag = tag;
        BoxCollider box = on.gameObject.AddComponent<BoxCollider>();
        (box.size, box.isTrigger) = (Vector3.one * size, trigger);
        return box;
    }

    protected static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f) =>
        Assert.True(Vector3.Distance(expected, actual) <= tolerance, $"expected {expected}, got {actual}");

    protected static string[] Played(AudioSource source) => source.played.Select(clip => clip.name).ToArray();
}
