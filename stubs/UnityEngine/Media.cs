// Stand-in for Unity's rendering and audio: there is no screen and no speaker, so the camera, renderer and
// gizmos only hold their values, and sounds and particle effects keep and print what they were told to play.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Material : Object
    {
        public Material(string name) => this.name = name;
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class Camera : Behaviour
    {
        // The first camera on an active object tagged MainCamera.
        public static Camera main => Engine.Components<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) => this.name = name;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public float pitch = 1f;
        public bool isPlaying { get; private set; }

        // Every clip this source was told to play, in order.
        public readonly List<AudioClip> played = new List<AudioClip>();

        public void Play()
        {
            isPlaying = clip != null;
            Played(clip, loop ? " (em loop)" : "");
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) => Played(clip, "");

        void Played(AudioClip clip, string how)
        {
            played.Add(clip);
            Console.WriteLine($"[som] {name}: {clip?.name}{how}");
        }
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

    public class ParticleSystem : Component
    {
        bool looping = true;
        float length = 5f;
        public bool isPlaying { get; private set; }

        public MainModule main => new MainModule(this);

        public void Play()
        {
            isPlaying = true;
            Console.WriteLine($"[efeito] {name}: começa");
        }

        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            if (isPlaying) Console.WriteLine($"[efeito] {name}: para");
            isPlaying = false;
        }

        public void Clear() { }

        // Like Unity's module: a struct whose properties write through to its particle system.
        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) => this.system = system;
            public bool loop { get => system.looping; set => system.looping = value; }
            public float duration { get => system.length; set => system.length = value; }
        }
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
