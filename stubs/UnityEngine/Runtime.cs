// Stand-in for Unity's Time, Input and Debug (UnityEngine): a fixed frame time, input that the
// host sets, and log lines on standard output.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime => 1f / 30f;

        public static float time => Engine.frameCount * deltaTime;
    }

    public static class Input
    {
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static int mouseButtonDown = -1;

        public static bool anyKeyDown { get; private set; }

        public static float GetAxisRaw(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0f;

        public static bool GetMouseButtonDown(int button) => mouseButtonDown == button;

        /// <summary>
        /// Stand-in only: holds a raw axis at a value until it is set again.
        /// </summary>
        public static void SetAxisRaw(string axisName, float value)
        {
            axes[axisName] = value;
        }

        /// <summary>
        /// Stand-in only: a key pressed for the next frame.
        /// </summary>
        public static void PressKey()
        {
            anyKeyDown = true;
        }

        /// <summary>
        /// Stand-in only: a mouse button pressed for the next frame.
        /// </summary>
        public static void PressMouseButton(int button)
        {
            mouseButtonDown = button;
        }

        internal static void EndFrame()
        {
            anyKeyDown = false;
            mouseButtonDown = -1;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }
}
