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
        File.Delete(prefsFile);
        Engine.Reset();
        Engine.frameStep = 0.02f;
    }

    protected static T Add<T>(string name = "objeto", float x = 0f, float y = 0f, float z = 0f) where T : Component, new()
    {
        GameObject go = new GameObject(name);
        go.transform.position = new Vector3(x, y, z);
        return go.AddComponent<T>();
    }

    protected static string[] Played(AudioSource source) => source.played.Select(clip => clip.name).ToArray();
}
