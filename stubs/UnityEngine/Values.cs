// A plain stand-in for Unity, not Unity's code: the values, clock, log, random numbers and input that the game's scripts use.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 0 ? new Vector3(x / magnitude, y / magnitude, z / magnitude) : this;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 up => new Vector2(0, 1);
        public static Vector2 down => new Vector2(0, -1);
        public static Vector2 left => new Vector2(-1, 0);
        public static Vector2 right => new Vector2(1, 0);
        public Vector2 normalized => ((Vector3)this).normalized;

        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

        public override string ToString() => FormattableString.Invariant($"({x:F1}, {y:F1})");
    }

    public struct Color
    {
        public float r, g, b, a;

        public static Color white => new Color { r = 1, g = 1, b = 1, a = 1 };
        public static Color red => new Color { r = 1, a = 1 };
    }

    public static class Time
    {
        public static float deltaTime, time;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        // Drawing is a renderer's job: nothing is drawn here.
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class Random
    {
        static readonly System.Random random = new();

        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
    }

    // The keys and buttons pressed in this frame, and the device's gyro: both set by whoever plays the game.
    public static class Input
    {
        public static HashSet<string> pressed = new();
        public static Gyroscope gyro = new();

        /// <summary>
        /// Any string counts as a key name here and must match the input line exactly, while Unity
        /// accepts only its own key names.
        /// </summary>
        public static bool GetKeyDown(string name) => pressed.Contains(name);
        /// <summary>
        /// True in the frame the line arrives, while Unity's GetButtonUp is true in the frame a
        /// button from its input settings is released.
        /// </summary>
        public static bool GetButtonUp(string buttonName) => pressed.Contains(buttonName);
    }

    public class Gyroscope
    {
        public Vector3 rotationRateUnbiased;
    }
}
