// Stand-in for Unity: the host's frame loop (Engine, not a Unity API), coroutines, Time, Input, Cursor,
// Application, Debug and SceneManager. Nothing is drawn: logs, sounds and scene loads are printed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static float frameStep = 0.02f;
        public static bool quit;
        internal static double time;
        internal static int frameCount;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string pendingScene;
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysPressed = new HashSet<KeyCode>();

        // What builds each scene, by the name the scripts load it by.
        public static void AddScene(string name, Action build) => scenes[name] = build;

        // A GameObject kept out of the scene: no messages, no collisions; Instantiate puts a live copy in.
        public static GameObject Prefab(string name) => new GameObject(name, false);

        // GetKeyDown answers true for the key in the next frame only.
        public static void Press(KeyCode key) => keysPressed.Add(key);

        // A new run of the game: no objects, scenes or time, and the saved PlayerPrefs read again.
        public static void Reset()
        {
            objects.Clear(); coroutines.Clear(); destroyQueue.Clear(); scenes.Clear(); keysPressed.Clear();
            Physics.touching.Clear();
            time = 0; frameCount = 0; quit = false; pendingScene = null;
            PlayerPrefs.data = null;
        }

        // Frames until the game quits or the given game time has passed.
        public static void Run(float seconds)
        {
            double end = time + seconds - frameStep / 2;
            while (!quit && time < end)
                Frame();
        }

        public static void Frame()
        {
            frameCount++;
            time += frameStep;
            (keysDown, keysPressed) = (keysPressed, new HashSet<KeyCode>());

            foreach (MonoBehaviour behaviour in Behaviours())
                if (!behaviour.started && Live(behaviour))
                {
                    behaviour.started = true;
                    if (Call(behaviour, "Start") is IEnumerator routine)
                        behaviour.StartCoroutine(routine);
                }
            Send(Behaviours(), "Update");

            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && (c.owner.gameObject.destroyed || !c.owner.gameObject.activeInHierarchy))
                    c.done = true;
                else if (!c.done && c.frame < frameCount && c.ready())
                    Advance(c);
            coroutines.RemoveAll(c => c.done);

            Physics.Step();
            Send(Behaviours(), "LateUpdate");

            foreach (Object obj in destroyQueue.ToArray())
                Remove(obj);
            destroyQueue.Clear();

            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                objects.ToList().ForEach(Remove);
                coroutines.Clear();
                Console.WriteLine("[cena] " + scene);
                scenes[scene]();
            }
        }

        // The components of a type on the scene's active objects, in scene order.
        internal static List<T> Components<T>() =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();

        static List<MonoBehaviour> Behaviours() => Components<MonoBehaviour>();

        static bool Live(MonoBehaviour b) => b.enabled && !b.destroyed && b.gameObject.activeInHierarchy;

        static void Send(List<MonoBehaviour> behaviours, string message)
        {
            foreach (MonoBehaviour behaviour in behaviours)
                if (behaviour.started && Live(behaviour))
                    Call(behaviour, message);
        }

        // Calls a message method, private ones too, as Unity does.
        internal static object Call(MonoBehaviour behaviour, string message, params object[] args) =>
            behaviour.GetType()
                .GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, args.Select(a => a.GetType()).ToArray())
                ?.Invoke(behaviour, args);

        static void Remove(Object obj)
        {
            if (obj is GameObject go)
            {
                go.transform.children.ToList().ForEach(child => Remove(child.gameObject));
                go.transform.parent = null;
                objects.Remove(go);
                go.components.ForEach(c => c.destroyed = true);
            }
            obj.destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        // Runs the coroutine to its next yield and notes what it waits for; it resumes in a later frame.
        static void Advance(Coroutine c)
        {
            if (!c.routine.MoveNext())
            {
                c.done = true;
                return;
            }
            c.frame = frameCount;
            object wait = c.routine.Current;
            double until = time + ((wait as WaitForSeconds)?.seconds ?? 0f);
            c.ready = wait switch
            {
                WaitForSeconds => () => time >= until - 1e-6,
                Coroutine other => () => other.done,
                AsyncOperation operation => () => operation.isDone,
                _ => () => true,
            };
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal Func<bool> ready;
        internal int frame;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public abstract class AsyncOperation : YieldInstruction
    {
        public abstract bool isDone { get; }
    }

    public static class Time
    {
        public static float time => (float)Engine.time;
        public static float deltaTime => Engine.frameStep;
        public static float unscaledDeltaTime => Engine.frameStep;
    }

    public enum KeyCode { R, Escape }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.keysDown.Contains(key);
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState;
    }

    public static class Application
    {
        public static void Quit()
        {
            Console.WriteLine("[app] o jogo foi fechado");
            Engine.quit = true;
        }

        // There is no browser here: the address is printed.
        public static void OpenURL(string url) => Console.WriteLine("[url] " + url);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine("[erro] " + message);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // At the end of the frame the open scene's objects go and the named scene is built.
        public static void LoadScene(string sceneName)
        {
            if (Engine.scenes.ContainsKey(sceneName))
                Engine.pendingScene = sceneName;
            else
                Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings");
        }
    }
}
