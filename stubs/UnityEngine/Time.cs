// Stand-in for the Unity engine: game time, input, the application's paths and the camera,
// all set by the frame loop (Host.cs) or by the host program.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode
    {
        Escape = 27
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static bool[] buttonDown = new bool[3];
        internal static bool[] button = new bool[3];

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetMouseButtonDown(int aButton)
        {
            return buttonDown[aButton];
        }

        public static bool GetMouseButton(int aButton)
        {
            return button[aButton];
        }

        public static bool GetKeyDown(KeyCode aKey)
        {
            return keysDown.Contains(aKey);
        }
    }

    public static class Application
    {
        /// <summary>
        /// Set by the host program (or a test) before the first scene loads.
        /// </summary>
        public static string persistentDataPath { get; set; }

    }

    public sealed class Camera : Behaviour
    {
        private static readonly Camera mainCamera = new Camera();

        public static Camera main
        {
            get { return mainCamera; }
        }

        /// <summary>
        /// Screen and world are one here.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 aPosition)
        {
            return aPosition;
        }
    }
}
