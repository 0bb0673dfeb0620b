// Stand-in for the Unity engine, which can't be had here: only the members that the scripts in
// src/ call, plus what a host needs to play the engine's part: Engine (the frame and game time),
// Input.PressKey, Application.quitRequested and GameObject.activeSelf.
// The maths is handed on to System.Numerics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 forward => new(0, 0, 1);
        public static Vector3 right => new(1, 0, 0);
        public static Vector3 back => new(0, 0, -1);
        public static Vector3 left => new(-1, 0, 0);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => N.Vector3.Lerp(a, b, Mathf.Clamp01(t));
        public static implicit operator N.Vector3(Vector3 v) => new(v.x, v.y, v.z);
        public static implicit operator Vector3(N.Vector3 v) => new(v.X, v.Y, v.Z);
    }

    public struct Quaternion
    {
        readonly N.Quaternion value;
        Quaternion(N.Quaternion value) => this.value = value;
        // Unity's order: z, then x, then y, as in yaw-pitch-roll.
        public static Quaternion Euler(float x, float y, float z) =>
            N.Quaternion.CreateFromYawPitchRoll(y * Mathf.Deg2Rad, x * Mathf.Deg2Rad, z * Mathf.Deg2Rad);
        // Takes the short way round and normalises.
        public static Quaternion Lerp(Quaternion a, Quaternion b, float t) => N.Quaternion.Lerp(a, b, Mathf.Clamp01(t));
        public static implicit operator N.Quaternion(Quaternion q) => q.value;
        public static implicit operator Quaternion(N.Quaternion q) => new(q);
    }

    // Only turns about world axes are called for.
    public enum Space { World }

    public class Transform
    {
        public Vector3 position;
        public Quaternion rotation = N.Quaternion.Identity;
        public Vector3 right => N.Vector3.Transform(Vector3.right, rotation);

        // Degrees, 0..360, of the z-x-y turns that make up the rotation; y is the heading of forward.
        public Vector3 localEulerAngles
        {
            get
            {
                N.Vector3 f = N.Vector3.Transform(Vector3.forward, rotation), up = N.Vector3.Transform(N.Vector3.UnitY, rotation);
                return new Vector3(Degrees(MathF.Asin(-f.Y)), Degrees(MathF.Atan2(f.X, f.Z)), Degrees(MathF.Atan2(right.y, up.Y)));
            }
        }

        static float Degrees(float radians) => (radians * Mathf.Rad2Deg + 360) % 360;

        public void Rotate(Vector3 axis, float angle, Space relativeTo) =>
            rotation = N.Quaternion.CreateFromAxisAngle(N.Vector3.Normalize(axis), angle * Mathf.Deg2Rad) * rotation;
    }

    public static class Mathf
    {
        public const float Rad2Deg = 180 / MathF.PI;
        internal const float Deg2Rad = MathF.PI / 180;
        public static float Clamp01(float value) => Math.Clamp(value, 0, 1);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static float Abs(float f) => Math.Abs(f);
        public static float Atan2(float y, float x) => MathF.Atan2(y, x);

        // Shortest signed turn from current to target, -180..180.
        public static float DeltaAngle(float current, float target)
        {
            float delta = ((target - current) % 360 + 360) % 360;
            return delta > 180 ? delta - 360 : delta;
        }
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        public static Vector3 mousePosition;
        static readonly HashSet<KeyCode> pressed = new();
        // The host presses a key for the next frame; Engine.RunFrame lets go of it at the frame's end.
        public static void PressKey(KeyCode key) => pressed.Add(key);
        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
        internal static void ReleaseKeys() => pressed.Clear();
    }

    public static class Screen
    {
        public static int width, height;
    }

    public class GameObject
    {
        public bool activeSelf { get; private set; } = true;
        public void SetActive(bool value) => activeSelf = value;
    }

    public static class Application
    {
        // Set by Quit, so that the host can end; a new run starts with it false.
        public static bool quitRequested;
        public static void Quit() => quitRequested = true;
    }

    public class YieldInstruction
    {
        internal virtual bool over => true;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        readonly float until;
        public WaitForSeconds(float seconds) => until = Engine.time + seconds;
        internal override bool over => Engine.time >= until;
    }

    public sealed class WaitUntil : YieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
        internal override bool over => predicate();
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly IEnumerator routine;
        internal YieldInstruction waitingFor;
        bool done;
        internal Coroutine(IEnumerator routine) => this.routine = routine;
        internal override bool over => done;

        // Runs the routine up to its next yield; a yielded null waits for the next frame.
        internal void Step()
        {
            done = !routine.MoveNext();
            waitingFor = routine.Current as YieldInstruction;
        }
    }

    public class MonoBehaviour
    {
        public Transform transform { get; } = new();
        readonly List<Coroutine> coroutines = new();
        bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(routine);
            coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        void Call(string message) =>
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);

        internal static void Frame(MonoBehaviour[] behaviours)
        {
            foreach (var behaviour in behaviours)
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    behaviour.Call("Start");
                }
            foreach (var behaviour in behaviours)
                behaviour.Call("Update");
            // Routines started during this pass wait for the next frame.
            foreach (var behaviour in behaviours)
            {
                foreach (var coroutine in behaviour.coroutines.ToArray())
                    if (!coroutine.over && (coroutine.waitingFor?.over ?? true))
                        coroutine.Step();
                behaviour.coroutines.RemoveAll(coroutine => coroutine.over);
            }
        }
    }

    // The engine's frame, for the host: game time, then Start, Update and the coroutines.
    public static class Engine
    {
        public static float time { get; private set; }

        public static void RunFrame(float deltaTime, params MonoBehaviour[] behaviours)
        {
            time += deltaTime;
            MonoBehaviour.Frame(behaviours);
            Input.ReleaseKeys();
        }
    }
}

namespace UnityEngine.UI
{
    public class Text
    {
        public string text;
    }
}
