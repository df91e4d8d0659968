/*
 * Stand-in for the Unity engine's static services: random numbers, time, the console, a joystick
 * that the host sets, and GUI boxes that print their text instead of being drawn.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random generator = new System.Random();

        /// <summary> A number in [0, 1): 24 random bits, which a float holds exactly. </summary>
        public static float value { get { return generator.Next(1 << 24) / 16777216f; } }

        /// <summary> An int from min up to, not including, max. </summary>
        public static int Range(int min, int max) { return generator.Next(min, max); }
    }

    public static class Time
    {
        /// <summary> Seconds since the first frame. </summary>
        public static float time { get; internal set; }
        /// <summary> Seconds that the last frame took. </summary>
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        /// <summary> Writes to standard output; safe from any thread. </summary>
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    /// <summary> A stand-in joystick: each axis is 0 until the host sets it. </summary>
    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static float GetAxis(string axisName)
        {
            float value;
            return axes.TryGetValue(axisName, out value) ? value : 0;
        }

        public static void SetAxis(string axisName, float value)
        {
            axes[axisName] = value;
        }
    }

    /// <summary> No renderer: a box prints its text when what it shows changes. </summary>
    public static class GUI
    {
        static readonly Dictionary<Rect, string> boxes = new Dictionary<Rect, string>();

        public static void Box(Rect position, string text)
        {
            string shown;
            if (!boxes.TryGetValue(position, out shown) || shown != text)
                Console.WriteLine(text);
            boxes[position] = text;
        }
    }

    public static class Screen
    {
        public static int height { get { return 600; } }
    }
}
