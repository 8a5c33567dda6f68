// Stand-in for the Unity engine: components and assets that only keep their values and output
// nothing (no drawing, no animation clips, no sound), plus Debug, Gizmos, Cursor, Screen and
// JsonUtility.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Draws nothing; keeps enabled and the bounds the host gives it.
    /// </summary>
    public class Renderer : Component
    {
        private bool isEnabled = true;
        private Bounds worldBounds;

        public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
        public Bounds bounds { get { return worldBounds; } set { worldBounds = value; } }
    }

    /// <summary>
    /// Keeps the sprite, colour, flip and sorting order it is given.
    /// </summary>
    public class SpriteRenderer : Renderer
    {
        private Sprite currentSprite;
        private Color currentColor = Color.white;
        private bool isFlipX;
        private int order;

        public Sprite sprite { get { return currentSprite; } set { currentSprite = value; } }
        public Color color { get { return currentColor; } set { currentColor = value; } }
        public bool flipX { get { return isFlipX; } set { isFlipX = value; } }
        public int sortingOrder { get { return order; } set { order = value; } }
    }

    /// <summary>
    /// An image asset; only its name is kept.
    /// </summary>
    public class Sprite : Object
    {
    }

    /// <summary>
    /// A texture asset; only its name is kept.
    /// </summary>
    public class Texture2D : Object
    {
    }

    /// <summary>
    /// A UI canvas; it only carries the objects below it.
    /// </summary>
    public class Canvas : Behaviour
    {
    }

    /// <summary>
    /// Keeps its parameters. No clips run and no animation events are raised: the host or a test
    /// calls what a clip would call.
    /// </summary>
    public class Animator : Behaviour
    {
        private float playSpeed = 1f;
        private readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        public float speed { get { return playSpeed; } set { playSpeed = value; } }

        public void SetBool(string aName, bool aValue) { parameters[aName] = aValue ? 1f : 0f; }
        public bool GetBool(string aName) { return GetFloat(aName) != 0f; }
        public void SetInteger(string aName, int aValue) { parameters[aName] = aValue; }
        public int GetInteger(string aName) { return (int)GetFloat(aName); }
        public void SetFloat(string aName, float aValue) { parameters[aName] = aValue; }

        public float GetFloat(string aName)
        {
            float value;
            return parameters.TryGetValue(aName, out value) ? value : 0f;
        }

        /// <summary>
        /// No clips here, so there is nothing to start.
        /// </summary>
        public void Play(string aStateName, int aLayer = -1, float aNormalizedTime = float.NegativeInfinity)
        {
        }
    }

    /// <summary>
    /// Plays nothing. isPlaying is true from Play until Stop or Pause, or until a non-looping
    /// clip's length of game time has passed.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        private bool playing;
        private float startTime;

        public bool isPlaying
        {
            get { return playing && clip != null && (loop || Time.time - startTime < clip.length); }
        }

        public void Play()
        {
            playing = true;
            startTime = Time.time;
        }

        public void Stop() { playing = false; }
    }

    /// <summary>
    /// A sound asset: its name and its length in seconds, both set by the host.
    /// </summary>
    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    /// <summary>
    /// A text asset; the host reads a data file into it.
    /// </summary>
    public class TextAsset : Object
    {
        private string content;

        public TextAsset(string aText)
        {
            content = aText;
        }

        public string text { get { return content; } }
    }

    public static class Debug
    {
        public static void Log(object aMessage) { Console.WriteLine(aMessage); }
    }

    /// <summary>
    /// Editor drawing; does nothing here.
    /// </summary>
    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawWireSphere(Vector3 aCenter, float aRadius) { }
    }

    public enum CursorMode
    {
        ForceSoftware
    }

    /// <summary>
    /// Keeps the last cursor texture set, so a test can read it.
    /// </summary>
    public static class Cursor
    {
        public static Texture2D texture { get; private set; }

        public static void SetCursor(Texture2D aTexture, Vector2 aHotspot, CursorMode aCursorMode)
        {
            texture = aTexture;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    /// <summary>
    /// JSON of an object's public fields, read back into a new object whose missing fields keep
    /// their defaults.
    /// </summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object aObject) { return JsonSerializer.Serialize(aObject, aObject.GetType(), options); }
        public static T FromJson<T>(string aJson) { return JsonSerializer.Deserialize<T>(aJson, options); }
    }
}
